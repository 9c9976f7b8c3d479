/*
 * Enumerates transfer kinds: time records, field notes, three group kinds, and None.
 */
using System.Data.SqlServerCe;
using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
    public enum TransferKind { TimeRecords, FieldNotes, EmployeeGroups, SiteGroups, ActivityGroups, None };
}
