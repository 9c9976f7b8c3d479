/*
 * Runs one device operation through two modal dialogs. DiscoverDevices lets the user pick a
 * device, storing its address, serial number and communication type, and Connect then carries out
 * the command against it. Every Process overload except the bootloader one funnels into the
 * six-argument form, defaulting the dates to null and markCollected to true. Each Process call
 * first clears the previous authentication, configuration and time-record results. The properties
 * therefore reflect only the latest run and stay null when discovery is cancelled.
 */
namespace garsaTra.Communication.JobClock
{
    using garsaTra.Common.JobClock;
    using garsaTra.Communication.JobClock.UI;
    using garsaTra.EntityFramework;
    using System;
    using System.Windows.Forms;

    public class UICommands : IDisposable
    {
        private Authenticate _authenticate;
        /// <summary>
        /// The device choice is kept across calls: SetFieldsToNull leaves address, serial number
        /// and type as the last discovery set them.
        /// </summary>
        private long _address;
        private GetConfiguration _getConfiguration;
        private string _serialNumber = string.Empty;
        private CommunicationType _type;
        private TimeRecords _timeRecords;

        /// <summary>
        /// Dispose only drops the result references; the dialogs are disposed by their own using
        /// blocks.
        /// </summary>
        public void Dispose()
        {
            this.SetFieldsToNull();
        }

        /// <summary>
        /// Returns true only when the user confirms with OK; on cancel the previous device choice
        /// is left untouched.
        /// </summary>
        private bool DiscoverDevices(IWin32Window owner)
        {
            bool chosen = false;
            using (DiscoverDevices devices = new DiscoverDevices())
            {
                if (devices.ShowDialog(owner) == DialogResult.OK)
                {
                    this._address = devices.Address;
                    this._serialNumber = devices.SerialNumber;
                    this._type = devices.CommunicationType;
                    chosen = true;
                }
                return chosen;
            }
        }

        /// <summary>
        /// Shortest form: no date range, no time set, records marked collected.
        /// </summary>
        public bool Process(IWin32Window owner, Commands commandToProcess)
        {
            return this.Process(owner, commandToProcess, null, null, false, true);
        }

        public bool Process(IWin32Window owner, Commands commandToProcess, bool setTime)
        {
            return this.Process(owner, commandToProcess, null, null, setTime, true);
        }

        public bool Process(IWin32Window owner, Commands commandToProcess, bool setTime, bool markCollected)
        {
            return this.Process(owner, commandToProcess, null, null, setTime, markCollected);
        }

        public bool Process(IWin32Window owner, Commands commandToProcess, DateTime? startDate, DateTime? endDate, bool setTime)
        {
            return this.Process(owner, commandToProcess, startDate, endDate, setTime, true);
        }

        public bool Process(IWin32Window owner, Commands commandToProcess, CollectTimeRecords collectTimeRecords, Commands commands, DateTime startDate, DateTime endDate, bool setTime)
        {
            return this.Process(owner, commandToProcess, new DateTime?(startDate), new DateTime?(endDate), setTime, true);
        }

        public bool Process(IWin32Window owner, Commands commandToProcess, DateTime? startDate, DateTime? endDate, bool setTime, bool markCollected)
        {
            this.SetFieldsToNull();
            bool completed = false;
            if (this.DiscoverDevices(owner))
            {
                // Usage is recorded with the communication type and command name before
                // connecting, whether or not the command then succeeds.
                UsageStatistics.Insert(string.Format("COMM: {0}", this._type), commandToProcess.ToString(), null, true);
                using (Connect connect = new Connect(this._type, commandToProcess, startDate, endDate, setTime, markCollected, this._address, this._serialNumber))
                {
                    completed = connect.ShowDialog(owner) == DialogResult.OK;
                    // Results are copied whatever the dialog returned; completed alone reports
                    // whether it closed with OK.
                    this._authenticate = connect.Authenticated;
                    this._getConfiguration = connect.GetConfiguration;
                    this._timeRecords = connect.TimeRecords;
                }
            }
            return completed;
        }

        /// <summary>
        /// The bootloader path captures no results, so after it the three properties are null from
        /// SetFieldsToNull.
        /// </summary>
        public bool Process(IWin32Window owner, Commands commandToProcess, string bootloaderFile)
        {
            this.SetFieldsToNull();
            bool completed = false;
            if (this.DiscoverDevices(owner))
            {
                UsageStatistics.Insert(string.Format("COMM: {0}", this._type), commandToProcess.ToString(), null, true);
                using (Connect connect = new Connect(this._type, commandToProcess, bootloaderFile, this._address, this._serialNumber))
                {
                    completed = connect.ShowDialog(owner) == DialogResult.OK;
                }
            }
            return completed;
        }

        private void SetFieldsToNull()
        {
            this._authenticate = null;
            this._getConfiguration = null;
            this._timeRecords = null;
        }

        public Authenticate Authenticate
        {
            get
            {
                return this._authenticate;
            }
        }

        public GetConfiguration GetConfiguration
        {
            get
            {
                return this._getConfiguration;
            }
        }

        public TimeRecords TimeRecords
        {
            get
            {
                return this._timeRecords;
            }
        }
    }
}
