/*
 * Collects TimeRecord entries in insertion order; an entry can be added whole, built from its
 * parts, or decoded from a binary record. Two counts are kept: Count covers every stored entry,
 * while TimeRecordCount covers only entries whose SpecialEvent is None. Clear resets both counts.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace garsaTra.CF.Communication.JobClock
{
    public class TimeRecords : IEnumerable<TimeRecord>
    {
        /// <summary>
        /// Can be lower than Count; Add and Clear keep it in step with the list.
        /// </summary>
        private int _timeRecordCount;

        public TimeRecords()
        {
        }

        private List<TimeRecord> _items = new List<TimeRecord>();

        /// <param name="timeRecord"></param>
        public void Add(TimeRecord timeRecord)
        {
            _items.Add(timeRecord);

            // only increment _timeRecordCount for non special entries
            if (timeRecord.SpecialEvent == TouchSpecialEvent.None)
            {
                ++_timeRecordCount;
            }
        }

        /// <param name="time"></param>
        /// <param name="familyCode"></param>
        /// <param name="buttonID"></param>
        public void Add(UInt32 time, Byte familyCode, Byte[] buttonID)
        {
            TimeRecord timeRecord =
                new TimeRecord(time, familyCode, buttonID);
            // Goes through Add(TimeRecord) so that TimeRecordCount is updated.
            Add(timeRecord);
        }

        /// <summary>
        /// Add the specified <paramref name="record">binary</paramref>
        /// record to the Time Record collection.
        /// </summary>
        /// <param name="record">Time Record binary array.</param>
        public int Add(Byte[] record)
        {
            int rc = 0;
            // A zero family code byte rejects the record, adds nothing and returns -1; otherwise
            // the result is 0. An array shorter than 11 bytes throws IndexOutOfRangeException.
            if (record[4] == 0)
            {
                rc = -1;
            }
            else
            {
                // Reads bytes 0–3 in the platform's byte order; on a little-endian machine, bytes
                // 01 00 00 00 give 1.
                UInt32 time = BitConverter.ToUInt32(record, 0);
                Byte familyCode = record[4];
                // Copies bytes 5–10 into a new array, so later changes to record leave the button
                // ID as it is.
                Byte[] buttonID = new Byte[] {
					record[5], record[6], record[7],
					record[8], record[9], record[10]
				};
                Add(time, familyCode, buttonID);
            }
            return rc;
        }

        public void Clear()
        {
            _items.Clear();
            _timeRecordCount = 0;
        }

        public int TimeRecordCount
        {
            get
            {
                return _timeRecordCount;
            }
        }

        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        #region IEnumerable Members

        public IEnumerator<TimeRecord> GetEnumerator()
        {
            foreach (TimeRecord tr in _items)
            {
                yield return tr;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (TimeRecord tr in _items)
            {
                yield return tr;
            }
        }

        #endregion
    }
}
