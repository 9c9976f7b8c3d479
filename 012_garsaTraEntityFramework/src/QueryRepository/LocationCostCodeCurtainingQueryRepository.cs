/*
 * Decides which cost codes (activities) and locations (sites) are visible to each other through
 * LocationCostCodeHierarchy link rows, which act as a curtain. A location with link rows sees only
 * its linked cost codes, and a location with none falls back to the full list; cost codes see
 * locations the same way. Every cost-code query starts from GetAllCostCodeQueryable, and results
 * are materialized with ToList. The class also bulk-inserts link rows and writes each site's
 * active linked cost codes into an XML packet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Enums;
using garsaTra.EntityFramework.CustomEntities;
using garsaTra.EntityFramework.Context;

namespace garsaTra.EntityFramework.QueryRepository {
    public class LocationCostCodeCurtainingQueryRepository : NorneRixGenericQueryRepository {
        /// <summary>
        /// Kept alongside the base context for Add, which needs the SiteActivityHierarchies set and
        /// the change-detection switch; Dispose releases it and sets it to null.
        /// </summary>
        private Context.AgarsaTraContext _context;

        public LocationCostCodeCurtainingQueryRepository() : base(new GarsaTraContext()) {
            _context = new GarsaTraContext();
        }

        public LocationCostCodeCurtainingQueryRepository(Context.AgarsaTraContext Context) : base(Context) {
            _context = Context;
        }

        public override void Dispose() {
            if (_context != null) {
                _context.Dispose();
                _context = null;
            }
        }

        public IQueryable<Activity> GetAllCostCodeQueryable() {
            Guid blankGuid = new Guid("00000000-0000-0000-0000-000000000000");
            // Drops activities whose ActivityTypeID is 3 and those carrying the empty Guid, so
            // every cost-code list in this class shares that exclusion.
            return GetAll<Activity>( 
                costCode => costCode.ActivityTypeID != 3 && costCode.ActivityGUID != blankGuid);
        }



        /// <summary>
        /// Get the list of all complete cost codes.
        /// </summary>
        /// <returns></returns>
        public virtual List<Activity> GetCostCodes() {

            return (from a in GetAllCostCodeQueryable() orderby a.Description select a).ToList();
        }

        public virtual List<Activity> GetCurtainedCostCodes(Guid LocationID) {

            return (from lcch in GetAll<LocationCostCodeHierarchy>() join
                        costCode in GetAllCostCodeQueryable()
                        on lcch.CostCodeGUID equals costCode.ActivityGUID
                        where lcch.LocationGUID == LocationID orderby costCode.Description
                        select costCode).ToList();
        }

        public virtual List<Activity> GetVisibleCostCodes(Guid LocationID) {
            // The curtained list is not filtered by status, so the Inactive filter below applies
            // to both paths. Example: a location with no link rows gets every cost code except
            // Inactive ones.
            List<Activity> visibleCostCodes = GetCurtainedCostCodes(LocationID);
            if (visibleCostCodes.Count == 0) {
                visibleCostCodes = GetCostCodes();                
            }
            return visibleCostCodes.Where(x => x.Status != StatusOptions.Inactive).ToList();
        }

        /// <summary>
        /// Return a list of all locations that are visible based on the
        /// passed cost code id. If no location in the curtain then return
        /// all locations. If there are locations in curtain then return them
        /// only.
        /// </summary>
        /// <param name="CostCodeID"></param>
        /// <returns></returns>
        public virtual List<Site> GetVisibleLocations(Guid CostCodeID) {
            List<Site> visibleLocations = GetCurtainedLocations(CostCodeID);
            // GetCurtainedLocations already drops Inactive sites, so a cost code linked only to
            // inactive sites also lands here and gets every active location.
            if (visibleLocations.Count == 0) {
                visibleLocations = GetLocations();
            }

            return visibleLocations;
        }


        public virtual List<Site> GetLocations() {
            return (from loc in GetAll<Site>()
                    where loc.Status != StatusOptions.Inactive
                    orderby loc.Name
                    select loc).ToList();
        }

        public virtual List<Site> GetCurtainedLocations(Guid CostCodeID) {
            return (from costCode in GetAll<LocationCostCodeHierarchy>()
                    join loc in GetAll<Site>().Where(loc => loc.Status != StatusOptions.Inactive)
                    on costCode.LocationGUID equals loc.SiteGUID
                    where costCode.CostCodeGUID == CostCodeID
                    orderby loc.Name                    
                    select loc).ToList();
        }


        public virtual List<CurtainedItemEntityData> GetCurtainedEntityData() {
            // GetCostCodes returns a List, so this join runs in memory. The group join followed by
            // "from cc" keeps only cost codes with at least one link row, giving one result per
            // link whose site exists. Site status is not checked.
            return
                (from c in GetCostCodes()
                 join lch in GetAll<LocationCostCodeHierarchy>() on c.ActivityGUID equals lch.CostCodeGUID into curtainedCostCodes
                 from cc in curtainedCostCodes
                 join lsh in GetAll<Site>() on cc.LocationGUID equals lsh.SiteGUID
                 select new CurtainedItemEntityData {
                     LocationGuid = lsh.SiteGUID,
                     LocationName = lsh.Name,
                     LocationID = lsh.SiteNumber,
                     CostCodeGuid = c.ActivityGUID,
                     CostCodeName = c.Description,
                     CostCodeID = c.ActivityNumber,
                     CostCodeAlwaysUseInGroups = c.AlwaysIncludeInGroups,
                     LocationCreatedDeviceType = lsh.CreatedDeviceTypeID,
                     LocationModifiedDeviceType = lsh.ModifiedDeviceTypeID,
                     CostCodeCreatedDeviceType = c.CreatedDeviceTypeID,
                     CostCodeModifiedDeviceType = c.ModifiedDeviceTypeID
                 }).ToList();
        }

        public void Add(List<LocationCostCodeHierarchy> Items) {
            try {
                // Change detection is off only while the rows are added, and the finally block
                // turns it back on even when SaveChanges throws.
                _context.AutoDetectedChangesEnabled = false;
                foreach (var item in Items) {
                    _context.SiteActivityHierarchies.Add(item);
                }
                _context.SaveChanges(false, false);
            } finally {
                _context.AutoDetectedChangesEnabled = true;
            }
        }

        public XDocument AddCurtaining(XDocument Doc) {
            // Works on a copy, so the caller's document is left unchanged.
            XDocument returnDoc = new XDocument(Doc);

            #region get the sites and add curtained cost codes to site element           

            foreach (XElement site in returnDoc.XPathSelectElements("jobClockNET/packet/sites/site")) {
                // First throws when a site element has no guid attribute, and the Guid constructor
                // throws on a malformed value.
                var guidAttrib = site.Attributes().Where(attr => attr.Name == "guid").First();
                Guid guid = new Guid(guidAttrib.Value);

                var costCodes = GetHierarchyForSite(guid);

                // Sites with no active links get no includedCostCodes element, and each included
                // GUID is written in upper case.
                if (costCodes.Count > 0) {
                    var curtainedCostCodesElement = new XElement("includedCostCodes",
                        new XAttribute("schemaID", 100)
                    );

                    foreach (var costCode in costCodes) {
                        curtainedCostCodesElement.Add(new XElement("includedCostCode",
                            new XAttribute("guid", costCode.CostCodeGUID.ToString().ToUpper())
                        ));
                    }

                    site.Add(curtainedCostCodesElement);

                }
            }

            #endregion
            return returnDoc;

        }

        public List<LocationCostCodeHierarchy> GetHierarchyForSite(Guid siteId) {
            // Requires the linked cost code to be Active, which is stricter than the not-Inactive
            // test used by the other queries.
            return
                    (from s in GetAll<LocationCostCodeHierarchy>().Where(s => s.LocationGUID == siteId && s.CostCode.Status == StatusOptions.Active)
                     select s).ToList();      
        }
    }
}
