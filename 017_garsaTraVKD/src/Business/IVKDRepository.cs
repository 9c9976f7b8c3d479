/*
 * Declares the data contract that the VKD business code uses, which VKDDbRepository implements
 * over a generic query repository. Collections come back as IQueryable, so callers can add filters
 * before the query runs, while single-row lookups return the entity or null. Changes made through
 * SaveVKDGroupEmployee, DeleteVKDGroupEmployee, AddKeytab and MarkVKDReturned are committed by
 * Save.
 */
using garsaTra.Common;
using garsaTra.EntityFramework.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace garsaTra.VKD.Business
{
    // The EF entities, not the same-named garsaTra classes that the enclosing namespaces hold
    using Activity = garsaTra.EntityFramework.Entities.Activity;
    using Employee = garsaTra.EntityFramework.Entities.Employee;
    using Keytab = garsaTra.EntityFramework.Entities.Keytab;
    using KeytabType = garsaTra.Common.KeytabType;
    using VKDGroup = garsaTra.EntityFramework.Entities.VKDGroup;

    public interface IVKDRepository
    {
        XDocument Refresh { get; set; }
        XDocument Activity { get; set; }
        IQueryable<Employee> GetEmployees();
        IQueryable<VKDGroup> GetVKDGroups();
        VKDGroupEmployee GetVKDGroupEmployee(Guid EmployeeGuid);
        /// <summary>
        /// VKDDbRepository throws ArgumentNullException for a null serial number.
        /// </summary>
        VKDGroupEmployee GetVKDGroupEmployee(long? DeviceSerialNumber);
        void SaveVKDGroupEmployee(VKDGroupEmployee VKDGroupEmployee);
        void DeleteVKDGroupEmployee(VKDGroupEmployee VKDGroupEmployee);
        IQueryable<DeviceHolderActivity> GetAssignedVirtualKeytabs(Guid EmployeeGuid);
        IQueryable<Keytab> GetKeytabs();
        int Save();
        /// <summary>
        /// Sets the return date and code on the entity; it is stored only by a later Save.
        /// </summary>
        void MarkVKDReturned(DeviceHolderActivity DeviceHolderActivity, DateTime ReturnedDate, string ReturnCode = "");
        Dictionary<string, string> GetSettings();
        /// <summary>
        /// Every parameter is optional, and VKDDbRepository ignores them all.
        /// </summary>
        ushort GetComputerId(string UserName = "", string Password = "", string DeviceId = "", string URL = "");
        uint GetNextSerialNumber(int Increment);
        IQueryable<VKDGroupActivity> GetGroupActivities(Guid VKDGroupGuid);
        IQueryable<Activity> GetActivities();
        Guid AddKeytab(string SerialNumber, KeytabType KeytabType);
        void AssignKeytabToEmployee(Guid EmployeeGuid, Guid KeytabGuid, Guid ActivityGuid, DateTime IssuedDate);
        string CompanyName { get; }
        string GetActivityDescriptionByLanguageId(Guid ActivityGuid, short LanguageId);
    }
}
