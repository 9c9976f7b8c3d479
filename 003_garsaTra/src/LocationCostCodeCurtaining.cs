/*
 * Manages which cost codes, stored as Activity entities, are curtained for a location. Each link
 * is a LocationCostCodeHierarchy row pairing a location GUID with a cost code GUID. The repository
 * is created in the constructor through the virtual GetRepo. The class offers a selectable list
 * that flags curtained cost codes, GUID sets for set-based checks, and a batch update that adds
 * and removes links before saving once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra
{
    public class LocationCostCodeCurtaining
    {
        private LocationCostCodeCurtainingQueryRepository _repo;

        public LocationCostCodeCurtaining()
        {
            _repo = GetRepo();
        }

        /// <summary>
        /// Every cost code is compared against the curtained list by a linear scan, so the cost
        /// grows with both list sizes. Active codes (Status 1) are always kept. Inactive codes are
        /// kept only when curtained, so existing links stay visible.
        /// </summary>
        public List<SelectableEntity<EntityFramework.Entities.Activity>> GetCurtainedCostCodeList(Guid LocationId)
        {
            List<SelectableEntity<EntityFramework.Entities.Activity>> retVal = new List<SelectableEntity<EntityFramework.Entities.Activity>>();

            var CostCodeList = _repo.GetCostCodes();

            var CurtainedCostCodes = _repo.GetCurtainedCostCodes(LocationId);

            foreach (EntityFramework.Entities.Activity CostCode in CostCodeList)
            {
                var selectableCostCode = new SelectableEntity<EntityFramework.Entities.Activity>(CostCode, false);
                bool Selected = CheckCurtainedCostCodesForCostCode(CurtainedCostCodes, CostCode);

                selectableCostCode.Selected = Selected;
                if (selectableCostCode.Entity.Status == 1 || selectableCostCode.Selected)
                {
                    retVal.Add(selectableCostCode);
                }
            }

            return retVal;

        }

        /// <summary>
        /// Projects the curtained cost codes to their ActivityGUIDs for constant-time lookups.
        /// </summary>
        public HashSet<Guid> GetCurtainedCostCodes(Guid locationId)
        {
            return new HashSet<Guid>(_repo.GetCurtainedCostCodes(locationId).Select(c => c.ActivityGUID));
        } 

        /// <summary>
        /// Stops at the first GUID match. It returns false for an empty list or when nothing
        /// matches.
        /// </summary>
        private static bool CheckCurtainedCostCodesForCostCode(List<EntityFramework.Entities.Activity> CurtainedCostCodes, EntityFramework.Entities.Activity CostCode)
        {
            bool Selected = false;
            foreach (EntityFramework.Entities.Activity CurtainedCostCode in CurtainedCostCodes)
            {
                Selected = (CurtainedCostCode.ActivityGUID == CostCode.ActivityGUID);
                if (Selected) 
                    break;
            }
            return Selected;
        }

        public virtual LocationCostCodeCurtainingQueryRepository GetRepo()
        {
            return new LocationCostCodeCurtainingQueryRepository();
        }

        /// <summary>
        /// Additions are queued first, then each removal is looked up by the location and cost code
        /// pair and deleted. One Save at the end commits the whole batch.
        /// </summary>
        public void UpdateCurtains(Guid LocationId, List<Guid> CostCodesToAdd, List<Guid> CostCodesToRemove)
        {
            foreach (Guid guid in CostCodesToAdd)
            {
                _repo.Add<LocationCostCodeHierarchy>(new LocationCostCodeHierarchy() { CostCodeGUID = guid, LocationGUID = LocationId });
            }

            foreach (Guid guid in CostCodesToRemove)
            {
                var locationCostCodeHierarchy = _repo.GetById<LocationCostCodeHierarchy>(LocationId, guid);
                _repo.Delete<LocationCostCodeHierarchy>(locationCostCodeHierarchy);
            }

            _repo.Save();
        }

        /// <summary>
        /// The GUID projection is applied to the repository queryable before the set is filled.
        /// </summary>
        public HashSet<Guid> GetAllCostCodeGuids()
        {
            return new HashSet<Guid>(_repo.GetAllCostCodeQueryable().Select(costCode => costCode.ActivityGUID));
        }
    }
}
