/*
 * Caches three error tables fetched from the data layer: device-level errors for the current
 * device type, errors for one device serial number, and session dates that have errors. Each load
 * method disposes the table it replaces, creates a fresh data-layer object and stores the new
 * result, so the matching property returns null until its load has run. The device type is held in
 * state and shared by Load and the one-argument LoadDeviceErrors, and the overloads that take a
 * type change it for later calls too. Dispose releases every cached table.
 */
using System;
using garsaTra.Common;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using garsaTra.DataLayer;

namespace garsaTra
{
    public class RawEventErrors : IDisposable
    {
        private DataLayer.garsaTraDataSet.RawEventDeviceErrorDataTable _dataTable;
        private DataLayer.garsaTraDataSet.RawEventErrorsDataTable _errors;
        private DataLayer.garsaTraDataSet.SessionDetailDataTable _dates;
        /// <summary>
        /// Badge until changed; Load and LoadDeviceErrors read it at call time.
        /// </summary>
        private DeviceType _type = DeviceType.Badge;

        #region Properties
        /// <summary>
        /// Type of DeviceErrors equals either Badge or Kiosk, defined in Common.DeviceType
        /// </summary>
        public DeviceType DeviceType
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public DataLayer.garsaTraDataSet.RawEventDeviceErrorDataTable Items
        {
            get
            {
                return _dataTable;
            }
        }

        public DataLayer.garsaTraDataSet.RawEventErrorsDataTable DeviceItems
        {
            get
            {
                return _errors;
            }
        }

        public DataLayer.garsaTraDataSet.SessionDetailDataTable DateItmes
        {
            get
            {
                return _dates;
            }
        }
        #endregion

        /// <summary>
        /// This method loads the session dates with errors.
        /// </summary>
        public void LoadDateErrors()
        {
            // The old table is disposed and nulled before the query, so if GetDateErrors throws,
            // DateItmes is left null rather than holding the old data.
            if (_dates != null)
            {
                _dates.Dispose();
                _dates = null;
            }

            DataLayer.RawEventErrors dataLayer = new DataLayer.RawEventErrors();
            _dates = dataLayer.GetDateErrors();

            dataLayer = null;
        }

        /// <summary>
        /// This method loads errors by DevicType and Serialnumber
        /// </summary>
        /// <param name="type"></param>
        /// <param name="serialNumber"></param>
        public void LoadDeviceErrors(DeviceType type, string serialNumber)
        {
            // The type is stored, not just passed on, so a later Load() or
            // LoadDeviceErrors(serialNumber) uses it as well.
            _type = type;
            LoadDeviceErrors(serialNumber);
        }

        /// <summary>
        /// This method loads errors by DevicType and Serialnumber
        /// </summary>
        /// <param name="serialNumber"></param>
        public void LoadDeviceErrors(string serialNumber)
        {
            if (_errors != null)
            {
                _errors.Dispose();
                _errors = null;
            }
               
            DataLayer.RawEventErrors dataLayer = new DataLayer.RawEventErrors();
            // Only the first letter of the enum name is sent, e.g. DeviceType.Badge goes as "B",
            // so two type names that share a first letter would send the same code; the current
            // UserSettings.LastNameFirst value goes with it.
            _errors = dataLayer.GetErrors(_type.ToString().Substring(0, 1), UserSettings.LastNameFirst,serialNumber);

            dataLayer = null;
        }


        /// <summary>
        /// This method load the RawEventDeviceError by DevicType.
        /// </summary>
        public void Load()
        {
            if (_dataTable != null)
            {
                _dataTable.Dispose();
                _dataTable = null;
            }
               
            DataLayer.RawEventErrors dataLayer = new DataLayer.RawEventErrors();
            // Same one-letter type code and UserSettings.LastNameFirst value as LoadDeviceErrors,
            // but with no serial number; the result becomes Items.
            _dataTable = dataLayer.GetDeviceErrors(_type.ToString().Substring(0, 1), UserSettings.LastNameFirst);

            dataLayer = null;
        }

        /// <summary>
        /// This method load the RawEventDeviceError by DevicType.
        /// </summary>
        /// <param name="type"></param>
        public void Load(DeviceType type)
        {
            // Goes through the property, so the type persists for later calls.
            this.DeviceType = type;
            this.Load();
        }

        public void CheckForImportErrors()
        {
            DataLayer.RawEventErrors dataLayer = new DataLayer.RawEventErrors();
            // Runs the data layer's import-error check; none of the cached tables here are touched
            // or refreshed.
            dataLayer.CheckForImportErrors();

            dataLayer = null;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Each table is nulled after disposal, so a second Dispose does nothing and the load
            // methods can still be called afterwards.
            if (_dataTable != null)
            {
                _dataTable.Dispose();
                _dataTable = null;
            }

            if (_errors != null)
            {
                _errors.Dispose();
                _errors = null;
            }

            if (_dates != null)
            {
                _dates.Dispose();
                _dates = null;
            }
        }

        #endregion
    }
}
