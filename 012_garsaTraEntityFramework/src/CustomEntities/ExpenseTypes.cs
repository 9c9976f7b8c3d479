/*
 * Loads expense types through ExpensesQueryRepository into a four-column DataTable exposed through
 * IDataModifiable. Load fills the table with every expense type. LoadActiveOnly fills it with only
 * those whose Status is 1 and returns this same instance, so the call can be chained. Add, Update,
 * Delete, Clear and Dispose do nothing, Changed always returns false, and DataRow always returns
 * null.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

using garsaTra.DataLayer;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class ExpenseTypes : IDataModifiable
    {
        private readonly DataTable _dtExpenseTypes = new DataTable();
        /// <summary>
        /// One repository instance is created for each ExpenseTypes object and reused by every
        /// load.
        /// </summary>
        private readonly ExpensesQueryRepository _repo = new ExpensesQueryRepository();

        public ExpenseTypes()
        {
            _dtExpenseTypes.Columns.Add("ExpenseTypeGUID", typeof(Guid));
            _dtExpenseTypes.Columns.Add("Description", typeof(string));
            _dtExpenseTypes.Columns.Add("Data", typeof(string));
            _dtExpenseTypes.Columns.Add("Status", typeof(int));
        }

        private void GetExpenseTypes(bool activeOnly)
        {
            var expenseTypes = (activeOnly
                                            ? _repo.GetAll<ExpenseType>().Where(x => x.Status == 1).ToList()
                                            : _repo.GetAll<ExpenseType>().ToList());

            // Clearing first makes each load replace the earlier rows rather than append to them.
            // For example, Load followed by LoadActiveOnly leaves only the active types.
            _dtExpenseTypes.Clear();

            foreach (var expenseType in expenseTypes)
            {
                var row = _dtExpenseTypes.NewRow();
                // Column names must match those added in the constructor, because the DataRow
                // indexer throws ArgumentException for an unknown column.
                row["ExpenseTypeGUID"] = expenseType.ExpenseTypeGUID;
                row["Description"] = expenseType.Description;
                row["Data"] = expenseType.Data;
                row["Status"] = expenseType.Status;
                _dtExpenseTypes.Rows.Add(row);
            }
        }

        public ExpenseTypes LoadActiveOnly()
        {
            GetExpenseTypes(true);
            return this;
        }

        #region IDataModifiable Members

        public void Load()
        {
            GetExpenseTypes(false);
        }
        public void Clear()
        {
        }
        public DataTable DataTable
        {
            get { return _dtExpenseTypes; }
        }
        public void Add()
        {
        }
        public void Update()
        {
        }
        public void Delete()
        {
        }
        public bool Changed
        {
            get { return false; }
        }
        public DataRow DataRow
        {
            get { return null; }
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
