/*
 * Holds one row of an advanced auto-lunch policy and converts it to and from name/value pairs.
 * SetParameter fills one property from a key and its text. ConvertToPolicyGroupValues emits one
 * PolicyGroupValue per property under the same key names, each tagged with the row's
 * PolicyGroupPolicyID and NamedGroup, so values round-trip. Subclasses handle their own keys and
 * pass the rest to these methods.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Entities;
using garsaTra.Common;

namespace garsaTra.Policies.DataLayer.AdvancedAutoLunch
{
    public abstract class AdvancedAutoLunchPolicyRow
    {
        public Int16 Order { get; set; }
        public string Description { get; set; }
        public int MinutesWOBreak { get; set; }
        public int ShiftLengthMinutes { get; set; }
        public int MealLengthMinutes { get; set; }
        public Guid PolicyGroupPolicyID { get; set; }
        public string NamedGroup { get; set; }
        public int MinutesToConstituteBreak { get; set; }
        public BreakType BreakType { get; set; }


        /// <summary>
        /// Strings start empty, not null; numbers start at 0 and BreakType at its zero value.
        /// </summary>
        public AdvancedAutoLunchPolicyRow()
        {
            NamedGroup = string.Empty;
            Description = string.Empty;
        }

        /// <summary>
        /// Numeric keys use Parse, so bad text throws FormatException and out-of-range text throws
        /// OverflowException, for example an Order above 32767. Break Type is cast from its integer
        /// with no range check.
        /// </summary>
        public virtual void SetParameter(string Key, string Value)
        {
            switch (Key)
            {
                case "Order":
                    Order = Int16.Parse(Value);
                    break;
                case "Description":
                    Description = Value;
                    break;
                case "Minutes W/O Break":
                    MinutesWOBreak = Int32.Parse(Value);
                    break;
                case "Shift Length":
                    ShiftLengthMinutes = Int32.Parse(Value);
                    break;
                case "Meal Length":
                    MealLengthMinutes = Int32.Parse(Value);
                    break;
                case "Minutes to Constitute a Break":
                    MinutesToConstituteBreak = Int32.Parse(Value);
                    break;
                case "Break Type":
                    BreakType = (BreakType)int.Parse(Value);
                    break;

                default:
                    // Any key not listed above ends here, with the key and value in the message.
                    throw new Exception(string.Format("Key not used in AdvancedAutoLunchPivotData Key: '{0}' Value: '{1}'", Key, Value));

            }
        }

        /// <summary>
        /// Builds seven values in a fixed order. Break Type is written as an integer so
        /// SetParameter can parse it back. PolicyGroupPolicyID and NamedGroup should be set before
        /// calling.
        /// </summary>
        public virtual List<PolicyGroupValue> ConvertToPolicyGroupValues()
        {
            List<PolicyGroupValue> list = new List<PolicyGroupValue>();
            PolicyGroupValue val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Order";
            val.Value = Order.ToString();
            list.Add(val);


            val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Description";
            val.Value = Description;
            list.Add(val);


            val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Minutes W/O Break";
            val.Value = MinutesWOBreak.ToString();
            list.Add(val);


            val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Shift Length";
            val.Value = ShiftLengthMinutes.ToString();
            list.Add(val);


            val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Meal Length";
            val.Value = MealLengthMinutes.ToString();
            list.Add(val);


            val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Minutes to Constitute a Break";
            val.Value = MinutesToConstituteBreak.ToString();
            list.Add(val);


            val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Break Type";
            val.Value = ((int)BreakType).ToString();
            list.Add(val);
            return list;
        }
    }
}
