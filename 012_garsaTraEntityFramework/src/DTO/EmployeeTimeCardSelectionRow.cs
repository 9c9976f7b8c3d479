/*
 * Plain rows that pair an employee with its category and a has-data flag; the time-card variant
 * adds three flags for policy, overlapping-record and time-record error states.
 */
namespace garsaTra.EntityFramework.DTO
{
    using garsaTra.EntityFramework.Entities;

    public class EmployeeTimeCardSelectionRow : EmployeeSelectionRow
    {
        public bool HasPolicyErrorState { get; set; }
        public bool HasOverlappingTimeRecords { get; set; }
        public bool TimeRecordError { get; set; }
    }

    public class EmployeeSelectionRow
    {
        public Employee Employee { get; set; }
        public Category Category { get; set; }
        public bool RowHasData { get; set; }
    }
}
