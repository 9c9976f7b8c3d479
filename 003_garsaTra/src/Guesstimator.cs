/*
 * Keeps a table of rows keyed by type names, and each property reads or writes the multiplier or
 * burden of the row with the type "Regular", "OT1" or "OT2". Load fetches the table, Changed
 * checks for pending row edits, and Update saves the table and accepts the changes. The properties
 * need Load to have run first, because they use the table directly.
 */
using System.Data;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTraDataLayer = garsaTra.DataLayer;

namespace garsaTra
{
    public class Guesstimator : IDataModifiable
    {
        private garsaTraDataSet.GuesstimatorDataTable _data;


        public decimal RegularMultiplier
        {
            // Each access looks the row up again through FindByType with the type key.
            get { return _data.FindByType("Regular").Multiplier; }
            set
            {
                // The comparison skips the assignment when the value is equal, so the row is not
                // touched.
                if (value != _data.FindByType("Regular").Multiplier)
                {
                    _data.FindByType("Regular").Multiplier = value;
                }
            }
        }

        public decimal RegularBurden
        {
            get { return _data.FindByType("Regular").Burden; }
            set
            {
                if (value != _data.FindByType("Regular").Burden)
                {
                    _data.FindByType("Regular").Burden = value;
                }
            }
        }

        public decimal OT1Multiplier
        {
            get { return _data.FindByType("OT1").Multiplier; }
            set
            {
                if (value != _data.FindByType("OT1").Multiplier)
                {
                    _data.FindByType("OT1").Multiplier = value;
                }
            }
        }

        public decimal OT1Burden
        {
            get { return _data.FindByType("OT1").Burden; }
            set
            {
                if (value != _data.FindByType("OT1").Burden)
                {
                    _data.FindByType("OT1").Burden = value;
                }
            }
        }

        public decimal OT2Multiplier
        {
            get { return _data.FindByType("OT2").Multiplier; }
            set
            {
                if (value != _data.FindByType("OT2").Multiplier)
                {
                    _data.FindByType("OT2").Multiplier = value;
                }
            }
        }

        public decimal OT2Burden
        {
            get { return _data.FindByType("OT2").Burden; }
            set
            {
                if (value != _data.FindByType("OT2").Burden)
                {
                    _data.FindByType("OT2").Burden = value;
                }
            }
        }

        #region IDataModifiable Members

        public void Add()
        {
            this.Update();
        }

        /// <summary>
        /// Nothing is saved when the table has not been loaded.
        /// </summary>
        public void Update()
        {
            if (_data != null)
            {
                garsaTraDataLayer.Guesstimator.Update(_data);
                // Accepting after the save makes Changed return false until the next edit.
                _data.AcceptChanges();
            }
        }

        public void Delete()
        { }

        public bool Changed
        {
            get
            {
                bool result = false;

                if (_data != null)
                {
                    // GetChanges returns null when no rows have been added, edited or deleted, so
                    // Changed is true only when pending rows exist.
                    var changes = _data.GetChanges();
                    result = (changes != null && changes.Rows.Count > 0 ? true : false);
                }

                return result;
            }
        }

        #endregion

        #region IData Members

        public DataRow DataRow
        {
            get { return null; }
        }

        public void Load()
        {
            // Replaces the table reference without disposing any table held before.
            _data = garsaTraDataLayer.Guesstimator.Load();
        }

        public void Clear()
        {
            if (_data != null)
                _data.Clear();
        }

        public DataTable DataTable
        {
            get { return _data; }
        }

        public void Dispose()
        {
            if (_data != null)
            {
                _data.Dispose();
                _data = null;
            }
        }

        #endregion
    }
}
