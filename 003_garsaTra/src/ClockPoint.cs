/*
 * Records clock entries for an employee. An instance holds employee, site, activity and touch
 * time, and Insert writes them through the data-layer ClockPoint as an In entry from the Keytab
 * source, with this machine's name and the entry assembly's version. The five-argument Insert
 * overwrites all four fields before calling the one-argument Insert, so the values stay on the
 * instance afterwards. Installed is a static serial-number check for the code "CLKP" and does not
 * depend on any instance.
 */
using System;
using System.Reflection;
using garsaTra.Logging;
using garsaTra.Classes;
using garsaTra.Common;
using garsaTra.DataLayer;

namespace garsaTra {
    public class ClockPoint {
        /// <summary>
        /// While this is false, every read of Installed repeats the serial-number check, because
        /// the getter returns its result without writing it back here.
        /// </summary>
        private static bool _installed = false;
        private Guid _employeeGUID = Guid.Empty;
        private Guid _siteGUID = Guid.Empty;
        private Guid _activityGUID = Guid.Empty;
        /// <summary>
        /// new DateTime(0) equals DateTime.MinValue, and Clear puts this and the Guid.Empty values
        /// back.
        /// </summary>
        private DateTime _touchDate = new DateTime(0);

        public ClockPoint() {

        } // constructor

        public static bool Installed {
            get {
                bool installed = _installed;

                if (!installed) {
                    using (SerialNumber sn = new SerialNumber()) {
                        installed = sn.IsValid("CLKP");
                    }
                }
                return installed;
            }
        } // Installed

        public ClockPoint(Guid employeeGUID, Guid siteGUID, Guid activityGUID, DateTime touchDate) {
            _employeeGUID = employeeGUID;
            _siteGUID = siteGUID;
            _activityGUID = activityGUID;
            _touchDate = touchDate;
        } // constructor

        public Guid EmployeeGUID {
            get { return _employeeGUID; }
            set { _employeeGUID = value; }
        }

        public Guid SiteGUID {
            get { return _siteGUID; }
            set { _siteGUID = value; }
        }

        public Guid ActivityGUID {
            get { return _activityGUID; }
            set { _activityGUID = value; }
        }

        public DateTime TouchDate {
            get { return _touchDate; }
            set { _touchDate = value; }
        }

        public void Insert(bool stop) {
            // The local time of this machine fills both server timestamps in the row, and
            // _touchDate is passed separately.
            DateTime serverDateTime = DateTime.Now;

            using (Activity activity = new Activity(_activityGUID)) {
                // Stopping on any non-Work activity replaces the stored activity with
                // Activities.OutGUID, and the field keeps that value after the call. With stop
                // false, or with a Work activity, the GUID is written unchanged.
                if (activity.ActivityType != ActivityType.Work)
                    if (stop)
                        _activityGUID = Activities.OutGUID;
            }
            DataLayer.ClockPoint clock = new DataLayer.ClockPoint();
            clock.Insert(
                Environment.MachineName,
                (short)ClockPointType.In,
                serverDateTime,
                Environment.MachineName,
                serverDateTime,
                Environment.MachineName,
                (short) ClockPointSource.Keytab,
                Assembly.GetEntryAssembly().GetName().Version.ToString(),
                _employeeGUID,
                _siteGUID,
                _activityGUID,
                _touchDate
            );

        } // Insert

        public void Insert(bool stop, Guid employeeGUID, Guid siteGUID, Guid activityGUID, DateTime touchDate) {
            _employeeGUID = employeeGUID;
            _siteGUID = siteGUID;
            _activityGUID = activityGUID;
            _touchDate = touchDate;

            Insert(stop);

        } // Insert

        public void Clear() {
            _employeeGUID = Guid.Empty;
            _siteGUID = Guid.Empty;
            _activityGUID = Guid.Empty;
            _touchDate = new DateTime(0);
        } // Clear

    } // ClockPoint
} // namespace garsaTra
