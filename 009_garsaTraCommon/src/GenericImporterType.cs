/*
 * Names two importer kinds, SQL and ODBC, as an enum.
 */
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace garsaTra.Common
{
    public enum GenericImporterType
    {
        SQL,
        ODBC
    }
}
