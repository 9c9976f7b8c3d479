/*
 * Represents one activity record in memory. Each property setter compares the new value with the
 * stored one and sets a changed flag, and the string setters trim. Load fetches by GUID, or by
 * description when the GUID is empty, and copies the first row in through ConvertFrom. Add, Update
 * and Delete pass the object to a data-layer Activity. Category and Languages are loaded lazily,
 * saved after the main record when they report changes, and then discarded so the next access
 * reloads them. An optional GUIDUpdated callback runs when ConvertFrom picks up a different GUID
 * and after each Add.
 */
using System;
using System.Data;
using System.Drawing;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.Logging;

namespace garsaTra
{
    public class Activity : IDataModifiable, IData, IDisposable, IDisplay
    {
        #region Declarations
            private Guid _ActivityGUID = Guid.Empty;
            private string _ActivityNumber = "";
            private string _Description = "";
            private ActivityType _ActivityType = Common.ActivityType.Standard;
            private string _Notes = "";
            /// <summary>
            /// Defaults to 1. Display treats 0 as inactive.
            /// </summary>
            private short _Status = 1;
            /// <summary>
            /// Set by any property setter whose value differs, and by the GUID setter
            /// unconditionally. Cleared by Load, Add, Update, Delete and Clear.
            /// </summary>
            private bool _blnChanged = false;
            private Color _color = Color.Black;
            private decimal _cost = 0;
            private ActivityLanguages _languages;

            /// <summary>
            /// Optional callback for GUID changes. Clear does not reset it, so it survives reloads.
            /// </summary>
            private GUIDUpdated m_delIDUpdated;
        #endregion Declarations

        #region Init
            public Activity() { }
            /// <summary>
            /// Loads immediately, so a GUID with no matching record makes the constructor throw
            /// RecordNotFound.
            /// </summary>
            public Activity(Guid ActivityGUID) { _ActivityGUID = ActivityGUID; this.Load(); }
            /// <summary>
            /// Resets every field to the constructor defaults and disposes any loaded Category and
            /// Languages, so they are reloaded lazily for the next record.
            /// </summary>
            public void Clear()
            {
                _ActivityGUID = Guid.Empty;
                _ActivityNumber = "";
                _Description = "";
                _ActivityType = Common.ActivityType.Standard;
                _Notes = "";
                _Status = 1;
                _blnChanged = false;
                _color = Color.Black;
                _cost = 0;

                if (_Category != null)
                {
                    _Category.Dispose();
                    _Category = null;
                }
                if (_languages != null)
                {
                    _languages.Dispose();
                    _languages = null;
                }
            }
            public GUIDUpdated GUIDUpdated { set { m_delIDUpdated = value; } }
        #endregion Init

        #region IModifiable
            public bool Changed { get { return _blnChanged; } }
        #endregion IModifiable
        #region Properties
            public Guid ActivityGUID
            {
                get { return _ActivityGUID; }
                set { if (value != _ActivityGUID) _blnChanged = true; _ActivityGUID = value; }
            }
            public string ActivityNumber
            {
                get { return _ActivityNumber; }
                // The comparison uses the untrimmed value while the stored value is trimmed, so
                // setting "A " over "A" still marks the object changed. A null value throws when
                // it is trimmed.
                set { if (value != _ActivityNumber) _blnChanged = true; _ActivityNumber = value.Trim(); }
            }
            public string Description
            {
                get { return _Description; }
                set { if (value != _Description) _blnChanged = true; _Description = value.Trim(); }
            }
            public ActivityType ActivityType
            {
                get { return _ActivityType; }
                set { if (value != _ActivityType) _blnChanged = true; _ActivityType = value; }
            }
            public string Notes
            {
                get { return _Notes; }
                set { if (value != _Notes) _blnChanged = true; _Notes = value.Trim(); }
            }
            public short Status
            {
                get { return _Status; }
                set { if (value != _Status) _blnChanged = true; _Status = value; }    
            }
            private Category _Category;
            /// <summary>
            /// On first access, loads the category attached to this activity's GUID. If none
            /// exists, the RecordNotFound is logged and an empty category is kept, so the getter
            /// does not throw in that case.
            /// </summary>
            public Category Category
            {
                get
                {
                    if (_Category == null)
                    {
                        _Category = new Category();
                        try
                        {
                            Category.LoadByHolderGUID(_ActivityGUID);
                        }
                        catch (RecordNotFound e)
                        {
                            Category.Clear();
                            Log.Information(e.Message);
                        }
                    }
                    return _Category;
                }
            }
            /// <summary>
            /// Created for the current GUID and loaded on first access. If a new GUID is assigned
            /// later, Add moves the loaded rows to it.
            /// </summary>
            public ActivityLanguages Languages { get { if (_languages == null) { _languages = new ActivityLanguages(_ActivityGUID); _languages.Load(); } return _languages; } }
            public Color Color { get { return _color; } set { if (value != _color) _blnChanged = true; _color = value; } }
            public decimal Cost { get { return _cost; } set { if (value != _cost) _blnChanged = true; _cost = value; } }

            /// <summary>
            /// Formats the ARGB value as eight hex digits with alpha first, so Color.Black gives
            /// FF000000.
            /// </summary>
            public string ColorToHEX()
            {
                return String.Format("{0:X8}", _color.ToArgb());
            }
        #endregion Properties
           #region Methods
            public override string ToString() { return _Description; }
        #region Conversion
        /// <summary>
        /// Both conversions build a row in a fresh table through ConvertToActivityRow, which also
        /// reads Category and may therefore load it.
        /// </summary>
        public static implicit operator DataRow(Activity a) { return ConvertToActivityRow(a); }
        public static implicit operator garsaTraDataSet.ActivityRow(Activity a) { return ConvertToActivityRow(a); }
        /// <summary>
        /// Builds a new Activity filled from the row, with no GUID callback attached.
        /// </summary>
        public static implicit operator Activity(garsaTraDataSet.ActivityRow ar) { Activity p = new Activity(); p.ConvertFrom(ar); return p; }
        /// <summary>
        /// Fires the GUID callback before Clear, and only when the row's GUID differs from the
        /// current one. It then replaces every field from the row: a null Cost becomes 0 and a null
        /// Color becomes black. Fields are set directly, so the changed flag stays false after
        /// Clear.
        /// </summary>
        public void ConvertFrom(garsaTraDataSet.ActivityRow drActivity)
        {
            // The row stores the GUID as a string, so it is parsed here and again below.
            if ((new Guid(drActivity.ActivityGUID) != _ActivityGUID) && (m_delIDUpdated != null))
                m_delIDUpdated(new Guid(drActivity.ActivityGUID));

            Clear();
            _ActivityGUID = new Guid(drActivity.ActivityGUID);
            _ActivityNumber = drActivity.ActivityNumber;
            _Description = drActivity.Description;
            _ActivityType = (ActivityType)drActivity.ActivityTypeID;
            _Notes = drActivity.Notes;
            _Status = drActivity.Status;
            if (drActivity.IsCostNull())
            {
                _cost = 0;
            }
            else
            {
                _cost = drActivity.Cost;
            }

            if (drActivity.IsColorNull())
                _color = Color.Black;
            else
                _color = Color.FromArgb(drActivity.Color);
        }
        /// <summary>
        /// Builds a standalone ActivityRow stamped with the logged-in user and device from
        /// UserContext. Exceptions are logged as warnings and rethrown.
        /// </summary>
        private static garsaTraDataSet.ActivityRow ConvertToActivityRow(Activity a)
        {
            garsaTraDataSet.ActivityDataTable dtActivity = garsaTra.DataLayer.Activities.NewDataTable();
            garsaTraDataSet.ActivityRow drActivity = null;

            try
            {
                drActivity = dtActivity.AddActivityRow(a.ActivityGUID.ToString(), a.ActivityNumber, a.Description,
                                              (Int16)a.ActivityType, a.ActivityType.ToString(), a.Notes, a.Color.ToArgb() , a.Cost, a.Status,a.Category.Description,
                                                    UserContext.LoggedInUser, (short)UserContext.DeviceType, UserContext.DeviceName);

                // With no logged-in user, ByGUID is stored as a database null rather than an empty
                // GUID.
                if(UserContext.LoggedInUser == Guid.Empty)
                    drActivity["ByGUID"] = DBNull.Value;
            }
            catch (Exception e)
            {
                garsaTra.Logging.Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                // The table is disposed in finally, while the row it created is still returned to
                // the caller.
                dtActivity.Dispose();
                dtActivity = null;
            }
            return drActivity;
        }
        #endregion Conversion
        #region IModifiable
            /// <summary>
            /// Checks by description through the data layer. The parameterless overload uses the
            /// current description.
            /// </summary>
            public bool Exists(string Description) { garsaTra.DataLayer.Activity p = new garsaTra.DataLayer.Activity(); bool b = p.Exists(Description); p = null; return b; }
            public bool Exists() { return Exists(_Description); }
            /// <summary>
            /// A new record first gets a fresh GUID, and any loaded language rows are rewritten to
            /// point at it. The activity is then saved, and only after that its category and
            /// languages. Changed children are saved and dropped so the next access reloads them.
            /// The GUID callback runs even when the GUID was already set.
            /// </summary>
            public void Add()
            {
                if (_ActivityGUID == Guid.Empty)
                {
                    _ActivityGUID = Guid.NewGuid();
                    if (_languages != null)
                    {
                        _languages.UpdateActivityGUID(_ActivityGUID);
                    }
                }

                garsaTra.DataLayer.Activity p = new garsaTra.DataLayer.Activity();
                p.Add(this);
                p = null;


                    if (_Category != null)
                        if (_Category.Changed)
                        {
                            _Category.AssignToHolder(_ActivityGUID);
                            _Category.Dispose();
                            _Category = null;
                        }
                    if (_languages != null)
                        if (_languages.Changed)
                        {
                            _languages.Update();
                            _languages.Dispose();
                            _languages = null;
                        }

                if (m_delIDUpdated != null)
                    m_delIDUpdated(_ActivityGUID);

                _blnChanged = false;
            }
            /// <summary>
            /// Saves the activity through the data layer, then its category and languages in the
            /// same way as Add. Unlike Add, it neither assigns a GUID nor calls the GUID callback.
            /// </summary>
            public void Update()
            {
                garsaTra.DataLayer.Activity p = new garsaTra.DataLayer.Activity();
                p.Update(this);

                if (_Category != null)
                    if (_Category.Changed)
                    {
                        _Category.AssignToHolder(_ActivityGUID);
                        _Category.Dispose();
                        _Category = null;
                    }
                if (_languages != null)
                    if (_languages.Changed)
                    {
                        _languages.Update();
                        _languages.Dispose();
                        _languages = null;
                    }

                _blnChanged = false;
            }
            /// <summary>
            /// After the data-layer delete, Clear empties the object, which leaves the GUID empty
            /// and drops any children.
            /// </summary>
            public void Delete()
            {
                garsaTra.DataLayer.Activity p = new garsaTra.DataLayer.Activity();
                p.Delete(_ActivityGUID);
                p = null;

                _blnChanged = false;
                Clear();
            }
            /// <summary>
            /// Uses the implicit conversion, so each access builds a new row.
            /// </summary>
            public DataRow DataRow { get { return this; } }
            /// <summary>
            /// Clear first empties the GUID, so the Load below looks up by the trimmed description.
            /// </summary>
            public void Load(string Description) { Clear(); _Description = Description.Trim(); Load(); }
            /// <summary>
            /// Looks up by description when the GUID is empty and by GUID otherwise, and copies
            /// only the first row returned. No row raises RecordNotFound, which, like any other
            /// exception, is logged and rethrown. The table and the data-layer object are disposed
            /// in every case.
            /// </summary>
            public void Load()
            {
                garsaTraDataSet.ActivityDataTable dtActivity = null;
                garsaTra.DataLayer.Activities dlActivities = null;
                try
                {
                    dlActivities = new garsaTra.DataLayer.Activities();
                    if(_ActivityGUID == Guid.Empty)
                        dtActivity =dlActivities.Load(_Description);
                    else
                        dtActivity  = dlActivities.Load(_ActivityGUID);

                    if (dtActivity.Rows.Count > 0)
                    {
                        garsaTraDataSet.ActivityRow drActivity = (garsaTraDataSet.ActivityRow)dtActivity.Rows[0];
                        ConvertFrom(drActivity);

                        drActivity = null;
                    }
                    else
                        throw new RecordNotFound("Cost Code Not Found");

                    _blnChanged = false;
                }
                catch (Exception e)
                {
                    Log.Information(e.Message);
                    throw e;
                }
                finally
                {
                    if (dtActivity != null)
                    {
                        dtActivity.Dispose();
                        dtActivity = null;
                    }
                    if (dlActivities != null)
                    {
                        dlActivities.Dispose();
                        dlActivities = null;
                    }
                }
            }
            /// <summary>
            /// Clear runs before the GUID is set, so the lookup is by GUID and earlier children are
            /// discarded.
            /// </summary>
            public void Load(Guid ActivityGUID)
            {
                Clear();
                _ActivityGUID = ActivityGUID;
                Load();
            }
            public DataTable DataTable { get { return null; } }
            #endregion IModifiable
            #region IDisposible
            public void Dispose()
            {
                
            }
        #endregion Methods
        #endregion IDisposible

        #region IDisplay Implementation
        /// <summary>
        /// A status of 0 shows Inactive; any other value shows an empty string.
        /// </summary>
        public string Display { get { return _Status != 0 ? "" : "Inactive"; } }
        public Guid GUID
        {
            get
            {
                return _ActivityGUID;
            }
            // Marks the object changed even when the value is the same, unlike the ActivityGUID
            // setter.
            set
            {
                _ActivityGUID = value;
                _blnChanged = true;
            }
        }
        #endregion IDisplay Implementation
    }
}
