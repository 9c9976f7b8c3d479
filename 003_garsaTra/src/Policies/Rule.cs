/*
 * Base class for a policy rule whose settings editor is a control of type F, created on demand.
 * The rule's values are held in a PolicyValues object keyed by the id given to the constructor.
 * The string indexer reads and writes single named values. Save pushes editor changes and the
 * Enabled flag back through PolicyValues and Policy. Enabled and Settings both create the editor
 * first, and the editor's Enabled state starts from the stored Policy. Subclasses supply RuleID,
 * the status mask and Calculate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using garsaTra.Policies.DataLayer;
using garsaTra.Common;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies
{
    public abstract class Rule<F> : IPolicyRule, IDisposable where F : new()
    { 
        /// <summary>
        /// Default name of the employee id column in the employee list used by Calculate and
        /// GetEmployeeIdsFromDataView.
        /// </summary>
        public static string EmpListEmpIDCol { get { return "EmployeeGUID"; } }

        private string _policyGroupPolicyID = string.Empty;
        private string _displayName = string.Empty;
        private IPolicyRuleConfigurationControl _config;
        private PolicyValues _policyValues;

        public Rule()
        {
        }
        /// <summary>
        /// Only this constructor creates the PolicyValues object. After the parameterless one,
        /// Values returns a new empty table.
        /// </summary>
        public Rule(string displayName, string policyGroupPolicyID)
        {
            this._displayName = displayName;
            this._policyGroupPolicyID = policyGroupPolicyID;
            _policyValues = new PolicyValues(_policyGroupPolicyID);
        }

        public virtual string PolicyGroupPolicyID
        {
            get { return _policyGroupPolicyID; }
        }
        public string DisplayName
        {
            get { return this._displayName; }
        }

        public abstract Guid RuleID { get; }
        public abstract PolicyMask PolicyStatusMask { get; }

        public abstract void Calculate(DataView dv, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupID, DateTime Start, DateTime End, DataView EmployeeList, string EmpListEmpIDCol);

        public dsPoliciesAndGroups.PolicyValueDataTable Values
        {
            get
            {
                dsPoliciesAndGroups.PolicyValueDataTable vals = new dsPoliciesAndGroups.PolicyValueDataTable();

                if (_policyValues != null)
                    vals = this._policyValues.Items;

                return vals;
            }
        }

        public string this[string name]
        {
            get 
            {
                string value;

                // Single quotes in the name are doubled so the filter stays one string literal;
                // for example, it's becomes 'it''s'.
                DataRow[] rows = this._policyValues.Items.Select(string.Format("Name = '{0}'", EscapeFilterValue(name)));

                // A name with no row raises RecordNotFound instead of returning null.
                if (rows.Length == 0)
                    throw new RecordNotFound(string.Format("PolicyValue: {0}", name));

                value = _policyValues[name].ToString();

                return value;
            }
            set
            {
                DataRow[] rows = this._policyValues.Items.Select(string.Format("Name = '{0}'", EscapeFilterValue(name)));

                if (rows.Length > 0)
                {
                    // Only the first matching row changes. The new value is written back only by
                    // Save's Update call, which runs only once the editor has been created.
                    rows[0]["Value"] = value;
                }
                else
                    throw new RecordNotFound(string.Format("PolicyValue: {0}", name));
            }
        }

        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public virtual bool Valid()
        { 
            return !_config.Error;
        }

        public virtual bool Save()
        {
            if (_config != null)
            {
                // The editor writes its fields into the values first, so that Update stores the
                // current settings.
                _config.Saving();
                _policyValues.Update();
            }

            using (Policy p = new Policy(_policyGroupPolicyID))
            {
                // Reading Enabled creates the editor if needed. The policy is updated only when
                // the flag differs from the stored one.
                if (p.Enabled != this.Enabled)
                {
                    p.Enabled = this.Enabled;
                    p.Update();
                }
            }
            return true;
        }

        void LoadConfig()
        {
            if (_config == null)
            {
                // F must implement IPolicyRuleConfigurationControl and derive from UserControl,
                // since it is cast to both here and in Settings.
                this._config = (IPolicyRuleConfigurationControl)new F();
                this._config.Rule = this;

                using (Policy p = new Policy(_policyGroupPolicyID))
                {
                    ((UserControl)this._config).Enabled = p.Enabled;
                }
            }
        }

        public Control Settings()
        {
            LoadConfig();
            return (UserControl)this._config;
        }

        public bool Enabled
        {
            get
            {
                LoadConfig();
                return this._config.Enabled;
            }
            set
            {
                LoadConfig();
                this._config.Enabled = value;                          
            }
        }

        public static List<Guid> GetEmployeeIdsFromDataView(DataView dv, string EmpListEmpIDCol)
        {
            // Each row's id column is cast to Guid, so the column must hold non-null Guid values;
            // an empty view yields an empty list.
            List<Guid> Employees = new List<Guid>(
                        from row in dv.ToTable().AsEnumerable()
                        select (Guid)row[EmpListEmpIDCol]
                        );

            return Employees;
        }
        #region IDisposable Members

        public void Dispose()
        {
            if (_config != null)
            {
                ((IDisposable)_config).Dispose();
                _config = null;
            }
            if (_policyValues != null)
            {
                this._policyValues.Dispose();
                this._policyValues = null;
            }
        }

        #endregion
    }
}
