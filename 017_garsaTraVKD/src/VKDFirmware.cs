/*
 * Decides, once a device's configuration is known, whether to offer a firmware update, and starts
 * the update through the UI command layer if the user accepts. CheckVersion prompts only for a
 * Cyclops whose reported firmware is below the latest bundled version. Any other model, or an
 * up-to-date Cyclops, returns false without showing anything.
 */
using garsaTra.Common;
using garsaTra.VKD;
using garsaTra.VKD.Firmware;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WindowsTaskDialog;

namespace garsaTra.VKD
{
    public class VKDFirmware
    {
        /// <summary>
        /// Custom ids for the two command-link buttons; TaskDialog.Show returns the id of the
        /// chosen one, which is how the answer is read.
        /// </summary>
        private const int UpdateNowButtonId = 1001;
        private const int UpdateLaterButtonId = 1002;

        public static bool CheckVersion(IWin32Window Owner, GetConfiguration Configuration) {
            bool returnValue = false;

            if (Configuration.ModelNumber == ModelNumber.Cyclops) {
                if (Configuration.Firmware < Firmware.Version.CyclopsLatestVersion) {
                    returnValue = AskToUpdateFirmware(Owner, Configuration);
                }
            }

            return returnValue;
        }

        private static bool AskToUpdateFirmware(IWin32Window Owner, GetConfiguration Configuration) {

            bool returnValue = false;
            
            string title = "FastTrakker Pro";

            TaskDialog dialog = new TaskDialog();
            dialog.WindowTitle = String.Format("{0} Connected", title);
            dialog.MainIcon = TaskDialogIcon.Information;
            // The serial number is formatted as 8 uppercase hex digits, so serial 0x1A2B shows as
            // 00001A2B.
            dialog.MainInstruction = String.Format("This {1} ({0:X8}) should be updated.", Configuration.SerialNumber, title);
            System.Text.StringBuilder content = new System.Text.StringBuilder();
            content.AppendFormat("There is new firmware available for the {0}.\r\n", title);

            foreach (string bullet in Firmware.Version.CyclopsBulletPoints) {
                content.AppendFormat("\r\n{0}", bullet);
            }

            dialog.Content = content.ToString();
            dialog.UseCommandLinks = true;
            List<TaskDialogButton> buttons = new List<TaskDialogButton>(2);
            buttons.Add(new TaskDialogButton(UpdateNowButtonId, "Update Firmware Now"));
            buttons.Add(new TaskDialogButton(UpdateLaterButtonId, "Update Later"));

            dialog.DefaultButton = UpdateNowButtonId;
            dialog.Buttons = buttons.ToArray();

            dialog.Width = 250;
            dialog.PositionRelativeToWindow = true;

            int result = dialog.Show(Owner);

            // Only Update Now returns true, after the UpdateFirmware command has been processed.
            // Update Later or any other result returns false.
            if (result == UpdateNowButtonId) {
                returnValue = true;
                using (UICommands commands = new UICommands()) {
                    commands.Process(Owner, Commands.UpdateFirmware);
                }
            }

            return returnValue;
        }
    }
}
