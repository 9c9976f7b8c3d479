/*
 * Splits each time row's hours into Regular, Ot1 and Ot2 columns, walking the rows in employee,
 * order-date and record-type order and keeping running daily and weekly totals. Saturday and
 * Sunday hours all go to Ot2. On weekdays, hours past RegularMax become Ot1 until the pay week's
 * Ot1 total reaches WeeklyOT1Max, and the rest then goes to Ot2. Negative rows take hours back
 * from Ot2 first, then Ot1, then Regular. The two limits are read from stored policy values in the
 * constructor. The configuration control is created lazily by LoadConfig, which every settings,
 * Enabled, validation and save path calls first, and Save writes the control's limits and enabled
 * flag back to storage.
 */
using System;
using System.Data;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.Logging;
using garsaTra.Policies.DataLayer;

namespace garsaTra.Policies.TortevelDailyOvertimePolicy
{
	public class TortevelDailyOvertime : IPolicyRule, IDisposable
	{
		/// <summary>
		/// Holds the id passed to the constructor, or Guid.Empty as a string when the rule is built
		/// without one.
		/// </summary>
		private string _policyGroupPolicyID;
		/// <summary>
		/// Created on first use by LoadConfig and released by Dispose.
		/// </summary>
		private TortevelRuleConfiguration _config;

		public TortevelDailyOvertime(string PolicyGroupPolicyID)
		{
		    _policyGroupPolicyID = Guid.Empty.ToString();
		    Log.Verbose("TortevelDailyOvertime Constructor Start, PolicyGroupPolicyID: {0}",
					  PolicyGroupPolicyID);

			_policyGroupPolicyID = PolicyGroupPolicyID;

			// Reads the limits under the names RegularMax and WeeklyOT1Max, the same names Save
			// writes.
			PolicyValues Vals = new PolicyValues(_policyGroupPolicyID);
			
			RegularMax = Convert.ToDecimal(Vals["RegularMax"]);
			WeeklyOT1Max = Convert.ToDecimal(Vals["WeeklyOT1Max"]);
			
			Vals = null;
			
			Log.Verbose("TortevelDailyOvertime Constructor End,  PolicyGroupPolicyID: {0}",
					  PolicyGroupPolicyID);

		}

        public TortevelDailyOvertime()
        {
            _policyGroupPolicyID = Guid.Empty.ToString();
        }

		#region IPolicyRule Members

        public Guid RuleID
		{
			get
			{
				Log.Information("TortevelDailyOvertime Get RuleID: E14E89E5-4E65-4305-B507-DE356C387A5A");
				return new Guid("{E14E89E5-4E65-4305-B507-DE356C387A5A}");
			}
		}

		public PolicyMask PolicyStatusMask
		{
			get { return PolicyMask.TortevelDaily; }
		}

		public void Calculate(DataView dv,
							  string EmployeeIDColumn,
							  string HoursWorkedColumn,
							  string WorkDateColumn,
						      string EmployeeGroupIDColumn,
                              DateTime Start,
                              DateTime End,
                              DataView EmployeeList,
                              string EmpListEmpIDCol)
		{
			Log.Verbose(
				"TortevelDailyOvertime CalculateOvertime Start, EmployeeIDColumn: {0}, HoursWorkedColumn:{1}, WorkDateColumn: {2}, EmployeeGroupIDColumn:{3}",
				EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, EmployeeGroupIDColumn);
			// These three totals cover one employee on one date and reset whenever either the date
			// or the employee changes.
			decimal total = 0;
			decimal ot1total = 0;
			decimal ot2total = 0;
			DateTime day = new DateTime(0);

			// The resets below only compare each row with the previous one. They therefore rely on
			// this sort keeping each employee's rows together and ordered by OrderDate.
			dv.Sort = EmployeeIDColumn + ", OrderDate, TimeRecordTypeID";
			decimal WeeklyOT1Total = 0;
			object employee = null;
			DateTime weekStart = new DateTime(0);
			// Supplies StartPayWeek for the week calculation and is disposed after the loop.
			Settings s = new Settings();
			foreach (DataRowView drv in dv)
			{
				DataRow dr = drv.Row;

				DataMethods.DbNullToZero(dr, HoursWorkedColumn);

				if (Convert.ToDateTime(dr[WorkDateColumn]) != day || !dr[EmployeeIDColumn].Equals(employee))
				{
					Log.Information("TortevelDailyOvertime CalculateOvertime Switching Day From: {1} To: {0}",
								  dr[WorkDateColumn].ToString(), day);
					total = 0;
					ot1total = 0;
					ot2total = 0;
					// Example with StartPayWeek equal to 1: a Sunday (0) gives (0-1+7)%7 = 6, so
					// the week start is six days earlier. A Wednesday (3) gives 2. The +7 keeps
					// the value non-negative before the modulo.
					day = Convert.ToDateTime(dr[WorkDateColumn]);
					// The weekly total resets when a row falls in a new pay week or belongs to
					// another employee.
					DateTime thisWeekStart = day.Date.AddDays(-(((int)day.DayOfWeek - (int)s.StartPayWeek + 7) % 7));
					if (thisWeekStart != weekStart || !dr[EmployeeIDColumn].Equals(employee))
					{
						WeeklyOT1Total = 0;
						weekStart = thisWeekStart;
					}
					employee = dr[EmployeeIDColumn];
				}


				decimal tmpHoursWorked = Convert.ToDecimal(dr[HoursWorkedColumn]);

				total = total + tmpHoursWorked;

				//deal with shifts with negative time
				if (tmpHoursWorked < 0)
				{
					decimal NegativeHoursWorked = Convert.ToDecimal(dr[HoursWorkedColumn]);

					// Example with ot2total 2, ot1total 3 and a row of -4 hours. Since 4 exceeds
					// 2, Ot2 becomes -2, leaving -2 and setting ot2total to 0. Then 2 fits within
					// 3, so Ot1 becomes -2, ot1total drops to 1, the weekly Ot1 total drops by 2,
					// and Regular gets 0.
					if ((ot2total > 0) && (Math.Abs(NegativeHoursWorked) <= ot2total))
					{
						dr["Ot2"] = NegativeHoursWorked;
						ot2total = ot2total + NegativeHoursWorked;
						NegativeHoursWorked = 0.0M;
					}
					else
					{
						dr["Ot2"] = -ot2total;
						NegativeHoursWorked = NegativeHoursWorked + ot2total;
						ot2total = 0.0M;
					}
					if ((ot1total > 0) && (Math.Abs(NegativeHoursWorked) <= ot1total))
					{
						dr["Ot1"] = NegativeHoursWorked;
						ot1total = ot1total + NegativeHoursWorked;
						WeeklyOT1Total = WeeklyOT1Total + NegativeHoursWorked;
						NegativeHoursWorked = 0.0M;
					}
					else
					{
						dr["Ot1"] = -ot1total;
						NegativeHoursWorked = NegativeHoursWorked + ot1total;
						WeeklyOT1Total = WeeklyOT1Total - ot1total;
						ot1total = 0.0M;
					}
					// Whatever could not be taken back from overtime lands in Regular.
					dr["Regular"] = NegativeHoursWorked;
				}
					//positive hours
				else
				{
					// Ot2 gets total minus ot2total, so every weekend hour of the day goes to Ot2.
					// For example, Saturday rows of 5 and 4 hours give Ot2 values of 5 and then 4.
					if (
						(Convert.ToDateTime(dr[WorkDateColumn]).DayOfWeek == DayOfWeek.Saturday)
						||
						(Convert.ToDateTime(dr[WorkDateColumn]).DayOfWeek == DayOfWeek.Sunday)
						)
					{
						dr["Ot2"] = total - ot2total;
						ot2total = ot2total + Convert.ToDecimal(dr["Ot2"]);
						Log.Information("TortevelDailyOvertime CalculateOvertime Weekend Double Overtime , OT2: {0}, OT2 Total: {1}",
									  dr["Ot2"], ot2total);
					}
						//regular overtime conditions
					else if ((total > RegularMax) && (RegularMax != 0))
					{
						// Example with RegularMax 8, WeeklyOT1Max 10, a weekly Ot1 total of 7 and
						// a first row of 12 hours. The excess is 12-8 = 4, which is at least 10-7
						// = 3, so Ot1 is 3. The weekly total then reaches 10, so Ot2 = 12-8-3 = 1
						// and Regular = 8. A WeeklyOT1Max of 0 removes the weekly cap inside this
						// expression.
						dr["Ot1"] = ((WeeklyOT1Total >= WeeklyOT1Max) && (WeeklyOT1Max != 0)) ? 0 : (((total - RegularMax - ot1total - ot2total) >= (WeeklyOT1Max - WeeklyOT1Total)) && (WeeklyOT1Max != 0)) ? (WeeklyOT1Max - WeeklyOT1Total) : (total - RegularMax - ot1total - ot2total);

						ot1total = ot1total + Convert.ToDecimal(dr["Ot1"]);
						WeeklyOT1Total = WeeklyOT1Total + Convert.ToDecimal(dr["Ot1"]);
						Log.Information("TortevelDailyOvertime CalculateOvertime Overtime Reached, OT1: {0}, OT1 Total: {1}",
									   dr["Ot1"], ot1total);
						if ((WeeklyOT1Total >= WeeklyOT1Max))
						{
							dr["Ot2"] = total - RegularMax - ot1total - ot2total;
							ot2total = ot2total + Convert.ToDecimal(dr["Ot2"]);
							Log.Information(
								"TortevelDailyOvertime CalculateOvertime Double Overtime Reached, OT2: {0}, OT2 Total: {1}", dr["Ot2"],
								ot2total);
						}
					}
					// For weekday rows at or under RegularMax, Ot1 and Ot2 are not written here,
					// so Regular subtracts whatever those columns already hold. A DBNull in either
					// column makes Convert.ToDecimal throw.
					dr["Regular"] = Convert.ToDecimal(dr[HoursWorkedColumn]) - Convert.ToDecimal(dr["Ot1"]) - Convert.ToDecimal(dr["Ot2"]);
				}

				// OR-ing in the mask marks the row as handled by this policy and keeps the bits
				// set by other policies.
				dr["PolicyStatus"] = Convert.ToInt64(dr["PolicyStatus"]) | Convert.ToInt64(PolicyStatusMask);

				Log.Information("TortevelDailyOvertime CalculateOvertime Regular: {0}", dr["Regular"].ToString());
			}
			s.Dispose();
			Log.Verbose(
				"TortevelDailyOvertime CalculateOvertime End, EmployeeIDColumn: {0}, HoursWorkedColumn:{1}, WorkDateColumn: {2}, EmployeeGroupIDColumn:{3}",
				EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, EmployeeGroupIDColumn);
		}

		/// <summary>
		/// Builds the control only once and copies the stored enabled flag into it. _config is
		/// assigned before Enabled is set, so the setter's own LoadConfig call does nothing. From
		/// then on the control's state wins over storage.
		/// </summary>
		private void LoadConfig()
		{
			if (_config == null)
			{
				_config = new TortevelRuleConfiguration(this);

				using (Policy DailyOT = new Policy(_policyGroupPolicyID))
				{
					Enabled = DailyOT.Enabled;
				}
			}
		}

		/// <summary>
		/// Returns the same control instance on every call.
		/// </summary>
		public Control Settings()
		{
			Log.Verbose("TortevelDailyOvertime Settings");
			LoadConfig();
			return _config;
		}

		public bool Enabled
		{
			get
			{
				LoadConfig();
				Log.Information("TortevelDailyOvertime Get Enabled: {0}", _config.Enabled.ToString());
				return _config.Enabled;
			}
			set
			{
				LoadConfig();
				Log.Information("TortevelDailyOvertime Set Enabled: {0}", value.ToString());
				_config.Enabled = value;
			}
		}

		/// <summary>
		/// A disabled rule counts as valid without its limits being checked.
		/// </summary>
		public bool Valid()
		{
			LoadConfig();
			if (!_config.Enabled)
			{
				Log.Information("TortevelDailyOvertime Valid: true");
				return true;
			}
			else
			{
				bool Vaild = ValidEntries();
				Log.Information("TortevelDailyOvertime Valid: {0}", Vaild.ToString());
				return Vaild;
			}
		}

		/// <summary>
		/// Only RegularMax is checked, and a zero value turns on the control's error label.
		/// WeeklyOT1Max may be zero.
		/// </summary>
		private bool ValidEntries()
		{
			LoadConfig();
			if (_config.RegularMax != 0) //check to see that RegularMax was filled out
			{
				Log.Information("TortevelDailyOvertime ValidEntries Error: false");
				_config.Error = false;
				return true;
			}
			else
			{
				Log.Information("TortevelDailyOvertime ValidEntries Error: true");
				_config.Error = true;
				return false;
			}
		}

		/// <summary>
		/// The limits are written only when ValidEntries passes. The enabled flag is compared with
		/// the stored policy and written whenever the two differ, whatever the validation result.
		/// </summary>
		public bool Save()
		{
			LoadConfig();
			PolicyValue Config = null;
			Policy p = null;
			bool Saved = true;
			Log.Verbose("TortevelDailyOvertime Save Start");
			try
			{
				if (ValidEntries())
				{
					Log.Information("TortevelDailyOvertime Save RegularMax");
					// Each value is looked up by name together with the policy id, matching the
					// names the constructor reads.
					Config = new PolicyValue("RegularMax", _policyGroupPolicyID);
					Config.Value = _config.RegularMax.ToString();
					Config.Update();

					Log.Information("TortevelDailyOvertime Save WeeklyOT1Max");
					Config = new PolicyValue("WeeklyOT1Max", _policyGroupPolicyID);
					Config.Value = _config.WeeklyOT1Max.ToString();
					Config.Update();
				}
				p = new Policy(_policyGroupPolicyID);
				if (p.Enabled != Enabled)
				{
					Log.Information("TortevelDailyOvertime Save Update");
					p.Enabled = Enabled;
					p.Update();
				}
			}
			catch (Exception e)
			{
				Saved = false;
				Log.Error("TortevelDailyOvertime Save Error: {0}", e.Message);
				throw e;
			}

			Log.Verbose("TortevelDailyOvertime Save End");
			return Saved;
		}

		public string DisplayName
		{
			get
			{
				Log.Information("TortevelDailyOvertime Get DisplayName: Tortevel Daily Overtime");
				return "Tortevel Daily Overtime";
			}
		}

		#endregion

		#region Rule Values

		public decimal RegularMax { get; set; }

        public decimal WeeklyOT1Max { get; set; }

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Only the control needs releasing. A later LoadConfig call would create a new one.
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
	}
}
