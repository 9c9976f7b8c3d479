/*
 * Runs a fixed sequence of time-record policies for one employee list and date range, alternating
 * between database-side passes and passes over an in-memory DataTable. Start drives the whole run.
 * It resets policy status, runs the database-side policies, then fills the table and runs the
 * first Entity Framework lunch pass. It then reloads the table, reconciles hours, computes daily
 * and weekly overtime, and saves. After the second lunch pass it reloads through a new adapter and
 * runs special-day and consecutive-day rules, then saves again. The per-employee methods share
 * dt.DefaultView, setting its RowFilter and Sort before each policy call, and the week-number
 * columns are computed once per run unless a caller clears _weekNumbersCalculated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using DPSCalc = garsaTra.Policies.PolicyCalculator;
using garsaTra.Common.ExtensionMethods;
using garsaTra.Common;
using garsaTra.Logging;
using System.ServiceModel;
using garsaTra.Policies.DataLayer;

namespace garsaTra.Policies
{
  /// <summary>
  /// Implements IProcess. Start reads the instance fields set by the thirteen-argument constructor.
  /// The public pass methods can also be called directly with explicit arguments.
  /// </summary>
  public class PolicyCalculator : IProcess 
  {
    /// <summary>
    /// Fills and saves _dataTable during Start. Partway through, Start replaces it with the adapter
    /// returned by TimeRecords.ProcessPolicies, and the finally block disposes whichever adapter is
    /// current.
    /// </summary>
    private SqlDataAdapter _sqlDataAdapter;
    /// <summary>
    /// The working table shared by every DataSet pass. The passes add the columns ExcludedOTDay,
    /// DistinctValue, WeekNumber and ConsecutiveDayCount to it when they are missing.
    /// </summary>
    private DataTable _dataTable;
    /// <summary>
    /// When true, each per-employee policy step throws for an employee whose policy is enabled but
    /// whose GroupDefaultedColumnID value is true.
    /// </summary>
    private bool _ErrorOnUnassignedGroup;
    /// <summary>
    /// First day of the week for week numbering and for the two-week parity test in weekly
    /// overtime.
    /// </summary>
    private DayOfWeek _StartDay;
    /// <summary>
    /// Column names within _dataTable, handed through to every policy step.
    /// </summary>
    private string _EmployeeIDColumn = string.Empty;
    private string _HoursWorkedColumn = string.Empty;
    private string _WorkDateColumn = string.Empty;
    private string _PolicyGroupIDColumn = string.Empty;
    /// <summary>
    /// Names a boolean column that marks rows whose policy group was defaulted rather than
    /// assigned.
    /// </summary>
    private string _GroupDefaultedColumnID = string.Empty;
    /// <summary>
    /// Zero ticks means unset. Each database-side wrapper skips its policy when either date has
    /// zero ticks.
    /// </summary>
    private DateTime _StartDate = new DateTime(0);
    private DateTime _StopDate = new DateTime(0);
    /// <summary>
    /// Employees to process. The database-side wrappers skip their policy when this view has no
    /// rows.
    /// </summary>
    private DataView _EmployeeList;
    private string _EmpListEmpIDCol = string.Empty;
    /// <summary>
    /// Guards CalculateWeekNumbersAndConsecutiveDays so the columns are filled once.
    /// CalculateWeeklyOvertime reuses the result, while CalculateConsecutiveDayOT clears the flag
    /// to force a fresh count on the reloaded table.
    /// </summary>
    private bool _weekNumbersCalculated = false;

    /// <summary>
    /// The same literal is the fallback group ID in GetExcludedDays for employees with no
    /// policy-group assignment.
    /// </summary>
    public static string DefaultPolicyGroupID
    {
      get { return "65025E84-A037-43FC-9687-CEB66B5487BB"; }
    }

    #region Constructors

    public PolicyCalculator()
    {
    }

    /// <summary>
    /// Sets no instance fields. It only replaces the static default connection, which every later
    /// data-layer call in the process uses.
    /// </summary>
    public PolicyCalculator(string Connection)
    {
      garsaTra.Policies.DataLayer.Connection.DefaultConnection = Connection;
    }

    /// <summary>
    /// Stores every input for Start without checking it. The adapter must both fill and update dt,
    /// because Start calls Fill and Update on it.
    /// </summary>
    public PolicyCalculator(SqlDataAdapter da, DataTable dt, bool ErrorOnUnassignedGroup,
      DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate,
      DataView EmployeeList, string EmpListEmpIDCol)
    {
      _sqlDataAdapter = da;
      _dataTable = dt;
      _ErrorOnUnassignedGroup = ErrorOnUnassignedGroup;
      _StartDay = StartDay;
      _EmployeeIDColumn = EmployeeIDColumn;
      _HoursWorkedColumn = HoursWorkedColumn;
      _WorkDateColumn = WorkDateColumn;
      _PolicyGroupIDColumn = PolicyGroupIDColumn;
      _GroupDefaultedColumnID = GroupDefaultedColumnID;
      _StartDate = StartDate;
      _StopDate = StopDate;
      _EmployeeList = EmployeeList;
      _EmpListEmpIDCol = EmpListEmpIDCol;
    }

    #endregion

    #region Calculate LDP and SP
    /// <summary>
    /// Resets policy status for the employee list and range, then runs six database-side policies
    /// in the order shown. dt is accepted but each wrapper passes null to its policy, so all work
    /// happens on stored records between StartDate and StopDate.
    /// </summary>
    public void SQLCalculate(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator SQLCalculate Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);

      // Runs before any policy, so the later steps begin from reset status values.
      using (TimeRecords trs =  new TimeRecords())
        trs.ResetPolicyStatus(EmployeeList, StartDate, StopDate);

      // Excluded Cost Codes
      Log.Information("OvertimeCalculator Calculate Excluded Cost Codes");
      // Each of these wrappers logs and rethrows. One failure therefore skips all later steps and
      // reaches Start's catch before the table is ever filled.
      CalculateExcludedCostCodes(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
      PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);

      // Calculate travel
      Log.Information("OvertimeCalculator Calculate Travel");
      CalculateTravel(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
      PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);

      // Calculate in / out Rounding
      Log.Information("OvertimeCalculator Calculate Calling IntervalRounding");
      CalculateInOutRounding(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
      PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);

      // Calculate ShiftRounding
      Log.Information("OvertimeCalculator Calculate Calling ShiftRounding");
      CalculateShiftRounding(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
      PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);

      // Calculate Midnight Split
      Log.Information("OvertimeCalculator Calculate Calling Midnight Split");
      // Midnight split runs after both rounding steps and before auto lunch, in the order fixed by
      // this method.
      CalculateMidnightSplit(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);

      // Calculate Lunch
       Log.Information("OvertimeCalculator Calculate Calling Auto Lunch");
      CalculateAutoLunch(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);

      Log.Verbose("OvertimeCalculator SQLCalculate End");
    }

    /// <summary>
    /// Overtime pass over the in-memory table. It first flags weekdays excluded by a
    /// special-day-of-week rule, because the daily, Tortevel and weekly filters drop flagged rows.
    /// It then runs daily overtime, optionally Tortevel daily overtime, and finally weekly
    /// overtime.
    /// </summary>
    public void DataSetCalculateOne(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("DataSetCalculatePreEF");

      bool _PreEFTortevelDailyOvertime = false;
      // A Policy built from the empty GUID is used only for Exists. The result decides whether the
      // Tortevel daily step runs at all.
      using (Policy p = new Policy(Guid.Empty.ToString()))
        _PreEFTortevelDailyOvertime = p.Exists(new Guid("E14E89E5-4E65-4305-B507-DE356C387A5A"));

      // Must come before the marking step, which writes this column.
      AddExcludedOTDayColumn(dt);
      // Sets ExcludedOTDay and the SpecialDayOfWeek status bit on rows falling on an excluded
      // weekday for their employee.
      MarkExcludedOvertimeDays(dt, WorkDateColumn, EmployeeIDColumn);

      //Calculate Daily OT
      Log.Information("OvertimeCalculator Calculate Calling CalculateDailyOvertime");
      // Its failures are logged and swallowed, so weekly overtime still runs after a
      // daily-overtime error.
      CalculateDailyOvertime(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, 
        WorkDateColumn, PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);

      // Runs after standard daily overtime on the same filtered rows, so it sees whatever that
      // step wrote.
      if (_PreEFTortevelDailyOvertime)
      {
        Log.Information("OvertimeCalculator Calculate Calling CalculateTortevelDailyOvertime");
        CalculateTortevelDailyOvertime(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn,
          WorkDateColumn, PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
      }

      //Calculate Weekly OT
      Log.Information("OvertimeCalculator Calculate Calling CalculateWeeklyOvertime");
      // Unlike the daily steps, this step rethrows. A failure here ends DataSetCalculateOne and
      // skips the save that follows in Start.
      CalculateWeeklyOvertime(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, 
        WorkDateColumn, PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList,EmpListEmpIDCol);

      Log.Verbose("OvertimeCalculator DataCalculatePreEF End");
    }

    /// <summary>
    /// First lunch pass through Entity Framework. It always deletes positive advanced auto lunch
    /// records for every employee in dt over the range. Negative advanced auto lunch is calculated
    /// only when that policy exists.
    /// </summary>
    public void EFCalculateOne(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("EFCalculateOne");

      Log.Information("OvertimeCalculator Delete Positive Advanced Auto Lunch Records");
      // Runs before the negative calculation and regardless of whether that policy exists.
      // EFCalculateTwo later regenerates positive records.
      DeletePositiveAdvancedAutoLunch(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);

      bool _NegativeAdvancedAutoLunch = false;
      // Existence check only. The per-group Enabled check happens again inside
      // CalculateNegativeAdvancedAutoLunch.
      using (Policy p = new Policy(Guid.Empty.ToString()))
        _NegativeAdvancedAutoLunch = p.Exists(new Guid("855C354D-CE9A-414E-AD02-972F53132178"));
      
      if (_NegativeAdvancedAutoLunch)
      {
        // Calculate NegativeAdvancedAutoLunch.
        Log.Information("OvertimeCalculator Calculate Calling Negative Advanced Auto Lunch EF Policy");
        CalculateNegativeAdvancedAutoLunch(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
      }
      Log.Verbose("OvertimeCalculator EFCalculateOne End");
    }

    /// <summary>
    /// Second lunch pass. It runs the positive advanced auto lunch calculation only when that
    /// policy exists; errors inside are logged and swallowed.
    /// </summary>
    public void EFCalculateTwo(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("EFCalculateTwo");

      bool _PositiveAdvancedAutoLunch = false;
      using (Policy p = new Policy(Guid.Empty.ToString()))
        _PositiveAdvancedAutoLunch = p.Exists(new Guid("B21AD58E-6628-475E-BA50-0F15CFCB0D36"));

      if (_PositiveAdvancedAutoLunch)
      {
        // Calculate CalculatePositiveAdvancedAutoLunch.
        Log.Information("OvertimeCalculator Calculate Calling Positive Advanced Auto Lunch EF Policy");
        CalculatePositiveAdvancedAutoLunch(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
          PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
      }
      Log.Verbose("OvertimeCalculator EFCalculateTwo End");
    }

    /// <summary>
    /// Final DataSet pass on the table reloaded after lunch generation. It runs special day of week
    /// and then consecutive-day overtime; both log and swallow their own errors.
    /// </summary>
    public void DataSetCalculateTwo(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("DataSetCalculatePostEF");
      // One Day of the week policy
      Log.Information("OvertimeCalculator Calculate Calling CalculateSpecialDayOfWeek");
      CalculateSpecialDayOfWeek(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);

      Log.Information("OvertimeCalculator Calculate Calling CalculateConsecutiveDayOT");
      // Recomputes week numbers and consecutive-day counts itself, because the table was reloaded
      // after weekly overtime filled them.
      CalculateConsecutiveDayOT(dt, ErrorOnUnassignedGroup, StartDay, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
     
      Log.Verbose("OvertimeCalculator DataCalculatePostEF End");
    }

    /// <summary>
    /// Raised from Start's finally block on success and on failure alike.
    /// </summary>
    public event EventHandler Completed;

    /// <summary>
    /// Entry point for IProcess. Every exception is logged and none leaves this method, so callers
    /// learn of completion only through Completed. Before DataSetCalculateOne, Regular is set equal
    /// to hours worked on every row, so the overtime policies start from all hours counted as
    /// regular.
    /// </summary>
    public void Start()
    {
      try
      {

        // Passes a null table; the database-side policies work on stored records, and the table is
        // filled only afterwards.
        SQLCalculate(null, _ErrorOnUnassignedGroup, _StartDay, _EmployeeIDColumn, _HoursWorkedColumn, _WorkDateColumn
          , _PolicyGroupIDColumn, _GroupDefaultedColumnID, _StartDate, _StopDate, _EmployeeList, _EmpListEmpIDCol);

        //Load the data table.
        _sqlDataAdapter.Fill(_dataTable);

        // Works against the database per employee, so the table must be refilled afterwards to see
        // any hours it changed.
        EFCalculateOne(_dataTable, _ErrorOnUnassignedGroup, _StartDay, _EmployeeIDColumn, _HoursWorkedColumn, _WorkDateColumn,
          _PolicyGroupIDColumn, _GroupDefaultedColumnID, _StartDate, _StopDate, _EmployeeList, _EmpListEmpIDCol);

        // Clear drops the rows outright instead of marking them Deleted, and AcceptChanges leaves
        // no pending changes. The refill then starts from an empty, unchanged table and the next
        // Update issues no deletes.
        _dataTable.Clear();
        _dataTable.AcceptChanges();

        // Reload the data table with the updated hours.
        _sqlDataAdapter.Fill(_dataTable);

        // This will calculate the continous time.
        CalculateHoursWorked(_dataTable);

        //This will populate the regular hours.
        foreach (DataRow dr in _dataTable.Rows)
          dr["Regular"] = dr[_HoursWorkedColumn];

        // This will make the calculations that are not based off of the time calculations.
        DataSetCalculateOne(_dataTable, _ErrorOnUnassignedGroup, _StartDay, _EmployeeIDColumn, _HoursWorkedColumn, 
          _WorkDateColumn, _PolicyGroupIDColumn, _GroupDefaultedColumnID, _StartDate, _StopDate, _EmployeeList, _EmpListEmpIDCol);
        
        //Save the changes.
        _sqlDataAdapter.Update(_dataTable);

        // This will generate the Lunches and Adjust premium's based on the lunches.
        EFCalculateTwo(_dataTable, _ErrorOnUnassignedGroup, _StartDay, _EmployeeIDColumn, _HoursWorkedColumn, _WorkDateColumn,
          _PolicyGroupIDColumn, _GroupDefaultedColumnID, _StartDate, _StopDate, _EmployeeList, _EmpListEmpIDCol);

        //Clear and reload the datatable with the new Lunch records.
        using (TimeRecords trs = new TimeRecords())
          _sqlDataAdapter = trs.ProcessPolicies(_EmployeeList, _StartDate, _StopDate, false);

        // Fills through the adapter just returned by ProcessPolicies, which replaced the earlier
        // one in _sqlDataAdapter; the finally block disposes this one.
        _sqlDataAdapter.Fill(_dataTable);

        // This will calculate the rest of the policies and calculate the lunch records.
        DataSetCalculateTwo(_dataTable, _ErrorOnUnassignedGroup, _StartDay, _EmployeeIDColumn, _HoursWorkedColumn, 
          _WorkDateColumn, _PolicyGroupIDColumn, _GroupDefaultedColumnID, _StartDate, _StopDate, _EmployeeList, _EmpListEmpIDCol);

        // Rows no policy touched still have PolicyStatus 0. They get NoPolicySelected so they
        // differ from rows never processed.
        DataRow[] unprocessedRows = _dataTable.Select("PolicyStatus = 0");

        foreach (DataRow dr in unprocessedRows)
          dr["PolicyStatus"] = PolicyMask.NoPolicySelected;

        // Save the changes.
        _sqlDataAdapter.Update(_dataTable);
      }
      catch (Exception ex) 
      {
        // Logs the message and then the exception. Nothing is rethrown, and any step after the
        // failing one is skipped, including the saves.
        Log.Error("OvertimeCalculator Start Error: " + ex.Message);
        Log.Error(ex);
      }
      finally
      {
        // Disposes whichever adapter is current and nulls the field, so this instance cannot run
        // Start again without a new adapter.
        if (_sqlDataAdapter != null)
        {
          _sqlDataAdapter.Dispose();
          _sqlDataAdapter = null;
        }
        // Fires after cleanup even when the run failed.
        if (Completed != null)
          Completed(this, new EventArgs());

      }
    }

    /// <summary>
    /// Makes each employee-day's hours agree with its minutes. Rows of type 1 are grouped by
    /// employee and work date, and minutes from TimeSpan are summed and converted to hours rounded
    /// to two places. Any rounding gap is added to the group's last row. Groups are detected only
    /// by comparing each row with the next in table order, so rows of one employee-day must be
    /// adjacent. Example: three 20-minute rows of 0.33 hours sum to 60 minutes and 0.99 hours;
    /// calchours is 1.00, so the last row becomes 0.34.
    /// </summary>
    private void CalculateHoursWorked(DataTable dt)
    {
      DateTime WorkDate = new DateTime(0);
      string employeeID = string.Empty;
      int sumtime = 0;
      decimal sumhours = 0;

      DataView dv = new DataView(dt);
      // Only type 1 records take part; the adjustment skips all other rows.
      dv.RowFilter = "TimeRecordTypeID = 1";

      // On an empty view the keys stay at their defaults and the loop body never runs.
      if (dv.Count > 0)
      {
        WorkDate = Convert.ToDateTime(dv[0][_WorkDateColumn]);
        employeeID = dv[0][_EmployeeIDColumn].ToString();
      }
      DataRow dr = null;
      for (int i = 0; i < dv.Count; i++)
      {
        dr = dv[i].Row;
        sumtime += Convert.ToInt32(dr["TimeSpan"]);
        sumhours += Convert.ToDecimal(dr[_HoursWorkedColumn]);

        // Checks i == dv.Count - 1 first so the short-circuit stops dv[i + 1] from reading past
        // the last row.
        if (i == dv.Count - 1 ||
          employeeID != dv[i + 1][_EmployeeIDColumn].ToString() ||
          WorkDate != Convert.ToDateTime(dv[i + 1][_WorkDateColumn]))
        {
          // Math.Round on decimal defaults to rounding half to even, so 7.5 minutes gives 0.125
          // and rounds to 0.12.
          decimal calchours = Math.Round((decimal)sumtime / 60, 2);
          // Only the last row of a group changes. The correction is the whole difference, so the
          // group's hours then add up exactly to calchours.
          if (sumhours != calchours)
            dr[_HoursWorkedColumn] = Convert.ToDecimal(dr[_HoursWorkedColumn]) + (calchours - sumhours);

          sumtime = 0;
          sumhours = 0;

          // Loads the next group's keys. On the final row there is no next row, so the keys are
          // left as they are.
          if (i < dv.Count - 1)
          {
            WorkDate = Convert.ToDateTime(dv[i + 1][_WorkDateColumn]);
            employeeID = dv[i + 1][_EmployeeIDColumn].ToString();
          }
        }

      }

    }

    #endregion

    #region ExentedDay Marking Logic
    /// <summary>
    /// Adds the column once and leaves it alone on later calls. DefaultValue is set after Add, so
    /// rows already in the table hold DBNull; this is why the overtime filters wrap the column in
    /// ISNULL(ExcludedOTDay,false).
    /// </summary>
    public void AddExcludedOTDayColumn(DataTable dt)
    {
      if (!dt.Columns.Contains("ExcludedOTDay"))
      {
        dt.Columns.Add(new DataColumn("ExcludedOTDay", typeof(bool)));
        dt.Columns["ExcludedOTDay"].DefaultValue = false;
      }
    }

    /// <summary>
    /// Virtual so a subclass can supply a different repository. MarkExcludedOvertimeDays disposes
    /// the instance it gets back.
    /// </summary>
    public virtual EntityFramework.QueryRepository.QueryRepository GetQueryRepository()
    {
      return new EntityFramework.QueryRepository.QueryRepository();
    }

    /// <summary>
    /// Joins every time record to the excluded weekdays of its employee and flags rows whose
    /// work-date weekday is in that list. Employee IDs must parse as GUIDs and work dates must be
    /// DateTime values, or the parse and cast throw. Employees with no entry in the dictionary drop
    /// out of the join and stay unflagged. Example: an employee whose group excludes Saturday and
    /// Sunday has every Saturday and Sunday row flagged.
    /// </summary>
    public void MarkExcludedOvertimeDays(DataTable timeRecords, string workDateColumn, string EmployeeIDColumn)
    {
      Guid RuleID = new garsaTra.Policies.SpecialDayOfWeekPolicy.SpecialDayOfWeek().RuleID;

      using (var qr = GetQueryRepository())
      {
        // Builds a distinct employee list so the repository query runs once for the whole table
        // rather than once per row.
        var distinctEmployees = timeRecords.AsEnumerable().Select(s => Guid.Parse(s[EmployeeIDColumn].ToString())).Distinct().ToList();
        var exlcudeDaysList = GetExcludedDays(RuleID, qr, distinctEmployees);

        var query = timeRecords.AsEnumerable()
         .Join(exlcudeDaysList,
          td => Guid.Parse(td[EmployeeIDColumn].ToString()),
          exclude => exclude.Key,
          (td, exclude) => new { td, exclude })
          .Where(a => a.exclude.Value.Contains(((DateTime)a.td[workDateColumn]).DayOfWeek))
          .Select(a => a.td);

        foreach (DataRow dr in query)
        {
          dr["ExcludedOTDay"] = true;
          // A bitwise OR keeps every status bit already set; a row that already carries
          // SpecialDayOfWeek is left unchanged.
          dr["PolicyStatus"] = Convert.ToInt64(dr["PolicyStatus"]) | Convert.ToInt64(PolicyMask.SpecialDayOfWeek);
        }
      }
    }

    /// <summary>
    /// Maps each listed employee to the weekdays excluded by an enabled SpecialDayOfWeek policy in
    /// their group. An employee's group is the first of their policy-group links, or the default
    /// group ID when they have none. Only groups with the policy enabled yield an entry. A value
    /// such as "ExcludeSunday" set to "true" becomes DayOfWeek.Sunday by stripping "Exclude" and
    /// parsing the rest. Enum.Parse throws when the remainder is not a weekday name, and
    /// ToDictionary throws if one employee GUID appears twice.
    /// </summary>
    public virtual Dictionary<Guid, List<DayOfWeek>> GetExcludedDays(Guid SpecialDayOfWeekRuleID, EntityFramework.QueryRepository.QueryRepository qr, List<Guid> distinctEmployees)
    {
      var results = qr.GetAll<EntityFramework.Entities.PolicyGroup>().Join(qr.GetAll<EntityFramework.Entities.Employee>(
              emp => distinctEmployees.Contains(emp.EmployeeGUID)),
              pg => pg.PolicyGroupID,
              emp => (emp.EmployeePolicyGroup.Count() > 0) ?
                     emp.EmployeePolicyGroup
                     .Select(epg => epg.PolicyGroupID)
                     .FirstOrDefault() : 
                     new Guid("65025E84-A037-43FC-9687-CEB66B5487BB"),
              (pg, e) => new { pg, e })
               .Where(a => a.pg.PolicyGroupPolicies
                             .Where(pgp => pgp.PolicyID == SpecialDayOfWeekRuleID &&
                                           pgp.Enabled == true)
                             .Count() > 0)
               .Select(s => new
               {
                 s.e.EmployeeGUID,
                 ExcludedDays = s.pg.PolicyGroupPolicies
                                .Where(pgp => pgp.PolicyID == SpecialDayOfWeekRuleID && pgp.Enabled == true)
                                .SelectMany(p =>
                                  p.PolicyGroupValues
                                   .Where(pgv => pgv.Name.Contains("Exclude") && pgv.Value == "true")
                                   .Select(pgv => pgv.Name.Replace("Exclude", "")))
               }).ToDictionary(ky => ky.EmployeeGUID,
               vl => vl.ExcludedDays.Select(e => (DayOfWeek)Enum.Parse(typeof(DayOfWeek), e)).ToList());

      return results;
    }

    #endregion

    #region Calculate Difference Policies
    #region Pre EF
    /// <summary>
    /// Resolves the group-policy settings for RuleID. When PolicyGroupIDColumn is non-empty, the
    /// group ID comes from the row; otherwise the row's employee ID is used to look up the
    /// PolicyGroup first.
    /// </summary>
    private PolicyGroupPolicy GetPolicyGroupPolicyValues(string EmployeeIDColumn, string PolicyGroupIDColumn,
      string RuleID, DataRow timeRecord)
    {
      PolicyGroupPolicy pgp = null;

      if (PolicyGroupIDColumn.Length > 0)
        pgp = new PolicyGroupPolicy(timeRecord[PolicyGroupIDColumn].ToString(), RuleID);
      else
      {
        string PolicyGroupID = string.Empty;
        PolicyGroup pg = new PolicyGroup(timeRecord[EmployeeIDColumn].ToString());
        PolicyGroupID = pg.PolicyGroupID;
        pg = null;

        pgp = new PolicyGroupPolicy(PolicyGroupID, RuleID);
      }

      return pgp;
    }

    /// <summary>
    /// For each distinct employee, narrows dt.DefaultView to that employee's rows sorted by work
    /// date and record type, then runs the consecutive-day rule when it is enabled for the
    /// employee's group. Any exception stops the loop for all remaining employees, including the
    /// unassigned-group exception. It is logged, and the method returns normally.
    /// </summary>
    private void CalculateConsecutiveDayOT(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateConsecutiveDayOT Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);

      try
      {
        PolicyGroupPolicy pgp = null;

        string RuleID = new ConsecutiveDayPolicy.ConsecutiveDay().RuleID.ToString();

        // Clearing the flag makes the next call recount on the current, reloaded rows instead of
        // keeping counts from before the reload.
        _weekNumbersCalculated = false;
        CalculateWeekNumbersAndConsecutiveDays(dt, StartDay, EmployeeIDColumn, WorkDateColumn);

        // One row per employee, carrying the group ID and the defaulted flag that the loop needs
        // for policy lookup and the unassigned check.
        DataTable dtEmployee = DataMethods.GetDistinctValues(dt, EmployeeIDColumn, new string[] { PolicyGroupIDColumn, GroupDefaultedColumnID });
        Log.Information("OvertimeCalculator CalculateConsecutiveDayOT  Distinct Employee Records");

        foreach (DataRow drEmployee in dtEmployee.Rows)
        {
          // The policy reads dt.DefaultView, so this filter and the sort below define exactly
          // which rows it sees.
          dt.DefaultView.RowFilter = EmployeeIDColumn + " = '" + drEmployee[EmployeeIDColumn] + "'";
          dt.DefaultView.Sort = "WorkDate, TimeRecordTypeID";

          pgp = GetPolicyGroupPolicyValues(EmployeeIDColumn, PolicyGroupIDColumn, RuleID, drEmployee);

          if (pgp.Enabled == true)
          {
            // Checked only when the policy is enabled, so an employee in a defaulted group whose
            // rule is off never raises the error.
            if (ErrorOnUnassignedGroup == true &&
              Convert.ToBoolean(drEmployee[GroupDefaultedColumnID]) == true)
            {
              throw new Exception(drEmployee[EmployeeIDColumn].ToString() + " was not assigned to a group.");
            }
            using (ConsecutiveDayPolicy.ConsecutiveDay cd = new ConsecutiveDayPolicy.ConsecutiveDay(pgp.PolicyGroupPolicyID))
              cd.Calculate(dt.DefaultView, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, PolicyGroupIDColumn,
                new DateTime(0), new DateTime(0), null, string.Empty);
          }
        }
        // Clears the filter so later steps see every row again; the Sort set in the loop stays in
        // place.
        dt.DefaultView.RowFilter = string.Empty;
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateConsecutiveDayOT  Error: " + ex.Message);
      }

      Log.Verbose("OvertimeCalculator CalculateConsecutiveDayOT  End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }


    /// <summary>
    /// Week number of a work date, as CalculateWeekNumbersAndConsecutiveDays numbers it: when the
    /// year of lastWorkDate does not begin on the start day, its week 1 counts as the last week of
    /// the previous year. Weeks of a new year after weekOneNumber's year count on from that year's
    /// last week, so the numbers keep their order across the year end.
    /// </summary>
    public static int CalculateWeekNumber(DateTime workDate, DayOfWeek StartDay, int weekOneNumber, DateTime lastWorkDate)
    {
      bool LastWeekNumberCorrection = new DateTime(lastWorkDate.Year, 1, 1).DayOfWeek != StartDay;
      // GetWeekNumber is a StartDay-aware extension method, and this takes the week of 31 December
      // of the year before lastWorkDate's year.
      int lastWeekLastYear = new DateTime(lastWorkDate.AddYears(-1).Year, 12, 31).GetWeekNumber(StartDay);

      int weekNumber = workDate.GetWeekNumber(StartDay);
      // Example: if the previous year ended in week 52 and the correction applies, week 1 becomes
      // 52. With weekOneNumber 40, week 2 then becomes 2 + 51 = 53.
      if (LastWeekNumberCorrection && weekNumber == 1)
        weekNumber = lastWeekLastYear;
      // A corrected year's week 2 follows the last week of the previous year directly.
      if (weekNumber < weekOneNumber)
        weekNumber += LastWeekNumberCorrection ? lastWeekLastYear - 1 : lastWeekLastYear;
      return weekNumber;
    }

    /// <summary>
    /// Runs once per flag reset. It adds three columns and fills each row with a week number, a
    /// "week - employee" key in DistinctValue, and a count of consecutive days within that week.
    /// The loop walks dt.Rows in the table's own order, because setting DefaultView.Sort does not
    /// reorder dt.Rows. The counts are right only when the rows already arrive grouped by employee
    /// and ordered by date.
    /// </summary>
    private void CalculateWeekNumbersAndConsecutiveDays(DataTable dt, DayOfWeek StartDay, string EmployeeIDColumn, string WorkDateColumn)
    {
      if (!_weekNumbersCalculated)
      {
        if (!dt.Columns.Contains("DistinctValue"))
        {
          Log.Information("OvertimeCalculator CalculateWeekNumbersAndConsecutiveDays Adding DistinctValue Column");
          dt.Columns.Add("DistinctValue", typeof(string));
        }
        if (!dt.Columns.Contains("WeekNumber"))
        {
          Log.Information("OvertimeCalculator CalculateWeekNumbersAndConsecutiveDays Adding Weeknumber Column");
          // WeekNumber is a string column, so the filters elsewhere compare it as a quoted string
          // such as '10'.
          dt.Columns.Add("WeekNumber", typeof(string));
        }
        if (!dt.Columns.Contains("ConsecutiveDayCount"))
        {
          Log.Information("OvertimeCalculator CalculateWeekNumbersAndConsecutiveDays Adding ConsecutiveDayCount Column");
          dt.Columns.Add("ConsecutiveDayCount", typeof(int));
        }

        Log.Information("OvertimeCalculator CalculateWeekNumbersAndConsecutiveDays Calculating WeekNumber");
        if (dt.Rows.Count > 0)
        {
          // The year correction is decided from the last row's date and then applied to every row,
          // including rows from an earlier year.
          DateTime maxDate = Database.DBToDateTime(dt.Rows[dt.Rows.Count - 1][WorkDateColumn]);
          // If the first day of the year is not the start day, week 1 is counted as the last week of the previous year
          bool LastWeekNumberCorrection = !(new DateTime(maxDate.Year, 1, 1).DayOfWeek == StartDay ? true : false);
          int lastWeekLastYear = new DateTime(maxDate.AddYears(-1).Year, 12, 31).GetWeekNumber(StartDay);

          // Caluclate and Update the workingdays table week number column
          string employeeID = Guid.Empty.ToString();
          int sumday = 1;
          DateTime lastDate = DateTime.MinValue;
          // With employeeID starting at the empty GUID string, the first real row always resets
          // the count to 1.
          int weekNumber = DateTime.MinValue.GetWeekNumber(StartDay);
          dt.DefaultView.Sort = string.Format("{0}, WorkDate, TimeRecordTypeID", EmployeeIDColumn);
          foreach (DataRow dr in dt.Rows)
          {
            int newWeek = Database.DBToDateTime(dr[WorkDateColumn]).GetWeekNumber(StartDay);

            if (LastWeekNumberCorrection && newWeek == 1)
            {
              newWeek = lastWeekLastYear;
            }
            dr["WeekNumber"] = newWeek;
            // The key is shaped like "10 - <employee ID>". CalculateWeeklyOvertime groups on it to
            // get one row per employee-week.
            dr["DistinctValue"] = dr["WeekNumber"] + " - " + dr[EmployeeIDColumn];
            // A new week, a new employee or a day off restarts the count at 1. A next-day row adds
            // 1, and rows on the same date keep the count.
            if (weekNumber != newWeek || dr[EmployeeIDColumn].ToString() != employeeID)
            {
              sumday = 1;
            }
            else if (((DateTime)dr[WorkDateColumn]).Subtract(lastDate).Days == 1)
            {
              // Example: rows on Monday, Tuesday, Tuesday and Thursday of one week get counts 1,
              // 2, 2 and 1. The same-date row keeps its count, and the two-day gap before Thursday
              // restarts it.
              sumday += 1;
            }
            else if (((DateTime)dr[WorkDateColumn]).Subtract(lastDate).Days > 1)
            {
              sumday = 1;
            }

            lastDate = (DateTime)dr[WorkDateColumn];
            weekNumber = newWeek;
            employeeID = dr[EmployeeIDColumn].ToString();

            dr["ConsecutiveDayCount"] = sumday;
          }
        }
        // Set even when the table is empty, so an empty table is not rescanned until the flag is
        // cleared.
        _weekNumbersCalculated = true;
      }
    }

    /// <summary>
    /// Runs the midnight split policy on stored records for the employee list and range, passing
    /// null as the table. It does nothing when the list is empty or either date has zero ticks. Any
    /// error is logged and rethrown, which stops SQLCalculate.
    /// </summary>
    private void CalculateMidnightSplit(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateMidnightSplit Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        using (MidnightSplitPolicy.MidnightSplit ms = new MidnightSplitPolicy.MidnightSplit())
          if (EmployeeList.Count > 0 && StartDate.Ticks != 0 && StopDate.Ticks != 0)
            ms.Calculate(null, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
              PolicyGroupIDColumn, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateMidnightSplit Error:" + ex.Message);
        throw ex;
      }

      Log.Verbose("OvertimeCalculator CalculateMidnightSplit End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }

    /// <summary>
    /// For each distinct employee, runs the special-day-of-week rule when it is enabled for the
    /// employee's group. Its filter does not remove ExcludedOTDay rows, so the days flagged by
    /// MarkExcludedOvertimeDays reach this policy. Any exception ends the loop for the remaining
    /// employees, is logged, and is not rethrown.
    /// </summary>
    private void CalculateSpecialDayOfWeek(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateSpecialDayOfWeek Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);

      try
      {
        PolicyGroupPolicy pgp = null;

        string RuleID = new SpecialDayOfWeekPolicy.SpecialDayOfWeek().RuleID.ToString();

        DataTable dtEmployee = DataMethods.GetDistinctValues(dt, EmployeeIDColumn, new string[] { PolicyGroupIDColumn, GroupDefaultedColumnID });
        Log.Information("OvertimeCalculator CalculateSpecialDayOfWeek Distinct Employee Records");

        foreach (DataRow drEmployee in dtEmployee.Rows)
        {
          dt.DefaultView.RowFilter = EmployeeIDColumn + " = '" + drEmployee[EmployeeIDColumn] + "'";
          // Sorts on the literal column WorkDate rather than WorkDateColumn, so the table must
          // contain a column with that exact name.
          dt.DefaultView.Sort = "WorkDate, TimeRecordTypeID";
          pgp = GetPolicyGroupPolicyValues(EmployeeIDColumn, PolicyGroupIDColumn, RuleID, drEmployee);

          if (pgp.Enabled == true)
          {
            if (ErrorOnUnassignedGroup == true &&
              Convert.ToBoolean(drEmployee[GroupDefaultedColumnID]) == true)
            {
              throw new Exception(drEmployee[EmployeeIDColumn].ToString() + " was not assigned to a group.");
            }
            using (SpecialDayOfWeekPolicy.SpecialDayOfWeek sf = new SpecialDayOfWeekPolicy.SpecialDayOfWeek(pgp.PolicyGroupPolicyID))
              sf.Calculate(dt.DefaultView, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, PolicyGroupIDColumn,
                new DateTime(0), new DateTime(0), null, string.Empty);
          }
        }
        dt.DefaultView.RowFilter = string.Empty;
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateSpecialDayOfWeek Error: " + ex.Message);
      }

      Log.Verbose("OvertimeCalculator CalculateSpecialDayOfWeek End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }

    /// <summary>
    /// For each distinct employee, runs daily overtime on that employee's rows that are not flagged
    /// ExcludedOTDay, when the rule is enabled for their group. No Sort is set here, so the view
    /// keeps whatever Sort earlier code left on dt.DefaultView. Any exception ends the loop, is
    /// logged, and is not rethrown.
    /// </summary>
    private void CalculateDailyOvertime(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateDailyOvertime Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        PolicyGroupPolicy pgp = null;

        string RuleID = new DailyOvertimePolicy.DailyOvertime().RuleID.ToString();

        DataTable dtEmployee = DataMethods.GetDistinctValues(dt, EmployeeIDColumn, new string[] { PolicyGroupIDColumn, GroupDefaultedColumnID });
        Log.Information("OvertimeCalculator CalculateDailyOvertime Distinct Employee Records");

        foreach (DataRow drEmployee in dtEmployee.Rows)
        {
          // ISNULL covers rows whose ExcludedOTDay is DBNull because they existed before the
          // column was added.
          dt.DefaultView.RowFilter = EmployeeIDColumn + " = '" + drEmployee[EmployeeIDColumn] + "' AND ISNULL(ExcludedOTDay,false) <> true " ;

          pgp = GetPolicyGroupPolicyValues(EmployeeIDColumn, PolicyGroupIDColumn, RuleID, drEmployee);

          if (pgp.Enabled == true)
          {
            if (ErrorOnUnassignedGroup == true &&
              Convert.ToBoolean(drEmployee[GroupDefaultedColumnID]) == true)
            {
              throw new Exception(drEmployee[EmployeeIDColumn].ToString() + " was not assigned to a group.");
            }
            using (DailyOvertimePolicy.DailyOvertime dailyot = new DailyOvertimePolicy.DailyOvertime(pgp.PolicyGroupPolicyID))
              dailyot.Calculate(dt.DefaultView, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, PolicyGroupIDColumn,
                new DateTime(0), new DateTime(0), null, string.Empty);
          }
        }
        dt.DefaultView.RowFilter = string.Empty;
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateDailyOvertime Error: " + ex.Message);
      }

      Log.Verbose("OvertimeCalculator CalculateDailyOvertime End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }

    /// <summary>
    /// Same per-employee flow as daily overtime but with the Tortevel rule, resolving the group
    /// inline in the same way GetPolicyGroupPolicyValues does. It runs only when
    /// DataSetCalculateOne found the policy, after standard daily overtime, and any exception is
    /// logged and swallowed.
    /// </summary>
    private void CalculateTortevelDailyOvertime(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateTortevelDailyOvertime Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        PolicyGroupPolicy pgp = null;

        string RuleID = new TortevelDailyOvertimePolicy.TortevelDailyOvertime().RuleID.ToString();

        DataTable dtEmployee = DataMethods.GetDistinctValues(dt, EmployeeIDColumn, new string[] { PolicyGroupIDColumn, GroupDefaultedColumnID });
        Log.Information("OvertimeCalculator CalculateTortevelDailyOvertime Distinct Employee Records");

        foreach (DataRow drEmployee in dtEmployee.Rows)
        {
          dt.DefaultView.RowFilter = EmployeeIDColumn + " = '" + drEmployee[EmployeeIDColumn] + "' AND ISNULL(ExcludedOTDay,false) <> true ";

          if (PolicyGroupIDColumn.Length > 0)
            pgp = new PolicyGroupPolicy(drEmployee[PolicyGroupIDColumn].ToString(), RuleID);
          else
          {
            string PolicyGroupID = string.Empty;
            PolicyGroup pg = new PolicyGroup(drEmployee[EmployeeIDColumn].ToString());
            PolicyGroupID = pg.PolicyGroupID;
            pg = null;

            pgp = new PolicyGroupPolicy(PolicyGroupID, RuleID);
          }

          if (pgp.Enabled == true)
          {
            if (ErrorOnUnassignedGroup == true &&
              Convert.ToBoolean(drEmployee[GroupDefaultedColumnID]) == true)
            {
              throw new Exception(drEmployee[EmployeeIDColumn].ToString() + " was not assigned to a group.");
            }
            using (TortevelDailyOvertimePolicy.TortevelDailyOvertime dailyot = new TortevelDailyOvertimePolicy.TortevelDailyOvertime(pgp.PolicyGroupPolicyID))
              dailyot.Calculate(dt.DefaultView, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, PolicyGroupIDColumn,
                new DateTime(0), new DateTime(0), null, string.Empty);
          }
        }
        dt.DefaultView.RowFilter = string.Empty;
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateTortevelDailyOvertime Error: " + ex.Message);
      }

      Log.Verbose("OvertimeCalculator CalculateTortevelDailyOvertime End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }

    /// <summary>
    /// Computes weekly overtime once per employee-week, leaving out ExcludedOTDay rows. When the
    /// group's "2Weeks" value is true, a week whose number has the same parity as StartDate's week
    /// absorbs the next week's rows. Because a DataView's RowFilter tracks row edits, the relabeled
    /// rows join the current view before Calculate runs. Any exception is logged and rethrown.
    /// </summary>
    private void CalculateWeeklyOvertime(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {

      Log.Verbose("OvertimeCalculator CalculateWeeklyOvertime Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        PolicyGroupPolicy pgp = null;

        string RuleID = new WeeklyOvertimePolicy.WeeklyOvertime().RuleID.ToString();

        CalculateWeekNumbersAndConsecutiveDays(dt, StartDay, EmployeeIDColumn, WorkDateColumn);

        // A snapshot taken before any relabeling. It still holds each absorbed week, whose own
        // filter later matches no rows.
        DataTable dtEmployee = DataMethods.GetDistinctValues(dt, "DistinctValue", new string[4] {
          EmployeeIDColumn, "WeekNumber", PolicyGroupIDColumn, GroupDefaultedColumnID });
        Log.Information("OvertimeCalculator CalculateWeeklyOvertime Calculating Distinct Employee Week");
        // Parity anchor for two-week periods. Example: StartDate in week 10 makes even weeks the
        // first half of each pair.
        int currentWeekNumber = StartDate.GetWeekNumber(StartDay);
        int WeekNumber = 0;
        
        foreach (DataRow drEmployee in dtEmployee.Rows)
        {
          WeekNumber = Convert.ToInt16(drEmployee["WeekNumber"]);
          dt.DefaultView.RowFilter = EmployeeIDColumn + " = '" + drEmployee[EmployeeIDColumn] +
            "' AND WeekNumber = '" + WeekNumber + "'  AND ISNULL(ExcludedOTDay,false) <> true " ;
          pgp = GetPolicyGroupPolicyValues(EmployeeIDColumn, PolicyGroupIDColumn, RuleID, drEmployee);

          if (pgp.Enabled == true)
          {
            using (PolicyValues pv = new PolicyValues(pgp.PolicyGroupPolicyID))
              if ((Common.Database.DBToBoolean(pv["2Weeks"]) == true) &&
                  ((currentWeekNumber % 2 == 0 && WeekNumber % 2 == 0) ||
                    currentWeekNumber % 2 != 0 && WeekNumber % 2 != 0))
              {
                int newWeekNumber = WeekNumber + 1;
                // Week 53 in both places pairs with week 1 of the next year rather than with a
                // week 54.
                if (currentWeekNumber == 53 && WeekNumber == 53)
                {
                  newWeekNumber = 1;
                }
                DataRow[] rows= dt.Select(string.Format("{0} = '{1}' AND WeekNumber = '{2}'",
                    EmployeeIDColumn, drEmployee[EmployeeIDColumn], newWeekNumber));
                int oldWeekNumber = newWeekNumber - 1;
                // In that wrap-around case newWeekNumber is 1, so the subtraction gives 0, and
                // this maps the moved rows back to 53.
                if (currentWeekNumber == 53 && WeekNumber == 53 && oldWeekNumber == 0)
                  oldWeekNumber = 53;
                foreach (DataRow dr in rows)
                {
                  // Set week to previous week.
                  dr["WeekNumber"] = oldWeekNumber;
                }
              }
            // Runs after any relabeling, so rows may already have been moved when this exception
            // is thrown.
            if (ErrorOnUnassignedGroup == true &&
                Convert.ToBoolean(drEmployee[GroupDefaultedColumnID]) == true)
            {
              throw new Exception(drEmployee[EmployeeIDColumn].ToString() + " was not assigned to a group.");
            }
            using (WeeklyOvertimePolicy.WeeklyOvertime weeklyot = new WeeklyOvertimePolicy.WeeklyOvertime(pgp.PolicyGroupPolicyID))
              weeklyot.Calculate(dt.DefaultView, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn, PolicyGroupIDColumn,
                new DateTime(0), new DateTime(0), null, string.Empty);
          }
        }
        dt.DefaultView.RowFilter = string.Empty;
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateWeeklyOvertime Error:" + ex.Message);
        // Rethrows, so the error reaches DataSetCalculateOne and then Start's catch, and the save
        // after the overtime pass is skipped.
        throw ex;
      }
      Log.Verbose("OvertimeCalculator CalculateWeeklyOvertime End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }

    /// <summary>
    /// Runs the shift rounding policy on stored records, with the same skip rule as the other
    /// database-side wrappers: nothing happens for an empty list or a zero-tick date. Errors are
    /// logged and rethrown.
    /// </summary>
    private void CalculateShiftRounding(DataTable dt, bool ErrorOnUnassignedGroup,
      DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupIDColumn,
      string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateShiftRounding Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        using (ShiftRoundingPolicy.ShiftRounding sr = new ShiftRoundingPolicy.ShiftRounding())
          if (EmployeeList.Count > 0 && StartDate.Ticks != 0 && StopDate.Ticks != 0)
            sr.Calculate(null, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
              PolicyGroupIDColumn, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateShiftRounding Error:" + ex.Message);
        throw ex;
      }
      Log.Verbose("OvertimeCalculator CalculateInOutRounding End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }

    /// <summary>
    /// Runs the auto lunch policy on stored records, last in SQLCalculate's sequence. It is skipped
    /// for an empty list or a zero-tick date, and errors are logged and rethrown.
    /// </summary>
    private void CalculateAutoLunch(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn,
      string PolicyGroupIDColumn, string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateAutoLunch Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        using (AutoLunchPolicy.AutoLunch al = new AutoLunchPolicy.AutoLunch())
          if (EmployeeList.Count > 0 && StartDate.Ticks != 0 && StopDate.Ticks != 0)
            al.Calculate(null, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
              PolicyGroupIDColumn, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateAutoLunch Error:" + ex.Message);
        throw ex;
      }
      Log.Verbose("OvertimeCalculator CalculateAutoLunch End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }

    /// <summary>
    /// Runs in/out rounding on stored records, before shift rounding in SQLCalculate. It is skipped
    /// for an empty list or a zero-tick date, and errors are logged and rethrown.
    /// </summary>
    private void CalculateInOutRounding(DataTable dt, bool ErrorOnUnassignedGroup,
      DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupIDColumn,
      string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateInOutRounding Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        using (InOutRoundingPolicy.InOutRounding ir = new InOutRoundingPolicy.InOutRounding())
          if (EmployeeList.Count > 0 && StartDate.Ticks != 0 && StopDate.Ticks != 0)
            ir.Calculate(null, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
              PolicyGroupIDColumn, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateInOutRounding Error:" + ex.Message);
        throw ex;
      }
      Log.Verbose("OvertimeCalculator CalculateInOutRounding End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);

    }

    /// <summary>
    /// Runs the travel policy on stored records, second in SQLCalculate. It is skipped for an empty
    /// list or a zero-tick date, and errors are logged and rethrown.
    /// </summary>
    private void CalculateTravel(DataTable dt, bool ErrorOnUnassignedGroup,
      DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupIDColumn,
      string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateTravel Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        using (TravelPolicy.Travel tp = new TravelPolicy.Travel())
          if (EmployeeList.Count > 0 && StartDate.Ticks != 0 && StopDate.Ticks != 0)
            tp.Calculate(null, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
              PolicyGroupIDColumn, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateTravel Error:" + ex.Message);
        throw ex;
      }
      Log.Verbose("OvertimeCalculator CalculateTravel End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }

    /// <summary>
    /// Runs the excluded cost codes policy on stored records, first after the status reset in
    /// SQLCalculate. It is skipped for an empty list or a zero-tick date, and errors are logged and
    /// rethrown.
    /// </summary>
    private void CalculateExcludedCostCodes(DataTable dt, bool ErrorOnUnassignedGroup,
      DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupIDColumn,
      string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalcualteExcludedCostCodes Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        using (ExcludedCostCodesPolicy.ExcludedCostCodes ecc = new ExcludedCostCodesPolicy.ExcludedCostCodes())
          if (EmployeeList.Count > 0 && StartDate.Ticks != 0 && StopDate.Ticks != 0)
            ecc.Calculate(null, EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
              PolicyGroupIDColumn, StartDate, StopDate, EmployeeList, EmpListEmpIDCol);
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator ExcludedCostCodes Error:" + ex.Message);
        throw ex;
      }
      Log.Verbose("OvertimeCalculator ExcludedCostCodes End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
        "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
        ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
        PolicyGroupIDColumn, GroupDefaultedColumnID);
    }


    #endregion
    #region EF

    /// <summary>
    /// For each distinct employee in dt whose group has negative advanced auto lunch enabled, runs
    /// the Entity Framework calculation over StartDate to StopDate. The table is used only to find
    /// employees and their groups. Any exception ends the loop for the rest, is logged together
    /// with the full exception, and is not rethrown.
    /// </summary>
    private void CalculateNegativeAdvancedAutoLunch(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupIDColumn,
      string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculateNegativeAdvancedAutoLunch Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
       "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
       ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
       PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        PolicyGroupPolicy pgp = null;
        DataTable dtEmployee = DataMethods.GetDistinctValues(dt, EmployeeIDColumn, new[] { PolicyGroupIDColumn, GroupDefaultedColumnID });
        Log.Information("OvertimeCalculator CalculateNegativeAdvancedAutoLunch Distinct Employee Records");
        foreach (DataRow dtr in dtEmployee.Rows)
        {
          string RuleID = new AdvancedAutoLunchPolicy.NegativeAdvancedAutoLunch().RuleID.ToString();

          if (PolicyGroupIDColumn.Length > 0)
            pgp = new PolicyGroupPolicy(dtr[PolicyGroupIDColumn].ToString(), RuleID);
          else
          {
            string PolicyGroupID = string.Empty;
            PolicyGroup pg = new PolicyGroup(dtr[EmployeeIDColumn].ToString());
            PolicyGroupID = pg.PolicyGroupID;
            pg = null;

            pgp = new PolicyGroupPolicy(PolicyGroupID, RuleID);
          }

          if (pgp.Enabled == true)
          {
            if (ErrorOnUnassignedGroup == true &&
              Convert.ToBoolean(dtr[GroupDefaultedColumnID]) == true)
            {
              throw new Exception(dtr[EmployeeIDColumn].ToString() + " was not assigned to a group.");
            }
            using (AdvancedAutoLunchPolicy.NegativeAdvancedAutoLunch naal = new AdvancedAutoLunchPolicy.NegativeAdvancedAutoLunch(pgp.PolicyGroupPolicyID))
            {
              var qr = new EntityFramework.QueryRepository.PolicyQueryRepository();
              // The employee ID must parse as a GUID, or the Guid constructor throws and the loop
              // ends.
              naal.EFCalculate(qr,new Guid(dtr[EmployeeIDColumn].ToString()),StartDate,StopDate);
            }
          }
        }
        dt.DefaultView.RowFilter = string.Empty;
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculateNegativeAdvancedAutoLunch Error: " + ex.Message);
        Log.Error(ex);
      }
      Log.Verbose("OvertimeCalculator CalculateNegativeAdvancedAutoLunch End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
       "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
       ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
       PolicyGroupIDColumn, GroupDefaultedColumnID);
    }
    /// <summary>
    /// For each distinct employee in dt whose group has positive advanced auto lunch enabled, runs
    /// the Entity Framework calculation for the range. The unassigned-group check applies, and
    /// exceptions end the loop and are logged but not rethrown.
    /// </summary>
    private void CalculatePositiveAdvancedAutoLunch(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupIDColumn,
      string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator CalculatePositiveAdvancedAutoLunch Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
       "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
       ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
       PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        PolicyGroupPolicy pgp = null;
        DataTable dtEmployee = DataMethods.GetDistinctValues(dt, EmployeeIDColumn, new[] { PolicyGroupIDColumn, GroupDefaultedColumnID });
        Log.Information("OvertimeCalculator CalculatePositiveAdvancedAutoLunch Distinct Employee Records");
        foreach (DataRow dtr in dtEmployee.Rows)
        {
          string RuleID = new AdvancedAutoLunchPolicy.PositiveAdvancedAutoLunch().RuleID.ToString();

          if (PolicyGroupIDColumn.Length > 0)
            pgp = new PolicyGroupPolicy(dtr[PolicyGroupIDColumn].ToString(), RuleID);
          else
          {
            string PolicyGroupID = string.Empty;
            PolicyGroup pg = new PolicyGroup(dtr[EmployeeIDColumn].ToString());
            PolicyGroupID = pg.PolicyGroupID;
            pg = null;

            pgp = new PolicyGroupPolicy(PolicyGroupID, RuleID);
          }

          if (pgp.Enabled == true)
          {
            if (ErrorOnUnassignedGroup == true &&
              Convert.ToBoolean(dtr[GroupDefaultedColumnID]) == true)
            {
              throw new Exception(dtr[EmployeeIDColumn].ToString() + " was not assigned to a group.");
            }
            using (AdvancedAutoLunchPolicy.PositiveAdvancedAutoLunch paal = new AdvancedAutoLunchPolicy.PositiveAdvancedAutoLunch(pgp.PolicyGroupPolicyID))
            {
              var qr = new EntityFramework.QueryRepository.PolicyQueryRepository();
              paal.EFCalculate(qr, new Guid(dtr[EmployeeIDColumn].ToString()), StartDate, StopDate);
            }
          }
        }
        dt.DefaultView.RowFilter = string.Empty;
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator CalculatePositiveAdvancedAutoLunch Error: " + ex.Message);
        Log.Error(ex);
      }
      Log.Verbose("OvertimeCalculator CalculatePositiveAdvancedAutoLunch End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
       "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
       ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
       PolicyGroupIDColumn, GroupDefaultedColumnID);
    }

    /// <summary>
    /// Removes positive advanced auto lunch records for every distinct employee in dt over the
    /// range. It applies no Enabled check and no unassigned-group check, unlike the calculate
    /// methods. Exceptions end the loop, are logged, and are not rethrown.
    /// </summary>
    private void DeletePositiveAdvancedAutoLunch(DataTable dt,
      bool ErrorOnUnassignedGroup, DayOfWeek StartDay, string EmployeeIDColumn, string HoursWorkedColumn, string WorkDateColumn, string PolicyGroupIDColumn,
      string GroupDefaultedColumnID, DateTime StartDate, DateTime StopDate, DataView EmployeeList, string EmpListEmpIDCol)
    {
      Log.Verbose("OvertimeCalculator DeletePositiveAdvancedAutoLunch Start, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
       "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
       ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
       PolicyGroupIDColumn, GroupDefaultedColumnID);
      try
      {
        PolicyGroupPolicy pgp = null;
        DataTable dtEmployee = DataMethods.GetDistinctValues(dt, EmployeeIDColumn, new[] { PolicyGroupIDColumn, GroupDefaultedColumnID });
        Log.Information("OvertimeCalculator DeletePositiveAdvancedAutoLunch Distinct Employee Records");
        foreach (DataRow dtr in dtEmployee.Rows)
        {
          string RuleID = new AdvancedAutoLunchPolicy.PositiveAdvancedAutoLunch().RuleID.ToString();

          if (PolicyGroupIDColumn.Length > 0)
            pgp = new PolicyGroupPolicy(dtr[PolicyGroupIDColumn].ToString(), RuleID);
          else
          {
            string PolicyGroupID = string.Empty;
            PolicyGroup pg = new PolicyGroup(dtr[EmployeeIDColumn].ToString());
            PolicyGroupID = pg.PolicyGroupID;
            pg = null;

            pgp = new PolicyGroupPolicy(PolicyGroupID, RuleID);
          }

          // The group-policy ID is resolved only to construct the policy object; the deletion
          // itself is keyed by employee and date range.
          using (AdvancedAutoLunchPolicy.PositiveAdvancedAutoLunch paal = new AdvancedAutoLunchPolicy.PositiveAdvancedAutoLunch(pgp.PolicyGroupPolicyID))
          {
            var qr = new EntityFramework.QueryRepository.PolicyQueryRepository();
            paal.Delete(qr, new Guid(dtr[EmployeeIDColumn].ToString()), StartDate, StopDate);
          }
        }
        dt.DefaultView.RowFilter = string.Empty;
      }
      catch (Exception ex)
      {
        Log.Error("OvertimeCalculator DeletePositiveAdvancedAutoLunch Error: " + ex.Message);
        Log.Error(ex);
      }
      Log.Verbose("OvertimeCalculator DeletePositiveAdvancedAutoLunch End, ErrorOnUnassignedGroup: {0}, DayOfWeek: {1} EmployeeIDColumn: {2}, " +
       "HourWorkedColumn: {3}, WorkDateColumn: {4}, PolicyGroupIDColumn: {5} GroupDefaultedColumnID: {6}",
       ErrorOnUnassignedGroup.ToString(), StartDay.ToString(), EmployeeIDColumn, HoursWorkedColumn, WorkDateColumn,
       PolicyGroupIDColumn, GroupDefaultedColumnID);
    }
    #endregion
    #endregion
  }
}
