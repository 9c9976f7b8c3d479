/*
 * Auto-lunch row that adds a Deduct Time flag to the shared fields; the flag is read and written
 * under its own key after the base values.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Entities;
using garsaTra.Common;

namespace garsaTra.Policies.DataLayer.AdvancedAutoLunch
{
    public class NegativeAdvancedAutoLunchPolicyRow : AdvancedAutoLunchPolicyRow
    {
        public bool DeductTime { get; set; }
        public NegativeAdvancedAutoLunchPolicyRow()
        {
           
        }

        /// <summary>
        /// Handles Deduct Time itself and passes every other key to the base.
        /// </summary>
        public override void SetParameter(string Key, string Value)
        {
            switch (Key)
            {
                case "Deduct Time":
                    DeductTime = bool.Parse(Value);
                    break;
                default:
                    base.SetParameter(Key, Value);
                    break;

            }
        }

        public override List<PolicyGroupValue> ConvertToPolicyGroupValues()
        {
            var list = base.ConvertToPolicyGroupValues();


            PolicyGroupValue val = new PolicyGroupValue();
            val.PolicyGroupPolicyId = PolicyGroupPolicyID;
            val.NamedGroup = NamedGroup;
            val.Name = "Deduct Time";
            // Written as True or False, which bool.Parse reads back regardless of case.
            val.Value = DeductTime.ToString();
            list.Add(val);
            return list;
        }
    }
}
