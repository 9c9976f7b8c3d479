using System;
using System.Data;
using garsaTra.Common;
using garsaTra.DataLayer;

namespace garsaTra
{
    /// <summary>
    /// Summary description for Categories.
    /// </summary>
    public class Categories : garsaTra.DataLayer.IDataModifiable, IDisposable
    {
        /// <summary>
        /// Null until loaded. Each Load overload replaces the whole table.
        /// </summary>
        private garsaTra.DataLayer.garsaTraDataSet.CategoryDataTable _Categories;

        public Categories()
        {
        }


        #region Properties

        /// <summary>
        /// The first read loads all categories. After a filtered load it returns that filtered
        /// table instead.
        /// </summary>
        public garsaTra.DataLayer.garsaTraDataSet.CategoryDataTable Items
        {
            get
            {
                if (_Categories == null)
                {
                    this.Load();
                }
                return _Categories;
            }
        }
        #endregion

        #region garsaTra.DataLayer.IDataModifiable Members

        public void Delete()
        {
        }

        public void Update()
        {
            garsaTra.DataLayer.Catagories db = new garsaTra.DataLayer.Catagories();
            db.Update(_Categories);
            db = null;
        }

        public void Add()
        {
        }

        /// <summary>
        /// False when nothing is loaded. Otherwise true when any row has pending changes since the
        /// last AcceptChanges.
        /// </summary>
        public bool Changed
        {
            get
            {
                bool _Changed = false;
                if (_Categories != null)
                {
                    if (_Categories.GetChanges() != null)
                    {
                        _Changed = true;
                    }
                }

                return _Changed;
            }
        }

        public System.Data.DataRow DataRow
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Drops the table, so the next read of Items reloads all categories.
        /// </summary>
        public void Clear()
        {
            this.Dispose();
        }

        public System.Data.DataTable DataTable
        {
            get
            {
                return _Categories;
            }
        }
        /// <summary>
        /// Load all of the categories
        /// </summary>
        public void Load()
        {
            garsaTra.DataLayer.Catagories db = new garsaTra.DataLayer.Catagories();
            _Categories = db.Load();
            db = null;
        }

        /// <summary>
        /// Load all of the categories for a given category type
        /// </summary>
        /// <param name="type">category type as a CategoryType enum</param>
        public void Load(CategoryType type)
        {
            garsaTra.DataLayer.Catagories db = new garsaTra.DataLayer.Catagories();
            // The category type is passed to the data layer as a short.
            _Categories = db.Load((short)type);
            db = null;
        }

        /// <summary>
        /// Load all active categories for a given category type
        /// </summary>
        /// <param name="type">category type as a CategoryType enum</param>
        public void LoadList(CategoryType type)
        {
            garsaTra.DataLayer.Catagories db = new garsaTra.DataLayer.Catagories();
            _Categories = db.LoadList((short)type);
            db = null;
        }

        /// <summary>
        /// Load all active categories for a given category type and set the
        /// description of the category with the Guid.Empty to "All" for
        /// use in search combo boxes...
        /// </summary>
        /// <param name="type">category type as a CategoryType enum</param>
        public void LoadSelectionList(CategoryType type)
        {
            garsaTra.DataLayer.Catagories db = new garsaTra.DataLayer.Catagories();
            _Categories = db.LoadList((short)type);

            // Requires the list to contain a row keyed by the empty GUID string. Otherwise the
            // lookup returns null and this line throws NullReferenceException.
            _Categories.FindByCategoryGUID(Guid.Empty.ToString()).Description = "<All>";
            // Accepting the changes keeps the "<All>" label from counting as a pending change in
            // Changed or being written by Update.
            _Categories.AcceptChanges();
            db = null;
        }

        /// <summary>
        /// Load a given category by its unique GUID
        /// </summary>
        public void Load(Guid CategoryGUID)
        {
            garsaTra.DataLayer.Catagories db = new garsaTra.DataLayer.Catagories();
            _Categories = db.Load(CategoryGUID);
            db = null;
        }
        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            if (_Categories != null)
            {
                _Categories.Dispose();
                _Categories = null;
            }
        }
        #endregion
    }
}
