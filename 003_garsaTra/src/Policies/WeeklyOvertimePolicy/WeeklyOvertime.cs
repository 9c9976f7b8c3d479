/*
 * Splits each time row's hours into Regular, OT1 and OT2 once a running total passes two stored
 * thresholds, and marks the row as weekly-processed. The constructor reads the thresholds and the
 * two-week flag from the policy's stored values into fields, and Calculate reads only those
 * fields. A settings control is built lazily and holds separate, editable copies of the same
 * settings; Valid and Save check those copies and write them back. Edits made in the control
 * therefore reach Calculate only through a new instance or through the RegularMax and OvertimeMax
 * setters.
 */
using System;
using garsaTra.DataLayer;
using System.Windows.Forms;
using garsaTra.Logging;
using garsaTra.Policies.DataLayer;

using garsaTra.Common;
namespace garsaTra.Policies.WeeklyOvertimePolicy
{
    public class WeeklyOvertime : IPolicyRule, IDisposable
    {
        /// <summary>
        /// Hours above this total move from Regular to OT1. The value is -1 until the constructor
        /// loads it, so an instance built with the parameterless constructor keeps -1. Zero turns
        /// the first tier off in Calculate.
        /// </summary>
        private decimal _regularMax = -1;
        /// <summary>
        /// Hours above this total move to OT2. Zero turns the second tier off in Calculate.
        /// </summary>
        private decimal _overtimeMax = -1;
        private bool _twoWeeks = false;


        /// <summary>
        /// Settings control, created on first use by LoadConfig. It holds the Enabled, RegularMax,
        /// OvertimeMax, TwoWeeks and Error values that Valid and Save use.
        /// </summary>
        private WeeklyRuleConfiguration _config = null;
        string _policyGroupPolicyID = string.Empty;

        #region Constructors
        public WeeklyOvertime(string PolicyGroupPolicyID)
        {
            Log.Verbose("WeeklyOvertime Constructor Start, PolicyGroupPolicyID: {0}", PolicyGroupPolicyID);
            _policyGroupPolicyID = PolicyGroupPolicyID;

            // Looks up each stored value by name. Convert.ToDecimal throws on text that is not a
            // number, so construction fails instead of running with a default.
            PolicyValues I = new PolicyValues(_policyGroupPolicyID);
            _regularMax = Convert.ToDecimal(I["Regular Max"]);
            _overtimeMax = Convert.ToDecimal(I["Overtime Max"]);
            _twoWeeks = Database.DBToBoolean(I["2Weeks"]);
            I = null;
            Log.Verbose("WeeklyOvertime Constructor End, PolicyGroupPolicyID: {0}", PolicyGroupPolicyID);
        }

        public WeeklyOvertime()
        {
        }

        #endregion 

        #region IPolicy Members

        public Guid RuleID
        {
            get
            {
                Log.Verbose("WeeklyOvertime Get RuleID: 71CCAB5A-F724-4473-BE4C-5511D8E0D5D0");

                // The same identifier is returned on every call, so it names the rule type rather
                // than an instance.
                return new Guid("{71CCAB5A-F724-4473-BE4C-5511D8E0D5D0}");
            }
        }

        public PolicyMask PolicyStatusMask
        {
            get { return PolicyMask.Weekly; }
        }

        /// <summary>
        /// Rows are changed in place, in view order. Because the running total and both cutoff
        /// flags carry across every row of dv, each row's split depends on which rows the view
        /// holds and on how they are ordered.
        /// </summary>
        public void Calculate(System.Data.DataView dv, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string EmployeeGroupIDColumn, DateTime Start, DateTime End, System.Data.DataView EmployeeList, string EmpListEmpIDCol)
        {
            Log.Verbose("WeeklyOvertime CalculateOvertime Start, EmployeeIDColumn: {0}, HoursWorkedColumn: {1}, WorkDateColumn: {2}, EmployeeGroupIDColumn: {3}", EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, EmployeeGroupIDColumn);

            // Running total of Regular hours across all rows seen so far. Negative rows lower it.
            decimal weekHours = 0;
            // cutoffOvertime becomes true once the total passes OvertimeMax, and cutoffDoubletime
            // once it passes RegularMax. After that, each later row puts all its Regular hours
            // into OT2 or OT1. A negative row clears a flag when it brings the total back down to
            // that threshold.
            bool cutoffOvertime = false;
            bool cutoffDoubletime = false;
            decimal hoursWorked = 0;
            decimal OT = 0;
            foreach (System.Data.DataRowView drv in dv)
            {
                System.Data.DataRow dr = drv.Row;
                hoursWorked = 0;
                DataMethods.DbNullToZero(dr, HoursWorkedColumn);
                // Holds OT1 as it was before this row is changed, so the second-tier branch can
                // add it back after rewriting the column. The unboxing cast throws if OT1 holds
                // DBNull.
                OT = (decimal)dr["OT1"];

                // If the Daily bit is already set, Regular holds the daily split and is kept.
                // Otherwise all of the row's hours start as Regular.
                if ((Convert.ToInt64(dr["PolicyStatus"]) & Convert.ToInt64(PolicyMask.Daily)) != (long)PolicyMask.Daily)
                    dr["Regular"] = dr[HoursWorkedColumn];

                hoursWorked = Convert.ToDecimal(dr["Regular"]);

                // The row is added before the threshold checks, so every comparison below uses the
                // total after this row.
                weekHours += hoursWorked;

                // A negative row takes hours back from the top tier first: from OT2 while past
                // OvertimeMax, then from OT1 while past RegularMax. Whatever is left goes to
                // Regular. Example with thresholds 40/60, a previous total of 62 and a row of -5:
                // OT2 gets 60-62 = -2 and remaining becomes -3. Then -3 is smaller than 60-40 =
                // 20, so OT1 gets -3 and Regular gets 0.
                if (hoursWorked < 0)
                {
                    // Because hoursWorked is negative, past is the total as it stood before this
                    // row.
                    decimal past = weekHours + Math.Abs(hoursWorked);
                    decimal remaining = hoursWorked;
                    decimal remnant = remaining;

                    if (cutoffOvertime)
                    {

                        if (Math.Abs(hoursWorked) >= past - _overtimeMax)
                        {
                            dr["Ot2"] = (decimal)dr["OT2"] + (_overtimeMax - past);
                            cutoffOvertime = false;
                            remaining = remaining - (_overtimeMax - past);
                            remnant = remaining;
                            past = _overtimeMax;
                        }
                        else
                        {
                            dr["Ot2"] = (decimal)dr["OT2"] + remaining;
                            remaining = 0.0M;
                        }
                    }

                    if (cutoffDoubletime)
                        if (remaining < 0)
                        {
                            if (Math.Abs(remaining) >= past - _regularMax)
                            {
                                dr["Ot1"] = (decimal)dr["OT1"] + (_regularMax - past);
                                cutoffDoubletime = false;
                                remaining = remaining - (_regularMax - past);
                                remnant = remaining;
                            }
                            else
                            {
                                dr["Ot1"] = (decimal)dr["OT1"] + remaining;
                                remaining = 0.0M;
                            }
                        }
                    // The part that neither tier took stays as a negative Regular value.
                    dr["Regular"] = remaining;

                }
                else
                {
               
                    // The first threshold is already passed. This row's Regular goes to OT1 while
                    // the total stays at or under OvertimeMax, and always when there is no second
                    // tier.
                    if ((cutoffDoubletime) && ((weekHours <= _overtimeMax) || (_overtimeMax == 0)))
                    {
                        Log.Information("Overtime");
                        dr["OT1"] = (decimal)dr["Regular"] + (decimal)dr["OT1"];
                        dr["Regular"] = 0;
                    }
                    else if (cutoffOvertime)
                    {
                        Log.Information("Double Overtime");
                        dr["OT2"] = (decimal)dr["Regular"] + (decimal)dr["OT2"];
                        dr["Regular"] = 0;
                    }
                    else
                    {
                        // This row crosses RegularMax. Example with thresholds 40/60, a previous
                        // total of 36 and an 8-hour row: the total is 44, OT1 gets 44-40 = 4, and
                        // Regular gets 8-4-0 = 4.
                        if ((!cutoffDoubletime) && (_regularMax < weekHours) && (_regularMax != 0))
                        {
                            // The row crosses both thresholds. OT1 gets the whole band between
                            // them, and Regular gets what was left under RegularMax before this
                            // row. The next block then moves the part above OvertimeMax to OT2.
                            if (_overtimeMax < weekHours && _overtimeMax != 0.0M)
                            {
                                dr["OT1"] = (decimal)dr["OT1"] + _overtimeMax - _regularMax;
                                dr["Regular"] = _regularMax - (weekHours - hoursWorked);
                            }
                            else
                            {
                                dr["OT1"] = (decimal)dr["OT1"] + (weekHours - _regularMax);
                                dr["Regular"] = (decimal)dr[HoursWorkedColumn] - (decimal)dr["OT1"] - (decimal)dr["OT2"];
                            }
                            cutoffDoubletime = true;
                            Log.Information("Overtime Calculation OT1: {0}, hoursWorked: {1}", dr["OT1"].ToString(), hoursWorked);
                        }
                        // This row crosses OvertimeMax. The excess goes to OT2, and OT1 and
                        // Regular are recomputed so the three columns add up to the row's hours.
                        // Example with thresholds 40/60, a previous total of 36 and a 30-hour row:
                        // OT2 gets 6, OT1 gets 30-6-4 = 20, and Regular gets 30-6-20 = 4.
                        if ((!cutoffOvertime) && (_overtimeMax < weekHours) && (_overtimeMax != 0))
                        {
                            dr["OT2"] = (decimal)dr["OT2"] + (weekHours - _overtimeMax);
                            if (_regularMax != 0)
                            {
                                if (weekHours - hoursWorked >= _regularMax)
                                {
                                    dr["OT1"] = hoursWorked - (weekHours - _overtimeMax) + OT;
                                    dr["Regular"] = 0.0;
                                }
                                else
                                {
                                    dr["OT1"] = hoursWorked - (decimal)dr["OT2"] - (decimal)dr["Regular"] + OT;
                                    dr["Regular"] = hoursWorked - (decimal)dr["OT2"] - (decimal)dr["OT1"] + OT;

                                }
                            }
                            else
                            {
                                dr["Regular"] = hoursWorked - (weekHours - _overtimeMax);
                                dr["OT1"] = 0.0;
                            }
                            cutoffOvertime = true;
                            Log.Information("Double Over Calculation OT1: {0}, OT2: {1} hoursWorked: {2}", dr["OT1"].ToString(), dr["OT2"].ToString(), hoursWorked);
                        }           
                    }
                        Log.Information("Regular: {0}", hoursWorked);
                }
                // Adds the Weekly bit to PolicyStatus and keeps any bits already set.
                dr["PolicyStatus"] = Convert.ToInt64(dr["PolicyStatus"]) | Convert.ToInt64(this.PolicyStatusMask);
            }

            Log.Verbose("WeeklyOvertime CalculateOvertime End, EmployeeIDColumn: {0}, HoursWorkedColumn: {1}, WorkDateColumn: {2}, EmployeeGroupIDColumn: {3}", EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, EmployeeGroupIDColumn);
        }

        /// <summary>
        /// Reading p.Enabled and assigning this.Enabled calls LoadConfig again. That nested call
        /// returns at once, because _config is assigned before the setter runs.
        /// </summary>
        private void LoadConfig()
        {
            if (_config == null)
            {
                _config = new WeeklyRuleConfiguration(this);
                using (Policy p = new Policy(_policyGroupPolicyID))
                {
                    this.Enabled = p.Enabled;
                }
            }
        }

        public Control Settings()
        {
            Log.Verbose("WeeklyOvertime Settings");

            LoadConfig();
            return _config;
        }

        /// <summary>
        /// Both accessors go through the control, so the first read or write builds it from the
        /// stored policy.
        /// </summary>
        public bool Enabled
        {
            set
            {
                LoadConfig();
                Log.Information("WeeklyOvertime Set Enabled: " + value.ToString());

                _config.Enabled = value;
            }
            get
            {
                LoadConfig();
                Log.Information("WeeklyOvertime Get Enabled: " + _config.Enabled.ToString());

                return _config.Enabled;
            }
        }

        /// <summary>
        /// A disabled rule always passes; an enabled rule must pass ValidEntries.
        /// </summary>
        public bool Valid()
        {
            LoadConfig();
            if (!_config.Enabled)
            {
                Log.Information("WeeklyOvertime Valid: True");

                return true;
            }
            bool valid = ValidEntries();
            Log.Information("WeeklyOvertime Valid: " + valid.ToString());

            return valid;
        }

        private bool ValidEntries()
        {
            LoadConfig();
            Log.Verbose("WeeklyOvertime ValidEntries");
            // The settings are valid when the second tier is off (OvertimeMax of 0) or RegularMax
            // is strictly below OvertimeMax. For example, 40/60 passes, while 60/60 and 60/40
            // fail. The result is also stored in the control's Error flag.
            if (_config.OvertimeMax == 0 || _config.RegularMax < _config.OvertimeMax)
            {
                Log.Information("WeeklyOvertime ValidEntries Error: False");

                _config.Error = false;
                return true;
            }
            else
            {
                Log.Information("WeeklyOvertime ValidEntries Error: True");

                _config.Error = true;
                return false;
            }
        }

        /// <summary>
        /// The three thresholds are written only when ValidEntries passes. The stored Enabled flag
        /// is compared in either case and written only when it differs. Exceptions go on to the
        /// caller, and a run that completes returns true.
        /// </summary>
        public bool Save()
        {
            LoadConfig();
            PolicyValue pv = null;
            Policy p = null;

            bool saved = true;

            Log.Verbose("WeeklyOvertime Save Start");
            try
            {
                if (ValidEntries())
                {
                    pv = new PolicyValue("Regular Max", _policyGroupPolicyID);
                    pv.Value = _config.RegularMax.ToString();
                    pv.Update();

                    pv = new PolicyValue("Overtime Max", _policyGroupPolicyID);
                    pv.Value = _config.OvertimeMax.ToString();
                    pv.Update();

                    pv = new PolicyValue("2Weeks", _policyGroupPolicyID);
                    pv.Value = _config.TwoWeeks.ToString();
                    pv.Update();

                }

                p = new Policy(_policyGroupPolicyID);
                if (p.Enabled != this.Enabled)
                {
                    p.Enabled = this.Enabled;
                    p.Update();
                }
            }
            catch (Exception e)
            {
                saved = false;
                throw e;
            }

            Log.Verbose("WeeklyOvertime Save End");

            return saved;
        }

        public string DisplayName
        {
            get {
                Log.Information("WeeklyOvertime Get DisplayName: Weekly Overtime");

                return "Weekly Overtime"; 
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the control; the next LoadConfig call builds a new one.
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
        /// Sets only the field that Calculate reads. The control's copy, which Save writes, stays
        /// as it is.
        /// </summary>
        public decimal RegularMax
        {
            set { _regularMax = value; }
            get { return _regularMax; }
        }

        public decimal OvertimeMax
        {
            set { _overtimeMax = value; }
            get { return _overtimeMax; }
        }

        public bool TwoWeeks
        {
            set { _twoWeeks = value; }
            get { return _twoWeeks; }
        }

    }

}
