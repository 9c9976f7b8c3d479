using System;
using System.Data.SqlClient;

namespace garsaTra.Common
{
    /// <summary>
    /// Exception object to describe that a relative record in CustomRatesAndPriceGroup table does not exist.
    /// </summary>
    public class MissingCustomRateAndPriceGroupException : Exception
    {
        /// <summary>
        /// The missing GUID is kept as a field so handlers need not parse the message.
        /// </summary>
        public readonly Guid CustomRateAndPriceGroupGUID;

        /// <summary>
        /// Exception object to describe that a record does not exist in a relative table, CustomRatesAndPricesGroup.
        /// </summary>
        /// <param name="CustomRateAndPriceGroupGUID">ID of record that is missing</param>
        /// <param name="InnerException">The exception that was raised by the database.</param>
        public MissingCustomRateAndPriceGroupException(Guid CustomRateAndPriceGroupGUID, SqlException InnerException)
            : base(string.Format("Missing CustomRateAndPriceGroup record for '{0}'.", CustomRateAndPriceGroupGUID), InnerException)
        {
            this.CustomRateAndPriceGroupGUID = CustomRateAndPriceGroupGUID;
        }
    } // MissingCustomRateAndPriceGroupException
} // garsaTra.Common
