using System;
using System.Data;
using System.Windows.Forms;

namespace garsaTra.Policies.Controls
{
    /// <summary>
    /// Settings panel of a rule whose values are edited as they are stored: one row per value of
    /// the rule's policy group policy (named group, name, value). Edits go into the rule's Values
    /// table, which the rule's Save writes back.
    /// </summary>
    public class PolicyValuesConfiguration : UserControl, IPolicyRuleConfigurationControl
    {
        private readonly DataGridView grdValues = new DataGridView();
        private readonly Label lblError = new Label();
        private IPolicyRule _rule;
        private bool _changed;

        public PolicyValuesConfiguration()
        {
            lblError.Dock = DockStyle.Bottom;
            lblError.ForeColor = System.Drawing.Color.Red;
            lblError.Text = "Please enter a value for every setting.";
            lblError.Visible = false;
            grdValues.Dock = DockStyle.Fill;
            grdValues.AllowUserToAddRows = true;
            grdValues.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grdValues.CellValueChanged += (sender, e) => _changed = true;
            grdValues.UserDeletedRow += (sender, e) => _changed = true;
            grdValues.DataBindingComplete += (sender, e) =>
            {
                foreach (DataGridViewColumn column in grdValues.Columns)
                    column.Visible = column.DataPropertyName == "NamedGroup" || column.DataPropertyName == "Name" || column.DataPropertyName == "Value";
            };
            Controls.Add(grdValues);
            Controls.Add(lblError);
        }

        /// <summary>
        /// The rule's Values table (Rule and PolicyRule both hold one), shown as it is.
        /// </summary>
        protected DataTable Values
        {
            get { return _rule == null ? null : (DataTable)_rule.GetType().GetProperty("Values").GetValue(_rule, null); }
        }

        public IPolicyRule Rule
        {
            get { return _rule; }
            set
            {
                _rule = value;
                DataView view = new DataView(Values);
                grdValues.AutoGenerateColumns = true;
                grdValues.DataSource = view;
                view.Table.TableNewRow += (sender, e) => e.Row["PolicyGroupPolicyID"] = PolicyGroupPolicyID;
                _changed = false;
            }
        }

        private string PolicyGroupPolicyID
        {
            get
            {
                var property = _rule.GetType().GetProperty("PolicyGroupPolicyID") ?? _rule.GetType().GetProperty("PolicyGroupPolicyId");
                return (string)property.GetValue(_rule, null);
            }
        }

        public bool Error
        {
            get { return lblError.Visible; }
            set { lblError.Visible = value; }
        }

        public bool Changed
        {
            get { return _changed; }
        }

        public void Saving()
        {
            grdValues.EndEdit();
            _changed = false;
        }
    }
}
