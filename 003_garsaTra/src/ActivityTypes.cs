/*
 * Gives read-only access to the activity type table. Items loads the table on first use through a
 * short-lived data-layer ActivityTypes object, and DataTable returns the same table. Dispose
 * releases the table, so the next access reloads it.
 */
using System;
using System.Data;
using System.Windows.Forms;
using garsaTra.DataLayer;

namespace garsaTra
{
    public class ActivityTypes : IDataModifiable, IData, IDisposable
    {
        #region Declarations
        private garsaTraDataSet.ActivityTypeDataTable m_dtActivityType;
        #endregion Declarations

        #region Init
        public ActivityTypes() { }
        #endregion Init
        #region TAble
        public garsaTraDataSet.ActivityTypeDataTable Items
        {
            get
            {
                // The table is loaded lazily on first access and then kept until Dispose.
                if (m_dtActivityType == null)
                    Load();

                return m_dtActivityType;
            }
        }
        #endregion TABLE

        #region IModfiable Implementation
        public bool Changed { get { return false; } }
        public void Add() { }

        public void Update() { }

        public void Delete() { }
        public DataRow DataRow { get { return null; } }
        public void Clear() { }
        #endregion IModfiable Implementation


        #region ILoadable Implementation
        public void Load()
        {
            using (garsaTra.DataLayer.ActivityTypes p = new garsaTra.DataLayer.ActivityTypes())
                m_dtActivityType = p.Load();
        }
        #endregion ILoadable Implementation

        #region IDataTableInterface Members

        public DataTable DataTable { get { return Items; } }

        #endregion IDataTableInterface Members
        #region IDisposible
        public void Dispose()
        {
            if (m_dtActivityType != null) { m_dtActivityType.Dispose(); m_dtActivityType = null; }
        }
        #endregion IDisposable
    }
}
