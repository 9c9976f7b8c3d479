using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Policies;
using garsaTra.Policies.DailyOvertimePolicy;
using garsaTra.Policies.TravelPolicy;
using Xunit;

namespace Policies.Tests
{
    /// <summary>
    /// Rule settings panels shown in a form (under Xvfb), as the policy settings screen shows the
    /// selected rule's Settings().
    /// </summary>
    public class SettingsControlTests
    {
        [Fact]
        public void DailyRuleConfiguration_ShowsTheLimitsInMinutesAndReadsThemBackAsHours()
        {
            using (DailyOvertime rule = new DailyOvertime { RegularMax = 8m, OvertimeMax = 12m })
            using (DailyRuleConfiguration panel = new DailyRuleConfiguration(rule))
            using (Form form = new Form())
            {
                form.Controls.Add(panel);
                form.Show();

                Assert.Equal(8m, panel.RegularMax);
                Assert.False(((IPolicyRuleConfigurationControl)panel).Changed);

                panel.OvertimeMax = 10.5m;
                Assert.Equal(10.5m, panel.OvertimeMax);
                Assert.True(((IPolicyRuleConfigurationControl)panel).Changed);
            }
        }

        [Fact]
        public void TravelConfiguration_EditsTheRulesStoredValuesAndStampsNewOnesWithItsPolicy()
        {
            using (Travel rule = Seams.WithValues(new Travel(), "Travel Entry Span", "15", "Travel Apply Cost Code", "False"))
            using (Form form = new Form())
            {
                Control panel = rule.Settings();
                form.Controls.Add(panel);
                form.Show();

                DataGridView grid = panel.Controls.OfType<DataGridView>().Single();
                Assert.Equal(2, grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                Assert.Equal(new[] { "NamedGroup", "Name", "Value" }, grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.DataPropertyName));

                grid.Rows[0].Cells["Value"].Value = "30";
                ((IPolicyRuleConfigurationControl)panel).Saving();
                Assert.Equal("30", rule["Travel Entry Span"]);

                DataRow added = rule.Values.NewRow();
                rule.Values.Rows.Add(added);
                Assert.Equal(rule.PolicyGroupPolicyID, added["PolicyGroupPolicyID"]);
            }
        }
    }
}
