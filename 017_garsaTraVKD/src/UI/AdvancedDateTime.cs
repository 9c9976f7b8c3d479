/*
 * Lets the user edit a date/time format written in the device's notation and shows the current
 * time rendered in it as a live example under the box. Each text change converts the format with
 * garsaTra.VKD.DateTimeFormat.FromVKDFormat and redraws the example. OK closes with
 * DialogResult.OK only while that conversion does not return the "-INVALID-" marker, and Cancel
 * closes through its DialogResult. After OK the caller reads the edited text back through
 * DateTimeFormat.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace garsaTra.VKD.UI
{
    /// <summary>
    /// Edits the date/time format in the device's own notation (DateTimeFormat) with an example of
    /// the current time; OK is refused while the format is invalid.
    /// </summary>
    public class AdvancedDateTime : Form
    {
        private TextBox txtFormat;
        private Label lblExample;
        private Button btnOK;
        private Button btnCancel;

        public AdvancedDateTime(string DateTimeFormat)
        {
            txtFormat = new TextBox();
            lblExample = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            txtFormat.Location = new Point(12, 12);
            txtFormat.Size = new Size(240, 20);
            txtFormat.MaxLength = 20;
            txtFormat.Text = DateTimeFormat;
            // The handler is attached after Text is set, so the initial text raises no example
            // update here.
            txtFormat.TextChanged += (s, e) => DisplayExample();

            lblExample.Location = new Point(12, 40);
            lblExample.Size = new Size(240, 20);

            btnOK.Location = new Point(96, 68);
            btnOK.Size = new Size(75, 23);
            btnOK.Text = "OK";
            // Unlike Cancel, OK carries no DialogResult of its own, so clicking it or pressing
            // Enter closes the dialog only when btnOK_Click sets one.
            btnOK.Click += btnOK_Click;

            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(177, 68);
            btnCancel.Size = new Size(75, 23);
            btnCancel.Text = "Cancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(264, 100);
            Controls.Add(txtFormat);
            Controls.Add(lblExample);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Date/Time Format";
            ResumeLayout(false);

            // Draws the example once for the starting format, because setting Text above happened
            // before the TextChanged handler existed.
            DisplayExample();
        }

        /// <summary>
        /// The format in the device's notation.
        /// </summary>
        public string DateTimeFormat
        {
            get { return txtFormat.Text; }
        }

        private bool IsValid
        {
            // Any converted string other than the "-INVALID-" marker counts as valid, and the
            // marker is matched ignoring case.
            get { return !garsaTra.VKD.DateTimeFormat.FromVKDFormat(txtFormat.Text).Equals("-INVALID-", StringComparison.CurrentCultureIgnoreCase); }
        }

        private void DisplayExample()
        {
            // A format that passes IsValid can still make DateTime.ToString throw FormatException,
            // and that case shows the same "Invalid format" text. OK still accepts such a format
            // because btnOK_Click checks only IsValid.
            try
            {
                lblExample.Text = IsValid ? DateTime.Now.ToString(garsaTra.VKD.DateTimeFormat.FromVKDFormat(txtFormat.Text)) : "Invalid format";
            }
            catch (FormatException)
            {
                lblExample.Text = "Invalid format";
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // When the format is invalid, no DialogResult is set and the dialog stays open so the
            // user can correct the text.
            if (IsValid)
                DialogResult = DialogResult.OK;
        }
    }
}
