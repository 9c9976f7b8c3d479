using System;
using System.Collections.Generic;
using garsaTra.Logging;
using System.Globalization;
using garsaTra.DataLayer;

namespace garsaTra.Policies.OvertimeRebalancingPolicy.Models
{
    /// <summary>
    /// Parsed form of the rule's saved text settings, with helpers that turn those values into
    /// numbers, flags and day lists and back again.
    /// </summary>
    public class OvertimeRebalancingRuleValues
    {
        /// <summary>
        /// Links PolicyGroup to Policies by Guid
        /// </summary>
        public Guid PolicyGroupPolicyGuid { get; set; }

        public string NamedGroup { get; set; }

        /// <summary>
        /// Overtime threshold value.
        /// </summary>
        public int OvertimeRebalancingThreshold { get; set; }

        /// <summary>
        /// The type of algorithm used to rebalance the overtime.
        /// </summary>
        public int OvertimeRebalancingTimeAllocationModel { get; set; }

        /// <summary>
        /// Setting to determine whether the recommended Days will be used or not.
        /// </summary>
        public bool OvertimeRebalancingUsePreferredDays { get; set; }

        /// <summary>
        /// List of Days to be used as in recommended allocation schemes.
        /// </summary>
        public string OvertimeRebalancingPreferredDays { get; set; }

        #region Logic routines
        /// <summary>
        /// Indicates if Preffered Days will be used
        /// </summary>
        /// <param name="usePreferedDaysSavedValue"></param>
        /// <returns></returns>
        public bool GetUsePreferredDaysCheckValue(string usePreferedDaysSavedValue)
        {
            var playbackConfigCheckState = false;
            // TryParse accepts only "true" or "false" in any case, with surrounding spaces
            // allowed; anything else, null included, gives false.
            bool.TryParse(usePreferedDaysSavedValue, out playbackConfigCheckState);
            return playbackConfigCheckState;
        }

        /// <summary>
        /// Determines the time allocattion model being applied
        /// </summary>
        /// <param name="allocationModelSavedValue"></param>
        /// <returns></returns>
        public int GetTimeAllocationModelValue(string allocationModelSavedValue)
        {
            int timeAllocationModelSavedValue = 0;
            try
            {
                // Null, empty, non-numeric and out-of-range text all land in the catch and give 0.
                timeAllocationModelSavedValue = int.Parse(allocationModelSavedValue);
            }
            catch (Exception x) 
            {
                Log.Warning(string.Format("{0}: {1}", "Allocation Model value incorrect.", x.Message));
            }
            return timeAllocationModelSavedValue;
        }

        /// <summary>
        /// Get the value of threshold setting
        /// </summary>
        /// <param name="thresholdSettingSavedValue"></param>
        /// <returns></returns>
        public int GetThresholdValue(string thresholdSettingSavedValue)
        {
            // Used whenever the saved text cannot be parsed, including null or empty; 480 minutes
            // is eight hours.
            var timeAllocationModelSavedValue = 480; // 8 hours by default
            try
            {
                timeAllocationModelSavedValue = int.Parse(thresholdSettingSavedValue);
            }
            catch(Exception x) 
            {
                Log.Warning(string.Format("{0}: {1}", "Threshold value incorrect.", x.Message));
            }
            return timeAllocationModelSavedValue;
        }

        /// <summary>
        /// Returns the list of Days as in preffered days placed in an Array.
        /// </summary>
        /// <param name="preferredDaysSavedValue"></param>
        /// <returns></returns>
        public string[] GetPreferredDaysValue(string preferredDaysSavedValue)
        {
            char[] delimiter = { ',' };
            // Empty entries are dropped, so "Mon,,Tue," gives two days; entries are not trimmed,
            // so " Tue" keeps its space. A null saved value throws here.
            return preferredDaysSavedValue.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Converts the model name into a value that will be saved
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string SetTimeAllocationModel(string model)
        {
            var result = "0";
            try
            {
                if (!string.IsNullOrEmpty(model))
                {
                    // Spaces become underscores so a display name matches the enum member name; an
                    // unknown name throws and leaves the result at "0".
                    var enumValue = (int)Enum.Parse(typeof(OvertimeRebalancingTimeAllocationModel), model.Replace(' ', '_'));
                    // Invariant culture keeps the stored number free of culture-specific
                    // formatting.
                    result = enumValue.ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception x)
            {
                Log.Warning("Overtime Rebalancing Set Time Allocation Model Error: {0}",x.Message);
            }
            return result;
        }

        /// <summary>
        /// Converts the values just before saving.
        /// </summary>
        /// <param name="durationBoxValue"></param>
        /// <param name="thresholdSettingSavedValue"></param>
        /// <returns></returns>
        public decimal SetThreshold(decimal durationBoxValue, string thresholdSettingSavedValue)
        {
            // Starts from the saved threshold, or 480 if that cannot be parsed, as the fallback
            // result.
            var result = (decimal)GetThresholdValue(thresholdSettingSavedValue);
            // Keeps the saved threshold unless the entered minutes fall within 0 to 1440 inclusive
            // (one day), so a negative or over-long entry never replaces it.
            if (durationBoxValue >= 0 && 
                durationBoxValue / 60 <= 24 )
            {
                try
                {
                    // Rounds to two decimal places using banker's rounding, for example 90.125
                    // becomes 90.12.
                    result = decimal.Round(durationBoxValue,2);
                }
                catch (Exception x)
                {
                    Log.Warning(string.Format("{0}: {1}", "Threshold value incorrect.", x.Message));
                }
              
            }
            return result;
        }
        #endregion
    }
}
