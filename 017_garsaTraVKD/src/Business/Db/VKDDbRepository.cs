/*
 * Serves the VKD business layer's data from a generic query repository passed to the constructor.
 * Most reads return an IQueryable built on GetAll, so their filters run only when the caller
 * enumerates them. Add, Delete and MarkVKDReturned do not call Save themselves, so a caller
 * commits with Save, which returns the query repository's own result. GetNextSerialNumber instead
 * uses the NextID counter, and AssignKeytabToEmployee writes through its own HolderActivity
 * object.
 */
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.VKD.Business;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace garsaTra.VKD.Business.Db
{
    // The EF entities, not the same-named garsaTra and garsaTra.DataLayer classes
    using Activity = garsaTra.EntityFramework.Entities.Activity;
    using Company = garsaTra.EntityFramework.Entities.Company;
    using DeviceHolderActivity = garsaTra.EntityFramework.Entities.DeviceHolderActivity;
    using Employee = garsaTra.EntityFramework.Entities.Employee;
    using Keytab = garsaTra.EntityFramework.Entities.Keytab;
    using KeytabType = garsaTra.Common.KeytabType;
    using NextID = garsaTra.DataLayer.NextID;
    using Settings = garsaTra.EntityFramework.Entities.Settings;
    using VKDGroup = garsaTra.EntityFramework.Entities.VKDGroup;

    public class VKDDbRepository : IVKDRepository
    {
        /// <summary>
        /// GetComputerId returns this value whatever arguments it gets.
        /// </summary>
        private const ushort _computerId = 4096;
        /// <summary>
        /// Set once by the constructor; every query and write below goes through it.
        /// </summary>
        IGenericQueryRepository _queryRepository = null;
        public VKDDbRepository(IGenericQueryRepository QueryRepository)
        {
            _queryRepository = QueryRepository;
        }

        #region IVKDRepository Members

        /// <summary>
        /// Plain stored documents; nothing in this class reads or sets Refresh or Activity.
        /// </summary>
        public XDocument Refresh { get; set; }
        public XDocument Activity { get; set; }

        /// <summary>
        /// Starts from employees with Status 1. When a user is logged in and is the parent in
        /// EmployeeParentChild rows, the join keeps only employees whose GUID is a ChildGuid of
        /// those rows. For example, a parent with two child rows sees at most those two employees,
        /// while a user with no rows, or no logged-in user (Guid.Empty), sees every Status 1
        /// employee. The Any() check queries at once; the rest stays deferred.
        /// </summary>
        public IQueryable<Employee> GetEmployees()
        {
            var e = from employees in _queryRepository.GetAll<Employee>()
                    where employees.Status == 1
                    select employees;

            Guid currentUser = UserContext.LoggedInUser;
            if (UserContext.LoggedInUser != Guid.Empty)
            {
                var parentChild = GetParentChild(UserContext.LoggedInUser);
                if (parentChild.Any())
                    e = e.Join(parentChild, e2 => e2.EmployeeGUID, epc => epc.ChildGuid, (e2, epc) => e2);
            }

            return e;
        }

        /// <summary>
        /// Rows where the given GUID is the parent; only GetEmployees uses them, to narrow its
        /// list.
        /// </summary>
        IQueryable<EmployeeParentChild> GetParentChild(Guid EmployeeGuid)
        {
            return from epc in _queryRepository.GetAll<EmployeeParentChild>()
                   where epc.ParentGuid == EmployeeGuid
                   select epc;
        }

        public IQueryable<VKDGroup> GetVKDGroups()
        {
            var VKDGroups = from v in _queryRepository.GetAll<VKDGroup>()
                            select v;
            return VKDGroups;
        }

        /// <summary>
        /// Returns the first matching row or null when there is none; no ordering decides which row
        /// comes first if several match.
        /// </summary>
        public VKDGroupEmployee GetVKDGroupEmployee(Guid EmployeeGuid)
        {
            var VKDGroupEmployees = from v in _queryRepository.GetAll<VKDGroupEmployee>()
                                    where v.EmployeeGUID == EmployeeGuid
                                    select v;
            return VKDGroupEmployees.FirstOrDefault();
        }

        /// <summary>
        /// A null serial number throws ArgumentNullException; a serial that matches no row returns
        /// null.
        /// </summary>
        public VKDGroupEmployee GetVKDGroupEmployee(long? DeviceSerialNumber)
        {
            VKDGroupEmployee Employee = null;
            if (DeviceSerialNumber != null)
            {

                var VKDGroupEmployees = from v in _queryRepository.GetAll<VKDGroupEmployee>()
                                        where v.DeviceSerialNumber == DeviceSerialNumber
                                        select v;
                Employee = VKDGroupEmployees.FirstOrDefault();
            }
            else
            {
                throw new ArgumentNullException("DeviceSerialNumber");
            }
            return Employee;
        }

        /// <summary>
        /// Null is ignored, so a lookup result can be passed straight through.
        /// </summary>
        public void DeleteVKDGroupEmployee(VKDGroupEmployee VKDGroupEmployee)
        {

            if (VKDGroupEmployee != null)
            {
                _queryRepository.Delete(VKDGroupEmployee);
            }
        }

        public void SaveVKDGroupEmployee(VKDGroupEmployee VKDGroupEmployee)
        {

            _queryRepository.Add(VKDGroupEmployee);
        }

        /// <summary>
        /// Joins holder activities to keytabs on the pair (device GUID, device type) against
        /// (keytab GUID, "K"), so only rows with DeviceType "K" that point at a known keytab match.
        /// It then keeps rows held by this employee with HolderType "E", keytab TypeID 2 or above,
        /// issued at or before now, and returned at or after now or never. For example, a row
        /// issued yesterday with no return date is kept, and one returned an hour ago is dropped.
        /// </summary>
        public IQueryable<DeviceHolderActivity> GetAssignedVirtualKeytabs(Guid EmployeeGuid)
        {
            // Taken once at the call, so every row is compared against the same instant even
            // though the query runs later.
            DateTime now = DateTime.Now;
            var deviceHolderActivities = _queryRepository.GetAll<DeviceHolderActivity>();
            var keytabs = _queryRepository.GetAll<Keytab>();
            var virtualKeytabs = deviceHolderActivities.Join(keytabs, dha => new { DeviceGuid = dha.DeviceGUID, DeviceType = dha.DeviceType }, kt => new { DeviceGuid = kt.KeytabGUID, DeviceType = "K" },
                (dha, kt) => new { dha, kt })
                .Where(co => co.dha.HolderGUID == EmployeeGuid && co.dha.HolderType == "E" && co.dha.IssuedDate <= now && (co.dha.ReturnedDate >= now || co.dha.ReturnedDate == null) && co.kt.TypeID >= 2)
                .Select(co2 => co2.dha);

            return virtualKeytabs;
        }


        /// <summary>
        /// Commits pending changes through the query repository and returns its result.
        /// </summary>
        public int Save()
        {
            return _queryRepository.Save();
        }

        /// <summary>
        /// Only sets the two fields on the passed entity; nothing is stored here, so a later Save
        /// call is what hands the change on.
        /// </summary>
        public void MarkVKDReturned(DeviceHolderActivity Devices, DateTime ReturnedDate, string ReturnCode = "")
        {
            Devices.ReturnedDate = ReturnedDate;
            Devices.ReturnCode = ReturnCode;
        }

        public Dictionary<string, string> GetSettings()
        {
            // ToDictionary throws ArgumentException if two settings share a Name.
            var s = (from s0 in _queryRepository.GetAll<Settings>()
                     select s0).ToDictionary(s0 => s0.Name, s0 => s0.Value);
            return s;
        }

        public ushort GetComputerId(string UserName = "", string Password = "", string DeviceId = "", string URL = "")
        {
            return _computerId;
        }

        /// <summary>
        /// Takes the next number from NextID's Employee counter with the given increment and
        /// returns it as uint.
        /// </summary>
        public uint GetNextSerialNumber(int Increment)
        {
            var EmployeeSerialNumber = NextID.Get(GetNextID.Employee, Increment);
            return (uint)EmployeeSerialNumber;
        }

        public IQueryable<VKDGroupActivity> GetGroupActivities(Guid VKDGroupGuid)
        {
            var groupActivities = _queryRepository.GetAll<VKDGroupActivity>();
            // Archived activities are removed first, so the inner join also drops any group
            // activity that points to one.
            var activities = GetActivities().Where(al => al.Status != (short)Common.ActivityType.Archived);
            var VKDGroupActivities = groupActivities.Join(activities, ga => ga.ActivityGUID, a => a.ActivityGUID, (ga, a) => new { ga, a })
                .Where(v => v.ga.VKDGroupGUID == VKDGroupGuid).Select(v => v.ga);

            return VKDGroupActivities;
        }

        public IQueryable<Activity> GetActivities()
        {
            return _queryRepository.GetAll<Activity>();
        }

        public Guid AddKeytab(string SerialNumber, KeytabType KeytabType)
        {
            // The new keytab gets a fresh GUID, device type "K" and Active status, which matches
            // the "K" key in GetAssignedVirtualKeytabs once the row is stored.
            Keytab k = new Keytab() { KeytabGUID = Guid.NewGuid(), SerialNumber = SerialNumber, TypeID = (short)KeytabType, DeviceType = "K", Status = (short)KeytabStatus.Active };
            _queryRepository.Add<Keytab>(k);
            return k.KeytabGUID;
        }

        public void AssignKeytabToEmployee(Guid EmployeeGuid, Guid KeytabGuid, Guid ActivityGuid, DateTime IssuedDate)
        {
            // Writes through a separate HolderActivity rather than _queryRepository; the using
            // block disposes it after its single Add.
            using (HolderActivity ha = new HolderActivity())
            {
                // First throws InvalidOperationException when no keytab has that GUID; only the
                // keytab's serial number is passed on.
                ha.Add(HolderType.Employee, EmployeeGuid, DeviceType.Keytab, GetKeytabs().First(k => k.KeytabGUID == KeytabGuid).SerialNumber, ActivityGuid, IssuedDate);
            }
        }

        public string CompanyName
        {
            get
            {
                var n = string.Empty;
                // Takes the first company row; when there is none, the name is the empty string.
                var c = _queryRepository.GetAll<Company>().FirstOrDefault();
                if (c != null) n = c.Name;
                return n;
            }
        }


        public string GetActivityDescriptionByLanguageId(Guid ActivityGuid, short LanguageId)
        {
            var ad = string.Empty;
            // Returns the empty string when there is no description for that activity and
            // language.
            var activityLanguage = _queryRepository.GetAll<ActivityLanguage>().FirstOrDefault(a => a.ActivityGUID == ActivityGuid && a.LanguageID == LanguageId);
            if (activityLanguage != null) ad = activityLanguage.Description;
            return ad;
        }

        public IQueryable<Keytab> GetKeytabs()
        {
            return _queryRepository.GetAll<Keytab>();
        }
        #endregion
    }
}
