/*
 * Keeps category lookups and the links that tie a category to a holder (an employee, activity,
 * site, material or equipment row). The Add overloads wrap a single item in a list and pass it to
 * the list version, which turns off the context's change detection for the batch, saves, then
 * turns it back on. Adding a holder link first stamps an unassigned date on the holder's open
 * links. The read methods build queries from the base class's GetAll, keep rows with Status 1 or
 * no unassigned date, and join category to holder to entity rows into CategoryHolderEntityData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.CustomEntities;
using garsaTra.Common;

namespace garsaTra.EntityFramework.QueryRepository
{
    /// <summary>
    /// Category query repository
    /// </summary>
    public class CategoryQueryRepository : NorneRixGenericQueryRepository
    {
        #region Members

        /// <summary>
        /// Context used for every write and for the unassign query; reads go through the base's
        /// GetAll instead.
        /// </summary>
        private AgarsaTraContext _context;

        #endregion Members

        #region Constructors

        public CategoryQueryRepository()
            : base(new GarsaTraContext())
        {
            // This constructor gives the base and _context two separate new contexts, so reads and
            // writes here do not share one instance.
            _context = new GarsaTraContext();
        }

        public CategoryQueryRepository(AgarsaTraContext context)
            : base(context)
        {
            // Here the one caller-supplied context serves both the base and the writes, and
            // Dispose below will dispose it.
            _context = context;
        }

        /// <summary>
        /// Nulling the field makes a second call a no-op, but any Add after Dispose will throw a
        /// NullReferenceException on _context.
        /// </summary>
        public void Dispose()
        {
            if (_context != null)
            {
                _context.Dispose();
                _context = null;
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Adds a category (single)
        /// </summary>
        /// <param name="item"></param>
        public void Add(Entities.Category item)
        {
            // Wrapping the item gives the single and batch paths the same flag handling and one
            // save.
            Add(new List<Entities.Category> { item });
        }

        /// <summary>
        /// Adds categories
        /// </summary>
        /// <param name="items"></param>
        public void Add(List<Entities.Category> items)
        {
            try
            {
                // Change detection stays off only for the length of the batch; the finally block
                // restores it even when Add or SaveChanges throws.
                _context.AutoDetectedChangesEnabled = false;

                foreach (Entities.Category item in items)
                {
                    _context.Categories.Add(item);
                }

                // One save covers the whole list, so an empty list still makes one SaveChanges
                // call.
                _context.SaveChanges(false, false);
            }
            finally
            {
                _context.AutoDetectedChangesEnabled = true;
            }
        }

        /// <summary>
        /// Adds a category holder (single)
        /// </summary>
        /// <param name="item"></param>
        public void Add(Entities.CategoryHolder item)
        {
            // Same wrapping as the category overload, so every single link also goes through the
            // unassign step.
            Add(new List<Entities.CategoryHolder> { item });
        }

        /// <summary>
        /// Adds category holders
        /// </summary>
        /// <param name="items"></param>
        public void Add(List<Entities.CategoryHolder> items)
        {
            try
            {
                _context.AutoDetectedChangesEnabled = false;

                // Order matters: the holder's open links are closed and saved before this link
                // joins the set, so the new link is not among the rows being closed.
                foreach (Entities.CategoryHolder item in items)
                {
                    // A holder can only be assigned to one CATEGORY OF A CATEGORY TYPE AT A TIME. 
                    // If we try to add a category holder link, but the holder is assigned to a category of the same type that is NOT clear it out
                    UnassignExistingActiveCategories(item);

                    // Add the new category holder
                    _context.CategoryHolders.Add(item);
                }

                // Save
                _context.SaveChanges(false, false);
            }
            finally
            {
                // Restored in finally so a failed unassign or save does not leave change detection
                // off for later calls on this context.
                _context.AutoDetectedChangesEnabled = true;
            }
        }

        /// <summary>
        /// Unassigns categories that are already assigned to a holder
        /// </summary>
        /// <param name="item"></param>
        private void UnassignExistingActiveCategories(Entities.CategoryHolder item)
        {
            // LINQ will not let us edit the date in a projection, so we have to do a query and loop through the active holders
            foreach (Entities.CategoryHolder category in _context.CategoryHolders.Where(x => x.HolderGUID == item.HolderGUID && x.UnassignedDate == null))
            {
                // The query matches on HolderGUID and a null UnassignedDate only, so every open
                // link of the holder is closed whatever its category or category type. UtcNow is
                // read once per row, so rows closed in one pass can carry slightly different
                // times.
                category.UnassignedDate = DateTime.UtcNow;
            }

            // Save
            _context.SaveChanges(false, false);
        }

        /// <summary>
        /// Gets categories
        /// </summary>
        /// <param name="categoryType"></param>
        /// <returns></returns>
        public List<Entities.Category> GetCategories(EntityType categoryType)
        {
            // Only categories with Status 1 and the given type, cast to short, are kept, sorted by
            // Description; no match yields an empty list, not null.
            return GetAll<Entities.Category>()
                .Where(c => c.Status == 1 && c.CategoryTypeID == (short)categoryType)
                .OrderBy(c => c.Description)
                .ToList();
        }

        /// <summary>
        /// Gets category and employee holders
        /// </summary>
        /// <returns></returns>
        public virtual List<CategoryHolderEntityData> GetCategoryHolderEntityData(EntityType entityType)
        {
            // Define
            List<CategoryHolderEntityData> categories = null;

            // Branch off
            switch (entityType)
            {
                // Each branch joins active categories of the matching type to open links on
                // CategoryGUID, then to active holder rows on HolderGUID. A link whose holder is
                // inactive or missing drops out of the inner join.
                case EntityType.Employee:

                    // Query category/holder where statuses are active
                    categories = GetAll<Entities.Category>()
                        .Where(x => x.Status == 1 && x.CategoryTypeID == (short)entityType)
                        .Join
                        (
                            GetAll<Entities.CategoryHolder>().Where(x => x.UnassignedDate == null),
                            c => c.CategoryGUID,
                            h => h.CategoryGUID,
                            (c, h) => new { Category = c, CategoryHolder = h }
                        )
                        .Join
                        (
                            GetAll<Entities.Employee>().Where(x => x.Status == 1),
                            h => h.CategoryHolder.HolderGUID,
                            e => e.EmployeeGUID,
                            (h, e) => new CategoryHolderEntityData
                            {
                                CategoryGuid = h.Category.CategoryGUID,
                                CategoryName = h.Category.Description,
                                HolderGuid = h.CategoryHolder.HolderGUID,
                                HolderName = e.FirstName + " " + e.MiddleName + " " + e.LastName,
                                HolderNumber = e.EmployeeNumber,
                                HolderType = (short)entityType,
                                AssignedDate = h.CategoryHolder.AssignedDate
                            }
                        )
                        .Distinct()
                        .ToList();

                    // Employee names are joined with single spaces, so an empty middle name leaves
                    // two spaces: "A" + " " + "" + " " + "B" gives "A  B".
                    break;

                // Same shape as the employee branch, with the activity's Description and
                // ActivityNumber as holder name and number.
                case EntityType.Activity:

                    // Query category/holder where statuses are active
                    categories = GetAll<Entities.Category>()
                        .Where(x => x.Status == 1 && x.CategoryTypeID == (short)entityType)
                        .Join
                        (
                            GetAll<Entities.CategoryHolder>().Where(x => x.UnassignedDate == null),
                            c => c.CategoryGUID,
                            h => h.CategoryGUID,
                            (c, h) => new { Category = c, CategoryHolder = h }
                        )
                        .Join
                        (
                            GetAll<Entities.Activity>().Where(x => x.Status == 1),
                            h => h.CategoryHolder.HolderGUID,
                            a => a.ActivityGUID,
                            (h, a) => new CategoryHolderEntityData
                            {
                                CategoryGuid = h.Category.CategoryGUID,
                                CategoryName = h.Category.Description,
                                HolderGuid = h.CategoryHolder.HolderGUID,
                                HolderName = a.Description,
                                HolderNumber = a.ActivityNumber,
                                HolderType = (short)entityType,
                                AssignedDate = h.CategoryHolder.AssignedDate
                            }
                        )
                        .Distinct()
                        .ToList();

                    break;

                // Sites take a separate method that projects narrow columns before joining; the
                // result has the same shape.
                case EntityType.Site:

                    // Returns directly, skipping the shared return below.
                    return GetSiteCategoryHolderEntityData(entityType);

                // The category type filter here uses CategoryType.Material rather than the cast
                // entityType, while HolderType still records entityType.
                case EntityType.Material:

                    // Query category/holder where statuses are active
                    categories = GetAll<Entities.Category>()
                        .Where(x => x.Status == 1 && x.CategoryTypeID == (short)CategoryType.Material)
                        .Join
                        (
                            GetAll<Entities.CategoryHolder>().Where(x => x.UnassignedDate == null),
                            c => c.CategoryGUID,
                            h => h.CategoryGUID,
                            (c, h) => new { Category = c, CategoryHolder = h }
                        )
                        .Join
                        (
                            GetAll<Entities.Material>().Where(x => x.Status == 1),
                            h => h.CategoryHolder.HolderGUID,
                            m => m.MaterialGUID,
                            (h, m) => new CategoryHolderEntityData
                            {
                                CategoryGuid = h.Category.CategoryGUID,
                                CategoryName = h.Category.Description,
                                HolderGuid = h.CategoryHolder.HolderGUID,
                                HolderName = m.Name,
                                HolderNumber = m.MaterialNumber,
                                HolderType = (short)entityType,
                                AssignedDate = h.CategoryHolder.AssignedDate
                            }
                        )
                        .Distinct()
                        .ToList();

                    break;

                // As with material, the filter uses CategoryType.Equipment, and HolderType holds
                // the cast entityType.
                case EntityType.Equipment:

                    // Query category/holder where statuses are active
                    categories = GetAll<Entities.Category>()
                        .Where(x => x.Status == 1 && x.CategoryTypeID == (short)CategoryType.Equipment)
                        .Join
                        (
                            GetAll<Entities.CategoryHolder>().Where(x => x.UnassignedDate == null),
                            c => c.CategoryGUID,
                            h => h.CategoryGUID,
                            (c, h) => new { Category = c, CategoryHolder = h }
                        )
                        .Join
                        (
                            GetAll<Entities.Equipment>().Where(x => x.Status == 1),
                            h => h.CategoryHolder.HolderGUID,
                            q => q.EquipmentGUID,
                            (h, q) => new CategoryHolderEntityData
                            {
                                CategoryGuid = h.Category.CategoryGUID,
                                CategoryName = h.Category.Description,
                                HolderGuid = h.CategoryHolder.HolderGUID,
                                HolderName = q.Name,
                                HolderNumber = q.EquipmentNumber,
                                HolderType = (short)entityType,
                                AssignedDate = h.CategoryHolder.AssignedDate
                            }
                        )
                        .Distinct()
                        .ToList();

                    break;

            }

            // An entityType that matches no case leaves categories at null, so callers get null
            // rather than an empty list.
            return categories;
        }

        /// <summary>
        /// Gets site category holders
        /// </summary>
        /// <returns></returns>
        private List<CategoryHolderEntityData> GetSiteCategoryHolderEntityData(EntityType entityType)
        {
            // Only the columns the join needs are selected from each source. These are still
            // deferred queries, so nothing runs until ToList below.
            var siteCategories = GetAll<Entities.Category>()
                        .Where(x => x.Status == 1 && x.CategoryTypeID == (short)entityType)
                        .Select(x => new { x.CategoryGUID, x.Description });

            // Query category/holder where statuses are active
            var categoryHolders = GetAll<Entities.CategoryHolder>()
                .Where(x => x.UnassignedDate == null)
                .Select(x => new { x.CategoryGUID, x.HolderGUID, x.AssignedDate });

            // Query sites where statuses are active
            var sites = GetAll<Entities.Site>()
                .Where(x => x.Status == 1)
                .Select(x => new { x.SiteGUID, x.Name, x.SiteNumber });

            // Category to open link on CategoryGUID, then to active site on HolderGUID; a site
            // linked twice to one category yields two rows unless Distinct merges them.
            return siteCategories
            .Join
            (
                categoryHolders,
                c => c.CategoryGUID,
                h => h.CategoryGUID,
                (c, h) => new { Category = c, CategoryHolder = h }
            )
            .Join
            (
                sites,
                h => h.CategoryHolder.HolderGUID,
                s => s.SiteGUID,
                (h, s) => new CategoryHolderEntityData
                {
                    CategoryGuid = h.Category.CategoryGUID,
                    CategoryName = h.Category.Description,
                    HolderGuid = h.CategoryHolder.HolderGUID,
                    HolderName = s.Name,
                    HolderNumber = s.SiteNumber,
                    HolderType = (short)entityType,
                    AssignedDate = h.CategoryHolder.AssignedDate
                }
            ).Distinct().ToList();
        }

        #endregion Methods
    }
}
