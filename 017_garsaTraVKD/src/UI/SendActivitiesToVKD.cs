/*
 * Loads the device held in _vkd with the activity set of the VKD group its employee belongs to,
 * and reports progress through a BackgroundWorker. Process resolves the employee and group,
 * appends the Out activity, gives each activity a keytab serial through CreateKeytabs, and marks
 * stale assignments returned. It then writes the configuration, clears the device and uploads the
 * ordered set. One VKDGroupAssignment, created in Process, is passed to every step and saved once
 * at the end. Its Saved event is forwarded through this class's Saved.
 */
#region using...

using garsaTra.Common;
using garsaTra.VKD.Business;
using garsaTra.EntityFramework.Entities;
using garsaTra.Logging;
using garsaTra.Security;
using MitaTo.DependencyResolution;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

#endregion

namespace garsaTra.VKD.UI
{
    // The EF entities, not the same-named garsaTra classes that the enclosing namespaces hold
    using Activity = garsaTra.EntityFramework.Entities.Activity;
    using Employee = garsaTra.EntityFramework.Entities.Employee;
    using Keytab = garsaTra.EntityFramework.Entities.Keytab;
    using KeytabType = garsaTra.Common.KeytabType;

    public class SendActivitiesToVKD : IDisposable
    {
        /// <summary>
        /// Raised whenever the VKDGroupAssignment used by Process raises its own Saved event, with
        /// that object's sender and arguments passed through unchanged.
        /// </summary>
        public event EventHandler Saved;

        /// <summary>
        /// Credentials, URL and device id are copied onto the VKDGroupAssignment at the start of
        /// Process, so they must be set before calling it.
        /// </summary>
        public string UserName { get; set; }
        public string Password { get; set; }
        public string URL { get; set; }
        public string DeviceId { get; set; }

        private BackgroundWorker _worker = null;
        private garsaTra.VKD.VKD _vkd = null;
        /// <summary>
        /// Used only in progress and error messages shown to the user.
        /// </summary>
        private string _VKDName = "FastTrakker";
        /// <summary>
        /// Serial number used to look up the group employee when no employee GUID was supplied.
        /// </summary>
        private uint _serialNumber = 0;
        private Guid _employeeGUID = Guid.Empty;
        private Guid _vkdGroupGUID = Guid.Empty;
        /// <summary>
        /// Handed to VKDGroupAssignment.Refresh in Process; only the XDocument constructor sets it.
        /// </summary>
        private System.Xml.Linq.XDocument _refresh = null;
        /// <summary>
        /// When set, Process uploads this list instead of the group's stored activities, and it
        /// appends the Out entry to this same list object.
        /// </summary>
        private List<VKDGroupActivity> _vkdGroupActivity = null;

        /// <summary>
        /// Creates a private worker that supports cancellation and logs every progress report that
        /// carries a message; the XDocument constructor chains here.
        /// </summary>
        public SendActivitiesToVKD()
        {
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.WorkerReportsProgress = true;
            _worker.ProgressChanged += new ProgressChangedEventHandler(_worker_ProgressChanged);
        }

        /// <summary>
        /// Chains to the GUID constructor with an empty group GUID, so the group is taken from the
        /// employee's record in Process.
        /// </summary>
        public SendActivitiesToVKD(BackgroundWorker Worker, garsaTra.VKD.VKD VKD, uint SerialNumber, Guid EmployeeGUID = new Guid(), List<VKDGroupActivity> VKDGroupActivity = null)
            : this(Worker, VKD, SerialNumber, EmployeeGUID, Guid.Empty)
        {
            _vkdGroupActivity = VKDGroupActivity;
        }

        /// <summary>
        /// Uses the caller's worker, which gets no logging handler here; its progress reports go
        /// only to handlers the caller attached.
        /// </summary>
        public SendActivitiesToVKD(BackgroundWorker Worker, garsaTra.VKD.VKD VKD, uint SerialNumber, Guid EmployeeGUID = new Guid(), Guid VKDGroupGUID = new Guid())
        {
            _worker = Worker;
            _vkd = VKD;
            _serialNumber = SerialNumber;
            _employeeGUID = EmployeeGUID;
            _vkdGroupGUID = VKDGroupGUID;
        }

        public SendActivitiesToVKD(XDocument Refresh, garsaTra.VKD.VKD VKD, uint SerialNumber, Guid EmployeeGUID = new Guid(), Guid VKDGroupGUID = new Guid())
            : this()
        {
            _refresh = Refresh;
            _vkd = VKD;
            _serialNumber = SerialNumber;
            _employeeGUID = EmployeeGUID;
            _vkdGroupGUID = VKDGroupGUID;
        }

        /// <summary>
        /// Reports without a message are dropped. Negative percentages such as -1 and -3 are logged
        /// as given.
        /// </summary>
        void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
                Log.Information("{0}, {1}", e.ProgressPercentage, e.UserState.ToString());
        }

        /// <summary>
        /// Returns true when the device was loaded or when no group is assigned. Returns false
        /// after an exception or after cancellation between stages. Save runs in both cases.
        /// </summary>
        public bool Process()
        {
            bool status = false;
            short languageId = 0;

            string employeeName = string.Empty, groupName = string.Empty;

            ModelNumber modelNumber = ModelNumber.WWSW004;

            VKDGroupAssignment groupAssignment = IoC.Get<VKDGroupAssignment>();
            groupAssignment.Saved += vkdGroupAssignment_Saved;
            groupAssignment.Refresh = _refresh;
            groupAssignment.UserName = UserName;
            groupAssignment.Password = Password;
            groupAssignment.DeviceId = DeviceId;
            groupAssignment.URL = URL;

            try
            {
                VKDGroupEmployee vkdGroupEmployee = null;
                // A non-empty employee GUID takes precedence, and the serial number is used only
                // when no GUID was given.
                if (_employeeGUID != Guid.Empty)
                    vkdGroupEmployee = groupAssignment.GetVKDGroupEmployee(_employeeGUID);
                else
                    vkdGroupEmployee = groupAssignment.GetVKDGroupEmployee((long)_serialNumber);

                // Proceeds either with a group-employee record or with both GUIDs supplied. If the
                // record is null, both GUIDs are already non-empty, so the record is never
                // dereferenced in the steps below.
                if (vkdGroupEmployee != null || (_employeeGUID != Guid.Empty && _vkdGroupGUID != Guid.Empty))
                {
                    if (_employeeGUID == Guid.Empty)
                        _employeeGUID = vkdGroupEmployee.EmployeeGUID;

                    if (_vkdGroupGUID == Guid.Empty)
                        _vkdGroupGUID = vkdGroupEmployee.VKDGroupGUID;

                    // A missing employee or group makes FirstOrDefault return null, and the
                    // property access that follows throws into the catch block.
                    Employee employee = groupAssignment.GetEmployees().Where(e => e.EmployeeGUID == _employeeGUID).FirstOrDefault();
                    employeeName = employee.DisplayName(UserSettings.LastNameFirst);
                    languageId = employee.LanguageID;
                    groupName = groupAssignment.GetVKDGroups().Where(g => g.VKDGroupGUID == _vkdGroupGUID).FirstOrDefault().DisplayName;

                    if (vkdGroupEmployee != null)
                        modelNumber = (ModelNumber)(byte)vkdGroupEmployee.ModelNumber;
                    else
                    {
                        var configuration = _vkd.GetConfiguration();
                        modelNumber = configuration.ModelNumber;
                    }

                    bool collectorOnly = _vkdGroupGUID == garsaTra.VKDGroup.CollectorOnly;

                    // Keytabs currently held by the employee; CreateKeytabs reuses their serials
                    // and MarkVKDReturnedIfNotInNewGroup removes the stale ones from this list.
                    List<DeviceHolderActivity> currentAssignments = groupAssignment.GetVirtualKeytabAssignments(_employeeGUID);
                    List<VKDGroupActivity> uploadList = _vkdGroupActivity;
                    if (uploadList == null)
                        uploadList = groupAssignment.GetGroupActivities(_vkdGroupGUID).ToList();

                    Activity outActivity = groupAssignment.GetActivities().Where(a => a.ActivityGUID == garsaTra.Activities.OutGUID).FirstOrDefault();

                    // The Out entry is always added. Its DisplayOrder of -1 sorts it ahead of
                    // ordinary entries, and UploadCostCodeSetToVKD places it as the first row.
                    uploadList.Add(new VKDGroupActivity()
                    {
                        VKDGroupGUID = _employeeGUID,
                        ActivityGUID = outActivity.ActivityGUID,
                        DisplayOrder = -1
                    });
                    uploadList.First(a => a.ActivityGUID == outActivity.ActivityGUID).SetDescription(outActivity.Description);

                    if (!_worker.CancellationPending)
                    {
                        _worker.ReportProgress(-1, "Checking Cost Codes...");
                        var vkdSettings = groupAssignment.GetSettings();

                        // VKD to Cost Code conversions stop here
                        if (collectorOnly)
                            uploadList.Clear();

                        if (!_worker.CancellationPending)
                        {
                            // Serials must exist before MarkVKDReturnedIfNotInNewGroup runs,
                            // because it matches assignments on activity and serial.
                            uploadList = CreateKeytabs(groupAssignment, employee.EmployeeGUID, vkdSettings.FamilyCode, modelNumber, currentAssignments, uploadList);

                            MarkVKDReturnedIfNotInNewGroup(groupAssignment, currentAssignments, uploadList);
                        }

                        if (!_worker.CancellationPending)
                        {
                            _worker.ReportProgress(-1, "Sending configuration settings...");
                            SendConfigurationToVKD(vkdSettings, modelNumber, collectorOnly, employeeName, groupAssignment.CompanyName);

                            _worker.ReportProgress(-1, string.Format("Clearing Cost Codes on {0}...", _VKDName));
                            // The device's existing activities are cleared even for collector-only
                            // groups, which then receive no new set.
                            _vkd.ClearActivities();

                            if (!collectorOnly)
                            {
                                _worker.ReportProgress(0, "Building Cost Codes Set...");
                                UploadCostCodeSetToVKD(groupAssignment, vkdSettings, uploadList, groupName, languageId);
                            }
                            status = true;
                        }
                    }
                }
                else
                {
                    Log.Information("VKD Not Assigned");
                    status = true;
                }
            }
            catch (Exception ex)
            {
                // Negative percentage with a message; the text tells the user the device is only
                // partly loaded.
                _worker.ReportProgress(-3, string.Format("Connection to {0} interrupted.  Your {0} does " +
                    "NOT have the correct information loaded on it.\r\n\r\nPlease reconnect and update it " +
                    "before you begin using it.", _VKDName));

                Log.Error(ex.Message, ex);
            }

            // Runs after success, failure or cancellation, and persists whatever the steps above
            // changed.
            groupAssignment.Save();

            return status;
        }

        void vkdGroupAssignment_Saved(object sender, EventArgs e)
        {
            if (Saved != null)
            {
                Saved(sender, e);
            }
        }


        /// <summary>
        /// Builds one Activities set that starts with Out and then holds ordered rows with optional
        /// parent headers, and sends it in a single AddActivity call. Progress climbs by 100/Count
        /// per entry, so a list of four entries reports 25, 50, 75 and 100.
        /// </summary>
        void UploadCostCodeSetToVKD(VKDGroupAssignment VKDGroupAssignment, VKDSettings VKDSettings, List<VKDGroupActivity> UploadList, string GroupName, short LanguageID)
        {
            int cnt = 0;

            // Add out button first
            using (Activities firstRow = new Activities())
            {
                // Throws if the list has no Out entry; Process appends one and calls this only for
                // groups that are not collector-only.
                VKDGroupActivity outCostCode = UploadList.First(a => a.ActivityGUID == garsaTra.Activities.OutGUID);
                string outStatusDescription = GetActvityDescriptionByLanguageId(VKDGroupAssignment, outCostCode.ActivityGUID, outCostCode.Description, LanguageID);
                outCostCode.SetDescription(outStatusDescription);
                firstRow.Add(outStatusDescription, outCostCode.SerialNumber, false, 0);
                _worker.ReportProgress((++cnt * 100) / UploadList.Count, string.Format("Adding, {0}...", outStatusDescription));

                // The recorded count includes the Out entry.
                UsageStatistics.Insert("FastTrakker", string.Format("Set: {0} Count: {1}", GroupName, UploadList.Count), null, true);

                // Parents made only of whitespace become empty, so they sort with empty parents
                // and never start a header.
                foreach (VKDGroupActivity task in UploadList.Where(x => string.IsNullOrWhiteSpace(x.Parent) && !string.IsNullOrEmpty(x.Parent)))
                    task.Parent = string.Empty;

                UploadList =
                    UploadList.OrderBy(u => u.DisplayOrder)
                    .ThenBy(u => u.Parent)
                    .ThenBy(u => u.Description).ToList();

                string lastParent = string.Empty;
                int rowCnt = 0;
                byte group = 0;
                foreach (VKDGroupActivity task in UploadList)
                {
                    string statusDescription = GetActvityDescriptionByLanguageId(VKDGroupAssignment, task.ActivityGUID, task.Description, LanguageID);

                    if (task.ActivityGUID != garsaTra.Activities.OutGUID)
                    {
                        _worker.ReportProgress((++cnt * 100) / UploadList.Count, string.Format("Adding, {0}...", statusDescription));

                        // A header row is added only when the parent is non-blank and differs from
                        // the previous one. It resets numbering and takes group 0, and the
                        // following rows use group 1. Rows with a blank parent keep whatever group
                        // and numbering came before.
                        if (lastParent != task.Parent && task.Parent.Trim().Length > 0)
                        {
                            lastParent = task.Parent;
                            rowCnt = 0;
                            group = 0;
                            firstRow.Add(string.Format("{0} >", task.Parent), 0, true, group++);
                        }

                        // With AutoNumber, a parent Site followed by two tasks yields "Site >",
                        // "1. Dig", "2. Fill".
                        if (VKDSettings.AutoNumber)
                            firstRow.Add(string.Format("{0}. {1}", ++rowCnt, statusDescription), Convert.ToUInt64(task.SerialNumber), false, group);
                        else
                            firstRow.Add(string.Format("{0}", statusDescription), Convert.ToUInt64(task.SerialNumber), false, group);
                    }
                }

                _worker.ReportProgress(-1, string.Format("Adding Cost Code Set to {0}...", _VKDName));
                _vkd.AddActivity(firstRow);
            }
        }

        /// <summary>
        /// A language id of 0 keeps the given description. Any other id replaces it with the lookup
        /// result, whatever that returns.
        /// </summary>
        static string GetActvityDescriptionByLanguageId(VKDGroupAssignment VKDGroupAssignment, Guid ActivityGuid, string Description, short LanguageId)
        {
            if (LanguageId != 0)
            {
                Description = VKDGroupAssignment.GetActivityDescriptionByLanguageId(ActivityGuid, LanguageId);
            }
            return Description;
        }

        /// <summary>
        /// Date format: the custom one applies only when it is enabled and non-empty, and otherwise
        /// the current Windows format is used. The cast expects the device to return a
        /// SetConfiguration.
        /// </summary>
        public void SendConfigurationToVKD(VKDSettings VKDSettings, ModelNumber Model, bool CollectorOnly, string EmployeeName, string CompanyName)
        {
            string dateTimeFormat = VKDSettings.DateTimeFormat;
            if (!VKDSettings.CustomDateTimeFormat || dateTimeFormat.Length == 0)
                dateTimeFormat = DateTimeFormat.FromWindowsCurrent();

            SetConfiguration configuration = (SetConfiguration)_vkd.GetConfiguration();
            configuration.FamilyCode = VKDSettings.FamilyCode;
            configuration.IdentifierTimer = VKDSettings.IdentifierTimer;
            configuration.DateTimeFormat = dateTimeFormat;
            configuration.DeviceShutdownDelay = VKDSettings.ShutDownDelay;
            configuration.JobClockSecurityCode = new byte[8];
            configuration.DateTime = DateTime.Now;

            ConfigurationFlags flags = ConfigurationFlags.None;
            // WWSW002 adds the Cyclops flag, and any group that is not collector-only adds the VKD
            // flag. A collector-only WWSW002 therefore gets Cyclops alone.
            if (Model == ModelNumber.WWSW002)
                flags |= ConfigurationFlags.Cyclops;
            if (!CollectorOnly)
                flags |= ConfigurationFlags.VKD;

            configuration.Flags = flags;
            _vkd.SetConfiguration(configuration, true);

            // The employee identifier is "name - company", or just the name when the company is
            // blank. Otherwise the custom identifier is sent.
            if (VKDSettings.Employee)
            {
                if (CompanyName.Trim().Length > 0)
                {
                    _vkd.SetDeviceIdentifier(string.Format("{0} - {1}", EmployeeName.Trim(), CompanyName.Trim()));
                }
                else
                {
                    _vkd.SetDeviceIdentifier(EmployeeName.Trim());
                }
            }
            else
            {
                _vkd.SetDeviceIdentifier(VKDSettings.CustomIdentifier);
            }
        }

        /// <summary>
        /// Gives every entry a serial. An entry reuses the serial of a keytab the employee already
        /// holds for the same activity, or gets a new keytab that is assigned to the employee. The
        /// returned list is a new list over the same entries, whose serials are set in place.
        /// </summary>
        public List<VKDGroupActivity> CreateKeytabs(VKDGroupAssignment VKDGroupAssignment, Guid EmployeeGuid, byte FamilyCode,
            ModelNumber Model, List<DeviceHolderActivity> CurrentAssignments, List<VKDGroupActivity> NewAssignments)
        {
            // The round trip through the "s" format drops fractions of a second.
            DateTime now = Convert.ToDateTime(DateTime.Now.ToString("s"));
            KeytabCRC keytabCRC = new KeytabCRC();
            int cnt = 0;

            List<VKDGroupActivity> uploadList = NewAssignments.ToList();

            HashSet<Guid> keytabsSet = new HashSet<Guid>();
            foreach (DeviceHolderActivity row in CurrentAssignments)
            {
                VKDGroupActivity rec = uploadList.FirstOrDefault(t => t.ActivityGUID == row.ActivityGUID);
                if (rec != null && !keytabsSet.Contains(rec.ActivityGUID))
                {
                    // Characters 2 to 13 of the device serial are read as 12 hex digits, the
                    // middle part of the family-code + serial + CRC layout built below. The set
                    // lets each activity take a serial from only its first matching keytab.
                    rec.SetSerialNumber(Convert.ToUInt64(row.DeviceSerialNumber.Substring(2, 12), 16));
                    cnt++;
                    keytabsSet.Add(rec.ActivityGUID);
                }
            }

            // Reserves numbers for the entries still lacking a serial, the total minus those
            // reused.
            uint nextSerial = VKDGroupAssignment.GetNextActivitySerialNumber(uploadList.Count() - cnt);

            List<Tuple<Guid, Guid, Guid>> addedKeytabs = new List<Tuple<Guid, Guid, Guid>>();
            foreach (VKDGroupActivity task in uploadList)
            {
                if (task.SerialNumber == 0)
                {
                    string fullSerialNumber = string.Empty;
                    ulong activitySerialNumber = 0;

                    // Build the next activity serial number from existing one until the number has not been used
                    activitySerialNumber = VKDGroupAssignment.BuildActivitySerialNumber(nextSerial);
                    nextSerial++;

                    // Family code 0x1A and serial 0x3F give "1A00000000003F", and then the CRC of
                    // that text is appended.
                    fullSerialNumber = string.Format("{0:X2}{1:X12}", FamilyCode, activitySerialNumber);
                    fullSerialNumber += keytabCRC.GenerateCRC(fullSerialNumber);

                    task.SetSerialNumber(activitySerialNumber);

                    // WWSW002 gets the Pro keytab type.
                    Guid addedKeytabGuid = VKDGroupAssignment.AddKeytab(fullSerialNumber, Model == ModelNumber.WWSW002 ? KeytabType.VirtualKeytabPro : KeytabType.VirtualKeytab);

                    addedKeytabs.Add(new Tuple<Guid, Guid, Guid>(EmployeeGuid, addedKeytabGuid, task.ActivityGUID));
                }
            }

            if (addedKeytabs.Count > 0)
            {
                // The new keytabs are saved first, and only then assigned to the employee, all
                // with the same truncated timestamp.
                VKDGroupAssignment.Save();
                foreach (Tuple<Guid, Guid, Guid> k in addedKeytabs)
                {
                    VKDGroupAssignment.AssignKeytabToEmployee(k.Item1, k.Item2, k.Item3, now);
                }
            }

            return uploadList;
        }

        /// <summary>
        /// Left join on activity and 48-bit serial. Any current assignment with no new entry of the
        /// same activity and serial is marked returned and removed from the caller's list.
        /// </summary>
        public void MarkVKDReturnedIfNotInNewGroup(VKDGroupAssignment VKDGroupAssignment, List<DeviceHolderActivity> CurrentAssignments, List<VKDGroupActivity> NewAssignments)
        {
            var returnAssignments = (from c in CurrentAssignments.AsEnumerable()
                                     join n in NewAssignments on new { c.ActivityGUID, Serial = Convert.ToUInt64(c.DeviceSerialNumber.Substring(2, 12), 16) }
                                     equals new { n.ActivityGUID, Serial = n.SerialNumber } into loj
                                     from nu in loj.DefaultIfEmpty()
                                     where nu == null
                                     select c).ToList();

            DateTime markReturnedDate;
            DateTime now = DateTime.Now;
            now = Convert.ToDateTime(now.ToString("s"));
            // Returned one second before the current time, truncated to whole seconds.
            markReturnedDate = now.AddSeconds(-1);

            foreach (DeviceHolderActivity row in returnAssignments)
            {
                VKDGroupAssignment.MarkReturned(row, markReturnedDate, "Not in new VKD Group");
                // Removal is safe here because the loop walks the separate returnAssignments list.
                CurrentAssignments.Remove(row);
            }
        }

        /// <summary>
        /// Holds nothing to release; the Activities set is disposed inside UploadCostCodeSetToVKD.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
