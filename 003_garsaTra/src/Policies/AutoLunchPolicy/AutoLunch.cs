/*
 * Holds one auto-lunch policy for a policy group policy. The constructor loads the stored values,
 * and `LoadConfig` lazily builds the settings control, seeding its enabled state from the stored
 * policy. `Valid` and `ValidEntries` check what the user entered in that control and set its error
 * flag. `Save` writes the control's entries back as named policy values and syncs the enabled
 * flag, and `Calculate` passes the date range and employee list to the data layer to generate
 * lunch punches.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.AddIns;
using garsaTra.Logging;
using garsaTra.Policies.DataLayer;
using Policy = garsaTra.Policies.DataLayer.Policy;

namespace garsaTra.Policies.AutoLunchPolicy
{
    public class AutoLunch : IPolicyRule
    {
        // Controls
        private AutoLunchConfiguration _config;

        // Values
        private int _minimumHours = -1;
        /// <summary>
        /// Stays -1 when the parameterless constructor is used, because only the string constructor
        /// loads stored values.
        /// </summary>
        private int _lunchMinutes = -1;
        private bool _punchAtEOD = false;
        private DateTime _punchStartTime = new DateTime(0);
        private bool _specifyActivityForPunch = false;
        private String _punchActivityGUID = String.Empty;

        private string _policyGroupPolicyID = String.Empty;

        public AutoLunch(string PolicyGroupPolicyID)
        {
            Log.Verbose("Auto Lunch Constructor Start, PolicyGroupPolicyID: {0}", PolicyGroupPolicyID);

            _policyGroupPolicyID = PolicyGroupPolicyID;

            // These keys are the same strings `Save` writes under, so renaming one on either side
            // breaks the round trip.
            using (PolicyValues Values = new PolicyValues(_policyGroupPolicyID))
            {
                _lunchMinutes = Convert.ToInt32(Values["Lunch minutes"]);
                _minimumHours = Convert.ToInt32(Values["Minimum hours"]);
                _punchAtEOD = Convert.ToBoolean(Values["Lunch punch at EOD"]);
                // `Save` stores this as "HH:mm" text, and it is stored only while punch-at-EOD is
                // on.
                _punchStartTime = Convert.ToDateTime(Values["Lunch punch start time"]);
                _specifyActivityForPunch = Convert.ToBoolean(Values["Specify activity for lunch punch"]);
                _punchActivityGUID = Convert.ToString(Values["Lunch punch activity GUID"]);
            }

            Log.Verbose("Auto Lunch Constructor End, PolicyGroupPolicyID: {0}", PolicyGroupPolicyID);
        }

        #region Public Members

        public Guid RuleID
        {
            get
            {
                Log.Verbose("Auto Lunch Get RuleID: C81F9DC4-66B8-4fa2-992A-9A18E790F6D1");

                return new Guid("C81F9DC4-66B8-4fa2-992A-9A18E790F6D1");
            }
        }

        public PolicyMask PolicyStatusMask
        {
            get
            {
                return PolicyMask.AutoLunch;
            }
        }

        public void Calculate(DataView dv, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupID, DateTime Start, DateTime End, DataView EmployeeList, string EmpListEmpIDCol)
        {
            // Only `Start`, `End` and the employee list reach the data layer; the data view and
            // its column names are not used here.
            DataLayer.AutoLunch.GenerateLunchPunches(Start, End, (long)PolicyMask.AutoLunch, XML.GenerateEmployeeXML(EmployeeList, EmpListEmpIDCol));
        }

        private void LoadConfig()
        {
            if (_config == null)
            {
                // The control is given this rule, so it is created once and reused until `Dispose`
                // clears it.
                _config = new AutoLunchConfiguration(this);

                using (Policy Policy = new Policy(_policyGroupPolicyID))
                {
                    // Runs after `_config` is assigned, so the `Enabled` setter's own `LoadConfig`
                    // call sees a non-null control and does not recurse.
                    this.Enabled = Policy.Enabled;
                }
            }
        }

        public Control Settings()
        {
            Log.Verbose("Auto Lunch Settings");

            LoadConfig();

            return _config;
        }

        public bool Enabled
        {
            get
            {
                // The first read of `Enabled` creates the control, which copies the stored
                // policy's enabled state into it.
                LoadConfig();

                Log.Information("Auto Lunch Get Enabled: " + _config.Enabled.ToString());

                return _config.Enabled;
            }

            set
            {
                LoadConfig();

                Log.Information("Auto Lunch Set Enabled: " + value.ToString());

                _config.Enabled = value;
            }
        }

        public bool Valid()
        {
            LoadConfig();

            // A disabled policy passes without running `ValidEntries`, so the control's error flag
            // keeps its previous value.
            if (!_config.Enabled)
            {
                Log.Information("Auto Lunch Valid: True");

                return true;
            }

            bool valid = ValidEntries();

            Log.Information("Auto Lunch Valid: " + valid.ToString());

            return valid;
        }

        private bool ValidEntries()
        {
            LoadConfig();

            Log.Verbose("Auto Lunch ValidEntries");

            bool validEntries = false;

            // Minimum hours must be 1 to 1439, and lunch minutes must fall strictly between -1440
            // and 1440, with zero allowed. For example, MinimumHours 6 with LunchMinutes -30
            // passes, while LunchMinutes -1440 or 1440 fails.
            validEntries = _config.MinimumHours > 0 && _config.MinimumHours < 1440 &&
                           ((_config.LunchMinutes > 0 && _config.LunchMinutes < 1440) ||
                            (_config.LunchMinutes <= 0 && _config.LunchMinutes > -1440));

            if (validEntries)
            {
                Log.Information("Auto Lunch valid entries error: false");

                _config.Error = false;
                return true;
            }
            else
            {
                Log.Information("Auto Lunch valid entries error: true");

                _config.Error = true;
                return false;
            }
        }

        public bool Save()
        {
            LoadConfig();

            PolicyValue value = null;
            Policy policy = null;

            bool saved = true;

            Log.Verbose("Auto Lunch Save Start");

            try
            {
                // When the entries are invalid, no values are written, but the enabled flag below
                // is still synced and the method still returns true.
                if (ValidEntries())
                {
                    value = new PolicyValue("Lunch minutes", _policyGroupPolicyID);
                    value.Value = _config.LunchMinutes.ToString();
                    value.Update();

                    value = new PolicyValue("Minimum hours", _policyGroupPolicyID);
                    value.Value = _config.MinimumHours.ToString();
                    value.Update();

                    value = new PolicyValue("Lunch punch at EOD", _policyGroupPolicyID);
                    value.Value = _config.PunchAtEOD.ToString();
                    value.Update();

                    // When punch-at-EOD is off, the previously stored start time is left in place
                    // rather than cleared.
                    if (_config.PunchAtEOD)
                    {
                        value = new PolicyValue("Lunch punch start time", _policyGroupPolicyID);
                        value.Value = _config.PunchStartTime.ToString("HH:mm");
                        value.Update();
                    }

                    value = new PolicyValue("Specify activity for lunch punch", _policyGroupPolicyID);
                    value.Value = _config.SpecifyActivityForPunch.ToString();
                    value.Update();

                    // As with the start time, an earlier activity GUID stays stored when the flag
                    // is off.
                    if (_config.SpecifyActivityForPunch)
                    {
                        value = new PolicyValue("Lunch punch activity GUID", _policyGroupPolicyID);
                        value.Value = _config.PunchActivityGUID.ToString();
                        value.Update();
                    }
                }

                policy = new Policy(_policyGroupPolicyID);

                // `this.Enabled` reads from the control, so the stored policy is updated only when
                // the user changed the checkbox state.
                if (policy.Enabled != this.Enabled)
                {
                    policy.Enabled = this.Enabled;
                    policy.Update();
                }
            }
            catch (Exception outerException)
            {
                saved = false;
                throw outerException;
            }

            Log.Verbose("Auto Lunch Save End");

            return saved;
        }
        #endregion

        #region Public Properties
        public string DisplayName
        {
            get
            {
                Log.Information("Auto Lunch Get DisplayName: Auto Lunch");

                return "Auto Lunch";
            }
        }
        #endregion

        #region Disposable Functions
        public void Dispose()
        {
            if (_config != null)
            {
                // Setting `_config` to null lets a later `LoadConfig` build a fresh control
                // instead of using the disposed one.
                _config.Dispose();
                _config = null;
            }
        }

        #endregion

        /// <summary>
        /// These properties expose the values loaded by the constructor, which are separate from
        /// the entries held by the control that `Save` reads.
        /// </summary>
        public int MinimumHours
        {
            get { return _minimumHours; }
            set { _minimumHours = value; }
        }

        public int LunchMinutes
        {
            get { return _lunchMinutes; }
            set { _lunchMinutes = value; }
        }

        public bool PunchAtEOD
        {
            get { return _punchAtEOD; }
            set { _punchAtEOD = value; }
        }

        public DateTime PunchStartTime
        {
            get { return _punchStartTime; }
            set { _punchStartTime = value; }
        }

        public bool SpecifyActivityForPunch
        {
            get { return _specifyActivityForPunch; }
            set { _specifyActivityForPunch = value; }
        }

        public string PunchActivityGUID
        {
            get { return _punchActivityGUID; }
            set { _punchActivityGUID = value; }
        }

        /// <summary>
        /// Leaves the policy group policy ID empty, so `LoadConfig` and `Save` would work against
        /// an empty ID.
        /// </summary>
        public AutoLunch()
        {
        }
    }
}
