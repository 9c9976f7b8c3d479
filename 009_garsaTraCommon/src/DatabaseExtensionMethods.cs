using System;

namespace garsaTra.Common
{
    /// <summary>
    /// Database's DBNull conversions written as extension methods (the form Employee calls them in).
    /// </summary>
    public static class DatabaseExtensionMethods
    {
        public static object ToDB(this DateTime dt) => Database.DateTimeToDB(dt);

        public static DateTime DBToDateTime(this object dt) => Database.DBToDateTime(dt);
    }
}
