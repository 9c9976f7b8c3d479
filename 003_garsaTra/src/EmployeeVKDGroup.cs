/*
 * Holds one employee's link to a VKD group and a device, and moves it between this object and a
 * typed EmployeeVKDGroupRow. Each property setter marks the object as changed when the new value
 * differs from the current one, and the string setters trim first. Implicit conversions build or
 * read rows, and the Add, Update, Delete and Load methods hand those rows or keys to data-layer
 * objects. Load clears the state, sets the lookup key, then copies the first returned row through
 * the setters. As a result, Changed is true after loading any non-empty key.
 */
using System;
using System.Data;

using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    public class EmployeeVKDGroup : IDataModifiable, IData, IDisposable
    {
        #region Class Properties

        private Guid _employeeVKDGroupGUID = Guid.Empty;
        private Guid _employeeGUID = Guid.Empty;
        private string _displayName = String.Empty;
        private Guid _VKDGroupGUID= Guid.Empty;
        private string _VKDGroupDisplayName = String.Empty;
        private uint _deviceSerialNumber = 0;
        private ModelNumber _model = ModelNumber.Telemis;
        /// <summary>
        /// Set by any setter whose new value differs from the current one. Only Clear sets it back
        /// to false, so Add, Update and Delete leave it as it was.
        /// </summary>
        private bool _changed = false;

        public Guid EmployeeGUID
        {
            get { return _employeeGUID; }
            set 
            {
                if (_employeeGUID != value)
                {
                    _changed = true;
                }
                _employeeGUID = value; 
            }
        }
        public string DisplayName
        {
            get { return _displayName; }
            // Trim runs before the comparison, so assigning "  Crew A " over "Crew A" does not
            // mark a change. A null value throws, because Trim is called on it.
            set 
            {
                if (_displayName != value.Trim())
                {
                    _changed = true;
                }
                _displayName = value.Trim(); 
            }
        }
        public Guid VKDGroupGUID
        {
            get { return _VKDGroupGUID; }
            set
            {
                if (_VKDGroupGUID != value)
                {
                    _changed = true;
                }
                _VKDGroupGUID = value;
            }
        }
        public string VKDGroupDisplayName
        {
            get { return _VKDGroupDisplayName; }
            set
            {
                if (_VKDGroupDisplayName != value.Trim())
                {
                    _changed = true;
                }
                _VKDGroupDisplayName = value.Trim();
            }
        }
        public uint DeviceSerialNumber
        {
            get { return _deviceSerialNumber; }
            set
            {
                if (_deviceSerialNumber != value)
                {
                    _changed = true;
                }
                _deviceSerialNumber = value;
            }
        }
        public ModelNumber ModelNumber
        {
            get { return _model; }
            set
            {
                if (_model != value)
                {
                    _changed = true;
                }
                _model = value;
            }
        }
        #endregion

        #region Class Conversion
        /// <summary>
        /// Builds a fresh object and copies the row in through the setters. The result therefore
        /// reports Changed as true whenever any row value differs from the field defaults.
        /// </summary>
        public static implicit operator EmployeeVKDGroup(garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow gr)
        {
            EmployeeVKDGroup p = new EmployeeVKDGroup();
            p.ConvertFrom(gr);
            return p;
        }
        /// <summary>
        /// This conversion and the DataRow conversion both build a new row on every call, so
        /// converting the same object twice gives two distinct rows.
        /// </summary>
        public static implicit operator garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow(EmployeeVKDGroup v)
        {
            return ConvertToEmployeeVKDGroupRow(v);
        }

        public static implicit operator DataRow(EmployeeVKDGroup v)
        {
            return ConvertToEmployeeVKDGroupRow(v);
        }

        private static garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow ConvertToEmployeeVKDGroupRow(garsaTra.EmployeeVKDGroup p)
        {
            garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow row = null;

            // The row is added to a new, standalone data table that the using block disposes once
            // the row exists. The row itself is returned to the caller.
            using (garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupDataTable dt = new garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupDataTable())
            {
                // The fourth argument takes VKDGroupDisplayName. The enum is
                // written as a byte, so the model values must fit in 0–255.
                row = dt.AddEmployeeVKDGroupRow(p.EmployeeGUID,
                                                p.DisplayName,
                                                p.VKDGroupGUID,
                                                p.VKDGroupDisplayName,
                                                p.DeviceSerialNumber,
                                                (byte)p.ModelNumber);
            }

            return row;
        }

        /// <summary>
        /// Null columns fall back to defaults: an empty GUID, an empty string, serial 0 and model
        /// value 1. Because the values pass through the setters, the display names are trimmed and
        /// Changed is set for each value that differs.
        /// </summary>
        internal void ConvertFrom(garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow row)
        {
            EmployeeGUID = row.EmployeeGUID;
            DisplayName = row.DisplayName;
            VKDGroupGUID = row.IsVKDGroupGUIDNull() ? Guid.Empty : row.VKDGroupGUID;
            VKDGroupDisplayName = row.IsVKDGroupDisplayNameNull() ? String.Empty : row.VKDGroupDisplayName;
            DeviceSerialNumber = row.IsDeviceSerialNumberNull() ? 0 : row.DeviceSerialNumber;
            ModelNumber = (ModelNumber)(row.IsModelNumberNull() ? 1 : row.ModelNumber);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Formats the serial as eight upper-case hex digits with leading zeros. For example, 255
        /// becomes "000000FF" and 305419896 becomes "12345678".
        /// </summary>
        public string DeviceSerialNumberHEX
        {
            get { return _deviceSerialNumber.ToString("X8"); }
        }

        /// <summary>
        /// Adds a group device and group name to the database to associate with an employee
        /// </summary>
        public void Add()
        {
            // Does nothing unless both the employee GUID and the group GUID are set, and raises no
            // error when it skips. The cast to EmployeeVKDGroupRow below runs the implicit
            // conversion, which builds a new row from the current fields.
            if ((_employeeGUID != Guid.Empty) &&
                (_VKDGroupGUID != Guid.Empty))
            {
                garsaTra.DataLayer.EmployeeVKDGroup vkdg = new garsaTra.DataLayer.EmployeeVKDGroup();
                vkdg.Add((garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow)this);
                vkdg = null;
            }
        }

        /// <summary>
        /// Updates a group device and group name to the database to associate with an employee
        /// </summary>
        public void Update()
        {
            // Uses the same guard as Add: both GUIDs must be non-empty, or the call silently does
            // nothing.
            if ((_employeeGUID != Guid.Empty) &&
                (_VKDGroupGUID != Guid.Empty))
            {
                garsaTra.DataLayer.EmployeeVKDGroup vkdg = new garsaTra.DataLayer.EmployeeVKDGroup();
                vkdg.Update((garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow)this);
                vkdg = null;
            }
        }

        /// <summary>
        /// Removes the group device and group name to the database to associate with an employee
        /// </summary>
        public void Delete()
        {
            // The delete is keyed only by the group GUID and the employee GUID, so the serial
            // number and model play no part in which record is removed.
            if ((_employeeGUID != Guid.Empty) &&
                (_VKDGroupGUID != Guid.Empty))
            {
                garsaTra.DataLayer.EmployeeVKDGroup vkdg = new garsaTra.DataLayer.EmployeeVKDGroup();
                vkdg.Delete(_VKDGroupGUID, _employeeGUID);
                vkdg = null;
            }
        }

        /// <summary>
        /// indicates whether any property has changed
        /// </summary>
        public bool Changed
        {
            // Has no setter, so callers can reset it only through Clear, Load or Dispose, which
            // all call Clear.
            get { return _changed; }
        }
        /// <summary>
        /// Returns the class as a datarow
        /// </summary>
        public DataRow DataRow
        {
            get { return ConvertToEmployeeVKDGroupRow(this); }
        }

        /// <summary>
        /// Stub method to satisfy IDataModifiable
        /// </summary>
        public void Load()
        {
            // nothing to do on this one.
        }

        /// <summary>
        /// Load class properties for an employee GUID
        /// </summary>
        /// <param name="employeeGUID"></param>
        public void Load(Guid employeeGUID)
        {
            // Clear sets Changed to false, then assigning the key marks it changed again unless
            // employeeGUID is empty.
            Clear();
            
            EmployeeGUID = employeeGUID;

            garsaTra.DataLayer.EmployeeVKDGroups vkdg = new garsaTra.DataLayer.EmployeeVKDGroups();
            // The LastNameFirst user setting is passed along with the key. Only the first returned
            // row is used, and if no rows come back the object keeps just the key.
            garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupDataTable dt = vkdg.GetByEmployeeGUID(garsaTra.UserSettings.LastNameFirst, EmployeeGUID);
            if ((dt != null) &&
                (dt.Count > 0))
            {
                ConvertFrom((garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow)dt.Rows[0]);
            }
        }

        /// <summary>
        /// Load class properties for a device serial number (if device is already assigned)
        /// </summary>
        /// <param name="deviceSerialNumber"></param>
        public void Load(uint deviceSerialNumber)
        {
            Clear();

            DeviceSerialNumber = deviceSerialNumber;

            garsaTra.DataLayer.EmployeeVKDGroups vkdg = new garsaTra.DataLayer.EmployeeVKDGroups();
            // The unsigned serial is widened to long for the query, so a value above the int
            // range, such as 4294967295, passes through unchanged.
            garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupDataTable dt = vkdg.GetByDeviceSerialNumber(garsaTra.UserSettings.LastNameFirst, (long)DeviceSerialNumber);
            if ((dt != null) && (dt.Count > 0))
            {
                ConvertFrom((garsaTra.DataLayer.VKDDataSet.EmployeeVKDGroupRow)dt.Rows[0]);
            }
        }
        /// <summary>
        /// Clears the properties
        /// </summary>
        public void Clear()
        {
            // Resets every field except _model, which keeps its last value after a clear.
            _deviceSerialNumber = 0;
            _employeeGUID = Guid.Empty;
            _displayName = String.Empty;
            _VKDGroupDisplayName = String.Empty;
            _VKDGroupGUID = Guid.Empty;
            _changed = false;
        }

        /// <summary>
        /// Retrieves null, not used by this class
        /// </summary>
        public DataTable DataTable
        {
            get { return null; }
        } 

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            // Dispose only resets the fields through Clear; the object holds no data table or
            // connection of its own.
            Clear();
        }
        #endregion
    }
}
