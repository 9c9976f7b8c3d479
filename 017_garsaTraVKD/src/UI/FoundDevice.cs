/*
 * Handles a device that has just been plugged in by showing task dialogs and running device
 * commands. Setup is the main path: it may pull pending Pro sessions and check the firmware. Only
 * when that check fails does it go on to DeviceSerialNumber, which opens either the
 * assign-employee flow or the existing-assignment dialog. Both flows end in UpdateDevice and
 * return the employee GUID that is chosen. BootloaderMode is a separate path for a device that
 * failed a firmware update. It shares one static DisconnectForm with UpdateFirmWare.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using WindowsTaskDialog;
using garsaTra.Common;
using garsaTra.Logging;
using garsaTra.VKD.Business;
using MitaTo.DependencyResolution;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.VKD.UI
{
    public class FoundDevice
    {
        /// <summary>
        /// One form instance is shared by every call: BootloaderMode hides it before its dialog,
        /// and UpdateFirmWare shows it modally when the firmware command reports failure.
        /// </summary>
        private static readonly DisconnectForm disconnectMessageBox = new DisconnectForm();

        /// <summary>
        /// Offers to retry the firmware update and runs it only when the user picks button 1001.
        /// Any other choice, or closing the dialog, does nothing, and exceptions are logged rather
        /// than rethrown.
        /// </summary>
        public static void BootloaderMode(IWin32Window Owner)
        {
            string vkdName = "FastTrakker Pro";
            
            try
            {
                TaskDialog d = new TaskDialog();

                d.WindowTitle = string.Format("{0} Connected", vkdName);
                d.MainIcon = TaskDialogIcon.Information;
                d.MainInstruction = string.Format("A {0} failed to update", vkdName);
                d.Content = string.Format("This {0} appears to have failed to update to the latest firmware.", vkdName);
                d.UseCommandLinks = true;

                List<TaskDialogButton> buttons = new List<TaskDialogButton>(2);
                buttons.Add(new TaskDialogButton(1001, "Update Firmware Now"));
                buttons.Add(new TaskDialogButton(1002, "Update Later"));
                d.DefaultButton = 1001;
                d.Buttons = buttons.ToArray();

                d.Width = 250;
                d.PositionRelativeToWindow = true;

                disconnectMessageBox.Hide();

                var Result = d.Show(Owner);

                if (Result == 1001)
                {
                    UpdateFirmWare(Owner);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }

        private static void UpdateFirmWare(IWin32Window owner)
        {
            bool result;

            // The command object is disposed before the failure form is shown, so the modal
            // DisconnectForm does not block while the command is still held open.
            using (UICommands Command = new UICommands())
            {
                result = Command.Process(owner, Commands.UpdateFirmware);
            }
            if (!result)
            {
                disconnectMessageBox.ShowDialog();
            }
        }

        /// <summary>
        /// Convenience overload that starts with no known employee, so the result comes only from
        /// the assignment flows or stays Guid.Empty.
        /// </summary>
        public static Guid Setup(IWin32Window Owner, GetConfiguration Configuration, List<VKDGroupActivity> VKDGroupActivity = null)
        {
            return Setup(Owner, Configuration, Guid.Empty, VKDGroupActivity);
        }
        public static Guid Setup(IWin32Window Owner, GetConfiguration Configuration, Guid EmployeeGuid, List<VKDGroupActivity> VKDGroupActivity = null)
        {
            // X8 writes the serial as eight upper-case hex digits, so 0x1A2B is logged as
            // 00001A2B.
            Log.Information("VKD Connected: {0}", Configuration.SerialNumber.ToString("X8"));

            string vkdName = "FastTrakker";
            if (Configuration.ModelNumber == ModelNumber.ProModel) vkdName += " Pro";

            var records = Configuration.NumberOfCollections;

            // Working stays true when CheckVersion returns true and is cleared only on the path
            // that goes on to assignment.
            VKD.Working = true;

            // Only Pro devices with pending sessions are offered collection; for any other device,
            // records keeps its value and is passed on unchanged.
            if ((Configuration.ModelNumber == ModelNumber.ProModel) && (records > 0))
            {
                try
                {
                    TaskDialog d = new TaskDialog();
                    d.WindowTitle = string.Format("{0} Connected", vkdName);
                    d.MainIcon = TaskDialogIcon.Information;
                    d.MainInstruction = string.Format("This {1} ({0:X8}) has uncollected sessions", Configuration.SerialNumber, vkdName);
                    // The verb and plural follow the count: 1 gives "There is 1 session to
                    // process." and 3 gives "There are 3 sessions to process."
                    d.Content = string.Format("There {0} {1} session{2} to process. \r\n",
                        records != 1 ? "are" : "is",
                        records,
                        records != 1 ? "s" : "");

                    d.UseCommandLinks = true;
                    List<TaskDialogButton> buttons = new List<TaskDialogButton>(2);
                    buttons.Add(new TaskDialogButton(1001, "Process sessions now"));
                    d.DefaultButton = 1001;
                    d.Buttons = buttons.ToArray();

                    d.Width = 250;
                    d.PositionRelativeToWindow = true;

                    var Result = d.Show(Owner);

                    // GetTimeRecords runs once the dialog closes, whatever button was returned. On
                    // success SyncComplete is set to 1. On failure records becomes 0, so the later
                    // dialogs do not report sessions that were not downloaded.
                    using (UICommands Command = new UICommands())
                    {
                        if (Command.Process(Owner, Commands.GetTimeRecords))
                        {
                            using (Settings s = new Settings())
                            {
                                s.SyncComplete = 1;
                            }
                        }
                        else
                            records = 0;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message, ex);
                    // An exception also zeroes records for the same reason as a failed command.
                    records = 0;
                }
            }

            if (!VKDFirmware.CheckVersion(Owner, Configuration))
            {
                VKD.Working = false;
                // The returned GUID replaces the caller's, so a cancelled assignment can turn a
                // known employee into Guid.Empty.
                EmployeeGuid = DeviceSerialNumber(Owner, Configuration.ModelNumber, Configuration.SerialNumber, EmployeeGuid, records, Configuration.DateTime, VKDGroupActivity);
            }

            return EmployeeGuid;
        }

        /// <summary>
        /// Looks up the existing assignment by serial number. With no employee, it shows the Pro
        /// session count, if any, and goes straight to AssignEmployee with Guid.Empty. Otherwise it
        /// shows the Assigned dialog with the stored names.
        /// </summary>
        static Guid DeviceSerialNumber(IWin32Window owner, ModelNumber model, uint deviceSerialNumber, Guid employeeGUID, int numberOfCollections, DateTime dateTime, List<VKDGroupActivity> VKDGroupActivity)
        {
            string vkdName = "FastTrakker";
            if (model == ModelNumber.ProModel) vkdName += " Pro";

            using (EmployeeVKDGroup EmpVKDGrp = new EmployeeVKDGroup())
            {
                EmpVKDGrp.Load(deviceSerialNumber);
                if (EmpVKDGrp.EmployeeGUID == Guid.Empty)
                {
                    if ((model == ModelNumber.ProModel) && (numberOfCollections > 0))
                        MessageBox.Show(owner,
                        string.Format("\r\nThere {0} {1:N0} session{2} downloaded from this {3}.",
                        numberOfCollections == 1 ? "was" : "were",
                        numberOfCollections,
                        numberOfCollections == 1 ? "" : "s",
                        vkdName),
                        vkdName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    employeeGUID = AssignEmployee(owner, model, deviceSerialNumber, EmpVKDGrp.EmployeeGUID, VKDGroupActivity);
                }
                else
                    employeeGUID = Assigned(owner, model, deviceSerialNumber, EmpVKDGrp.EmployeeGUID, EmpVKDGrp.DisplayName, EmpVKDGrp.VKDGroupDisplayName, numberOfCollections, dateTime, VKDGroupActivity);
            }

            return employeeGUID;
        }

        static Guid Assigned(IWin32Window owner, ModelNumber model, uint deviceSerialNumber, Guid employeeGUID, string employeeName, string groupName, int numberOfCollections, DateTime dateTime, List<VKDGroupActivity> VKDGroupActivity)
        {
            string vkdName = "FastTrakker";
            if (model == ModelNumber.ProModel) vkdName += " Pro";

            // Status 0 counts as disabled. In that case the Update button is left out and the
            // heading asks for reassignment, so the only command links are a different employee or
            // Ignore.
            bool isAssignedEmployeeDisabled = IsAssignedEmployeeDisabled(employeeGUID);

            TaskDialog d = new TaskDialog();
            d.WindowTitle = string.Format("Existing {0} Found", vkdName);
            d.MainIcon = TaskDialogIcon.Information;
            d.MainInstruction = GetInstructionMessage(deviceSerialNumber, vkdName, isAssignedEmployeeDisabled);
            StringBuilder sb = new StringBuilder();
            // The employee and group lines appear only for a non-empty GUID; the blank line at 182
            // separates them from the Pro details.
            if (employeeGUID != Guid.Empty) sb.AppendFormat("Employee:  {0}\r\nGroup:  {1}", employeeName, groupName);
            if (model == ModelNumber.ProModel)
            {
                if (sb.Length > 0)
                    sb.Append("\r\n");

                if (numberOfCollections > 0)
                    sb.AppendFormat("\r\nThere {0} {1:N0} session{2} downloaded from this {3}.",
                    numberOfCollections == 1 ? "was" : "were",
                    numberOfCollections,
                    numberOfCollections == 1 ? "" : "s",
                    vkdName);

                // A device time in year 1970 is not shown, and it also suppresses the Ignore
                // button below.
                if (dateTime.Year != 1970)
                    sb.AppendFormat("\r\nThe current time on this {1} is:  {0:" + garsaTra.Common.DateTimeMethods.GetShortDateTimePattern + "}", dateTime, vkdName);
            }
            d.Content = sb.ToString();

            d.UseCommandLinks = true;
            d.CommonButtons = TaskDialogCommonButtons.Cancel;
            List<TaskDialogButton> buttons = new List<TaskDialogButton>(2);
            if (!isAssignedEmployeeDisabled)
                buttons.Add(new TaskDialogButton(1001, string.Format("&Update this {0}", vkdName)));
            buttons.Add(new TaskDialogButton(1002, string.Format("Assign this {0} to a DIFFERENT employee", vkdName)));
            // TimeSpan.Days truncates toward zero, so any device time less than a full day ahead
            // of or behind the PC clock gives 0. For example, 23 hours ahead gives 0, but 25 hours
            // behind gives -1 and hides Ignore.
            if (((dateTime - DateTime.Now).Days == 0) && (dateTime.Year != 1970))
                buttons.Add(new TaskDialogButton(1003, string.Format("&Ignore {0} and continue working", vkdName)));
            d.DefaultButton = 1001;
            d.Buttons = buttons.ToArray();

            d.Width = 250;
            d.PositionRelativeToWindow = true;

            int Result = d.Show(owner);

            // Cancel and Ignore (1003) match no case, so the device is left untouched and the
            // current employee GUID is returned.
            switch (Result)
            {
                case 1001:
                    UpdateDevice(owner, model, deviceSerialNumber, employeeGUID, VKDGroupActivity);
                    break;
                case 1002:
                    employeeGUID = AssignEmployee(owner, model, deviceSerialNumber, employeeGUID, VKDGroupActivity);
                    break;
            }
            return employeeGUID;
        }

        /// <summary>
        /// With an active employee the heading reads "This FastTrakker (00001A2B) is currently
        /// assigned."; when disabled, the inactive-employee text is inserted before the final
        /// period.
        /// </summary>
        private static string GetInstructionMessage(uint deviceSerialNumber, string vkdName, bool isAssignedEmployeeDisabled)
        {
            var message = "";
            if (isAssignedEmployeeDisabled)
            {
                message = " to an inactive employee. Please re-assign it to an active employee";
            }
            return string.Format("This {1} ({0:X8}) is currently assigned{2}.", deviceSerialNumber, vkdName, message);
        }

        private static bool IsAssignedEmployeeDisabled(Guid employeeGuid)
        {
            using (Employee employee = new Employee(employeeGuid))
            {
                return employee.Status == 0;
            }
        }

        /// <summary>
        /// Sends the activity list for the employee to the device. The confirmation box appears
        /// only when the command reports success; a failure shows nothing here.
        /// </summary>
        private static void UpdateDevice(IWin32Window Owner, ModelNumber Model, uint DeviceSerialNumber, Guid EmployeeGUID, List<VKDGroupActivity> VKDGroupActivity)
        {
            string vkdName = "FastTrakker";
            if (Model == ModelNumber.ProModel) vkdName += " Pro";

            bool result = false;
            using (UICommands Command = new UICommands())
                result = Command.Process(Owner, Commands.AddActivities, DeviceSerialNumber, EmployeeGUID, VKDGroupActivity);

            if (result)
                MessageBox.Show(Owner, string.Format("{0} has been updated.\r\n\r\nYou can unplug the {0} ({1:X8}).", vkdName, DeviceSerialNumber), string.Format("{0} Updated", vkdName), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Cancelling the form returns Guid.Empty and skips UpdateDevice, so the device is not
        /// written.
        /// </summary>
        private static Guid AssignEmployee(IWin32Window Owner, ModelNumber Model, uint DeviceSerialNumber, Guid EmployeeGUID, List<VKDGroupActivity> VKDGroupActivity)
        {
            Guid OriginalEmployeeGuid = EmployeeGUID;

            using (AssignEmployee f = new AssignEmployee(Model, DeviceSerialNumber, EmployeeGUID, VKDGroupActivity))
            {
                if (f.ShowDialog(Owner) == DialogResult.OK)
                    EmployeeGUID = f.EmployeeGUID;
                else
                    EmployeeGUID = Guid.Empty;
            }

            // Any change away from a previous employee releases their virtual keytabs, and a
            // cancel counts as such a change. For example, original A with result B releases A,
            // original A with a cancel also releases A, and original empty releases nothing.
            if ((OriginalEmployeeGuid != Guid.Empty)
                && (OriginalEmployeeGuid != EmployeeGUID))
                UnassignVirtualKeytabs(OriginalEmployeeGuid);

            if (EmployeeGUID != Guid.Empty)
                UpdateDevice(Owner, Model, DeviceSerialNumber, EmployeeGUID, VKDGroupActivity);

            return EmployeeGUID;
        }

        private static void UnassignVirtualKeytabs(Guid OriginalEmployeeGuid)
        {

            // set return datetime to 1 second ago so it doesn't look like a pair of splits
            DateTime AdjustedDateTime = Convert.ToDateTime(DateTime.Now.ToString("s"));

            // The round trip through the sortable "s" format drops the fractional seconds. For
            // example, 10:15:30.742 becomes 10:15:30, and after AddSeconds(-1) the return is
            // stamped 10:15:29.
            VKDGroupAssignment @object = IoC.Get<VKDGroupAssignment>();
            // The return is recorded against the previous employee with the reason text "VKD
            // Moved".
            @object.MarkReturned(OriginalEmployeeGuid, AdjustedDateTime.AddSeconds(-1), "VKD Moved");
        }
    }
}
