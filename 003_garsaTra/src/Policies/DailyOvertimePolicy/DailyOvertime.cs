/*
 * Splits each time record's hours into Regular, Ot1 and Ot2 columns using daily hour limits, and
 * manages those limits as a policy rule. The constructor that takes an ID reads the limits from
 * stored policy values, and Calculate uses them while walking the rows in date order with running
 * totals per work day. Settings, Enabled, Valid and Save all share one DailyRuleConfiguration
 * control, which LoadConfig builds the first time it is needed. Save writes the control's limits
 * and the enabled flag back to the store. Dispose releases the control, so a later call builds a
 * new one.
 */
#region Using
using System;
using System.Data;
using System.Windows.Forms;

using garsaTra.AddIns;
using garsaTra.Policies.DataLayer;
using garsaTra.Logging;
#endregion

namespace garsaTra.Policies.DailyOvertimePolicy
{
    /// <summary>
    /// Rule responsible for calculating Daily Overtime.
    /// </summary>
    public class DailyOvertime : IPolicyRule, IDisposable
    {
        // Private Variables
        Decimal _regularMax = -1;
        /// <summary>
        /// Both limits start at -1 and keep that value only with the parameterless constructor; the
        /// other constructor replaces them with stored values.
        /// </summary>
        Decimal _overtimeMax = -1;
        /// <summary>
        /// ID of the policy-group policy whose values and enabled flag are loaded and saved; it
        /// holds Guid.Empty text when none was given.
        /// </summary>
        string _policyGroupPolicyID = Guid.Empty.ToString();
        /// <summary>
        /// Settings control shared by Settings, Enabled, Valid and Save; it also holds this rule's
        /// enabled state.
        /// </summary>
        DailyRuleConfiguration _config;

        #region Constructors
        /// <summary>
        /// Reads "Regular Max" and "Overtime Max" as decimal hours from this policy's stored
        /// values; Convert.ToDecimal fails on text that is not a number.
        /// </summary>
        public DailyOvertime(string PolicyGroupPolicyID)
        {
            Log.Verbose("DailyOvertime Constructor Start, PolicyGroupPolicyID: {0}", PolicyGroupPolicyID);

            _policyGroupPolicyID = PolicyGroupPolicyID;

            // Load the values
            PolicyValues pv = new PolicyValues(_policyGroupPolicyID);

            this.RegularMax = Convert.ToDecimal(pv["Regular Max"]);
            this.OvertimeMax = Convert.ToDecimal(pv["Overtime Max"]);
            pv = null;

            Log.Verbose("DailyOvertime Constructor End,  PolicyGroupPolicyID: {0}", PolicyGroupPolicyID);
        }

        /// <summary>
        /// Nothing is loaded from the store, so both limits stay at -1.
        /// </summary>
        public DailyOvertime()
        {
            _policyGroupPolicyID = Guid.Empty.ToString();
        }
        #endregion

        #region IPolicyRule Members

        /// <summary>
        /// Fixed identity of this rule; each get builds a new Guid from the same literal.
        /// </summary>
        public Guid RuleID
        {
            get { Log.Information("DailyOvertime Get RuleID: 83F9A264-D0B1-4938-B154-365BCBAD9730");return new Guid("{83F9A264-D0B1-4938-B154-365BCBAD9730}"); }
        }

        public PolicyMask PolicyStatusMask
        {
            get { return PolicyMask.Daily; }
        }

        /// <summary>
        /// This method writes the Ot1, Ot2, Regular and PolicyStatus columns, so rows must have
        /// them. Example with RegularMax 8, OvertimeMax 12, rows of 6, 4 and 5 hours on one day,
        /// and Ot1 and Ot2 starting at 0: the first row is all Regular. The second gives Ot1 2 and
        /// Regular 2. The third gives Ot2 3, Ot1 2 and Regular 0.
        /// </summary>
        public void Calculate(DataView dv, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string EmployeeGroupIDColumn, DateTime Start, DateTime End, DataView EmployeeList, string EmpListEmpIDCol)
        {
            Log.Verbose("DailyOvertime CalculateOvertime Start, EmployeeIDColumn: {0}, HoursWorkedColumn:{1}, WorkDateColumn: {2}, EmployeeGroupIDColumn:{3}", EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, EmployeeGroupIDColumn);

            Decimal totalTime = 0;
            Decimal OT1Total = 0;
            Decimal OT2Total = 0;

            Decimal currOT;

            DateTime lastWD = DateTime.MinValue;

            // The sort names fixed columns, not WorkDateColumn, so the view must contain OrderDate
            // and TimeRecordTypeID.
            dv.Sort = "OrderDate, TimeRecordTypeID";

            foreach (DataRowView drv in dv)
            {
                DataRow curr = drv.Row;

                DataMethods.DbNullToZero(curr, HoursWorkedColumn);

                // A work date that differs from the previous row's starts a new day and resets all
                // totals. Because lastWD starts at DateTime.MinValue, the first row begins a day
                // unless its date is that value.
                if (Convert.ToDateTime(curr[WorkDateColumn]) != lastWD)
                {
                    Log.Information("DailyOvertime CalculateOvertime Switching Day From: {1} To: {0}", curr[WorkDateColumn].ToString(), lastWD);

                    totalTime = 0;
                    OT1Total = 0;
                    OT2Total = 0;
                    lastWD = Convert.ToDateTime(curr[WorkDateColumn]);
                }

                // Total Time
                currOT = Convert.ToDecimal(curr[HoursWorkedColumn]);

                // Negative entries are added here too, so a deduction lowers the running total
                // that later rows are checked against.
                totalTime += currOT;

                // A negative entry takes back time already earned today: doubletime first, then
                // overtime, with any rest as Regular. Example: OT2Total 3, OT1Total 4 and -5 hours
                // give Ot2 -3, Ot1 -2 and Regular 0, leaving OT1Total at 2.
                if (Convert.ToDecimal(curr[HoursWorkedColumn]) < 0)
                {

                    // Negative time entry
                    Decimal val = Convert.ToDecimal(curr[HoursWorkedColumn]);


                    // If the day's doubletime covers the whole deduction, all of it comes off Ot2.
                    // Otherwise Ot2 takes back the whole OT2Total (0 when none) and the remainder
                    // moves on.
                    if ((OT2Total > 0) && (Math.Abs(val) <= OT2Total))
                    {
                        curr["Ot2"] = val;
                        OT2Total += val;
                        val = 0M;
                    }
                    else
                    {
                        curr["Ot2"] = -OT2Total;
                        val += OT2Total;
                        OT2Total = 0M;
                    }

                    // The same split against overtime, applied to whatever doubletime could not
                    // absorb.
                    if ((OT1Total > 0) && (Math.Abs(val) <= OT1Total))
                    {
                        curr["Ot1"] = val;
                        OT1Total += val;
                        val = 0M;
                    }
                    else
                    {
                        curr["Ot1"] = -OT1Total;
                        val += OT1Total;
                        OT1Total = 0M;
                    }


                    // Any amount neither total absorbed is booked as a negative Regular value.
                    curr["Regular"] = val;

                }
                else
                {

                    // A limit of 0 turns that tier off. Ot2 is the part of the running total past
                    // OvertimeMax that earlier rows have not already taken.
                    if ((totalTime > OvertimeMax) && (OvertimeMax != 0))
                    {
                        curr["Ot2"] = totalTime - OvertimeMax - OT2Total;
                        OT2Total += Convert.ToDecimal(curr["Ot2"]);

                        Log.Information("DailyOvertime CalculateOvertime Double Overtime Reached, OT2: {0}, OT2 Total: {1}", curr["Ot2"].ToString(), OT2Total.ToString());
                    }

                    if ((totalTime > RegularMax) && (RegularMax != 0))
                    {
                        // Subtracting OT2Total, which was updated just above, keeps hours already
                        // counted as doubletime out of Ot1, so the doubletime check must run
                        // first.
                        curr["Ot1"] = totalTime - RegularMax - OT1Total - OT2Total;
                        OT1Total += Convert.ToDecimal(curr["Ot1"]);

                        Log.Information("DailyOvertime CalculateOvertime Overtime Reached, OT1: {0}, OT1 Total: {1}", curr["Ot1"].ToString(), OT1Total.ToString());
                    }

                    // Ot1 and Ot2 are read back from the row, so when a limit was not passed, the
                    // row's existing values are subtracted. These columns must hold numbers, since
                    // Convert.ToDecimal throws on DBNull.
                    curr["Regular"] = Convert.ToDecimal(curr[HoursWorkedColumn]) - Convert.ToDecimal(curr["Ot1"]) - Convert.ToDecimal(curr["Ot2"]);
                }

                // Adds this rule's Daily bit to PolicyStatus and keeps the bits set by other
                // rules.
                curr["PolicyStatus"] = Convert.ToInt64(curr["PolicyStatus"]) | Convert.ToInt64(PolicyStatusMask);

                Log.Information("DailyOvertime CalculateOvertime Regular: {0}", curr["Regular"].ToString());
            }

            Log.Verbose("DailyOvertime CalculateOvertime End, EmployeeIDColumn: {0}, HoursWorkedColumn:{1}, WorkDateColumn: {2}, EmployeeGroupIDColumn:{3}", EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, EmployeeGroupIDColumn);
        }

        /// <summary>
        /// The control's constructor copies this rule's limits into it, and the stored enabled flag
        /// then replaces the control's state. _config is assigned before Enabled is set because the
        /// Enabled setter calls LoadConfig again, which would otherwise recurse.
        /// </summary>
        private void LoadConfig()
        {
            if (_config == null)
            {
                _config = new DailyRuleConfiguration(this);
                using (DataLayer.Policy Pol = new DataLayer.Policy(_policyGroupPolicyID))
                {
                    Enabled = Pol.Enabled;
                }
            }
        }
        public System.Windows.Forms.Control Settings()
        {
            Log.Verbose("DailyOvertime Settings");
            LoadConfig();
            return _config;
        }

        /// <summary>
        /// The flag lives in the settings control's Enabled state, so reading it builds the control
        /// if needed.
        /// </summary>
        public bool Enabled
        {
            get
            { LoadConfig(); Log.Information("DailyOvertime Get Enabled: {0}", _config.Enabled.ToString()); return _config.Enabled; }
            set
            { LoadConfig(); Log.Information("DailyOvertime Set Enabled: {0}", value.ToString()); _config.Enabled = value; }
        }

        /// <summary>
        /// A disabled rule always counts as valid; an enabled rule has the limits in its control
        /// checked.
        /// </summary>
        public bool Valid()
        {
            LoadConfig();
            if (!_config.Enabled)
            {
                Log.Information("DailyOvertime Valid: true");
                return true;
            }
            else
            {
                bool valid = ValidEntries();
                Log.Information("DailyOvertime Valid: {0}", valid.ToString());
                return valid;
            }
        }

        /// <summary>
        /// Checks the control's values, not this rule's properties, and shows or hides the
        /// control's error label. Example: 8 and 12 pass, 12 and 8 fail, equal values fail, and any
        /// RegularMax with an OvertimeMax of 0 passes.
        /// </summary>
        private bool ValidEntries()
        {
            // Valid Entries is also checking the visual side of things
            LoadConfig();

            if ((_config.OvertimeMax == 0) || (_config.RegularMax < _config.OvertimeMax))
            {
                Log.Information("DailyOvertime ValidEntries Error: false");
                _config.Error = false;
                return true;
            }
            else
            {
                Log.Information("DailyOvertime ValidEntries Error: true");
                _config.Error = true;
                return false;
            }
        }

        /// <summary>
        /// Invalid limits are skipped with no error, yet the enabled flag is still saved and true
        /// is returned. Saving does not change this instance's RegularMax or OvertimeMax, which are
        /// the values Calculate uses.
        /// </summary>
        public bool Save()
        {
            LoadConfig();
            PolicyValue pv = null;
            DataLayer.Policy hp = null;

            bool ret = true;

            Log.Verbose("DailyOvertime Save Start");
            try
            {

                if (ValidEntries())
                {
                    Log.Information("DailyOvertime Save Regular Max");
                    pv = new PolicyValue("Regular Max", _policyGroupPolicyID); ;
                    pv.Value = _config.RegularMax.ToString();
                    pv.Update();

                    Log.Information("DailyOvertime Save Overtime Max");
                    pv = new PolicyValue("Overtime Max", _policyGroupPolicyID); ;
                    pv.Value = _config.OvertimeMax.ToString();
                    pv.Update();
                }

                // The policy record is written only when its stored flag differs from the
                // control's.
                hp = new DataLayer.Policy(_policyGroupPolicyID);
                if (hp.Enabled != Enabled)
                {
                    Log.Information("DailyOvertime Save Update");
                    hp.Enabled = Enabled;
                    hp.Update();
                }

            }
            catch (System.Exception ex)
            {
                // The error is logged and rethrown, so callers get the exception, not a false
                // result.
                ret = false;
                Log.Error("DailyOvertime Save Error: {0}", ex.Message);
                throw ex;
            }
            Log.Verbose("DailyOvertime Save End");
            return ret;
        }

        public string DisplayName
        {
            get { Log.Information("DailyOvertime Get DisplayName: Daily Overtime");return "Daily Overtime"; }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clearing the field lets a later LoadConfig build a fresh control.
        /// </summary>
        public void Dispose()
        {
            if (_config != null)
            {
                _config.Dispose();
                _config = null;
            }
        }
        #endregion

        /// <summary>
        /// In hours; Calculate treats 0 as turning off the overtime tier.
        /// </summary>
        public Decimal RegularMax
        {
            get
            {
                return _regularMax;
            }
            set
            {
                _regularMax = value;
            }
        }

        public Decimal OvertimeMax
        {
            get
            {
                return _overtimeMax;
            }
            set
            {
                _overtimeMax = value;
            }
        }
    }

}
