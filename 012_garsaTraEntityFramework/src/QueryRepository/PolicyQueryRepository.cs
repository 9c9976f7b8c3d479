/*
 * Reads and writes time records and policy-group data through the context passed to the base
 * class. The time-record methods return filtered queries by employee, shift and work-date range,
 * and the helpers take those queries to select related rows. The policy-group methods read, add,
 * change or delete PolicyGroupValue rows by policy group policy and by named group, and each write
 * method calls Save once after its loop. Join queries link shifts, policy groups, policies and
 * employee categories. CreateSitePolicyGroup builds a site's group, its policies and its default
 * values, and IsPolicyRunNeededFor checks whether policies still have to run for an employee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.ExtensionMethods;
using garsaTra.EntityFramework.Enums;
using PolicyType = garsaTra.EntityFramework.Enums.PolicyType;
using CategoryType = garsaTra.Common.CategoryType;
// ReSharper disable InconsistentNaming

namespace garsaTra.EntityFramework.QueryRepository
{
    public class PolicyQueryRepository : GenericQueryRepository
    {
        /// <summary>
        /// The PolicyGroupTypeID that CreateSitePolicyGroup gives to the policy group it creates.
        /// </summary>
        private const byte _SitePolicyGroupTypeID = 2;

        /// <summary>
        /// Builds its own GarsaTraContext, so this repository does not share tracked entities with
        /// other repositories.
        /// </summary>
        public PolicyQueryRepository() : base(new GarsaTraContext())
        {
        }

        /// <summary>
        /// Lets the caller supply the context that every query and Save below uses.
        /// </summary>
        public PolicyQueryRepository(AgarsaTraContext context) : base(context)
        {
        }

        public virtual IQueryable<TimeRecord> GetTimeRecords(Guid employeeGuid, DateTime start, DateTime end)
        {
            // necessary to clear times for comparison:
            start = start.Date;
            // Both bounds become midnight, so a start at 14:00 on day one and an end at 09:00 on
            // day three match WorkDate values from day one 00:00 through day three 00:00
            // inclusive.
            end = end.Date;

            // Only records that have WorkDate, StartDate and StopDate all set are returned. A
            // record with no stop time is left out.
            var records = GetAll<TimeRecord>(timeRecord => timeRecord.EmployeeGuid == employeeGuid &&
                                                           timeRecord.WorkDate.HasValue &&
                                                           timeRecord.StartDate.HasValue &&
                                                           timeRecord.StopDate.HasValue &&
                                                           start <= timeRecord.WorkDate &&
                                                           timeRecord.WorkDate <= end);
             // The result is ordered by OrderDate, not by WorkDate.
             return records.OrderBy(t => t.OrderDate);
        }

        public virtual IQueryable<TimeRecord> GetTimeRecordsByShiftAndEmployee(Guid shiftGuid, Guid employeeGuid, DateTime start, DateTime end)
        {
            // necessary to clear times for comparison:
            start = start.Date;
            end = end.Date;

            // Uses the same filter as GetTimeRecords, narrowed to one shift, and returns the
            // records without ordering.
            return GetAll<TimeRecord>(timeRecord => timeRecord.ShiftGuid == shiftGuid &&
                                                    timeRecord.EmployeeGuid == employeeGuid &&
                                                    timeRecord.WorkDate.HasValue &&
                                                    timeRecord.StartDate.HasValue &&
                                                    timeRecord.StopDate.HasValue &&
                                                    start <= timeRecord.WorkDate &&
                                                    timeRecord.WorkDate <= end);
        }

		public virtual IQueryable<TimeRecordOtherData> GetTimeRecordOtherData(IQueryable<TimeRecord> timeRecords)
		{
			// The given time-record query serves as a source of TimeRecordGuid values, and each
			// row is kept when its TimeRecordGUID is among them.
			return GetAll<TimeRecordOtherData>(otherData => timeRecords.Select(tr => tr.TimeRecordGuid).Contains(otherData.TimeRecordGUID));
		}

		public virtual IQueryable<RawEventsTimeRecord> GetRawEventsTimeRecord(IQueryable<TimeRecord> timeRecords)
		{
			return GetAll<RawEventsTimeRecord>(rawEvents => timeRecords.Select(tr => tr.TimeRecordGuid).Contains(rawEvents.TimeRecordGUID));
		}

        public virtual IQueryable<PolicyGroupValue> GetPolicyGroupValues(Guid policyGroupPolicyId)
        {
            return this.GetAll<PolicyGroupValue>(policy => policy.PolicyGroupPolicyId == policyGroupPolicyId);
        }

		public virtual IQueryable<string> GetPolicyNamedGroupNames(Guid policyGroupPolicyId)
		{
			// Returns each NamedGroup name once, even when several values of that policy group
			// policy share it.
			return this.GetAll<PolicyGroupValue>(policy => policy.PolicyGroupPolicyId == policyGroupPolicyId).Select(x => x.NamedGroup).Distinct();
		}

		public virtual IQueryable<PolicyGroupValue> GetNamedGroupValues(string namedGroupName)
		{
			// Matches the name across every policy group policy. Callers that need a single policy
			// add their own filter, as UpdatePolicyGroupValues does.
			return this.GetAll<PolicyGroupValue>(policy => policy.NamedGroup == namedGroupName);
		}

        public virtual void UpdatePolicyStatuses(IQueryable<TimeRecord> timeRecords, long mask)
        {
            foreach (TimeRecord timeRecord in timeRecords)
            {
                // OR adds the mask bits and keeps the bits already set. For example, a status of 5
                // with a mask of 2 becomes 7. This method does not call Save.
                timeRecord.PolicyStatus = timeRecord.PolicyStatus | mask;
            }
        }

        public virtual void InsertPolicyGroupValues(Dictionary<String, String> values, Guid policyGroupPolicyGuid, String namedGroup)
        {
            foreach (KeyValuePair<String, String> kvPair in values)
            {
                // Creates one value per dictionary entry, and each one gets the same policy group
                // policy id and named group. An empty dictionary adds nothing, but Save still
                // runs.
                var policyValue = new PolicyGroupValue
                {
                    PolicyGroupPolicyId = policyGroupPolicyGuid,
                    Name = kvPair.Key,
                    Value = kvPair.Value,
                    NamedGroup = namedGroup
                };
                Add<PolicyGroupValue>(policyValue);
            }

            Save();
        }

        public virtual void UpdatePolicyGroupValues(Dictionary<String, String> values, Guid policyGroupPolicyGuid, String namedGroup)
        {
            // Only rows that already exist are changed. A dictionary entry with no matching row is
            // ignored, and a row whose Name is not a key makes the indexer throw
            // KeyNotFoundException before Save is reached.
            foreach (PolicyGroupValue value in GetNamedGroupValues(namedGroup).Where(v => v.PolicyGroupPolicyId == policyGroupPolicyGuid))
            {
                value.Value = values[value.Name];
            }

            Save();
        }

        public virtual void UpdatePolicyGroupValues(Dictionary<String, String> values, Guid policyGroupPolicyGuid)
        {
            // Has no named-group filter, so it updates the matching values of every named group
            // under this policy group policy.
            foreach (PolicyGroupValue value in GetPolicyGroupValues(policyGroupPolicyGuid))
            {
                value.Value = values[value.Name];
            }

            Save();
        }

		public void DeletePolicyNamedGroup(string namedGroup)
		{
			// Deletes the rows with this named group under every policy group policy, not under
			// just one.
			foreach (PolicyGroupValue value in GetNamedGroupValues(namedGroup))
			{
				Delete(value);
			}

			Save();
		}

        public PolicyGroup GetPolicyGroupForShift(String requestedShiftId)
        {
            // The Guid constructor throws when the string is null or not a valid GUID.
            return GetPolicyGroupForShift(new Guid(requestedShiftId));
        }

        public PolicyGroup GetPolicyGroupForShift(Guid requestedShiftId)
        {
            // Joins shift links to policy groups and keeps the group of the requested shift. It
            // returns null when there is no link, and with no ordering the choice among several
            // links is not fixed.
            return GetAll<ShiftPolicyGroup>().Join(GetAll<PolicyGroup>(),
                                                   shiftPolicyGroupSet => shiftPolicyGroupSet.PolicyGroupGuid,
                                                   policyGroupSet => policyGroupSet.PolicyGroupID,
                                                   (shiftPolicyGroupSet, policyGroupSet) => new { shiftPolicyGroupSet, policyGroupSet })
                .Where(shiftAndGroup => shiftAndGroup.shiftPolicyGroupSet.ShiftGuid == requestedShiftId)
                .Select(shiftAndGroup => shiftAndGroup.policyGroupSet)
                .FirstOrDefault();
        }

        /// <summary>
        /// The shift whose policy group holds the given policy group policy, or null.
        /// </summary>
        public virtual Shift GetShiftByPolicyGroupPolicyId(Guid policyGroupPolicyId)
        {
            // The query has no ordering, so when the policy group is linked to several shifts, any
            // one of them may be returned.
            return (from policyGroupPolicy in GetAll<PolicyGroupPolicy>(x => x.PolicyGroupPolicyID == policyGroupPolicyId)
                    join shiftPolicyGroup in GetAll<ShiftPolicyGroup>() on policyGroupPolicy.PolicyGroupID equals shiftPolicyGroup.PolicyGroupGuid
                    join shift in GetAll<Shift>() on shiftPolicyGroup.ShiftGuid equals shift.ShiftGuid
                    select shift).FirstOrDefault();
        }

        /// <summary>
        /// A setting of one policy in the shift's policy group, or null when the shift has no such
        /// policy or value.
        /// </summary>
        public virtual string GetShiftPolicyValue(Shift shift, Guid policyId, string name)
        {
            // Each join source is filtered first: links of this shift, policy group policies of
            // this policy, and values with exactly this name.
            return (from shiftPolicyGroup in GetAll<ShiftPolicyGroup>(x => x.ShiftGuid == shift.ShiftGuid)
                    join policyGroupPolicy in GetAll<PolicyGroupPolicy>(x => x.PolicyID == policyId) on shiftPolicyGroup.PolicyGroupGuid equals policyGroupPolicy.PolicyGroupID
                    join value in GetAll<PolicyGroupValue>(x => x.Name == name) on policyGroupPolicy.PolicyGroupPolicyID equals value.PolicyGroupPolicyId
                    select value.Value).FirstOrDefault();
        }

        public Category GetAnEmployeesActiveCategory(Guid employeeGuid)
        {
            // An assignment counts as current when it has no UnassignedDate, and only an Active
            // category matches. With several such categories, the first match is returned.
            return
                (from categoryHolder in GetAll<CategoryHolder>(x => x.HolderGUID == employeeGuid && !x.UnassignedDate.HasValue)
                 join category in GetAll<Category>(x => x.Status == (byte)CategoryStatus.Active) on categoryHolder.CategoryGUID equals category.CategoryGUID
                 select category).FirstOrDefault();
        }

        public bool DoEmployeeCategoriesExist()
        {
            // Counts only Employee-type categories that are Active.
            return GetAll<Category>(x => x.CategoryTypeID == (int)CategoryType.Employee && x.Status == (int)CategoryStatus.Active).Any();
        }

        public void CreateSitePolicyGroup(Guid siteGuid)
        {

            PolicyGroup policyGroup = GetAll<PolicyGroup>(pg => pg.PolicyGroupID == siteGuid).FirstOrDefault();
            // Makes the method run once per site. When a group with this id exists, nothing is
            // added or saved.
            if (policyGroup == null)
            {
                // The site GUID serves as the group id and, as text, as its description.
                policyGroup = new PolicyGroup()
                                  {
                                      PolicyGroupID = siteGuid,
                                      Description = siteGuid.ToString(),
                                      Notes = null,
                                      PolicyGroupTypeID = _SitePolicyGroupTypeID
                                  };

                Add<PolicyGroup>(policyGroup);

                var sitePolicyGroup = new SitePolicyGroup()
                {
                    PolicyGroupID = siteGuid,
                    SiteID = siteGuid
                };
                Add<SitePolicyGroup>(sitePolicyGroup);

                // Tests the SitePolicy bit instead of equality, so a policy whose type has that
                // flag together with others still matches.
                Policy[] policies = GetAll<Policy>(p => ((p.PolicyTypeID & (byte)PolicyType.SitePolicy) == (byte)PolicyType.SitePolicy)).ToArray();
                foreach (Policy policy in policies)
                {
                    // Every site policy starts disabled.
                    var sitePolicy = new PolicyGroupPolicy()
                                      {
                                          PolicyGroupPolicyID = Guid.NewGuid(),
                                          PolicyID = policy.PolicyID,
                                          PolicyGroupID = siteGuid,
                                          Enabled = false
                                      };
                    Add<PolicyGroupPolicy>(sitePolicy);
                }

                // This first Save stores the new rows, so the following join query can find the
                // new PolicyGroupPolicy rows.
                Save();

                // Pairs each of the site's policy group policies with every default value of its
                // policy. A policy with no defaults yields no values.
                var sitePolicyGroupPolicies = from pgp in GetAll<PolicyGroupPolicy>()
                                              join pdv in GetAll<PolicyDefaultValue>() on pgp.PolicyID equals pdv.PolicyID
                                              where pgp.PolicyGroupID == siteGuid
                                              select new { pgp, pdv };
                foreach (var defaultValue in from policiesForSite in sitePolicyGroupPolicies
                                             select new
                                             {
                                                 policiesForSite.pgp.PolicyGroupPolicyID,
                                                 policiesForSite.pdv.Name,
                                                 policiesForSite.pdv.Value,
                                             })
                {
                    // Default values are copied into the named group "Default".
                    var policyGroupValue = new PolicyGroupValue
                    {
                        PolicyGroupPolicyId = defaultValue.PolicyGroupPolicyID,
                        Name = defaultValue.Name,
                        Value = defaultValue.Value,
                        NamedGroup = "Default"
                    };
                    Add(policyGroupValue);
                }

                // A second Save stores the copied default values.
                Save();
            }
        }

        public bool TwoWeekWeeklyOvertimeIsUsed(Guid employeeGuid)
        {
            EmployeePolicyGroup employeePolicyGroup = GetAll<EmployeePolicyGroup>().Where(emp => emp.EmployeeID == employeeGuid).FirstOrDefault();
            // This fixed group id is used when the employee has no EmployeePolicyGroup row.
            Guid employeePolicyGroupID = new Guid("65025E84-A037-43FC-9687-CEB66B5487BB");// Used Default for now
            if (employeePolicyGroup != null)
            {
                employeePolicyGroupID = employeePolicyGroup.PolicyGroupID;
            }
            // Joins every value with its policy group policy and no filter. The employee's group
            // is chosen only in the Any below.
            var anEmployeesPolicyGroup = from pgv in GetAll<PolicyGroupValue>()
                                          join pgp in GetAll<PolicyGroupPolicy>() on pgv.PolicyGroupPolicyId equals pgp.PolicyGroupPolicyID
                                          select new
                                          {
                                              pgp.PolicyGroupPolicyID,
                                              pgp.Enabled,
                                              SettingName = pgv.Name,
                                              SettingValue = pgv.Value,
                                              pgp.PolicyGroupID
                                          };
                                          

            // Returns true only when an enabled policy in the employee's group has a setting named
            // "2Weeks" whose value is the exact string "True".
            return anEmployeesPolicyGroup.Any(apgv => apgv.Enabled && apgv.SettingName == "2Weeks" && apgv.SettingValue == "True" && employeePolicyGroupID == apgv.PolicyGroupID);
        }

        public bool IsPolicyRunNeededFor(Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            // Looks for queued policy jobs for this employee within the date range that are still
            // incomplete.
            bool policyRunQueued = GetAll<PolicyQueueJob>().ForDateRange(startDate, endDate).Incomplete().Any(x => x.EmployeeId == employeeGuid);
            // Looks for time records of this employee in the range that still need their policies
            // run.
            bool policyRunNeeded = GetAll<TimeRecord>().WorkDateBetween(startDate, endDate).Where(x => x.EmployeeGuid == employeeGuid).ThatNeedPoliciesToBeRun().Any();

            // Both queries have already run before this line, so neither one is skipped when the
            // other is true.
            return policyRunQueued || policyRunNeeded;
        }

    }
}
