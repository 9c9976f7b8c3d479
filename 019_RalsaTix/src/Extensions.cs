using System;
using System.Globalization;

namespace RalsaTix
{
    public static class Extensions
    {
        /// <summary>
        /// A rate as the equipment screens show it: "$12.50" (EquipmentDetailForm strips the "$" to read it back).
        /// </summary>
        public static string FormatCurrency(this double value)
        {
            return "$" + value.ToString("0.00", CultureInfo.CurrentCulture);
        }
    }
}
