/*
 * Represents one group record (name, kind, list position and status) and converts it to and from a
 * typed GroupsRow through implicit operators. Property setters raise a changed flag, which Load,
 * Add, Update and Delete reset. Add and Update pass a freshly built row to a data-layer Group
 * object, while Delete removes the record by guid and then clears the fields. Load reads the row
 * through the data-layer Groups collection and throws RecordNotFound when nothing comes back.
 * Display yields "Inactive" only for status 0.
 */
using System;
using System.Data;

using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    public class Group : IDataModifiable, IDisplay {
        private GroupKind _kind;
        private long _listPosition;
        private bool _changed;

        private Guid _groupGUID = Guid.Empty;
        private string _name = string.Empty;
        private short _status = 1;

        public Group() { }

        public Group(Guid GroupGUID){
            _groupGUID = GroupGUID;
            Load();
        }

        public bool Changed{
            get { return _changed; }
            // Unlike most properties here, the flag can also be set directly by callers.
            set { _changed = value; }
        }

        public Guid GroupGUID{
            get { return _groupGUID; }
            set {
                if (_groupGUID != value) _changed = true;
                _groupGUID = value;
            }
        }

        public string Name{
            get {return _name;}
            set {
                if (_name != value) _changed = true;
                // The comparison uses the untrimmed value but the trimmed one is stored. Setting
                // "Sales " when "Sales" is stored still raises the flag.
                _name = value.Trim();
            }
        }

        public short Status{
            get { return _status; }
            set {
                if (_status != value) _changed = true;
                _status = value;
            }
        }

        public GroupKind Kind {
            get { return _kind; }
            set {
                if (_kind != value) _changed = true;
                _kind = value;
            }
        }

        public long Position {
            get { return _listPosition; }
            set {
                if (_listPosition != value) _changed = true;
                _listPosition = value;
            }
        }

        /// <summary>
        /// The changed flag is left as it was.
        /// </summary>
        public void Clear() {
            _groupGUID = System.Guid.Empty;
            _name = string.Empty;
            _kind = GroupKind.Unknown;
            _listPosition = 0;
            _status = 1;
        }

        public static implicit operator Group(garsaTraDataSet.GroupsRow gr) {
            Group g = new Group();
            g.ConvertFrom(gr);
            return g;
        }
        public static implicit operator garsaTraDataSet.GroupsRow(Group g) {
            return ConvertToGroupRow(g);
        }
        public static implicit operator DataRow(Group g) {
            return ConvertToGroupRow(g);
        }

        internal void ConvertFrom(garsaTraDataSet.GroupsRow drGroup) {
            // Clears only when the row belongs to a different group, so reloading the same group
            // overwrites fields in place. The changed flag is not touched here; Load resets it.
            if (drGroup.GroupGuid != _groupGUID) Clear();

            _groupGUID = drGroup.GroupGuid;
            _name = drGroup.Name;
            _kind = (GroupKind)drGroup.Kind;
            _listPosition = drGroup.ListPosition;
            _status = drGroup.Status;
        }

        static private garsaTraDataSet.GroupsRow ConvertToGroupRow(Group g) {
            garsaTraDataSet.GroupsDataTable dt = DataLayer.Groups.NewDataTable();
            garsaTraDataSet.GroupsRow row = null;
            try {
                row = dt.AddGroupsRow(g.Status, g.GroupGUID, g.Name, (short)g.Kind, g.Position);
            } catch (Exception ex) {
                Logging.Log.Warning(ex.Message);
                throw ex;
            } finally {
                // The table is disposed in finally before the row is returned, so callers receive
                // a row whose table is already disposed.
                dt.Dispose();
                dt = null;
            }
            return row;
        }

        #region Implementation of IDataModifiable
        public void Add(){
            // A guid is assigned only when empty, and an insert follows in every case. No update
            // path exists here, unlike FieldNote.Add.
            if (_groupGUID == Guid.Empty) {
                _groupGUID = Guid.NewGuid();
            }
            garsaTra.DataLayer.Group grdl = new garsaTra.DataLayer.Group();
            grdl.Add((garsaTraDataSet.GroupsRow)this);
            grdl = null;
            _changed = false;
        }

        public void Update(){
            garsaTra.DataLayer.Group grdl = new garsaTra.DataLayer.Group();
            grdl.Update((garsaTraDataSet.GroupsRow)this);
            grdl = null;
            _changed = false;
        }

        public void Delete(){
            garsaTra.DataLayer.Group grdl = new garsaTra.DataLayer.Group();
            // Removes the record by guid, then Clear empties the fields so the object no longer
            // refers to it.
            grdl.Delete(_groupGUID);
            grdl = null;
            _changed = false;
            Clear();
        }
        #endregion
        #region Implementation of IData
        public DataRow DataRow{
            // The implicit conversion builds a new row on every read.
            get { return this; }
        }

        public DataTable DataTable {
            get { return null; }
        }

        public void Load(){
            garsaTraDataSet.GroupsDataTable dt = null;
            DataLayer.Groups grdl = null;
            try {
                grdl = new DataLayer.Groups();
                // With an empty guid no query runs, dt stays null, and RecordNotFound is thrown
                // carrying the empty guid.
                if (_groupGUID != Guid.Empty) {
                    dt = grdl.Load(_groupGUID);
                }

                if ((dt != null) && (dt.Rows.Count > 0)) {
                    garsaTraDataSet.GroupsRow dr = (garsaTraDataSet.GroupsRow)dt.Rows[0];
                    ConvertFrom(dr);
                } else {
                    throw new Common.RecordNotFound("Group not found", _groupGUID);
                }
                _changed = false;
            } finally {
                if (dt != null) {
                    dt.Dispose();
                    dt = null;
                }
                grdl = null;
            }
        }

        public void Load(Guid GroupGUID) {
            // Clear runs first, so if the load throws the object holds only the new guid and
            // default values.
            Clear();
            _groupGUID = GroupGUID;
            Load();
        }
        #endregion
        #region Implementation of IDisposable
        public void Dispose(){ }
        #endregion
        #region Implementation of IDisplay
        public string Display {
            get {
                // Any status other than 0 shows nothing. Only 0 shows "Inactive".
                if (_status != 0)
                    return string.Empty;
                return "Inactive";
            }
        }
        #endregion

        public Guid GUID {
            get { return _groupGUID; }
            set {
                _groupGUID = value;
                // The flag is raised on every assignment, even with the same value, unlike
                // GroupGUID.
                _changed = true;
            }
        }
    }
}
