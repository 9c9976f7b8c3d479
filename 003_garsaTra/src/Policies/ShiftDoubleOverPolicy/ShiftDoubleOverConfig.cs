/*
 * Lets a user pick which shift follows the shift linked to a policy group policy, and writes the
 * chosen ShiftGuid into the rule on save. Rule must be set before the control loads, because the
 * Load handler reads PolicyGroupPolicyId from it. Loading looks up that policy's shift, reads any
 * stored NextShiftGuid value, binds the candidate list to the combo box and preselects the stored
 * shift. Selection changes mark the control as changed until Saving runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra.Policies.ShiftDoubleOverPolicy
{
    public partial class ShiftDoubleOverConfig : UserControl, IPolicyRuleConfigurationControl
    {
        private ShiftDoubleOverPolicyRule _policy;
        private List<EntityFramework.Entities.Shift> _nextShiftSource;
        /// <summary>
        /// Set by every combo selection change and cleared after loading and in Saving; binding in
        /// Load can raise selection events, so the reset there keeps a freshly loaded control
        /// unchanged.
        /// </summary>
        bool _changed;

        public ShiftDoubleOverConfig()
        {
            InitializeComponent();
        }

        #region IPolicyRuleConfigurationControl Members
        public bool Changed
        {
            get { return _changed; }
        }

        public IPolicyRule Rule
        {
            get
            {
                return _policy;
            }
            set
            {
                // Throws InvalidCastException for any other rule type.
                _policy = (ShiftDoubleOverPolicyRule)value;
            }
        }

        public bool Error
        {
            get
            {
                // Always reports no error, and the setter ignores its value.
                return false;
            }
            set
            {
            }
        }
        #endregion


        #region IPolicyRuleConfigurationControl Members
        public void Saving()
        {
            // SelectedValue is a ShiftGuid because ValueMember is ShiftGuid, and it is stored as
            // text; this needs a selection.
            _policy.NextShiftGuid = cbNextShift.SelectedValue.ToString();
            _changed = false;
        }
        #endregion

        private void ShiftDoubleOverConfig_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                var policyGroupPolicyId = new Guid(_policy.PolicyGroupPolicyId);
                Guid scheduleShiftGuid;
                using (var repository = new PolicyQueryRepository())
                    scheduleShiftGuid = repository.GetShiftByPolicyGroupPolicyId(policyGroupPolicyId).ShiftGuid;

                // ReSharper disable AccessToDisposedClosure
                using (var repository = new ShiftQueryRepository())
                {
                    var value = repository.GetAll<EntityFramework.Entities.PolicyGroupValue>(policy => policy.PolicyGroupPolicyId == policyGroupPolicyId)
                            .Where(x => x.Name == "NextShiftGuid")
                            .Select(x => x.Value)
                            .FirstOrDefault();

                    // A missing or empty stored value becomes Guid.Empty, which skips preselection
                    // below.
                    var nextShiftGuid = !string.IsNullOrEmpty(value) ? new Guid(value) : Guid.Empty;

                    _nextShiftSource = repository.GetNextShiftList(scheduleShiftGuid, nextShiftGuid);
                    cbNextShift.DataSource = _nextShiftSource;
                    cbNextShift.DisplayMember = "Description";
                    cbNextShift.ValueMember = "ShiftGuid";
                    // With no stored value, the binding's default selection stays.
                    if (nextShiftGuid != Guid.Empty)
                        cbNextShift.SelectedValue = nextShiftGuid;
                }
                // ReSharper restore AccessToDisposedClosure
                _changed = false;
            }
        }

        #region IPolicyRuleConfigurationControl Members


        bool IPolicyRuleConfigurationControl.Enabled
        {
            get
            {
                // Forwards to the control's own Enabled property.
                return Enabled;
            }
            set
            {
                Enabled = value;
            }
        }

        #endregion

        private void cbNextShift_SelectedIndexChanged(object sender, EventArgs e)
        {
            _changed = true;
        }

    }
}
