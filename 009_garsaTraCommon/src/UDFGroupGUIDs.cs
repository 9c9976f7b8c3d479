/*
 * Holds one fixed Guid, TimeSummit, for code that needs this group identifier.
 */
using System;

namespace garsaTra.Common
{
    public class UDFGroupGUIDs
    {
        public static Guid TimeSummit = new Guid("7D595816-AB9A-469F-A18D-40F41C1F6F66");
    }
}
