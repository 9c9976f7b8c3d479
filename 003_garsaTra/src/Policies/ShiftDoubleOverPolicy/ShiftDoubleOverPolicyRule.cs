/*
 * Splits an employee's time records where a day runs past its primary shift and moves the overflow
 * onto the next shift's pay code. The primary shift comes from this rule's policy group link and
 * is cached. The next shift's id is a per-shift policy value stored under NextShiftGuid.
 * EFCalculate walks the records by work date and hands each day's records to ShiftDoubleOver for
 * detection, splitting and pay-code updates.
 */
using System;
using System.Linq;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using garsaTra.EntityFramework;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Logging;

namespace garsaTra.Policies.ShiftDoubleOverPolicy
{
    public class ShiftDoubleOverPolicyRule : PolicyRule<ShiftDoubleOverConfig>
    {
        /// <summary>
        /// Filled on the first EFCalculate call and reused by later calls on the same instance.
        /// </summary>
        private Shift _primaryShift;

        public ShiftDoubleOverPolicyRule() 
        {
        }

        /// <summary>
        /// Stored in the rule's indexer under the same key that GetNextShiftFor reads from the
        /// shift's policy values.
        /// </summary>
        internal string NextShiftGuid
        {
            get { return this["NextShiftGuid"]; }
            set { this["NextShiftGuid"] = value; }
        }
        public override Guid RuleID
        {
            get { return new Guid("A9CF7011-F261-430A-A976-578981A8C944"); }
        }

        public override PolicyMask PolicyStatusMask
        {
            get { return PolicyMask.ShiftDoubleOver; }
        }

        public void EFCalculate(PolicyQueryRepository repository, Guid employeeGuid, DateTime startDate, DateTime endDate)
        {
            var shiftDoubleOverCalulator = new ShiftDoubleOver();

            if (_primaryShift == null)
            {
                _primaryShift = GetPrimaryShift(repository);
            }

            var nextShiftRule = GetNextShiftFor(repository, _primaryShift);
            // Without a configured next shift there is no pay code to move work onto, so the
            // records stay unchanged.
            if (nextShiftRule == null)
            {
                return;
            }

            //Because the Employee is relative to the Shift, for the shift to calculate
            // it must include the devianed shift.
            var records = repository
                .GetTimeRecordsByShiftAndEmployee(_primaryShift.ShiftGuid, employeeGuid, startDate, endDate)
                .OrderBy(x => x.WorkDate)
                .ToList();

            // Records are sorted by WorkDate, so comparing with the previous date processes each
            // day once; for example, dates D1, D1, D2 trigger two passes.
            DateTime? currentWorkDate = null;
            foreach (var record in records)
            {
                if (currentWorkDate != record.WorkDate)
                {
                    currentWorkDate = record.WorkDate;
                    // This is a deferred query over the loaded list, so each calculator call below
                    // re-runs it, ordering that day's records by StartDate.
                    var ordered = records.Where(x => x.WorkDate == currentWorkDate).OrderBy(x => x.StartDate);

                    if (shiftDoubleOverCalulator.RecordsDoubleOverShift(ordered, _primaryShift))
                    {
                        DateTime splitPoint;
                        var recordToSplit = shiftDoubleOverCalulator.FindRecordAndTimeToSplitOn(ordered, _primaryShift, out splitPoint);
                        if (recordToSplit != null)
                        {
                            var nextSegment = shiftDoubleOverCalulator.SplitRecord(repository, recordToSplit, splitPoint, PolicyStatusMask);

                            if (!nextSegment.PayCodeGuidManuallyChanged)
                            {
                                //Do not override a manual paycode selection
                                nextSegment.PayCodeGuid = nextShiftRule.PayCodeGuid;
                            }
                        }

                        // Runs even when no single record was split, using the split point the
                        // finder returned.
                        shiftDoubleOverCalulator.SetPayCodeAfterSplitPoint(ordered, splitPoint,
                            nextShiftRule.PayCodeGuid);
                    }
                }
            }
        }

        private Shift GetNextShiftFor(PolicyQueryRepository repository, Shift primaryShift)
        {
            // new Guid throws FormatException if the stored value is not a valid Guid string.
            var nextShiftGuid = new Guid(repository.GetShiftPolicyValue(primaryShift, RuleID, "NextShiftGuid"));

            return repository.GetAll<Shift>().Where(x => x.ShiftGuid == nextShiftGuid).FirstOrDefault();
        }

        public Shift GetPrimaryShift(PolicyQueryRepository repository)
        {
            //Because this rule is PolicyGroupID dependent, return null if not applicable
            if (string.IsNullOrEmpty(PolicyGroupPolicyId))
            {
                return null;
            }

            //Because we are this type of rule, we can use our helper function
            return repository.GetShiftByPolicyGroupPolicyId(new Guid(PolicyGroupPolicyId));
        }

        #region IPolicyRule<ShiftDoubleOver> Members

        public void Dispose()
        {
        }

        #endregion
    }
}
