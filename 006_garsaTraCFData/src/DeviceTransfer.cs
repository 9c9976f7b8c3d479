/*
 * Declares DeviceTransfer, an empty class with no members.
 */
using System.Data.SqlTypes;
using System.Data.SqlServerCe;
using garsaTra.CF.Util;
using garsaTra.CF.Communication;

namespace garsaTra.CF.Data
{
    public class DeviceTransfer
    {
    }
}
