/*
 * Builds time-record rows in memory. New makes the typed columns, Add appends one entry per call
 * and returns its row, and D reads a cell back as a decimal.
 */
using System;
using System.Data;

namespace Policies.Tests
{
    /// <summary>
    /// A time-record table with the columns the policy rules read (as TimeRecords.ProcessPolicies
    /// loads them), filled in the test.
    /// </summary>
    internal static class TimeTable
    {
        public static readonly Guid Employee = new Guid("0E5C3A2B-1111-4A4A-9C9C-000000000001");

        public static DataTable New()
        {
            DataTable table = new DataTable("TimeRecord");
            table.Columns.Add("EmployeeGUID", typeof(Guid));
            table.Columns.Add("WorkDate", typeof(DateTime));
            table.Columns.Add("OrderDate", typeof(DateTime));
            table.Columns.Add("TimeRecordTypeID", typeof(short));
            table.Columns.Add("TimeSpan", typeof(int));
            table.Columns.Add("HoursWorked", typeof(decimal));
            table.Columns.Add("Regular", typeof(decimal));
            table.Columns.Add("OT1", typeof(decimal));
            table.Columns.Add("OT2", typeof(decimal));
            table.Columns.Add("PolicyStatus", typeof(long));
            return table;
        }

        /// <summary>
        /// Values go in column order: the date part as WorkDate, the full time as OrderDate, record
        /// type 1, TimeSpan in whole minutes (6.5 h gives 390), and zero in Regular, OT1, OT2 and
        /// PolicyStatus.
        /// </summary>
        public static DataRow Add(DataTable table, DateTime workDate, decimal hours, Guid? employee = null)
        {
            return table.Rows.Add(employee ?? Employee, workDate.Date, workDate, (short)1, (int)Math.Round(hours * 60), hours, 0m, 0m, 0m, 0L);
        }

        public static decimal D(object value)
        {
            return Convert.ToDecimal(value);
        }
    }
}
