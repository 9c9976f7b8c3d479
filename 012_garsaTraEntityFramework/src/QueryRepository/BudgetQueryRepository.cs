using System.Collections.Generic;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class BudgetQueryRepository : NorneRixGenericQueryRepository
    {
        private readonly bool _ownsContext;

        public BudgetQueryRepository()
        {
            Context = new GarsaTraContext();
            _ownsContext = true;
        }

        public BudgetQueryRepository(AgarsaTraContext context) : base(context)
        {
        }

        /// <summary>
        /// Adding a collection of entities  will trigger save after every 200 items.
        /// </summary>
        public void Add(List<Budget> items)
        {
            var countBeforeSave = 0;
            foreach (var item in items)
            {
                Add(item);
                countBeforeSave = SaveAfter200Items(countBeforeSave);
            }

            Save();
        }

        /// <summary>
        /// Adding a collection of entities  will trigger save after every 200 items.
        /// </summary>
        public void Add(List<BudgetItem> items)
        {
            var countBeforeSave = 0;
            foreach (var item in items)
            {
                Add(item);
                countBeforeSave = SaveAfter200Items(countBeforeSave);
            }

            Save();
        }

        /// <summary>
        /// Counts items since the last save. The 201st add triggers a save, then the count
        /// restarts. A context created by this repository is disposed and replaced, so later adds go to a fresh context.
        /// </summary>
        private int SaveAfter200Items(int count)
        {
            if ((count += 1) > 200)
            {
                Save();
                count = 0;
                if (_ownsContext)
                {
                    Context.Dispose();
                    Context = new GarsaTraContext();
                }

            }
            return count;
        }

    }
}
