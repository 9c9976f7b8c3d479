/*
 * Builds check lists that link cost codes (Activity) and locations (Site). Each list holds every
 * item from the repository and marks as selected those already linked, or "curtained", to the
 * given location or cost code. The match uses a merge-style scan: one cursor moves forward through
 * the sorted linked list while the full list is walked in the same order. UpdateCurtains writes
 * the added and removed links through the same repository and then calls Save once.
 */
using System;
using System.Collections.Generic;
using garsaTra.Common;
using garsaTra.EntityFramework.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra
{
    public class Curtaining
    {
        /// <summary>
        /// Set once in the constructor through GetRepo and shared by every query and update on this
        /// instance.
        /// </summary>
        CurtainingQueryRepository _repo;

        public Curtaining()
        {
            // GetRepo is virtual and is called here during base construction, so an override runs
            // before any derived constructor body has run.
            _repo = GetRepo();
        }
        public List<SelectableEntity<Activity>> GetCurtainedCostCodeList(Guid LocationId)
        {
            List<SelectableEntity<Activity>> ret = new List<SelectableEntity<Activity>>();
            List<Activity> CostCodeList = _repo.GetCostCodes();
            List<Activity> CurtainedCostCodes = _repo.GetCurtainedCostCodes(LocationId);

            // Cursor into CurtainedCostCodes, passed by ref so it only moves forward across the
            // whole loop, which makes the match linear rather than a nested search.
            int I = 0;
            foreach (Activity CostCode in CostCodeList)
            {
                SelectableEntity<Activity> Bacs = new SelectableEntity<Activity>(CostCode, false);
                bool CheckedState = CheckSortedCurtainedCostCodesForCostCode(CurtainedCostCodes, CostCode, ref I);
                Bacs.Selected = CheckedState;
                ret.Add(Bacs);
            }
            return ret;
        }

        public string FormatCostCodeName(Activity CostCode, EntityIDDisplay Display)
        {
            // For example, with ActivityNumber 100 and Description "Labour", IDAndName gives "100
            // - Labour" and NameAndID gives "Labour - 100".
            string DisplayFormat = "{0} - {1}";

            switch (Display)
            {
                case EntityIDDisplay.Name:
                    return CostCode.Description;
                case EntityIDDisplay.IDAndName:
                    return string.Format(DisplayFormat, CostCode.ActivityNumber, CostCode.Description);
                case EntityIDDisplay.NameAndID:
                    return string.Format(DisplayFormat, CostCode.Description, CostCode.ActivityNumber);
                default:
                    // Any EntityIDDisplay value without a case here throws instead of returning a
                    // default text.
                    throw new System.Exception(string.Format("FormatSiteName is missing the case \"{0}\" EntityIDDisplay", Display));
            }
        }

        /// <summary>
        /// Precondition: both lists must be in ascending Description order, or matches can be
        /// skipped. Trace with curtained ["B","D"] and cost codes A, B, C, D: A stops at once
        /// because "B" is greater, giving false; B matches and moves i to 1; C stops at "D", giving
        /// false; D matches and moves i to 2. If a description appears twice in the full list, the
        /// second copy is marked only when the curtained list also holds it twice, because a match
        /// consumes its entry.
        /// </summary>
        private static bool CheckSortedCurtainedCostCodesForCostCode(List<Activity> CurtainedCostCodes, Activity CostCode, ref int i)
        {
            bool Found = false;
            while (!Found && i < CurtainedCostCodes.Count && CurtainedCostCodes[i].Description.CompareTo(CostCode.Description) <= 0)
            {
                Found = CurtainedCostCodes[i].Description == CostCode.Description;
                i++;
            }
            return Found;
        }

        public virtual CurtainingQueryRepository GetRepo()
        {
            return new CurtainingQueryRepository();
        }

        /// <summary>
        /// Each added Guid becomes a new LocationCostCodeHierarchy row for LocationId. Each removed
        /// Guid is looked up by the location and cost code pair and then deleted. Save runs once,
        /// after all adds and deletes.
        /// </summary>
        public void UpdateCurtains(Guid LocationId, List<Guid> CostCodesToAdd, List<Guid> CostCodesToRemove)
        {
            foreach (Guid CostCodeGuid in CostCodesToAdd)
            {
                _repo.Add(new LocationCostCodeHierarchy() { CostCodeGUID = CostCodeGuid, LocationGUID = LocationId });
            }

            foreach (Guid CostCodeGuid in CostCodesToRemove)
            {
                LocationCostCodeHierarchy CurtainedCostCode = _repo.GetById<LocationCostCodeHierarchy>(LocationId, CostCodeGuid);
                _repo.Delete(CurtainedCostCode);
            }
            _repo.Save();

        }

        public List<SelectableEntity<Site>> GetCurtainedLocationList(Guid CostCodeId)
        {
            List<SelectableEntity<Site>> ret = new List<SelectableEntity<Site>>();
            List<Site> LocationList = _repo.GetLocations();
            List<Site> CurtainedLocations = _repo.GetCurtainedLocations(CostCodeId);

            // Same forward-only cursor as in GetCurtainedCostCodeList, here over locations
            // compared by Name.
            int I = 0;
            foreach (Site Location in LocationList)
            {
                SelectableEntity<Site> Bacs = new SelectableEntity<Site>(Location, false);
                bool CheckedState = CheckSortedCurtainedLocationsForLocation(CurtainedLocations, Location, ref I);
                Bacs.Selected = CheckedState;
                ret.Add(Bacs);
            }
            return ret;
        }

        /// <summary>
        /// Precondition: both lists must be in ascending Name order. Otherwise the loop can stop
        /// before reaching a matching entry.
        /// </summary>
        private static bool CheckSortedCurtainedLocationsForLocation(List<Site> CurtainedLocations, Site Location, ref int I)
        {
            bool Found = false;
            while (!Found && I < CurtainedLocations.Count && CurtainedLocations[I].Name.CompareTo(Location.Name) <= 0)
            {
                Found = CurtainedLocations[I].Name == Location.Name;
                I++;
            }
            return Found;
        }
    }
}
