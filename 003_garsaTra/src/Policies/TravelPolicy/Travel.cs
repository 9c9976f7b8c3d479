/*
 * Configures and runs a travel rule whose settings are keyed policy values read through the base
 * indexer. Calculate passes the date range, this rule's mask as a long and an XML list of
 * employees to the data-layer ProcessTravel call. CalculateInMemory instead walks the given view
 * and passes every row's hours column to DataMethods.DbNullToZero, logging before and after.
 */
using System;
using System.Data;
using garsaTra.Policies.DataLayer;
using garsaTra.Logging;


namespace garsaTra.Policies.TravelPolicy
{
    public class Travel : Rule<TravelConfiguration>
    {
        public Travel()
        {

        }



        public Travel(string PolicyGroupPolicyID)
            : base("Travel", PolicyGroupPolicyID)
        {
        }



        internal string CostCodeGUID
        {
            get { return this["Travel Cost Code"]; }
            set { this["Travel Cost Code"] = value; }
        }

        internal string StartingJobsite
        {
            get { return this["Starting Jobsite"]; }
            set { this["Starting Jobsite"] = value; }
        }

        /// <summary>
        /// Parsed from text on each read: Convert.ToBoolean accepts "True" or "False" in any case,
        /// reads null as false and throws on other text.
        /// </summary>
        internal bool ApplyCostCode
        {
            get { return Convert.ToBoolean(this["Travel Apply Cost Code"]); }
            set { this["Travel Apply Cost Code"] = value.ToString(); }
        }

        /// <summary>
        /// Convert.ToInt32 reads null as 0 and throws on text that is not an integer.
        /// </summary>
        internal int EntrySpan
        {
            get { return Convert.ToInt32(this["Travel Entry Span"]); }
            set { this["Travel Entry Span"] = value.ToString(); }
        }



        #region IPolicyRule Members
        /// <summary>
        /// A new Guid is built on each read, always with the same value.
        /// </summary>
        public override Guid RuleID
        {
            get { return new Guid("{84ED3EB4-080F-42f5-8F58-A2D33234007E}"); }
        }

        public override PolicyMask PolicyStatusMask
        {
            get
            {
                return PolicyMask.Travel;
            }
        }

        public override void Calculate(
            DataView dv,
            string EmployeeIDColumn,
            string HoursWorkedColumn,
            string WorkDateColumn,
            string PolicyGroupID,
            DateTime Start,
            DateTime End,
            DataView EmployeeList,
            string EmpListEmpIDCol)
        {
            // The employee XML is built from the EmpListEmpIDCol column of EmployeeList; the
            // processing itself happens in the data layer.
            garsaTra.Policies.DataLayer.Travel.ProcessTravel(
                Start,
                End,
                (long)PolicyStatusMask,
                Common.XML.GenerateEmployeeXML(EmployeeList, EmpListEmpIDCol));
        }
        #endregion

        public void CalculateInMemory(
            DataView dv,
            string EmployeeIDColumn,
            string HoursWorkedColumn,
            string WorkDateColumn,
            string PolicyGroupID,
            DateTime Start,
            DateTime End,
            DataView EmployeeList,
            string EmpListEmpIDCol)
        {

            Log.Verbose("Travel CalculateTravel Start, EmployeeIDColumn: {0}, HoursWorkedColumn:{1}, WorkDateColumn: {2}, PolicyGroupID:{3}",
                EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, PolicyGroupID);

            // Count is read once, so the loop covers the rows visible when it starts; DbNullToZero
            // receives each row's underlying DataRow.
            int Count = dv.Count;
            for (int i = 0; i < Count; i++)
            {
                DataRowView drv = dv[i];
                DataRow dr = drv.Row;
                DataMethods.DbNullToZero(dr, HoursWorkedColumn);
            }

            Log.Verbose("Travel CalculateTravel End, EmployeeIDColumn: {0}, HoursWorkedColumn:{1}, WorkDateColumn: {2}, PolicyGroupID:{3}",
                EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, PolicyGroupID);
        }
    }
}
