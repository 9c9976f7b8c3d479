/*
 * Inserts CustomRateAndPrice rows in batches through a context held in its own field, apart from
 * the one given to the base repository; Dispose releases that field.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class CustomRateAndPriceQueryRepository : NorneRixGenericQueryRepository
    {
        private AgarsaTraContext _context;

        public CustomRateAndPriceQueryRepository()
            : base(new GarsaTraContext())
        {
           _context = new GarsaTraContext();
        }

        public CustomRateAndPriceQueryRepository(AgarsaTraContext context) : base(context)
        {
            _context = context;
        }

        public override void Dispose()
        {
            if (_context != null)
            {
                _context.Dispose();
                // Clearing the field makes a repeated Dispose call do nothing.
                _context = null;
            }
        }

        /// <summary>
        /// Wraps the item in a one-element list so single and batch inserts share the same save
        /// path.
        /// </summary>
        public void Add(CustomRateAndPrice item)
        {
            Add(new List<CustomRateAndPrice>{item});
        }

        public void Add(List<CustomRateAndPrice> items)
        {
            try
            {
                // Detection stays off while the items are added and is restored in the finally
                // block even if SaveChanges throws.
                _context.AutoDetectedChangesEnabled = false;

                foreach (var item in items)
                {
                    _context.CustomRateAndPrices.Add(item);
                }
                
                _context.SaveChanges(false, false);
            }
            finally
            {
                _context.AutoDetectedChangesEnabled = true;
            }
        }
    }
}
