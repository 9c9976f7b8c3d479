using System;
using System.Drawing;
using System.Windows.Forms;

namespace garsaTra.VKD.UI
{
    /// <summary>
    /// Asks the user to unplug the device and plug it in again, as FoundDevice shows it after a
    /// failed firmware update; the device then comes back through its plug-in event.
    /// </summary>
    public class DisconnectForm : Form
    {
        private Label lblMessage;
        private Button btnOK;

        public DisconnectForm()
        {
            lblMessage = new Label();
            btnOK = new Button();
            SuspendLayout();

            lblMessage.Location = new Point(12, 12);
            lblMessage.Size = new Size(320, 48);
            lblMessage.Text = "Disconnect the device, wait a few seconds and then connect it again.";

            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(257, 68);
            btnOK.Size = new Size(75, 23);
            btnOK.Text = "OK";

            AcceptButton = btnOK;
            ClientSize = new Size(344, 100);
            Controls.Add(lblMessage);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Disconnect";
            ResumeLayout(false);
        }
    }
}
