/*
 * Auto-lunch row that adds two meal rates, one for when a break is taken and one for when it is
 * not. They are stored as integers under their own keys after the base fields.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Entities;
using garsaTra.Common;

namespace garsaTra.Policies.DataLayer.AdvancedAutoLunch
{
    public class PositiveAdvancedAutoLunchPolicyRow : AdvancedAutoLunchPolicyRow
    {
        public MealRate BreakNotTakenMealRate { get; set; }
        public MealRate BreakTakenMealRate { get; set; }

        public PositiveAdvancedAutoLunchPolicyRow()
        {
          
        }

        /// <summary>
        /// Meal rate keys are parsed as integers and cast to MealRate with no range check; other
        /// keys go to the base, which throws on unknown keys.
        /// </summary>
        public override void SetParameter(string Key, string Value)
        {
            switch (Key)
            {
                case "Break Taken Meal Rate":
                    BreakTakenMealRate = (MealRate)int.Parse(Value);
                    break;
                case "Break Not Taken Meal Rate":
                    BreakNotTakenMealRate = (MealRate)int.Parse(Value);
                    break;
                default:
                    base.SetParameter(Key, Value);
                    break;

            }
        }

        /// <summary>
        /// Appends the two meal rates after the seven base values, as integer text that matches
        /// what SetParameter parses.
        /// </summary>
        public override List<PolicyGroupValue> ConvertToPolicyGroupValues()
        {
            var list= base.ConvertToPolicyGroupValues();
            PolicyGroupValue val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Break Taken Meal Rate";
            val.Value = ((int)BreakTakenMealRate).ToString();
            list.Add(val);


            val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Break Not Taken Meal Rate";
            val.Value = ((int)BreakNotTakenMealRate).ToString();
            list.Add(val);
            return list;
        }
    }
}
