/*
 * Holds the device-holder rows linked to one activity, loaded through a short-lived data-layer
 * DeviceHolderActivities object; Items and DataTable both return the loaded table.
 */
using System;
using System.Data;
using System.Windows.Forms;
using garsaTra.DataLayer;

namespace garsaTra
{
    public class ActivityHolders : IData, IDisposable
    {
        #region Declarations
        private garsaTraDataSet.DeviceHolderActivityDataTable m_dtDeviceHolderActivity;
        private Guid m_guidActivityGUID = Guid.Empty;
        #endregion Declarations

            #region Init
        public ActivityHolders() { }
        /// <summary>
        /// Loads immediately for the given activity.
        /// </summary>
        public ActivityHolders(Guid ActivityGUID) { m_guidActivityGUID = ActivityGUID; Load(); }
        /// <summary>
        /// Resets the activity GUID to empty and empties the table's rows, but keeps the table
        /// object.
        /// </summary>
        public void Clear() { m_guidActivityGUID = Guid.Empty; if (m_dtDeviceHolderActivity != null) m_dtDeviceHolderActivity.Clear(); }
        #endregion Init

        #region Properties
        public Guid ActivityGUID
        {
            get { return m_guidActivityGUID; }
            set { m_guidActivityGUID = value; }
        }
        #endregion Properties

        #region Methods

        #region IData Members

        /// <summary>
        /// Not loaded lazily: this is null until Load runs, and again after Dispose.
        /// </summary>
        public garsaTraDataSet.DeviceHolderActivityDataTable Items { get { return m_dtDeviceHolderActivity; } }
        #endregion
        #region Porvidable Members
        public DataTable DataTable  { get { return Items; } }
        #endregion Porvidable Members
       

        #endregion Methods
        #region ILoadable
        public void Load()
        {
            using (DeviceHolderActivities dha = new DeviceHolderActivities())
            {
                // Name ordering follows the user's LastNameFirst setting, and the true flag is
                // passed to the data layer as is.
                m_dtDeviceHolderActivity = dha.LoadByActivityGUID(UserSettings.LastNameFirst,m_guidActivityGUID, true);
            }
        }
        
        public void Load(Guid ActivityGUID) { m_guidActivityGUID = ActivityGUID; Load(); }
        #endregion ILoadable

        #region IDisposible
        public void Dispose()
        {
            if (m_dtDeviceHolderActivity != null) { m_dtDeviceHolderActivity.Dispose(); m_dtDeviceHolderActivity = null; }
        }
        #endregion IDisposible
    }
    
}
