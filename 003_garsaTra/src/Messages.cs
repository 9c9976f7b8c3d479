/*
 * Shows the user one of three database problems (older, newer or unreachable) and returns the
 * dialog result. PromptForUpdate turns the older and unreachable notices from OK boxes into Yes/No
 * questions, so the caller can act on the answer.
 */
using System;
using System.Windows.Forms;
using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    public class Messages
    {
        public static DialogResult ShowMessage(MessageType Type, IWin32Window Owner, string ApplicationName, bool PromptForUpdate, string url)
        {
            // Stays Ignore when the message type matches none of the cases, and no dialog is
            // shown.
            DialogResult dr = DialogResult.Ignore;

            // The expected version is trimmed to the text after its last dot, as in the
            // newer-database dialog.
            string expecting = Connections.Version.Substring(Connections.Version.LastIndexOf('.') + 1);

            switch (Type)
            {
                case MessageType.DATABASE_OLD:
                    if (PromptForUpdate)
                    {
                        dr = MessageBox.Show(Owner, "Your database needs to be updated to version " + expecting + ".\r\n\r\nWould you like to upgrade to that version now?", ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        dr = MessageBox.Show(Owner, "Your database needs to be updated to version " + expecting + ".\r\n\r\nPlease run TimeSummit to update to the new version.", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    break;
                case MessageType.DATABASE_NEW:
                    // A newer database gets its own dialog, which is disposed once it closes; its
                    // OK button returns OK.
                    using (DatabaseNewer newer = new DatabaseNewer(ApplicationName, url))
                    {
                        dr = newer.ShowDialog(Owner);
                    }
                    break;
                case MessageType.CONNECT_FAILED:
                    if (PromptForUpdate)
                    {
                        // The server and database names come from Connections and are tab-aligned
                        // under their captions.
                        dr = MessageBox.Show(Owner, "There was a problem connecting to the database.\r\n\r\nServer:\t" + Connections.Server + "\r\nDatabase:\t" + Connections.Database + "\r\n\r\nDo you want to run TimeSummit Utilities to update these settings now?", ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                    }
                    else
                    {
                        dr = MessageBox.Show(Owner, "There was a problem connecting to the database.\r\n\r\nServer:\t" + Connections.Server + "\r\nDatabase:\t" + Connections.Database + "\r\n\r\nRun TimeSummit Utilities to update these settings.", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    break;
            }
            return dr;
        }
    }
}
