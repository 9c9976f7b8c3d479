/*
 * Fixed Guid identifiers, one per application, parsed from their string form when the class is
 * first used.
 */
using System;

namespace garsaTra.Security
{
    public static class SecurityGUIDs
    {
        public static Guid TimeSummit_AppSecID = new Guid("10AE6F05-8092-4D42-894F-D6E79289C54C");
        public static Guid AccountLinx_AppSecID = new Guid("3ECD3BEE-4FAB-4DB6-B9A8-D651E3E32738");
        public static Guid RalsaTix_AppSecID = new Guid("EE5FEE3A-542C-414B-A3C6-E282437352C0");
        public static Guid NorneRix_AppSecID = new Guid("2DE71D64-7EAD-4DEA-B6BE-3F7B37CFEDAC");
    }
}
