using garsaTra;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Summary description for DeviceActivities.
    /// </summary>
    public class DeviceActivities
    {
        /// <summary>
        /// Only offers the factory for an empty typed table; it holds no state.
        /// </summary>
        public DeviceActivities()
        {
        }

        /// <summary>
        /// This creates a new instance of the Device Activities Data Table.
        /// </summary>
        /// <returns></returns>
        public static garsaTraDataSet.DeviceActivitiesDataTable NewDataTable()
        {
            return new garsaTraDataSet.DeviceActivitiesDataTable();
        }
    }
}
