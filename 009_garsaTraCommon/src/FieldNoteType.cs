/*
 * Field note subjects, with All at zero and Unknown at nine.
 */
namespace garsaTra.Common
{
    public enum FieldNoteType
    {
        All,
        General,
        Employee,
        Jobsite,
        CostCode,
        JobClock,
        Equipment,
        None = 7,
        Note = 8,
        Unknown = 9
    }
}
