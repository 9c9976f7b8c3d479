/*
 * Holds the hours of a time record and supplies a base class for configurable policy rules.
 * TimeRecordTimeValues carries regular and two overtime amounts plus start and stop dates, and it
 * can be summed with +. PolicyRule<F> ties a rule to its stored policy by PolicyGroupPolicyId: it
 * lazily loads the rule's named values and lazily builds an F as its settings control. The control
 * holds the Enabled flag until Save writes the values and the flag back. Dispose releases both
 * lazily created objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace garsaTra.Policies
{
	using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
	public class TimeRecordTimeValues
	{
		public decimal Regular { get; set; }
		public decimal OT1 { get; set; }
		public decimal OT2 { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime StopDate { get; set; }
		/// <summary>
		/// Sums all three kinds of hours; for example Regular 8, OT1 1.5 and OT2 0.5 give a Total
		/// of 10 and a TotalOvertime of 2.
		/// </summary>
		public Decimal Total {
			get {
				return this.Regular + this.OT1 + this.OT2;
			}
		}
        public Decimal TotalOvertime { 
			get { return this.OT1 + this.OT2;}
		}

       public TimeRecordTimeValues() { }

		/// <summary>
		/// Null hours become 0 and null dates become DateTime.MinValue; .Date drops the time of
		/// day, so each date is midnight.
		/// </summary>
		public TimeRecordTimeValues(garsaTra.EntityFramework.Entities.TimeRecord timeRecord)
		{
			this.Regular = timeRecord.Regular.GetValueOrDefault();
			this.OT1 = timeRecord.Ot1.GetValueOrDefault();
			this.OT2 = timeRecord.Ot2.GetValueOrDefault();
			this.StartDate = timeRecord.StartDate.GetValueOrDefault().Date;
			this.StopDate = timeRecord.StopDate.GetValueOrDefault().Date;
		}

		/// <summary>
		/// Hours add field by field, but the dates come only from the right operand, so folding
		/// records left to right keeps the last record's dates.
		/// </summary>
		public static TimeRecordTimeValues operator +(TimeRecordTimeValues lhv, TimeRecordTimeValues rhv)
		{
			return new TimeRecordTimeValues{
				Regular = lhv.Regular + rhv.Regular,
				OT1 = lhv.OT1 + rhv.OT1,
				OT2 = lhv.OT2 + rhv.OT2,
				StartDate = rhv.StartDate,
				StopDate = rhv.StopDate,
			};
		}
	}

	/// <summary>
	/// Defines a base behavior for all policies
	/// </summary>
	public abstract class PolicyRule<F> : IPolicyRule, IDisposable where F : new()
	{
		protected string _displayName = string.Empty;
		/// <summary>
		/// Settings control built as an F by LoadConfig and shared by Settings, Enabled, Save and
		/// Valid; it is null until first needed and again after Dispose.
		/// </summary>
		IPolicyRuleConfigurationControl _config = null;
		garsaTra.Policies.DataLayer.PolicyValues _policyValues = null;

		public abstract System.Guid RuleID { get; }

		public abstract garsaTra.Policies.PolicyMask PolicyStatusMask { get; }



		public static string EmpListEmpIdCol { get { return "EmployeeGUID"; } }

		public garsaTra.Policies.DataLayer.PolicyValues PolicyValues { 
			get {
				// Built once from the PolicyGroupPolicyId current at first access and kept until
				// Dispose, so a later change of that id does not reload the values.
				if (_policyValues == null)
				{
					_policyValues = new Policies.DataLayer.PolicyValues(this.PolicyGroupPolicyId);
				}
				return _policyValues;
			}
			private set {_policyValues = null;}
		}

		public virtual string PolicyGroupPolicyId { get; set; }

		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				_displayName = value;
			}
		}

		public garsaTra.DataLayer.Policies.dsPoliciesAndGroups.PolicyValueDataTable Values
		{
			get
			{
                return this.PolicyValues.Items;
			}
		}

        /// <summary>
        /// Returns a single policy value
        /// </summary>
        /// <param name="name">The name of the policy value</param>
        /// <returns>The policy value as a string</returns>
		public string this[string name]
		{
			get
			{
                // A name that matches no row in the values table raises RecordNotFound instead of
                // returning a value.
                if (PolicyValues.Items.Select(string.Format("Name = '{0}'", name)).Length == 0)
				{
					throw (new Common.RecordNotFound(
						string.Format("PolicyValue: {0}", name)
						));
				}
                return PolicyValues[name].ToString();
			}
			set
			{
                // Only the first matching row is written; the change stays in the table until Save
                // calls PolicyValues.Update.
                DataRow[] rows = PolicyValues.Items.Select(string.Format("Name = '{0}'", name));
				if (rows.Length > 0)
				{
					rows[0]["Value"] = value;
                }
                else
				{
					throw (new Common.RecordNotFound(
						string.Format("PolicyValue: {0}", name)
						));
				}
			}
		}
        
        public virtual bool Valid()
        {
			return !_config.Error;
        }

        public virtual bool Save()
        {
            // Values are written back only when a settings control exists, after it has been told
            // to push its edits through Saving.
            if (_config != null)
            {
                _config.Saving();
                this.PolicyValues.Update();
            }

            using (DataLayer.Policy p = new Policies.DataLayer.Policy(this.PolicyGroupPolicyId))
            {
                // Reading this.Enabled builds the control if needed, and a new control starts from
                // p.Enabled, so the policy row is updated only when the flag really changed.
                if(p.Enabled != this.Enabled)
                {
                    p.Enabled = this.Enabled;
                    p.Update();
                }
            }
            return true;
        }



        private void LoadConfig()
        {
            if (this._config == null)
            {
                // F must implement IPolicyRuleConfigurationControl and derive from UserControl, or
                // these casts throw InvalidCastException.
                this._config = (IPolicyRuleConfigurationControl)(new F());
                this._config.Rule = this;
                using (DataLayer.Policy p = new Policies.DataLayer.Policy(this.PolicyGroupPolicyId))
                {
                    ((UserControl)_config).Enabled = p.Enabled;
                }
            }
        }

        #region IPolicyRule Members
        /// <summary>
        /// The newer rules calculate per employee and date range instead; this DataView form stays
        /// for the IPolicyRule interface and is not offered unless a rule overrides it.
        /// </summary>
        public virtual void Calculate(DataView dataView, string employeeIDColumn, string hoursWorkedColumn, string workDateColumn, string policyGroupID, DateTime start, DateTime end, DataView employeeList, string empListEmpIDCol)
        {
            throw new NotSupportedException();
        }



        public Control Settings()
        {
            LoadConfig();
            return (UserControl)this._config;
        }



        /// <summary>
        /// Reading or writing this builds the settings control first; the flag lives on the control
        /// until Save stores it.
        /// </summary>
        public bool Enabled
        {
            get
            {
                this.LoadConfig();
                return this._config.Enabled;
            }
            set
            {
                this.LoadConfig();
                this._config.Enabled = value;
            }
        }

        /// <summary>
        /// Get a list of employee ids from the provided data view.
        /// </summary>
        /// <param name="dv">The DataView of employee time records to mine.</param>
        /// <param name="empListEmpIdCol">The name of the column with each employee id</param>
        /// <returns>A list containing the employee id of each row</returns>
        public static List<Guid> GetEmployeeIdsFromDataView(DataView dv, string empListEmpIdCol)
        {
            // ToTable copies only the rows the view shows, in its order; duplicates are kept, and
            // a cell that is not a Guid throws InvalidCastException.
            return (from row in dv.ToTable().AsEnumerable() select (Guid)row[empListEmpIdCol]).ToList();
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Nulling both fields makes a second call do nothing, and a later read of PolicyValues
        /// builds a new instance.
        /// </summary>
        public void Dispose()
        {
            if (this._config != null)
            {
                ((IDisposable)this._config).Dispose();
                this._config = null;
            }

            if (this._policyValues != null)
            {
                this._policyValues.Dispose();
                this._policyValues = null;
            }
        }
        #endregion
    }
}
