using System.Collections.Generic;
using System.Data;
using garsaTra.EntityFramework.Common;

namespace garsaTra.EntityFramework.ExtensionMethods
{
    /// <summary>
    /// Builds a DataTable from any sequence through ObjectShredder, so it is not limited to DataRow
    /// sources like the built-in CopyToDataTable.
    /// </summary>
    public static class CustomLINQtoDataSetMethods
    {
        /// <summary>
        /// replaces the linq CopyToDataTable(), enabling support for linq queries over iqueryables (and presumeably iqueryable) also
        /// </summary>
        public static DataTable CopyLinqToDataTable<T>(this IEnumerable<T> source)
        {
            // A null table and null options let the shredder build and fill a new table.
            return new ObjectShredder<T>().Shred(source, null, null);
        }
 
        /// <summary>
        /// replaces the linq CopyToDataTable(), enabling support for linq queries over iqueryables (and presumeably iqueryable) also
        /// </summary>
        public static DataTable CopyLinqToDataTable<T>(this IEnumerable<T> source, DataTable table, LoadOption? options)
        {
            // Loads into the supplied table. The options control how rows merge with the table's
            // existing rows.
            return new ObjectShredder<T>().Shred(source, table, options);
        }
    }
}
