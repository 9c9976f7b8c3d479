/*
 * Keeps the per-language description and notes rows for one activity, keyed by activity GUID and
 * language ID. Load fetches the rows from the data layer. Add, the two-argument and three-argument
 * Update overloads, and Delete edit rows only in memory, while the parameterless Update writes the
 * table back. Changed reports pending edits, which Activity uses to decide whether to save the
 * languages.
 */
using System;
using System.Data;
using garsaTra.DataLayer;
using garsaTra.Logging;

namespace garsaTra
{
    public class ActivityLanguages : IDataModifiable, IData, IDisposable
    {
        #region Declarations
        private garsaTraDataSet.ActivityLanguageDataTable _activities;
        private Guid _activityGUID = Guid.Empty;
        #endregion

            #region Init
                public ActivityLanguages() { }
                public ActivityLanguages(Guid activityGUID) { _activityGUID = activityGUID; }
            #endregion

        #region Properties
        public garsaTraDataSet.ActivityLanguageDataTable Items { get { return _activities; } }

        /// <summary>
        /// Returns the row entry for this language and current activity
        /// </summary>
        public garsaTraDataSet.ActivityLanguageRow this[Int16 languageID]
        { get { return _activities.FindByActivityGUIDLanguageID(_activityGUID, languageID); } }
        #endregion

        #region Methods
        #region Override methods

        public string GetDescription(short languageID)
        { return GetDescription(languageID, string.Empty); }

        /// <summary>
        /// Returns the row's description for this activity and language, or defaultDescription when
        /// nothing is loaded or no row matches.
        /// </summary>
        public string GetDescription(short languageID, string defaultDescription)
        {
            string description = defaultDescription;
            if (_activities != null)
            {
                garsaTraDataSet.ActivityLanguageRow row = _activities.FindByActivityGUIDLanguageID(_activityGUID, languageID);
                if (row != null)
                    description = row.Description;
            }

            return description;
        }

        #endregion

        /// <summary>
        /// Update ActivityGuid in all rows.
        /// </summary>
        /// <param name="activityGUID"></param>
        public void UpdateActivityGUID(Guid activityGUID)
        {
            // Every row's key is rewritten as well, so rows created under an empty GUID follow a
            // newly assigned one. The table must be loaded first.
            _activityGUID = activityGUID;
            foreach (garsaTraDataSet.ActivityLanguageRow row in _activities.Rows)
                row.ActivityGUID = activityGUID;
        }

        #region IModifiable Members
        public void Add() { }
        /// <summary>
        /// Add Activity by specifying LanguageID
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="description"></param>
        public void Add(Int16 languageID, string description, string notes)
        {
            // A blank or whitespace-only description removes the language row instead of storing
            // it. A null description throws here.
            if (description.Trim().Length == 0)
            {
                Delete(languageID);
                return;
            }
            // An existing row for this key is updated in place; otherwise a new row is added.
            garsaTraDataSet.ActivityLanguageRow row = _activities.FindByActivityGUIDLanguageID(_activityGUID, languageID);
            if (row == null)
            {
                _activities.AddActivityLanguageRow(_activityGUID, languageID, description, notes );
            }
            else
            {
                row.Description = description;
                row.Notes = notes;
            }
        }

        /// <summary>
        /// Add or Update Activity by specifying LanguageID
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="description"></param>
        public void Add(Int16 languageID, string description)
        {
            Add(languageID, description, string.Empty);
        }

        /// <summary>
        /// Update database table
        /// </summary>
        public void Update() 
        {
            // Writing is refused for an empty GUID, so a new activity must have its GUID assigned,
            // as Activity.Add does, before saving.
            if (_activityGUID != Guid.Empty)
            {
                garsaTra.DataLayer.ActivityLanguages l = new garsaTra.DataLayer.ActivityLanguages();
                l.Update(_activities);
                l = null;
            }
            else
                throw new Exception("ActivityGUID is Empty");
}


        /// <summary>
        /// Update or add Activity by specifying LanguageID
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="description"></param>
        public void Update(Int16 languageID, string description)
        {
            Add(languageID, description, string.Empty);
        }

        /// <summary>
        /// Both Update overloads forward to Add, so they share its rule that a blank description
        /// deletes the row.
        /// </summary>
        public void Update(Int16 languageID, string description, string notes)
        {
            Add(languageID, description, notes);
        }

        public void Delete() { }

        public void Delete(Int16 languageID)
        {
            // A missing row is ignored, so deleting a language that has no row does nothing.
            garsaTraDataSet.ActivityLanguageRow row = _activities.FindByActivityGUIDLanguageID(_activityGUID, languageID);
            if (row != null)
                row.Delete();
        }

        /// <summary>
        /// IsDataChanged
        /// </summary>
        public bool Changed { get { return ((_activities != null) && (_activities.GetChanges() != null)); } }

        public DataRow DataRow { get { return null; } }
        #endregion IModifiable

        #region ILoadable Interface Members

        /// <summary>
        /// Load rows related to this _activityGUID
        /// </summary>
        public void Load()
        {
            // Releases any previously loaded table before replacing it.
            Dispose();

            garsaTra.DataLayer.ActivityLanguages a = new garsaTra.DataLayer.ActivityLanguages();
            _activities = a.Load(_activityGUID);
            a = null;
        }

        public void Load(Guid activityGUID)
        {
            _activityGUID = activityGUID;
            Load();
        }

        #endregion ILoadable Interface Members

        #region IClearable Interface Members

        /// <summary>
        /// Requires a loaded table. Empties the rows but keeps the table object.
        /// </summary>
        public void Clear() { _activities.Clear(); }

        #endregion IClearable Interface Members

        #region IData Members

        public DataTable DataTable { get { return _activities; } }

        #endregion
#endregion Methods
        #region IDisposable

        /// <summary>
        /// Nulling the field makes GetDescription fall back to its default until Load runs again.
        /// </summary>
        public void Dispose()
        {
            if (_activities != null) { _activities.Dispose(); _activities = null; }
        }

        #endregion
    }
}
