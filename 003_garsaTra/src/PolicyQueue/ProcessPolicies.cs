/*
 * Runs policy calculation for one employee over a date range. The call blocks until the background
 * work finishes, then returns true unless an exception escapes.
 */
using System.ComponentModel;
using System.Data;
using garsaTra.Policies;

namespace garsaTra.PolicyQueue
{
    public class ProcessPolicies
    {
        public delegate void PolicyQueueCallBack(System.Guid jobId);
        public static bool Run(System.Guid employeeGuid, System.DateTime startDate, System.DateTime endDate, RunWorkerCompletedEventHandler onSuccess)
        {
            using (var defaultSettings = new Settings())
            {
                // Builds a one-column, one-row condition table holding the employee's GUID as a
                // string. Its DefaultView filters both the time-record query and the calculator.
                DataTable condDataTable = new DataTable();
                condDataTable.Columns.Add(new DataColumn("EmployeeGUID", typeof(string)));
                condDataTable.Rows.Add(employeeGuid.ToString());

                using (var timeRecords = new TimeRecords())
                {

                    // The calculator takes the processed time records, a table from NewDataTable,
                    // the settings' pay-week start and the column names to read.
                    using (var runPolicyProcessor = new RunPolicyProcess(new PolicyCalculator(timeRecords.ProcessPolicies(condDataTable.DefaultView, startDate, endDate, true), timeRecords.NewDataTable(), false, defaultSettings.StartPayWeek, "EmployeeGUID", "HoursWorked", "WorkDate", "", "", startDate, endDate, condDataTable.DefaultView, "EmployeeGUID")))
                    {
                        runPolicyProcessor.Run(onSuccess);
                    }
                }
                return true;
            }
        }
    }
}
