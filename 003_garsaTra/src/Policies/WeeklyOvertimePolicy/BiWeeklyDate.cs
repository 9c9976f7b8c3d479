/*
 * The picker shows the stored date when one is set. On OK, the handler stores the picked day
 * adjusted by SetDateToDayOfWeek against StartPayWeek, and then the button's DialogResult closes
 * the form. Cancel leaves the setting as it was.
 */
using System;
using System.Windows.Forms;
using garsaTra.Common;

namespace garsaTra.Policies.WeeklyOvertimePolicy
{
    /// <summary>
    /// Asks for the first day of a two-week overtime period and stores it, moved back to the pay
    /// week's start day, as the WeeklyOT2WeekDate setting.
    /// </summary>
    public class BiWeeklyDate : Form
    {
        private readonly DateTimePicker dtpDate = new DateTimePicker { Format = DateTimePickerFormat.Short, Dock = DockStyle.Top };
        private readonly Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
        private readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };

        public BiWeeklyDate()
        {
            Text = "Two Week Overtime";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(300, 100);
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(btnOK);
            buttons.Controls.Add(btnCancel);
            Controls.Add(dtpDate);
            Controls.Add(new Label { Text = "First day of a two-week overtime period:", Dock = DockStyle.Top });
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            using (Settings s = new Settings())
            {
                // Zero ticks means the setting was never stored, so the picker keeps its own
                // default.
                if (s.WeeklyOT2WeekDate.Ticks != 0)
                    dtpDate.Value = s.WeeklyOT2WeekDate;
            }
            btnOK.Click += btnOK_Click;
        }

        public DateTime Date
        {
            // Only the date part is returned; the time is dropped.
            get { return dtpDate.Value.Date; }
            set { dtpDate.Value = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            using (Settings s = new Settings())
            {
                // The picked date, not the earlier stored one, is adjusted, and the time is
                // stripped again before saving.
                s.WeeklyOT2WeekDate = DateTimeMethods.SetDateToDayOfWeek(s.StartPayWeek, Date, -1, false).Date;
                s.Save();
            }
        }
    }
}
