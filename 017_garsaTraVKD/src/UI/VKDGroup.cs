/*
 * Creates a new cost code set under the name typed in, and closes with OK only after the set has
 * been added.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace garsaTra.VKD.UI
{
    /// <summary>
    /// Adds a cost code set (a garsaTra.VKDGroup) under the name entered; the screen opens it from
    /// its VKDAddGroup command.
    /// </summary>
    public class VKDGroup : Form
    {
        private Label lblName;
        private TextBox txtName;
        private Button btnOK;
        private Button btnCancel;

        public VKDGroup()
        {
            lblName = new Label();
            txtName = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            lblName.Location = new Point(12, 15);
            lblName.Size = new Size(60, 20);
            lblName.Text = "Name:";

            txtName.Location = new Point(76, 12);
            txtName.Size = new Size(176, 20);

            btnOK.Location = new Point(96, 44);
            btnOK.Size = new Size(75, 23);
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;

            // Cancel closes through its DialogResult alone and creates nothing.
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(177, 44);
            btnCancel.Size = new Size(75, 23);
            btnCancel.Text = "Cancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(264, 76);
            Controls.Add(lblName);
            Controls.Add(txtName);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add Cost Code Set";
            ResumeLayout(false);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only name keeps the dialog open with nothing added. The check
            // trims the name, but DisplayName stores the text as typed, leading and trailing
            // spaces included.
            if (txtName.Text.Trim().Length == 0)
                return;

            garsaTra.VKDGroup group = new garsaTra.VKDGroup();
            group.DisplayName = txtName.Text;
            // The set is added before OK is set, so OK means Add returned. If Add throws, no
            // DialogResult is set.
            group.Add();
            DialogResult = DialogResult.OK;
        }
    }
}
