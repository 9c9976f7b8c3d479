/*
 * Loads pay codes through PayCodeQueryRepository into a six-column DataTable exposed through
 * IDataModifiable. The columns are GUID, ID, name, description, Paid flag and Status. Load takes
 * every pay code. LoadActiveOnly takes only those with Status 1 and returns this instance for
 * chaining. Add, Update, Delete, Clear and Dispose do nothing, Changed is always false, and
 * DataRow is always null.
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
    public class PayCodes : IDataModifiable
    {
        private readonly DataTable _dtPayCodes = new DataTable();
        /// <summary>
        /// One repository is created for each PayCodes object and shared by every load.
        /// </summary>
        private readonly PayCodeQueryRepository _repo = new PayCodeQueryRepository();

        public PayCodes()
        {
            _dtPayCodes.Columns.Add("PayCodeGUID", typeof(Guid));
            _dtPayCodes.Columns.Add("PayCodeId", typeof(string));
            _dtPayCodes.Columns.Add("Name", typeof(string));
            _dtPayCodes.Columns.Add("Description", typeof(string));
            _dtPayCodes.Columns.Add("Paid", typeof(bool));
            _dtPayCodes.Columns.Add("Status", typeof(int));
        }

        private void GetPayCodes(bool activeOnly)
        {
            var payCodes = (activeOnly
                                ? _repo.GetAll<PayCode>().Where(x => x.Status == 1).ToList()
                                : _repo.GetAll<PayCode>().ToList());

            // Clearing before the fill means each call replaces the previous contents. For
            // example, LoadActiveOnly after Load drops the inactive codes.
            _dtPayCodes.Clear();

            foreach (var payCode in payCodes)
            {
                var row = _dtPayCodes.NewRow();
                // The table column is spelled PayCodeGUID, while the entity property is
                // PayCodeGuid. Readers of the table must use the column spelling.
                row["PayCodeGUID"] = payCode.PayCodeGuid;
                row["PayCodeId"] = payCode.PayCodeId;
                row["Name"] = payCode.Name;
                row["Description"] = payCode.Description;
                row["Paid"] = payCode.Paid;
                row["Status"] = payCode.Status;
                _dtPayCodes.Rows.Add(row);
            }
        }

        public PayCodes LoadActiveOnly()
        {
            GetPayCodes(true);
            return this;
        }

        #region IDataModifiable Members

        public void Load()
        {
            GetPayCodes(false);
        }

        public void Clear()
        {
        }

        public DataTable DataTable
        {
            get { return _dtPayCodes; }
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
