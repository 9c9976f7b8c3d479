using System;
using System.Collections;
using garsaTra.Policies.DataLayer;
using garsaTra.Logging;

using TortevelDaily = garsaTra.Policies.TortevelDailyOvertimePolicy.TortevelDailyOvertime;
using DailyOvertime = garsaTra.Policies.DailyOvertimePolicy.DailyOvertime;
using WeeklyOvertime = garsaTra.Policies.WeeklyOvertimePolicy.WeeklyOvertime;
using AutoLunch = garsaTra.Policies.AutoLunchPolicy.AutoLunch;
using InOutRounding = garsaTra.Policies.InOutRoundingPolicy.InOutRounding;
using AdvancedAutoLunch = garsaTra.Policies.AdvancedAutoLunchPolicy.PositiveAdvancedAutoLunch;
using AdvancedAutoLunchNeg = garsaTra.Policies.AdvancedAutoLunchPolicy.NegativeAdvancedAutoLunch;
using ConsecutiveDay = garsaTra.Policies.ConsecutiveDayPolicy.ConsecutiveDay;
using ExcludedCostCodes = garsaTra.Policies.ExcludedCostCodesPolicy.ExcludedCostCodes;
using MidnightSplit = garsaTra.Policies.MidnightSplitPolicy.MidnightSplit;
using ShiftRound = garsaTra.Policies.ShiftRoundingPolicy.ShiftRounding;
using SpecialDayOfWeek = garsaTra.Policies.SpecialDayOfWeekPolicy.SpecialDayOfWeek;
using Travel = garsaTra.Policies.TravelPolicy.Travel;

namespace garsaTra.Policies
{
    /// <summary>
    /// This class loads and unloads rule implementations and allows rules to pass
    /// data back and forth.
    /// </summary>
    public class PolicyRules : IDisposable
    {

        /// <summary>
        /// Maps rule GUID strings to loaded IPolicyRule instances. A null value means the rule is
        /// registered but not yet loaded; the indexer fills it on first access.
        /// </summary>
        private Hashtable _hst = new Hashtable();
        private string _policyGroupID = string.Empty;
        private string[] _rules = new string[2];
        private DataLayer.ePolicyType _policyType = DataLayer.ePolicyType.Employee;

        //! Constructor
        /*!
          \param PolicyGroupID The GUID for the Policy Group used for this object
          */
        public PolicyRules(String PolicyGroupID, DataLayer.ePolicyType PolicyType )
        {
            Log.Verbose("OvertimeRules Constructor Start, PolicyGroupID: {0}", PolicyGroupID);
			_policyGroupID = PolicyGroupID;
            _policyType = PolicyType;

            // Only employee policy groups get the overtime, lunch, travel, special day,
            // consecutive day, midnight split and excluded cost code rules; every type gets the
            // two rounding rules added after this block.
            if (_policyType == DataLayer.ePolicyType.Employee)
            {
                _hst.Add("83F9A264-D0B1-4938-B154-365BCBAD9730", null);    //GUID -- Daily Overtime Rule
                _hst.Add("71CCAB5A-F724-4473-BE4C-5511D8E0D5D0", null);    //GUID -- Weekly Overtime Rule
                _hst.Add("B21AD58E-6628-475E-BA50-0F15CFCB0D36", null);    //GUID -- Advanced Auto Lunch Positive
                _hst.Add("C81F9DC4-66B8-4FA2-992A-9A18E790F6D1", null);    //GUID -- Auto Lunch Rule
                _hst.Add("84ED3EB4-080F-42f5-8F58-A2D33234007E", null);    //GUID -- Travel Time Calculation
                _hst.Add("95184AD0-25AA-457c-9FA7-6AF4E0DFBF4C", null);    //GUID -- Special Day of Week
                _hst.Add("37E2053B-D520-453f-A6E7-5143EC33B45B", null);    //GUID -- Consecutive Days
                _hst.Add("104337E3-30A3-49E2-A7ED-FDF8CE101F97", null);    //GUID -- Midnight Shift Split
                _hst.Add("57B2BC7D-4E2E-45A9-A24E-BFB5E9A64F7A", null);    //GUID -- Excluded Cost Codes
                

                // The policy row is only checked for existence, so the Tortevel rule is registered
                // only when that policy is present in the data layer.
                using( DataLayer.Policy policy = new DataLayer.Policy(Guid.Empty.ToString()) )
                {
                    if (policy.Exists(new Guid("E14E89E5-4E65-4305-B507-DE356C387A5A")))
                    {
                        _hst.Add("E14E89E5-4E65-4305-B507-DE356C387A5A", null);    //GUID -- Tortevel Daily Overtime Rule
                    }
                }
            }

            // Hashtable.Add throws on a duplicate key, so each GUID may appear only once across
            // the branches above and here.
            _hst.Add("7A6D9896-3D2C-45F6-87F9-A0E199F17BFA", null);    //GUID -- Shift Rounding Rule
            _hst.Add("93F9FD0A-19E6-44C8-8ED4-A36462212FB8", null);    //GUID -- In/Out Rounding Rule
		}

        //! Loads a rule on the fly if it does not exist
        /*!
         Takes the index as the type of rule and then matches the GUID to the type of
         rule.  This function needs to be changed every time a new rule is added.
		*/
        private IPolicyRule LoadRule(string index)
		{
            IPolicyRule rule = null;
			//Determines which rule to load
			
			switch(index.ToUpper())	//Provides string capability
			{
                case "83F9A264-D0B1-4938-B154-365BCBAD9730":	//GUID -- Daily Overtime Rule
                    Log.Information("OvertimeRules LoadRule Loading Daily Rule");
                    // A throwaway instance is built only to read RuleID, which keeps the GUID
                    // passed to PolicyGroupPolicy in step with the one the rule class declares.
                    rule = new DailyOvertime(new PolicyGroupPolicy(_policyGroupID, (new DailyOvertime()).RuleID.ToString()).PolicyGroupPolicyID);
					break;
                case "71CCAB5A-F724-4473-BE4C-5511D8E0D5D0":	//GUID -- Weekly Overtime Rule
                    Log.Information("OvertimeRules LoadRule Loading Weekly Rule");
                    rule = new WeeklyOvertime(new PolicyGroupPolicy(_policyGroupID, (new WeeklyOvertime()).RuleID.ToString()).PolicyGroupPolicyID);
					break;
                case "93F9FD0A-19E6-44C8-8ED4-A36462212FB8":	//GUID -- In/Out Rounding
                    Log.Information("OvertimeRules LoadRule Loading In/Out Rounding");
                    rule = new InOutRounding(new PolicyGroupPolicy( _policyGroupID, (new InOutRounding()).RuleID.ToString() ).PolicyGroupPolicyID);
                    break;
                case "7A6D9896-3D2C-45F6-87F9-A0E199F17BFA":	//GUID -- Shift Rounding
                    Log.Information("OvertimeRules LoadRule Loading Shift Rounding");
                    rule = new ShiftRound(new PolicyGroupPolicy(_policyGroupID, (new ShiftRound()).RuleID.ToString()).PolicyGroupPolicyID);
					break;
                case "B21AD58E-6628-475E-BA50-0F15CFCB0D36":	//GUID -- Positive Advanced Auto Lunch Rounding
                    Log.Information("OvertimeRules LoadRule Positive Advanced Auto Lunch Rounding");
                    rule = new AdvancedAutoLunch(new PolicyGroupPolicy(_policyGroupID, (new AdvancedAutoLunch()).RuleID.ToString()).PolicyGroupPolicyID);
                    break;
                // This GUID is never added in the constructor, so it loads only when a caller asks
                // for it through the indexer.
                case "855C354D-CE9A-414E-AD02-972F53132178":	//GUID -- Negative Advanced Auto Lunch Rounding
                    Log.Information("OvertimeRules LoadRule Negative Advanced Auto Lunch Rounding");
                    rule = new AdvancedAutoLunchNeg(new PolicyGroupPolicy(_policyGroupID, (new AdvancedAutoLunchNeg()).RuleID.ToString()).PolicyGroupPolicyID);
                    break;
                case "C81F9DC4-66B8-4FA2-992A-9A18E790F6D1":	//GUID -- Auto Lunch Rounding
                    Log.Information("OvertimeRules LoadRule Auto Lunch Rounding");
                    rule = new AutoLunch(new PolicyGroupPolicy(_policyGroupID, (new AutoLunch()).RuleID.ToString()).PolicyGroupPolicyID);
					break;
                case "84ED3EB4-080F-42F5-8F58-A2D33234007E":
                    rule = new Travel(new PolicyGroupPolicy(_policyGroupID, (new Travel()).RuleID.ToString()).PolicyGroupPolicyID);
                    break;
                case "95184AD0-25AA-457C-9FA7-6AF4E0DFBF4C":
                    rule = new SpecialDayOfWeek(new PolicyGroupPolicy(_policyGroupID, (new SpecialDayOfWeek()).RuleID.ToString()).PolicyGroupPolicyID);
                    break;
                case "37E2053B-D520-453F-A6E7-5143EC33B45B":
                    rule = new ConsecutiveDay(new PolicyGroupPolicy(_policyGroupID, (new ConsecutiveDay()).RuleID.ToString()).PolicyGroupPolicyID);
		            break;
                case "104337E3-30A3-49E2-A7ED-FDF8CE101F97":
                    rule = new MidnightSplit(new PolicyGroupPolicy(_policyGroupID, (new MidnightSplit()).RuleID.ToString()).PolicyGroupPolicyID);
                    break;
                case "57B2BC7D-4E2E-45A9-A24E-BFB5E9A64F7A":
                    rule = new ExcludedCostCodes(new PolicyGroupPolicy(_policyGroupID, (new ExcludedCostCodes()).RuleID.ToString()).PolicyGroupPolicyID);
                    break;
                case "E14E89E5-4E65-4305-B507-DE356C387A5A":
                    rule = new TortevelDaily(new PolicyGroupPolicy(_policyGroupID, (new TortevelDaily()).RuleID.ToString()).PolicyGroupPolicyID);
                    break;
            }//switch

            return rule;
		}

        //! Default index of class
        /*!
          \param index The type of rule to retreive
          \return IPolicyRule type of the rule
        */
        public IPolicyRule this[string index]
		{
			get
			{
                Log.Verbose("OvertimeRules this[] Get, index: {0}", index);
                // Rules load lazily: a missing key or a null value both trigger LoadRule, so
                // reading an unregistered GUID adds it to the table.
                if (_hst[index] == null)
				{
					_hst[index] = LoadRule(index);
				}
                // Returns null when LoadRule did not recognise the GUID.
                return _hst[index] as IPolicyRule;
			}
			set
			{
                Log.Verbose("OvertimeRules this[] Set, index: {0}", index);
				_hst[index] = value;
			}
		}

        //! Number of auto loaded rules
        /*!
          \return Integer count of rules in the hashtable.
        */
        public int Count
		{
			get
			{
                Log.Verbose("OvertimeRules Count Get");
				return _hst.Count;
			}
		}

        //! Hashtable of rules
        /*!
          Property to access the OvertimeRules Hashtable
        */
        public Hashtable Rules
		{
			get
			{
                Log.Verbose("OvertimeRules Rules Get");
				return _hst;
			}
        }

        //! Dispose the object
        /*!
         Because there are resources being used, we need to dispose the object 
         when it is no longer needed.
        */
        public void Dispose()
        {
            // Only loaded rules are disposed. Each stored value must implement IDisposable or the
            // cast throws.
            foreach (DictionaryEntry deRule in _hst)
            {
                if (deRule.Value != null)
                {
                    ((IDisposable)deRule.Value).Dispose();
                }
            }
        }//Dispose
    }//PolicyRules
}
