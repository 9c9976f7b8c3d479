using System;
using System.Data.SqlClient;

namespace garsaTra.Common
{
	/// <summary>
    /// Exception object to describe that a duplicate record in the CustomRateAndPrice table
	/// </summary>
    public class DuplicateCustomRateAndPriceException : Exception
	{
		/// <summary>
		/// Together these fields are the key that must be unique, kept so handlers can tell which
		/// combination clashed.
		/// </summary>
		public readonly Guid GroupGUID;
        public readonly Guid SiteGUID;
        public readonly Guid ActivityGUID;
        public readonly Guid EmployeeGUID;
        public readonly short CustomRateAndPriceTypeID;

        /// <summary>
        /// Exception object to describe that a duplicate record in the CustomRateAndPrice table
        /// </summary>
        /// <param name="GroupGUID">Group that was being inserted</param>
        /// <param name="SiteGUID">Site that was being inserted</param>
        /// <param name="ActivityGUID">CostCode that was being inserted</param>
        /// <param name="EmployeeGUID">Employee that was being inserted</param>
        /// <param name="InnerException">The exception that was raised by the database.</param>
        public DuplicateCustomRateAndPriceException(Guid GroupGUID, Guid EmployeeGUID, Guid ActivityGUID, Guid SiteGUID, short CustomRateAndPriceTypeID, SqlException InnerException)
			: base(string.Format("CustomRateAndPrice must be unique for group {0}, type {1}, site {2}, cost code {3} and employee {4}.", GroupGUID, CustomRateAndPriceTypeID, SiteGUID, ActivityGUID, EmployeeGUID == Guid.Empty ? "n/a" : EmployeeGUID.ToString()), InnerException)
		{
            this.GroupGUID = GroupGUID;
            this.SiteGUID = SiteGUID;
            this.ActivityGUID = ActivityGUID;
            this.EmployeeGUID = EmployeeGUID;
            this.CustomRateAndPriceTypeID = CustomRateAndPriceTypeID;
		}
	} // DuplicateCustomRateAndPriceException
} // garsaTra.Common
