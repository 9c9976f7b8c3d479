/*
 * Builds a default-policy wizard form around one weekly and one daily overtime object that live
 * for the form's lifetime. Each policy's own settings control is docked into its wizard page
 * panel, and the page checkboxes copy their state into the policies' Enabled flags. Leaving the
 * day page stores the chosen start-of-week day in Settings, and Finish or the advanced link saves
 * both policies. A BiWeeklyDate dialog may follow when a two-week date needs setting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.Policies.DailyOvertimePolicy;
using garsaTra.Policies.WeeklyOvertimePolicy;
using garsaTra.Policies.PolicyGroups.UI;


namespace garsaTra.Policies.Controls
{
    public partial class DefaultPpolicyWizard :Form
    {
        /// <summary>
        /// Created once in the constructor; the checkbox handlers, LoadPolicy and SavePolicies all
        /// read or change these same instances.
        /// </summary>
        private WeeklyOvertime _weekly;
        private DailyOvertime _daily;

        private string _defaultWeeklyPolicyGroupPolicy = "4DEE5FF9-0288-42D1-82BA-F5C087CA32B0";
        private string _defaultDailyPolicyGroupPolicy = "7C20017E-4ECC-4FD0-82AC-5EB31ECFC116";

        public DefaultPpolicyWizard()
        {
            InitializeComponent();

            this.Icon = garsaTra.Resources.Resource.GetIcon(garsaTra.Resources.Icons.Icon.Policies);
            this.pbDayOfWeek.Image = garsaTra.Resources.Resource.GetIcon(garsaTra.Resources.Icons.Icon.ScheduleWebCustomization, garsaTra.Resources.IconSizes.Large48).ToBitmap();

            _weekly = new WeeklyOvertime(_defaultWeeklyPolicyGroupPolicy);
            _daily = new DailyOvertime(_defaultDailyPolicyGroupPolicy);

            // Must run after both policies are constructed, because LoadPolicy reads their Enabled
            // flags to enable or disable each settings control.
            LoadPolicy(_weekly.Settings(), this.pnlWeekly);
            LoadPolicy(_daily.Settings(), this.pnlDaily);

            this.chkDaily.Checked = _daily.Enabled;
            this.chkUseWeekly.Checked = _weekly.Enabled;
            LoadDayOfWeek();
        }

        private void LoadDayOfWeek()
        {
            // The guard fills the day list only once, so a second call adds no duplicate days.
            if (this.cbStartPayWeek.Items.Count == 0)
            {
                foreach (var day in Enum.GetValues(typeof(System.DayOfWeek)))
                {
                    this.cbStartPayWeek.Items.Add((System.DayOfWeek)Enum.ToObject(typeof(System.DayOfWeek), day));
                }

                // Setting Text to the stored day's name, for example "Monday", selects the
                // matching item in the DropDownList.
                using(Settings settings = new Settings())
                    this.cbStartPayWeek.Text = settings.StartPayWeek.ToString();
            }
        }

        /// <summary>
        /// Reparents the given settings control into the panel and fills it; the daily flag is used
        /// only when the container is pnlDaily, otherwise the weekly flag.
        /// </summary>
        private void LoadPolicy(Control Settings, Control ParentContainer)
        {
            Settings.Parent = ParentContainer;
            Settings.Dock = System.Windows.Forms.DockStyle.Fill;
            Settings.Enabled = ParentContainer == this.pnlDaily ? _daily.Enabled : _weekly.Enabled;
            Settings.Show();
            Settings.Invalidate(true);
        }

        /// <summary>
        /// Saves first so the Enabled flags are stored, then shows BiWeeklyDate only when weekly
        /// overtime is enabled, spans two weeks and no start date is stored yet (zero ticks).
        /// </summary>
        private void wizControl_FinishClick(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SavePolicies();
            using (Settings s = new Settings())
            {
                if (_weekly.Enabled)
                {
                    if (_weekly.TwoWeeks)
                    {
                        if (s.WeeklyOT2WeekDate.Ticks == 0)
                            using (BiWeeklyDate b = new BiWeeklyDate())
                                b.ShowDialog(this);
                    }
                }
            }
        }

        /// <summary>
        /// Checkbox state is copied again here, so the saved flags match what is shown even if a
        /// handler did not run.
        /// </summary>
        private void SavePolicies()
        {
            _weekly.Enabled = this.chkUseWeekly.Checked;
            _weekly.Save();

            _daily.Enabled = this.chkDaily.Checked;
            _daily.Save();
        }

        private void chkUseWeekly_CheckedChanged(object sender, EventArgs e)
        {
            _weekly.Enabled = this.chkUseWeekly.Checked;
        }

        private void chkDaily_CheckedChanged(object sender, EventArgs e)
        {
            _daily.Enabled = this.chkDaily.Checked;
        }

        /// <summary>
        /// Saves before opening the group editor, which then works from the stored policies; this
        /// wizard closes only after that dialog returns.
        /// </summary>
        private void lnkAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SavePolicies();
            using (DefinePolicyGroups newPolicyGroups = new DefinePolicyGroups())
            {
                newPolicyGroups.ShowDialog(this);
                this.Close();
            } 
        }

        /// <summary>
        /// Runs only when leaving the day page. The combo text must be a day name; it is parsed
        /// ignoring case and stored. If the day changes, say from Sunday to Monday, and a two-week
        /// date is already set, BiWeeklyDate asks for a new one.
        /// </summary>
        private void wizControl_SelectedPageChanged(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
        {
            if (e.PrevPage == this.pageSelectDay)
            {
                using (Settings settings = new Settings())
                {
                    System.DayOfWeek nOldStart = settings.StartPayWeek;
                    System.DayOfWeek nNewStart = (System.DayOfWeek)System.Enum.Parse(typeof(System.DayOfWeek), this.cbStartPayWeek.Text, true);
                    settings.StartPayWeek = nNewStart;

                    if (nOldStart != nNewStart)
                    {
                        if (settings.WeeklyOT2WeekDate.Ticks != 0)
                        {
                            using (BiWeeklyDate frmStartDate = new BiWeeklyDate())
                            {
                                frmStartDate.ShowDialog(this);
                            }
                        }

                    }
                }
            }
        }
    }
}
