/*
 * Holds a table of equipment types for lists and grid entry and passes it to the data layer. Items
 * loads all types on first access, while LoadActiveOnly and LoadSelectionList replace the table
 * with narrower sets. The IQuickEntry members expose the table and save it with a different flag
 * than the public Update. Status events let callers follow progress.
 */
using System;
using System.Data;
using garsaTra.AddIns;
using garsaTra.DataLayer;
using garsaTraDataLayer = garsaTra.DataLayer;

namespace garsaTra
{
    public class EquipmentTypes : IDataModifiable, IQuickEntry, ISelectionList
    {
        public EquipmentTypes()
        {
        }

        /// <summary>
        /// The event is raised only when a handler is attached.
        /// </summary>
        protected void OnStatusEvent(string Message, StatusType StatusType, int Min, int Max, int Current)
        {
            if (this.Status != null)
            {
                Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
            }
        }
        public event AddInsStatusEventHandler Status;

        private garsaTraDataSet.EquipmentTypeDataTable _dtEquipmentType;
        public garsaTraDataSet.EquipmentTypeDataTable Items
        {
            get
            {
                // The first access loads every type; a table set by another load method is
                // returned as it is.
                if (_dtEquipmentType == null)
                    this.Load();

                return _dtEquipmentType;
            }
        }

        #region IDataModifiable Members

        public bool Changed
        {
            get { return false; }
        }

        public garsaTraDataSet.EquipmentTypeRow this[int index]
        {
            get { return this.Items[index]; }
        }
        #endregion

        #region IQuickEntry Members

        DataTable IQuickEntry.DataTable
        {
            get
            {
                // Creates an empty table from the data layer when none is held, rather than
                // loading the stored types.
                if ((_dtEquipmentType == null))
                    _dtEquipmentType = garsaTraDataLayer.EquipmentTypes.NewDataTable();
                return _dtEquipmentType;
            }
        }

        void IQuickEntry.Update()
        {
            using (garsaTraDataLayer.EquipmentTypes et = new garsaTraDataLayer.EquipmentTypes())
            {
                // Passes true to the data layer, where the public Update passes false.
                et.Update(_dtEquipmentType, true);
            }
        }

        public bool IsValid
        {
            get { return false; }
        }
        #endregion

        #region IData Members
        public void Clear()
        {
        }

        public DataTable DataTable
        {
            get { return this.Items; }
        }

        public void Load()
        {
            // Any table already held is disposed before it is replaced.
            this.Dispose();

            using (garsaTraDataLayer.EquipmentTypes et = new garsaTraDataLayer.EquipmentTypes())
            {
                _dtEquipmentType = et.Load();
            }
        }

        public void LoadSelectionList()
        {
            // Guid.Empty is passed when no equipment item is given.
            this.LoadSelectionList(Guid.Empty);
        }

        public void LoadSelectionList(Guid EquipmentGUID)
        {
            using (garsaTraDataLayer.EquipmentTypes et = new garsaTraDataLayer.EquipmentTypes())
            {
                _dtEquipmentType = et.LoadSelectionList(EquipmentGUID);
            }
        }

        public void LoadActiveOnly()
        {
            this.Dispose();

            using (garsaTraDataLayer.EquipmentTypes et = new garsaTraDataLayer.EquipmentTypes())
            {
                _dtEquipmentType = et.LoadActiveOnly();
            }
        }

        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            if (_dtEquipmentType != null)
            {
                _dtEquipmentType.Dispose();
                _dtEquipmentType = null;
            }
        }

        #endregion

        #region IDataModifiable Members

        public void Add()
        {
        }

        public void Update()
        {
            using (garsaTraDataLayer.EquipmentTypes et = new garsaTraDataLayer.EquipmentTypes())
            {
                et.Update(this._dtEquipmentType, false);
            }
        }

        public void Delete()
        {
        }

        public DataRow DataRow
        {
            get { return null; }
        }

        #endregion
    }
}
