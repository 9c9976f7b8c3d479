/*
 * Places an activity in a VKD group under a parent string and a display order. SerialNumber,
 * Description and Checked are read-only properties backed by private fields, so callers change
 * them only through SetSerialNumber, SetDescription and SetChecked.
 */
using System;
using System.ComponentModel;

namespace garsaTra.EntityFramework.Entities
{
    public class VKDGroupActivity
    {
        #region Fields
        /// <summary>
        /// These defaults give 0, an empty string and false until a Set method runs.
        /// </summary>
        private UInt64 _serialNumber = 0;
        private string _description = string.Empty;
        private bool _checked = false;
        #endregion

        #region Properties
        public System.Guid VKDGroupGUID { get; set; }
        public string Parent { get; set; }
        public System.Guid ActivityGUID { get; set; }

        public short DisplayOrder { get; set; }
        public UInt64 SerialNumber
        {
            get { return _serialNumber; }
        }

        public string Description
        {
            get { return _description; }
        }

        public bool Checked
        {
            get { return _checked; }
        }

        #endregion
        #region Functions
        /// <summary>
        /// Each Set method just overwrites its field; no check is made on the value.
        /// </summary>
        public void SetSerialNumber(UInt64 SerialNumber)
        {
            this._serialNumber = SerialNumber;
        }

        public void SetDescription(string Description)
        {
            this._description = Description;
        }

        public void SetChecked(bool Checked)
        {
            this._checked = Checked;
        }
        #endregion

        #region Navigation
        public virtual Activity Activity { get; set; }
        public virtual VKDGroup VKDGroup { get; set; }
        #endregion
    }
}
