/*
 * Keeps a discovery list of devices keyed by serial number. Add admits only serials that pass its
 * filter, and enumeration yields the stored JobClock objects.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using garsaTra.Communication.JobClock.Bluetooth;
using garsaTra.Logging;

namespace garsaTra.Communication.JobClock
{
    public class JobClocks : IEnumerable<JobClock>
    {
        private Dictionary<String, JobClock> _jobClocks = new Dictionary<string,JobClock>();

        public bool Add(String serialNumber, long address)
        {
            bool added = false;

            // Accepts exactly eight characters that either pass JobClockValidateHex, equal
            // "12345678", or start with "55" or "6". "5000003B" passes the Luhn check, "60000000"
            // passes by prefix, and "4000003B" fails both. A null serial throws on Length.
            if (serialNumber.Length == 8 && (Luhn.JobClockValidateHex(serialNumber) || serialNumber == "12345678" || serialNumber.StartsWith("55") || serialNumber.StartsWith("6")))
            {
                // A serial already in the list is not replaced, so its first recorded address
                // stays and Add returns false.
                if (!_jobClocks.ContainsKey(serialNumber))
                {
                    Log.Verbose("Adding JobClock to Bluetooth discovery list: {0}", serialNumber);
                    _jobClocks.Add(serialNumber, new JobClock(serialNumber, address));
                    added = true;
                }
            }
            else
            {
                Log.Verbose("This is not a JobClock serial number and will not be added to the Bluetooth discovery list: {0}", serialNumber);
                Log.Verbose("Length: {0}, Luhn Result: {1}", serialNumber.Length, Luhn.JobClockValidateHex(serialNumber));
            }

            return added;
        }

        public void Clear()
        {
            _jobClocks.Clear();
        }

        public int Count
        {
            get { return _jobClocks.Count; }
        }

        #region IEnumerable<JobClock> Members

        public IEnumerator<JobClock> GetEnumerator()
        {
            // Both enumerators walk the dictionary's values, so calling Add during enumeration
            // makes the enumeration throw.
            foreach (JobClock jc in _jobClocks.Values)
            {
                yield return jc;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (JobClock jc in _jobClocks.Values)
            {
                yield return jc;
            }
        }

        #endregion
    }
}
