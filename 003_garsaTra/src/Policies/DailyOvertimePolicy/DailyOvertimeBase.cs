/*
 * Splits each employee's daily hours into Regular, Ot1 and Ot2 using two configurable daily
 * thresholds, and stores those thresholds as policy settings. Thresholds are read when the rule is
 * built with a policy id. Calculate then walks rows sorted by employee and work date, keeping
 * running day totals that decide each row's share of overtime. The subclass's PolicyMask decides
 * whether computed amounts replace or add to values already on a row. The settings control is
 * created lazily by LoadConfig and backs Enabled, Valid and Save; Dispose releases it.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Logging;
using garsaTra.Policies.DataLayer;

namespace garsaTra.Policies.DailyOvertimePolicy {
    public abstract class DailyOvertimeBase : IPolicyRule, IDisposable {
		//Policy specific
		decimal _regularMax = -1;
        decimal _overtimeMax = -1;

        /// <summary>
        /// Rules built with the parameterless constructor keep the empty-Guid string as their id.
        /// </summary>
        readonly string _policyGroupPolicyId = Guid.Empty.ToString();
        public abstract PolicyMask PolicyStatusMask { get; }

        protected DailyOvertimeBase(string policyGroupPolicyId) {
            _policyGroupPolicyId = policyGroupPolicyId;
            GetPolicyValues();
        }

        /// <summary>
        /// Each stored setting is parsed twice, once for its number and once for its enabled flag;
        /// see GetMaxValue and GetMaxEnabledValue.
        /// </summary>
        public virtual void GetPolicyValues() {
            using (garsaTra.Policies.DataLayer.PolicyValues p = new PolicyValues(_policyGroupPolicyId)) {
                _regularMax = this.GetMaxValue(p["Regular Max"].ToString());
                _overtimeMax = this.GetMaxValue(p["Overtime Max"].ToString());

                RegularMaxEnabled = GetMaxEnabledValue(p["Regular Max"].ToString());
                OvertimeMaxEnabled = GetMaxEnabledValue(p["Overtime Max"].ToString());
            }
        }

        protected DailyOvertimeBase() {
        }

        /// <summary>
        /// A constant value, so every subclass reports the same rule id.
        /// </summary>
        public Guid RuleID {
            get {
                return new Guid("{83F9A264-D0B1-4938-B154-365BCBAD9730}");
            }
        }

        #region IPolicyRule Members

        /// <summary>
        /// The view needs Ot1, Ot2, Regular, PolicyStatus, HoursWorked, an integer TimeSpan column
        /// and the sort columns, whatever column names are passed in.
        /// </summary>
        public void Calculate(
                    DataView dataView,
                    string employeeIdColumn,
                    string hoursWorkedColumn,
                    string workDateColumn,
                    string policyGroupId,
                    DateTime start,
                    DateTime end,
                    DataView employeeList,
                    string empListEmpIdCol) {

            Log.Verbose(
                    "{1} CalculateOvertime Start, EmployeeIDColumn: {0}, HoursWorkedColumn:{1}, WorkDateColumn: {2}, EmployeeGroupIDColumn:{3}",
                    employeeIdColumn,
                    hoursWorkedColumn,
                    workDateColumn,
                    policyGroupId,
                    this.PolicyStatusMask.ToString());

            // total, ot1 and ot2 accumulate over one employee's day; rowOT1 and rowOT2 hold the
            // row's overtime as it arrived, before this rule writes to it.
            decimal total = 0,
                    ot1 = 0,
                    ot2 = 0,
                    rowOT1,
                    rowOT2,
                    hours;
            bool ugOT = false;

            //Add positive column if it doesn't exist
            if (!dataView.Table.Columns.Contains("Positive")) {
                // The expression reads the HoursWorked column by name, not the hoursWorkedColumn
                // argument.
                dataView.Table.Columns.Add("Positive", typeof(bool), "HoursWorked > 0");
            }

            // Starting with an impossible day and a null employee makes the first row always reset
            // the totals.
            DateTime day = new DateTime(0);
            object employee = null;
            // The reset test below only compares with the previous row, so this sort is what keeps
            // one employee's day contiguous and in order.
            dataView.Sort = "EmployeeGUID, WOrkDate, Orderdate, TimeRecordTypeID";
            foreach (DataRowView dataRowView in dataView) {
                DataRow row = dataRowView.Row;
                DataMethods.DbNullToZero(row, hoursWorkedColumn);

                if (Convert.ToDateTime(row[workDateColumn]) != day || !row[employeeIdColumn].Equals(employee)) { 
                    total = 0;
                    ot1 = 0;
                    ot2 = 0;
                    day = Convert.ToDateTime(row[workDateColumn]);
                    employee = row[employeeIdColumn];
                }
                rowOT1 = Convert.ToDecimal(row["Ot1"]);
                rowOT2 = Convert.ToDecimal(row["Ot2"]);

                // Flags a row that already carried overtime before this rule ran.
                ugOT = Convert.ToDecimal(row["OT1"]) != 0 || Convert.ToDecimal(row["OT2"]) != 0;

                decimal hoursWorked = Convert.ToDecimal(row[hoursWorkedColumn]);
               
                // Negative rows also reduce the running total, so later rows of the day see the
                // corrected figure.
                total += hoursWorked;
                // A reversal takes hours back from Ot2 first, then Ot1, and leaves any remainder
                // in Regular. Example: ot2 = 1, ot1 = 2, row = -2.5 gives Ot2 -1, Ot1 -1.5,
                // Regular 0, leaving ot1 at 0.5.
                if (hoursWorked < 0 || (int)row["TimeSpan"] < 0 ) {
                    decimal negativeTemp = Convert.ToDecimal(row[hoursWorkedColumn]);
                    if (ot2 > 0 && Math.Abs(negativeTemp) <= ot2) {
                        row["Ot2"] = AssignOrAddHours(Convert.ToDecimal(row["Ot2"]), negativeTemp);
                        ot2 += negativeTemp;
                        negativeTemp = 0.0m;
                    } else {
                        row["Ot2"] = AssignOrAddHours(Convert.ToDecimal(row["Ot2"]), -ot2);
                        negativeTemp += ot2;
                        ot2 = 0.0m;
                    }

                    if (ot1 > 0 && Math.Abs(negativeTemp) <= ot1) {
                        row["Ot1"] = AssignOrAddHours(Convert.ToDecimal(row["Ot1"]), negativeTemp);
                        ot1 += negativeTemp;
                        negativeTemp = 0.0m;
                    } else {
                        row["Ot1"] = AssignOrAddHours(Convert.ToDecimal(row["Ot1"]), -ot1);
                        negativeTemp += ot1;
                        ot1 = 0.0m;
                    }
                    // Holds only the negative hours that neither overtime bucket could absorb.
                    row["Regular"] = negativeTemp;
                } else {
                
                    //Calculate OT2
                    if (this.RuleConfigurationAndDailyTotalCheck(total, this.OvertimeMax, this.OvertimeMaxEnabled))  {
                        row["Ot2"] = this.AssignOrAddHours(
                            Convert.ToDecimal(row["Ot2"]),
                            //You've gone over the ot1 max, determine how many hours you have worked over the ot1, account for the existing ot1 value and account for existing ot2 value
                            (total - this.OvertimeMax - ot2 + rowOT1)
                        );
                        // Reads the value back after assignment, so under the Daily mask any
                        // pre-existing Ot2 also counts toward the day.
                        ot2 += Convert.ToDecimal(row["Ot2"]);
                    }

                    // Continuing the example with RegularMax 8: the earlier row set ot1 to 2, so
                    // Ot1 = 14 - 8 - 2 - 2 = 2 and Regular = 4 - 2 - 2 = 0. The day totals 8
                    // regular, 4 Ot1 and 2 Ot2.
                    if (this.RuleConfigurationAndDailyTotalCheck(total, this.RegularMax, this.RegularMaxEnabled)) {
                        row["Ot1"] = this.AssignOrAddHours(
                            Convert.ToDecimal(row["Ot1"]),
                            //You've gone over the regular max, determine how many hours you have worked over the regular, account for the existing 1.5 value and account for existing 2.0 value
                            (total - this.RegularMax - ot1 - ot2)
                        );

                        //If the ot1 has gone over the max, ignore the rest of the hours - there's no more room
                        if (this.OvertimeMaxEnabled && Convert.ToDecimal(row["Ot1"]) > (this.OvertimeMax - this.RegularMax)) {
                            // Ot1 on one row can never exceed the width of the band between the
                            // two maximums.
                            row["Ot1"] = (this.OvertimeMax - this.RegularMax);
                        }
                        ot1 += Convert.ToDecimal(row["Ot1"]);
                    }

                    //Assign "Regular" hours based on the entire ot1 and ot2 values
                    hours = 0;

                    //Need to take into account ugOT
                    if (ugOT) {
                        // Under the Daily and Site masks, overtime the row arrived with is added
                        // back to Regular; the Shift mask gets no add-back.
                        if (PolicyStatusMask == PolicyMask.Daily || PolicyStatusMask == PolicyMask.SiteDailyOvertime) {
                            hours = rowOT1 + rowOT2;
                        }
                    }

                    row["Regular"] = Convert.ToDecimal(row[hoursWorkedColumn]) - Convert.ToDecimal(row["Ot1"]) - Convert.ToDecimal(row["Ot2"]) + hours;
                }
                // ORs this rule's mask bit into the row's status, keeping bits already set.
                row["PolicyStatus"] = Convert.ToInt64(row["PolicyStatus"]) | Convert.ToInt64(this.PolicyStatusMask);

                if (this.PolicyStatusMask == PolicyMask.SiteDailyOvertime || this.PolicyStatusMask == PolicyMask.ShiftDailyOvertime) {
                    // Overwrites the HoursWorked column with the Regular amount, going through a
                    // string conversion.
                    row["HoursWorked"] = Convert.ToDecimal(row["Regular"].ToString());
                }
            }
            
        }

        /// <summary>
        /// The comparison is strict, so a day total equal to the maximum earns no overtime, and a
        /// disabled maximum never triggers.
        /// </summary>
        public bool RuleConfigurationAndDailyTotalCheck(decimal dailyTotal, decimal maxValue, bool maxEnabled) {
            return (maxEnabled && dailyTotal > maxValue) ;
        }

        /// <summary>
        /// Daily adds to the row's current value, Site and Shift replace it, and any other mask
        /// yields 0.
        /// </summary>
        public decimal AssignOrAddHours(decimal currentValue, decimal valueToSet) {
            decimal setValue = 0;
            switch (this.PolicyStatusMask) {
                case PolicyMask.Daily:
                    setValue = currentValue + valueToSet;
                    break;
                case PolicyMask.SiteDailyOvertime:
                    setValue = valueToSet;
                    break;
                case PolicyMask.ShiftDailyOvertime:
                    setValue = valueToSet;
                    break;
            }
            return setValue;
        }

        /// <summary>
        /// _config is assigned before Enabled is set, so the setter's own LoadConfig call finds it
        /// non-null and does not recurse.
        /// </summary>
        void LoadConfig() {
            if (_config == null) {
                _config = new DailyRuleConfiguration(this);

                using (Policy p = new Policy(_policyGroupPolicyId)) {
                    this.Enabled = p.Enabled;
                }
            }
        }

        public Control Settings() {
            LoadConfig();
            return _config;
        }

        /// <summary>
        /// Reading or writing Enabled creates the settings control as a side effect.
        /// </summary>
        public bool Enabled {
            get { LoadConfig(); return _config.Enabled; }
            set { LoadConfig(); _config.Enabled = value; }
        }

        /// <summary>
        /// A disabled rule passes validation whatever its entries are.
        /// </summary>
        public bool Valid() {
            LoadConfig();
            if (!_config.Enabled) {
                return true;
            }
            return ValidEntries();
        }
        #endregion

        /// <summary>
        /// Fails when both maximums are enabled and Regular exceeds Overtime, or when both are
        /// enabled and both are zero. The control's Error flag is set to match the result.
        /// </summary>
        private bool ValidEntries() {
            LoadConfig();
            if (this._config.OvertimeMaxEnabled && this._config.RegularMaxEnabled && this._config.RegularMax > this._config.OvertimeMax) {
                _config.Error = true;
                return false;
            }

            if (this._config.OvertimeMaxEnabled && this._config.OvertimeMax == 0 && this._config.RegularMaxEnabled && this._config.RegularMax == 0 ) {
                _config.Error = true;
                return false;
            }
            _config.Error = false;
            return true;
        }

        /// <summary>
        /// Any "t" or "f" anywhere in the text causes the first character to be dropped, so "t8"
        /// gives 8 and "f10.5" gives 10.5. Plain numbers like "8" parse directly, and text that is
        /// not a number makes Convert throw.
        /// </summary>
        public decimal GetMaxValue(string settingValue) {
            if (settingValue.Contains("t") || settingValue.Contains("f")) {
                return Convert.ToDecimal(settingValue.Substring(1));
            }
            return Convert.ToDecimal(settingValue);
        }

        /// <summary>
        /// A prefixed value takes its flag from the first character. A plain number counts as
        /// enabled only when it is above zero, so "0" is off.
        /// </summary>
        public bool GetMaxEnabledValue(string settingValue) {
            if (settingValue.Contains("t") || settingValue.Contains("f")) {
                return (settingValue.Substring(0, 1) == "t") ? true : false;
            } 
            return (Convert.ToDecimal(settingValue) > 0);
        }

        /// <summary>
        /// Produces the prefixed form that GetMaxValue and GetMaxEnabledValue read back, e.g. true
        /// and 8 give "t8".
        /// </summary>
        public string SetSettingValue(decimal maxValue, bool maxEnabled) {
            return String.Format("{0}{1}", (maxEnabled) ? "t" : "f", maxValue);
        }

        /// <summary>
        /// Values are taken from the settings control, not from the RegularMax and OvertimeMax
        /// properties. Invalid maximums are skipped, but the enabled flag is still written. Errors
        /// are logged with the mask and rethrown, so a normal return is always true.
        /// </summary>
        public bool Save() {
            LoadConfig();
            bool retVal = true;
            try {
                if (ValidEntries()) {
                    
                    PolicyValue pv;

                    pv = new PolicyValue("Regular Max", _policyGroupPolicyId);
                    pv.Value = SetSettingValue(_config.RegularMax, _config.RegularMaxEnabled);
                    pv.Update();

                    pv = new PolicyValue("Overtime Max", _policyGroupPolicyId);
                    pv.Value = SetSettingValue(_config.OvertimeMax, _config.OvertimeMaxEnabled);
                    pv.Update();
                }

                garsaTra.Policies.DataLayer.Policy p = new Policy(_policyGroupPolicyId);
                // The policy record is only updated when its enabled state differs.
                if (p.Enabled != this.Enabled) {
                    p.Enabled = this.Enabled;
                    p.Update();
                }

            } catch (Exception e) {
                Log.Error(String.Format("{1} Save Error: {0}", e.Message, this.PolicyStatusMask), null, new object[0]);
                throw;
            }

            return retVal;
        }

        public string DisplayName {
            get { return "Daily Overtime"; }
        }

        public decimal RegularMax {
            get {
                return _regularMax;
            }
            set {
                _regularMax = value;
            }
        }

        public decimal OvertimeMax {
            get {
                return _overtimeMax;
            }
            set {
                _overtimeMax = value;
            }
        }

        public bool RegularMaxEnabled {
            get;
            set;
                
        }

        public bool OvertimeMaxEnabled {
            get;
            set;
        }

        /// <summary>
        /// Created on first use by LoadConfig and disposed by this rule.
        /// </summary>
        DailyRuleConfiguration _config;
        public void Dispose() {
            if (_config == null) {
                return;
            }
            // Clearing the field after disposing makes a repeated Dispose return early.
            _config.Dispose();
            _config = null;
        }
    }

    /// <summary>
    /// Under the Shift mask, overtime amounts replace row values, incoming overtime is not added
    /// back to Regular, and HoursWorked is overwritten with Regular.
    /// </summary>
    public class ShiftDailyOvertime : DailyOvertimeBase {

        /// <summary>
        /// Built without a policy id, so no thresholds are loaded and both maximums stay at -1.
        /// </summary>
        public ShiftDailyOvertime() {
        }

        public ShiftDailyOvertime(string PolicyGroupPolicyID) : base(PolicyGroupPolicyID) {
        }

        public override PolicyMask PolicyStatusMask {
            get {
                return PolicyMask.ShiftDailyOvertime;
            }
        }

    }

    /// <summary>
    /// Under the Site mask, overtime amounts replace row values, incoming overtime is added back to
    /// Regular, and HoursWorked is overwritten with Regular.
    /// </summary>
    public class SiteDailyOverTime : DailyOvertimeBase {
        public SiteDailyOverTime() { }
        public SiteDailyOverTime(string PolicyGroupPolicyID) : base(PolicyGroupPolicyID) {
        }
        public override PolicyMask PolicyStatusMask {
            get {
                return PolicyMask.SiteDailyOvertime;
            }
        }
    }

}
