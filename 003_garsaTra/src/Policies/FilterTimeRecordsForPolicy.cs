using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra.Policies
{
    using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;

    /// <summary>
    /// Leaves out of a policy's records those that the employee's policy group keeps out of
    /// overtime: records on an excluded cost code (Excluded Cost Codes policy) and, for the
    /// overtime rules, records on a day of week that the Special Day of Week policy excludes.
    /// </summary>
    public class FilterTimeRecordsForPolicy
    {
        private static readonly Guid ExcludedCostCodesPolicyGuid = new Guid("57B2BC7D-4E2E-45A9-A24E-BFB5E9A64F7A");
        private static readonly Guid SpecialDayOfWeekPolicyGuid = new Guid("95184AD0-25AA-457C-9FA7-6AF4E0DFBF4C");

        public virtual IQueryable<TimeRecord> WithoutExcludedCostCodes(Guid employeeGuid, GenericQueryRepository genericQueryRepository, IEnumerable<TimeRecord> timeRecords)
        {
            var excludedCostCodes = EnabledPolicyValues(employeeGuid, ExcludedCostCodesPolicyGuid, genericQueryRepository)
                .Select(value => value.Value.ToUpperInvariant()).ToList();

            return timeRecords.Where(timeRecord => !timeRecord.StartActivityGuid.HasValue ||
                                                   !excludedCostCodes.Contains(timeRecord.StartActivityGuid.Value.ToString().ToUpperInvariant())).ToList().AsQueryable();
        }

        public virtual List<TimeRecord> WithExcludedCostCodeAndSpecialDay(Guid employeeGuid, GenericQueryRepository genericQueryRepository, IEnumerable<TimeRecord> timeRecords)
        {
            // The Special Day of Week policy stores "Exclude<Day>" = "true" for each day kept out of
            // overtime, as PolicyCalculator.GetExcludedDays reads them.
            var excludedDays = EnabledPolicyValues(employeeGuid, SpecialDayOfWeekPolicyGuid, genericQueryRepository)
                .Where(value => value.Name.StartsWith("Exclude") && value.Value == "true")
                .Select(value => value.Name.Replace("Exclude", "")).ToList();

            return WithoutExcludedCostCodes(employeeGuid, genericQueryRepository, timeRecords)
                .Where(timeRecord => !timeRecord.WorkDate.HasValue || !excludedDays.Contains(timeRecord.WorkDate.Value.DayOfWeek.ToString())).ToList();
        }

        private static List<PolicyGroupValue> EnabledPolicyValues(Guid employeeGuid, Guid policyGuid, GenericQueryRepository genericQueryRepository)
        {
            var policyGroupGuid = SharedPolicyBehavior.GetEmployeePolicyGroupGuid(employeeGuid, genericQueryRepository);
            var policyGroupPolicy = genericQueryRepository.GetAll<PolicyGroupPolicy>()
                .FirstOrDefault(x => x.PolicyGroupID == policyGroupGuid && x.PolicyID == policyGuid && x.Enabled);

            return policyGroupPolicy == null ? new List<PolicyGroupValue>() : policyGroupPolicy.PolicyGroupValues.ToList();
        }
    }
}
