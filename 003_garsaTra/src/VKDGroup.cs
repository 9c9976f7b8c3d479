/*
 * Wraps one VKD group record, a GUID and a display name, and moves it between this object and
 * typed VKDDataSet group rows through implicit conversions. Add, Update and Delete build a row
 * from the current values and pass it, or the GUID, to the data-layer VKDGroup, while Load reads
 * through the data-layer VKDGroups. A private _changed flag, set by the property setters and reset
 * by Load and Clear, decides whether Add writes anything.
 */
using System;
using System.Data;
using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    public class VKDGroup : IDataModifiable
    {

        /// <summary>
        /// Set only by the setters when a value differs, and cleared by Load and Clear.
        /// </summary>
        private bool _changed = false; 
        private Guid _VKDGroupGUID = Guid.Empty;
        private string _displayName = string.Empty; 

        //these are constants
        public static Guid DefaultGroup { get { return new Guid("BEECDEB0-7F27-4B86-8405-4D136ECCFE38"); } }
        /// <summary>
        /// Each access builds a new Guid from the fixed string, so compare these values with ==
        /// rather than by reference.
        /// </summary>
        public static Guid CollectorOnly { get { return new Guid("7F20BEF9-16B1-4934-9FB2-FEEFF2FDF83A"); } }
         

        public VKDGroup() { }
        /// <summary>
        /// Goes through the property setter, so any non-empty GUID here leaves the object marked as
        /// changed.
        /// </summary>
        public VKDGroup(Guid VKDGroupGUID) { this.VKDGroupGUID = VKDGroupGUID; }

        public Guid VKDGroupGUID
        {
            get { return _VKDGroupGUID;}
            set
            {
                if (value != _VKDGroupGUID) _changed = true;
                _VKDGroupGUID = value; 
            }
        }

        public string DisplayName
        {
            get { return _displayName;}
            set
            {
                // Compares the trimmed current name with the untrimmed new value, ignoring case:
                // with "Sales" stored, "SALES" keeps _changed as it was but still stores "SALES",
                // while " sales " sets it. A null value gets past the comparison and then throws
                // in Trim.
                if (!_displayName.Trim().Equals(value, StringComparison.CurrentCultureIgnoreCase)) _changed = true; 
                _displayName = value.Trim(); 
            }
        }

        public static implicit operator VKDGroup(VKDDataSet.VKDGroupRow gr)
        {
            VKDGroup group = new VKDGroup();
            group.ConvertFrom(gr);
            return group;
        }

        public static implicit operator VKDDataSet.VKDGroupRow(VKDGroup v)
        {
            return ConvertToVKDGroupRow(v);
        }

        public static implicit operator DataRow(VKDGroup v)
        {
            return ConvertToVKDGroupRow(v);
        }

        /// <summary>
        /// The row is created inside a temporary table that the using block disposes before the row
        /// is returned; the row carries the object's current GUID and name.
        /// </summary>
        private static VKDDataSet.VKDGroupRow ConvertToVKDGroupRow(VKDGroup p)
        {
            VKDDataSet.VKDGroupRow row = null;
            using (VKDDataSet.VKDGroupDataTable dt = new VKDDataSet.VKDGroupDataTable())
            {
                row = dt.AddVKDGroupRow(p.VKDGroupGUID, p.DisplayName);
            }
            return row;
        }

        //convert a VKDGroupRow into this object
        internal void ConvertFrom(VKDDataSet.VKDGroupRow row)
        {
            this.VKDGroupGUID  = row.VKDGroupGUID;
            this.DisplayName = row.DisplayName;
        }

        /// <summary>
        /// Does nothing unless something was changed and the trimmed name is non-blank. The new
        /// GUID is written straight to the field before the conversion, so the saved row carries it
        /// and _changed is not touched.
        /// </summary>
        public void Add()
        {
            if (_changed && _displayName.Trim().Length > 0)
            {
                _VKDGroupGUID = Guid.NewGuid();
                garsaTra.DataLayer.VKDGroup vkdGroup = new garsaTra.DataLayer.VKDGroup();
                vkdGroup.Add((VKDDataSet.VKDGroupRow)this);
                vkdGroup = null;
            }
        }

        public void Update()
        {
            // An empty GUID means the record has never been saved, so the call becomes an Add and
            // gets its rules.
            if (VKDGroupGUID == Guid.Empty) Add();
            else
            {
                garsaTra.DataLayer.VKDGroup vkdGroup = new garsaTra.DataLayer.VKDGroup();
                vkdGroup.Update((VKDDataSet.VKDGroupRow)this);
                vkdGroup = null;
            }
        }

        public void Delete()
        {
            garsaTra.DataLayer.VKDGroup vkdGroup = new garsaTra.DataLayer.VKDGroup();
            vkdGroup.Delete(VKDGroupGUID);
            vkdGroup = null;
        }

        public bool Changed { get { return _changed; } }
        public DataRow DataRow { get { return null; } }

        public void Load()
        {
            Load( _VKDGroupGUID); 
        }

        public void Load(Guid VKDGroupGUID)
        {
            garsaTra.DataLayer.VKDGroups vkdGroups = new garsaTra.DataLayer.VKDGroups();
            VKDDataSet.VKDGroupDataTable dt = vkdGroups.Load(VKDGroupGUID);
            if (dt != null && dt.Rows.Count > 0)
            {
                // ConvertFrom goes through the setters and can set _changed, which is why it is
                // reset below only after the row is copied.
                ConvertFrom( (VKDDataSet.VKDGroupRow)dt.Rows[0]);
                
            }
            else
            {
                // An empty table or a null result both end here, and the object keeps its previous
                // values.
                throw new RecordNotFound("VKD Group: {0}, Not Found", VKDGroupGUID); 
                 
            }
            _changed = false; 
        }

        public void Clear()
        {
            // Writes the fields directly, bypassing the setters, so clearing never counts as a
            // change.
            _changed = false; 
            _VKDGroupGUID = Guid.Empty;
            _displayName = string.Empty;
        }


        public DataTable DataTable { get { return null; } }
        public void Dispose()
        {
            Clear(); 
        }
    }
}
