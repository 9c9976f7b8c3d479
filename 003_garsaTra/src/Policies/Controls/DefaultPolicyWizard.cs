/*
 * Runs a wizard that sets the first day of the work week and turns the weekly and daily overtime
 * policies on or off. The constructor builds one WeeklyOvertime and one DailyOvertime from fixed
 * policy-group keys. It docks each policy's settings control into its page panel and copies each
 * Enabled flag into its checkbox. The checkbox handlers update Enabled right away, and
 * SavePolicies writes both policies on Finish or when the advanced link is clicked. Leaving the
 * day page stores the chosen day in Settings and may open a BiWeeklyDate dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.Policies.DailyOvertimePolicy;
using garsaTra.Policies.PolicyGroups.UI;
using garsaTra.Policies.WeeklyOvertimePolicy;
using garsaTra.Resources;
using garsaTra.Resources.Icons;
using DevExpress.XtraWizard;
using Icon = garsaTra.Resources.Icons.Icon;

namespace garsaTra.Policies.Controls
{
    public partial class DefaultPolicyWizard : Form
    {
        private const string DefaultWeeklyPolicyGroupPolicy = "4DEE5FF9-0288-42D1-82BA-F5C087CA32B0";
        private const string DefaultDailyPolicyGroupPolicy = "7C20017E-4ECC-4FD0-82AC-5EB31ECFC116";
        
        /// <summary>
        /// These two instances are created once in the constructor and shared by the checkbox
        /// handlers and SavePolicies.
        /// </summary>
        private readonly WeeklyOvertime _weekly;
        private readonly DailyOvertime _daily;

        public DefaultPolicyWizard()
        {
            InitializeComponent();

            this.Icon = Resource.GetIcon(garsaTra.Resources.Icons.Icon.GarsaTra);
            pbDayOfWeek.Image = Resource.GetIcon(garsaTra.Resources.Icons.Icon.CalendarFull, IconSizes.FortyEight).ToBitmap();
            
            //set the controls withing the custom pages to the default settings
            _weekly = new WeeklyOvertime(DefaultWeeklyPolicyGroupPolicy);
            _daily = new DailyOvertime(DefaultDailyPolicyGroupPolicy);

            // Must run after both fields are assigned, because LoadPolicy reads their Enabled
            // flags.
            LoadPolicy(_weekly.Settings(), pnlWeekly);
            LoadPolicy(_daily.Settings(), pnlDaily);

            chkDaily.Checked = _daily.Enabled;
            chkUseWeekly.Checked = _weekly.Enabled;

            LoadDayOfWeek();
        }

        private void LoadDayOfWeek()
        {
            // The list is filled only when empty, so a second call adds no duplicate days. Setting
            // Text to the stored day's name selects the item whose ToString matches it.
            if (cbStartPayWeek.Items.Count == 0)
            {
                foreach (int day in Enum.GetValues(typeof(DayOfWeek)))
                {
                    cbStartPayWeek.Items.Add((DayOfWeek)Enum.ToObject(typeof(DayOfWeek), day));
                }
                using (var s = new Settings())
                {
                    cbStartPayWeek.Text = s.StartPayWeek.ToString();
                }
            }
        }

        private void LoadPolicy(Control Settings, Control ParentContainer)
        {
            Settings.Parent = ParentContainer;
            Settings.Dock = DockStyle.Fill;
            // Any panel other than pnlDaily takes the weekly flag. The flag is read only here; the
            // checkbox handlers do not change this control's Enabled state later.
            Settings.Enabled = ParentContainer == pnlDaily ? _daily.Enabled : _weekly.Enabled;
            Settings.Show();
            Settings.Invalidate(true);
        }

        private void wizControl_FinishClick(object sender, CancelEventArgs e)
        {
            SavePolicies();

            using (var s = new Settings())
            {
                // A tick count of zero is DateTime's default, so the dialog opens only for an
                // enabled two-week policy with no date set yet. e.Cancel is never set, so
                // returning here does not cancel Finish.
                if (_weekly.Enabled 
                    && _weekly.TwoWeeks
                    && s.WeeklyOT2WeekDate.Ticks == 0)
                {
                    using (var bdate = new BiWeeklyDate())
                    {
                        bdate.ShowDialog(this);
                        return;
                    }
                }
            }
        }

        private void SavePolicies()
        {
            // Reads the checkboxes once more so that the saved values match what is on screen.
            _weekly.Enabled = chkUseWeekly.Checked;
            _weekly.Save();

            _daily.Enabled = chkDaily.Checked;
            _daily.Save();
        }

        private void chkUseWeekly_CheckedChanged(object sender, EventArgs e)
        {
            _weekly.Enabled = chkUseWeekly.Checked;
        }

        private void chkDaily_CheckedChanged(object sender, EventArgs e)
        {
            _daily.Enabled = chkDaily.Checked;
        }


        private void lnkAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SavePolicies();

            // The wizard closes after the policy-group dialog returns, whatever its result.
            using (var p = new DefinePolicyGroups())
            {
                p.ShowDialog(this);
                Close();
            }
        }

        private void wizControl_SelectedPageChanged(object sender, WizardPageChangedEventArgs e)
        {
            if (e.PrevPage == pageSelectDay)
            {
                using (var s = new Settings())
                {
                    // The old day is kept so a change can be seen. For example, moving from Sunday
                    // to Monday while a two-week date is stored opens BiWeeklyDate.
                    DayOfWeek start = s.StartPayWeek;
                    s.StartPayWeek = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), cbStartPayWeek.Text, true);
                    if (start != s.StartPayWeek 
                        && s.WeeklyOT2WeekDate.Ticks != 0)
                    {
                        using (var m = new BiWeeklyDate())
                        {
                            m.ShowDialog(this);
                            return;
                        }
                    }    
                }
            }
        }
    }
}
