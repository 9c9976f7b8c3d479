using System;

namespace garsaTra.DataLayer
{
    internal class CommonMethods
    {


        /// <summary>
        /// An empty date time (zero ticks) is below the database minimum of 1753,
        ///     so it is passed to the database as DBNull instead
        /// </summary>
        public static object DateTimeToDB(DateTime dt)
        {
            object retValue;

            if (dt.Ticks == 0)
            {
                retValue = System.DBNull.Value;
            }
            else
            {
                retValue = dt;
            }

            return retValue;
        }

    }
}
