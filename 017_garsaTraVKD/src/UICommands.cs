/*
 * Runs a VKD operation through the modal Connect dialog and keeps the configuration it read. Each
 * Process call first drops the previous configuration, records a usage statistic and shows the
 * dialog. It returns true only when the dialog closes with OK, then stores
 * connect.GetConfiguration for the GetConfiguration property.
 */
using System;
using System.Collections.Generic;
using garsaTra.Common;
using System.Windows.Forms;
using garsaTra.VKD.UI;

namespace garsaTra.VKD
{
    public class UICommands : IDisposable
    {
        GetConfiguration _getConfiguration = null;
        public GetConfiguration GetConfiguration { get { return _getConfiguration; } }

        /// <summary>
        /// An exception while the dialog runs is logged and swallowed. If ShowDialog throws, the
        /// method returns false and GetConfiguration stays null.
        /// </summary>
        public bool Process(IWin32Window Owner, Commands CommandToProcess)
        {
            SetFieldsToNull();
            bool rc = false;

            UsageStatistics.Insert("VKD", CommandToProcess.ToString(), null, true);
            using (Connect connect = new Connect(CommandToProcess))
            {
                try
                {
                    rc = (connect.ShowDialog(Owner) == DialogResult.OK);
                    _getConfiguration = connect.GetConfiguration;
                }
                catch (Exception ex)
                {
                    Logging.Log.Error("VKD UICommands " + CommandToProcess.ToString() + ", " + ex.Message, ex);
                }
            }

            return rc;
        }

        /// <summary>
        /// Unlike the overload above, this one does not catch exceptions; they reach the caller.
        /// The serial number, holder GUID and optional group activities go to Connect as given.
        /// </summary>
        public bool Process(IWin32Window Owner, Commands CommandToProcess, uint SerialNumber, System.Guid HolderGUID, List<EntityFramework.Entities.VKDGroupActivity> VKDGroupActivity = null)
        {
            SetFieldsToNull();
            bool rc = false;

            UsageStatistics.Insert("VKD", CommandToProcess.ToString(), null, true);
            using (Connect connect = new Connect(CommandToProcess, SerialNumber, HolderGUID, VKDGroupActivity))
            {
                rc = (connect.ShowDialog(Owner) == DialogResult.OK);
                _getConfiguration = connect.GetConfiguration;
            }
            return rc;
        }

        /// <summary>
        /// Disposing only drops the cached configuration; each Process call's using block has
        /// already disposed its Connect dialog.
        /// </summary>
        public void Dispose()
        {
            SetFieldsToNull();
        }

        public void SetFieldsToNull()
        {
            _getConfiguration = null;
        }
    }
}
