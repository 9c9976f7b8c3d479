/*
 * Gives callers one place to work with an injected IVKDRepository for employee group records,
 * keytab assignments, activities and settings. Most members pass straight through to the
 * repository, while a few add logic of their own. SaveVKDGroupEmployee replaces any older record
 * for the same employee or device serial. GetSettings turns the repository's name-value pairs into
 * a VKDSettings. BuildActivitySerialNumber packs a cached computer id and an activity serial into
 * one 64-bit number, so UserName, Password, DeviceId and URL must be set before its first call.
 * Save commits and, only when a Saved handler is attached, drops an empty Activity document before
 * raising Saved.
 */
using garsaTra.Common;
using garsaTra.EntityFramework.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace garsaTra.VKD.Business
{
    // The EF entities, not the same-named garsaTra classes that the enclosing namespaces hold
    using Activity = garsaTra.EntityFramework.Entities.Activity;
    using Employee = garsaTra.EntityFramework.Entities.Employee;
    using Keytab = garsaTra.EntityFramework.Entities.Keytab;
    using KeytabType = garsaTra.Common.KeytabType;
    using VKDGroup = garsaTra.EntityFramework.Entities.VKDGroup;

    public class VKDGroupAssignment
    {
        private readonly IVKDRepository _repository;
        /// <summary>
        /// Raised by Save after the repository commit; while no handler is attached, Save also
        /// leaves the Activity document as it is.
        /// </summary>
        public EventHandler Saved;
        /// <summary>
        /// This and the next three properties are passed to GetComputerId by
        /// BuildActivitySerialNumber, and they only matter until a non-zero id has been cached.
        /// </summary>
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
        public string URL { get; set; }

        public VKDGroupAssignment(IVKDRepository Repository)
        {
            _repository = Repository;
        }

        public XDocument Activity
        {
            get
            {
                return _repository.Activity;
            }
        }

        public XDocument Refresh
        {
            get 
            {
                return _repository.Refresh;
            }
            set
            {
                _repository.Refresh = value;
            }
        }

        public IQueryable<Employee> GetEmployees()
        {
            return _repository.GetEmployees();
        }

        public IQueryable<VKDGroup> GetVKDGroups()
        {
            return _repository.GetVKDGroups();
        }

        public VKDGroupEmployee GetVKDGroupEmployee(Guid EmployeeGuid)
        {
            return _repository.GetVKDGroupEmployee(EmployeeGuid);
        }

        public VKDGroupEmployee GetVKDGroupEmployee(Int64? DeviceSerialNumber)
        {
            return _repository.GetVKDGroupEmployee(DeviceSerialNumber);
        }

        public void SaveVKDGroupEmployee(VKDGroupEmployee VKDGroupEmployee)
        {
            if (VKDGroupEmployee != null)
            {
                // Deletes any record for this employee and any for this device serial, then
                // commits those deletes before the new record is added, so each ends up with a
                // single record.
                _repository.DeleteVKDGroupEmployee(GetVKDGroupEmployee(VKDGroupEmployee.EmployeeGUID));
                _repository.DeleteVKDGroupEmployee(GetVKDGroupEmployee(VKDGroupEmployee.DeviceSerialNumber));
                _repository.Save();
            }
            else
                throw new ArgumentNullException("VKDGroupEmployee");

            _repository.SaveVKDGroupEmployee(VKDGroupEmployee);

            Save();
        }

        /// <summary>
        /// Returns the employee's virtual keytab activities, matching each DeviceGUID to a keytab's
        /// KeytabGUID; entries with no matching keytab come back without SetDeviceSerialNumber
        /// being called.
        /// </summary>
        public List<DeviceHolderActivity> GetVirtualKeytabAssignments(Guid EmployeeGuid)
        {
            var virtualKeytabs = _repository.GetAssignedVirtualKeytabs(EmployeeGuid);
            // Join is deferred, so the FirstOrDefault in the loop runs it again for each item.
            var keytabs = _repository.GetKeytabs().Join(virtualKeytabs, kt => kt.KeytabGUID, v => v.DeviceGUID, (kt, v) => kt);
            // Materialised so the serial numbers set in the loop stay on the objects that are
            // returned.
            var DeviceHolderActivities = virtualKeytabs.ToList();

            foreach (var item in DeviceHolderActivities)
            {
                var keytab = keytabs.FirstOrDefault(k => k.KeytabGUID == item.DeviceGUID);
                if (keytab != null)
                {
                    item.SetDeviceSerialNumber(keytab.SerialNumber);
                }
            }

            return DeviceHolderActivities;
        }

        /// <summary>
        /// Applies the same date and code to every virtual keytab assignment of the employee, with
        /// one repository call each; this method does not call Save itself.
        /// </summary>
        public void MarkReturned(Guid EmployeeGuid, DateTime ReturnedDate, string ReturnCode = "")
        {
            var DeviceHolderActivities = GetVirtualKeytabAssignments(EmployeeGuid).AsQueryable();

            foreach (var DeviceHolderActivity in DeviceHolderActivities)
            {
                _repository.MarkVKDReturned(DeviceHolderActivity, ReturnedDate, ReturnCode);
            }
        }

        public void MarkReturned(DeviceHolderActivity DeviceHolderActivity, DateTime ReturnedDate, string ReturnCode = "")
        {
            _repository.MarkVKDReturned(DeviceHolderActivity, ReturnedDate, ReturnCode);
        }

        /// <summary>
        /// When the repository returns null, every property keeps its default of false, 0 or null.
        /// </summary>
        public VKDSettings GetSettings()
        {
            var settings = new VKDSettings();

            var nameValuePairs = _repository.GetSettings();
            if (nameValuePairs != null)
            {
                settings.FollowsDST = GetBoolSetting("DaylightSavingTime", nameValuePairs);
                settings.CustomDateTimeFormat = GetBoolSetting("VKDCustomDateTimeFormat", nameValuePairs);
                settings.DateTimeFormat = GetStringSetting("VKDDateTimeFormat", nameValuePairs);
                settings.FamilyCode = GetByteSetting("VKDFamilyCode", nameValuePairs);
                settings.CustomIdentifier = GetStringSetting("VKDCustom", nameValuePairs);
                settings.IdentifierTimer = GetByteSetting("VKDSplashDelay", nameValuePairs);
                settings.ShutDownDelay = GetByteSetting("VKDShutdownDelay", nameValuePairs);
                settings.AutoNumber = GetBoolSetting("VKDAutoNumber", nameValuePairs);
                settings.Employee = GetBoolSetting("VKDEmployee", nameValuePairs);
            }

            return settings;
        }

        /// <summary>
        /// Gives true or false only for text bool.TryParse accepts; anything else, including a
        /// missing key, gives false.
        /// </summary>
        private bool GetBoolSetting(string Name, Dictionary<string, string> NameValue)
        {
            var value = false;
            bool.TryParse(GetStringSetting(Name, NameValue), out value);
            return value;
        }

        /// <summary>
        /// TryGetValue overwrites the empty-string start value, so a missing key returns null.
        /// </summary>
        private string GetStringSetting(string Name, Dictionary<string, string> NameValue)
        {
            var value = string.Empty;
            NameValue.TryGetValue(Name, out value);
            return value;
        }

        /// <summary>
        /// Parses hexadecimal, so "1A" gives 26. Missing or empty text gives 0, while a value above
        /// FF or one that isn't hex makes Convert.ToByte throw.
        /// </summary>
        private byte GetByteSetting(string Name, Dictionary<string, string> NameValue)
        {
            byte value = 0;
            var stringValue = GetStringSetting(Name, NameValue);
            if (!string.IsNullOrEmpty(stringValue))
            {
                value = Convert.ToByte(stringValue, 16);
            }
            return value;
        }
        
        /// <summary>
        /// 0 means no id is known yet. A lookup that returns 0 is therefore retried, and once an id
        /// is cached, later arguments are ignored.
        /// </summary>
        ushort _computerId = 0;
        public ushort GetComputerId(string UserName = "", string Password = "", string DeviceId = "", string URL = "")
        {
            if (_computerId == 0)
            {
                _computerId = _repository.GetComputerId(UserName, Password, DeviceId, URL);
            }
            return _computerId;
        }

        public uint GetNextActivitySerialNumber(int Increment)
        {
            return _repository.GetNextSerialNumber(Increment);
        }

        /// <summary>
        /// The activity serial goes into bytes 0 to 3 and the computer id into bytes 4 and 5, while
        /// bytes 6 and 7 stay zero. BitConverter uses machine byte order. On a little-endian
        /// machine, computer id 5 and serial 1000 give 5 × 2^32 + 1000 = 21474837480.
        /// </summary>
        public ulong BuildActivitySerialNumber(uint ActivitySerialNumber)
        {
            byte[] combinedByteArray = new byte[8];
            byte[] computerIdAsBytes = System.BitConverter.GetBytes(GetComputerId(this.UserName, this.Password, this.DeviceId, this.URL));
            computerIdAsBytes.CopyTo(combinedByteArray, 4);
            System.BitConverter.GetBytes(ActivitySerialNumber).CopyTo(combinedByteArray, 0);
            ulong result = System.BitConverter.ToUInt64(combinedByteArray, 0);

            return result;
        }

        /// <summary>
        /// Returns the repository's Save result unchanged.
        /// </summary>
        public int Save()
        {
            int id = _repository.Save();
            if (Saved != null)
            {
                if (_repository.Activity != null)
                {
                    XDocument doc = _repository.Activity;
                    // A document whose jobClockNET/packet/employees element holds no employee
                    // children is cleared before handlers run; a document missing any of those
                    // elements is kept.
                    if (doc.Element("jobClockNET") != null && doc.Element("jobClockNET").Element("packet") != null && doc.Element("jobClockNET").Element("packet").Element("employees") != null && doc.Element("jobClockNET").Element("packet").Element("employees").Elements("employee").Count() == 0)
                    {
                        _repository.Activity = null;
                    }
                }
                Saved(this, EventArgs.Empty);
            }
            return id;
        }

        /// <summary>
        /// Keeps only group activities whose ActivityGUID matches an activity with non-zero Status
        /// and gives each that activity's description. Both lists are loaded into memory first, so
        /// the IQueryable returned is over a list.
        /// </summary>
        public IQueryable<VKDGroupActivity> GetGroupActivities(Guid VKDGroupGuid)
        {
            var groupActivities = _repository.GetGroupActivities(VKDGroupGuid).ToList();
            var activities = GetActivities().ToList();
            var activeGroupActivities = new List<VKDGroupActivity>();

            foreach (var groupActivity in groupActivities)
            {
                var activity = activities.FirstOrDefault(a => a.ActivityGUID == groupActivity.ActivityGUID && a.Status != 0);
                if (activity != null)
                {
                    groupActivity.SetDescription(activity.Description);
                    activeGroupActivities.Add(groupActivity);
                }
            }
            return activeGroupActivities.AsQueryable();
        }

        public IQueryable<Activity> GetActivities()
        {
            return _repository.GetActivities();
        }
        
        public Guid AddKeytab(string SerialNumber, KeytabType KeytabType)
        {
            return _repository.AddKeytab(SerialNumber, KeytabType);
        }

        public void AssignKeytabToEmployee(Guid EmployeeGuid, Guid KeytabGuid, Guid ActivityGuid, DateTime IssuedDate)
        {
            _repository.AssignKeytabToEmployee(EmployeeGuid, KeytabGuid, ActivityGuid, IssuedDate);
        }

        public string CompanyName
        {
            get { return _repository.CompanyName; }
        }

        public string GetActivityDescriptionByLanguageId(Guid ActivityGuid, short LanguageId)
        {
            return _repository.GetActivityDescriptionByLanguageId(ActivityGuid, LanguageId);
        }
    }
}
