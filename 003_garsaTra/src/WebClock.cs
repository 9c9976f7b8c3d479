/*
 * Records clock entries from the web. An instance holds employee, site, activity and touch time,
 * and Insert writes them through the data-layer ClockPoint as an Out entry from the Web source,
 * together with the caller's web-site string, the caller's version and this machine's name. The
 * seven-argument Insert stores its four values on the instance before delegating, so they remain
 * after the call.
 */
using System;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.Logging;
using garsaTra.DataLayer;
using garsaTra.Classes;

namespace garsaTra {
    public class WebClock {
        private Guid _employeeGUID = Guid.Empty;
        private Guid _siteGUID = Guid.Empty;
        private Guid _activityGUID = Guid.Empty;
        private DateTime _touchDate = new DateTime(0);

        public WebClock() {

        } // constructor

        public WebClock(Guid employeeGUID, Guid siteGUID, Guid activityGUID, DateTime touchDate) {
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

        public void Insert(bool stop, string webSite, string version) {
            // The local time of the machine running this code fills both server timestamps, and
            // _touchDate is sent separately.
            DateTime serverDateTime = DateTime.Now;

            using (Activity activity = new Activity(_activityGUID)) {
                // Stopping on any non-Work activity replaces the stored activity with
                // Activities.OutGUID, and the field keeps that value. With stop false, or with a
                // Work activity, the GUID is written unchanged.
                if (activity.ActivityType != ActivityType.Work)
                    if (stop)
                        _activityGUID = Activities.OutGUID;
            }
            garsaTra.DataLayer.ClockPoint clock = new garsaTra.DataLayer.ClockPoint();
            clock.Insert(
                webSite, (short)ClockPointType.Out, serverDateTime, Environment.MachineName,
                serverDateTime, Environment.MachineName, (short) ClockPointSource.Web,
                version, _employeeGUID, _siteGUID, _activityGUID, _touchDate);

        } // Insert

        public void Insert(bool stop, string webSite, string version, Guid employeeGUID, Guid siteGUID, Guid activityGUID, DateTime touchDate) {
            _employeeGUID = employeeGUID;
            _siteGUID = siteGUID;
            _activityGUID = activityGUID;
            _touchDate = touchDate;

            Insert(stop, webSite, version);

        } // Insert

        public void Clear() {
            _employeeGUID = Guid.Empty;
            _siteGUID = Guid.Empty;
            _activityGUID = Guid.Empty;
            _touchDate = new DateTime(0);
        } // Clear

    } // WebClock
} // namespace garsaTra
