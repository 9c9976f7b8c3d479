/*
 * Holds one field note, a piece of text plus optional attached bytes tied to an entity, and moves
 * it between this object and a typed data-set row. ConvertFrom fills the fields from a row,
 * decoding image bytes into an Image and deriving the blob type and file extension from the mime
 * type. The implicit conversions call ConvertToFieldNoteRow to build a row for the data layer.
 * Add, Update and Delete each cast the object to a row and pass it to a data-layer FieldNote
 * object, and Load reads the row back by its guid. Property setters raise a shared changed flag,
 * which ConvertFrom, Add, Update, Clear and ClearChanged reset.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;

using garsaTra.DataLayer;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra
{
    public class FieldNote : IDataModifiable {
        private Guid _fieldNotesGUID = System.Guid.Empty;
        private FieldNoteType _fieldNotesType = FieldNoteType.Unknown;
        private Guid _entityGUID = System.Guid.Empty;
        /// <summary>
        /// New notes start at 1. Delete writes 0 here and saves the row rather than removing it.
        /// </summary>
        private short _status = 1;
        private string _notes = string.Empty;
        /// <summary>
        /// Zero ticks means no date has been set yet, and the EnteredDate setter relies on that.
        /// </summary>
        private DateTime _enteredDate = new System.DateTime(0);
        private bool _changed = false;
        private BlobType _blobType = BlobType.Image;
        private byte[] _blob = null;
        /// <summary>
        /// Only ConvertFrom decodes this from _blob, and Clear disposes it. Assigning Blob does not
        /// refresh it.
        /// </summary>
        private Image _image = null;
        private string _mimeType = string.Empty;
        private Guid _createdByEmployeeGuid = System.Guid.Empty;
        private string _createdByEmployeeNumber = string.Empty;
        private DateTime _createdDate = new DateTime(0);
        /// <summary>
        /// Taken from the part of the mime type after the slash, and used as the extension by
        /// WriteBlobToTempFile.
        /// </summary>
        private string _fileExt = string.Empty;
        private string _entityName = string.Empty;

        public FieldNote() { }

        /// <summary>
        /// Loads at once, so a guid with no stored row makes the constructor throw RecordNotFound.
        /// </summary>
        public FieldNote(Guid fieldNotesGUID){
            _fieldNotesGUID = fieldNotesGUID;
            Load();
        }

        public Guid FieldNotesGUID { 
            get{
                return _fieldNotesGUID;
            } 
            set{
                if (_fieldNotesGUID != value) _changed = true;
                _fieldNotesGUID = value;
            }
        }

        public FieldNoteType Type { 
            get{
                return _fieldNotesType;
            }
            set{
                // The value is checked before the change test, so All never reaches the field or
                // the changed flag.
                if (value == FieldNoteType.All)
                    throw new ArgumentException("All is not allowed in this context.");

                if (_fieldNotesType != value) _changed = true;
                _fieldNotesType = value;
            }
        }

        public Guid EntityGUID {
            get {
                return _entityGUID;
            }
            set {
                if (_entityGUID != value) _changed = true;
                _entityGUID = value;
            }
        }

        public string EntityName {
            get {
                return _entityName;
            }
        }

        public short Status {
            get { 
                return _status;
            }
            set {
                if (_status != value) _changed = true;
                _status = value;
            }
        }

        public string Notes {
            get {
                return _notes;
            }
            set{
                if (_notes != value) _changed = true;
                _notes = value;
            }
        }

        public DateTime EnteredDate { 
            get {
                return _enteredDate;
            }
            set{
                // The flag is raised only when a date was already set. A fresh note with 0 ticks
                // that is given today's date stays unchanged, while moving an existing date does
                // mark it.
                if ((_enteredDate != value) && (_enteredDate.Ticks != 0)) _changed = true;
                _enteredDate = value;
            }
        }

        public BlobType BlobType {
            get {
                return _blobType;
            }
            set {
                if (_blobType != value) _changed = true;
                _blobType = value;
            }
        }

        public byte[] Blob {
            get {
                return _blob;
            }
            set {
                // The comparison is by reference. Assigning a new array with identical bytes marks
                // the note changed, and editing the current array in place does not.
                if (_blob != value) _changed = true;
                _blob = value;
            }
        }

        public Image Image {
            get {
                return _image;
            }
        }

        public string FileExt {
            get {
                return _fileExt;
            }
            set {
                if (_fileExt != value) _changed = true;
                _fileExt = value;
            }
        }

        public string MimeType {
            get {
                return _mimeType;
            }
            set {
                if (_mimeType != value) _changed = true;
                _mimeType = value;
            }
        }

        public Guid CreatedByEmployeeGUID {
            get {
                return _createdByEmployeeGuid;
            }
            set {
                if (_createdByEmployeeGuid != value) _changed = true;
                _createdByEmployeeGuid = value;
            }
        }

        public string CreatedByEmployeeNumber {
            get {
                return _createdByEmployeeNumber;
            }
            set {
                if (_createdByEmployeeNumber != value) _changed = true;
                _createdByEmployeeNumber = value;
            }
        }

        public DateTime CreatedDate {
            get {
                return _createdDate;
            }
            set {
                if (_createdDate != value) _changed = true;
                _createdDate = value;
            }
        }

        /// <summary>
        /// Writes the blob under a MitaTo folder in the temp directory. An empty or blank name
        /// gives "FN_&lt;guid&gt;.&lt;ext&gt;", otherwise "&lt;name&gt;.&lt;ext&gt;". An existing
        /// file is overwritten. On a write failure the error is logged and an empty string is
        /// returned instead of throwing.
        /// </summary>
        public string WriteBlobToTempFile(string fileName){
            // Directory creation runs outside the try, so a failure here propagates instead of
            // being logged.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MitaTo");
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }

            // A null fileName throws here, before the guarded write.
            if (fileName.Trim().Length == 0) {
                path = System.IO.Path.Combine(path, string.Format("FN_{0}.{1}", _fieldNotesGUID, _fileExt));
            } else {
                path = System.IO.Path.Combine(path, string.Format("{0}.{1}", fileName, _fileExt));
            }
            try {
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)) {
                    // A null _blob throws inside the try, so it is logged and the method returns
                    // an empty string.
                    fs.Write(_blob, 0, _blob.Length);
                }
            } catch (Exception ex) {
                Log.Error("Unable to write FieldNote File: {0}, {1}", false, path, ex.Message);
                path = string.Empty;
            }
            return path;
        }

        public string WriteBlobToTempFile(){
            // With an empty name, the file is named FN_<guid>.<ext>.
            return WriteBlobToTempFile(string.Empty);
        }

        public void ClearChanged() {
            // Accepts the current values as the baseline without saving anything.
            _changed = false;
        }

        public void ConvertFrom(garsaTraDataSet.FieldNoteRow dr) {
            // Clear resets most fields and disposes any earlier image. Neither Clear nor this
            // method resets _createdByEmployeeNumber, and _fileExt changes only when the mime type
            // below contains a slash.
            Clear();

            _fieldNotesGUID = dr.FieldNotesGUID;
            _fieldNotesType = (FieldNoteType)dr.FieldNotesTypeID;
            _entityGUID = dr.EntityGUID;
            _entityName = dr.IsEntityNameNull() ? string.Empty : dr.EntityName.Trim();
            _status = dr.Status;
            _notes = dr.Notes.Trim();
            _enteredDate = dr.EnteredDate;
            _blob = dr.IsImageNull() ? null : dr.Image;
            _createdDate = dr.CreatedDate;
            _mimeType = dr.IsMimeTypeNull() ? string.Empty : dr.MimeType;
            _createdByEmployeeGuid = dr.IsCreatedByEmployeeGUIDNull() ? Guid.Empty : dr.CreatedByEmployeeGUID;
            // Example: "image/png" gives Image, a decoded _image and extension "png". "audio/ilbc"
            // gives Document and "ilbc", which the check below turns into "caf". Without a slash,
            // the blob type and extension keep their earlier values.
            if (_mimeType.Length > 0 && _mimeType.Contains("/")) {
                if (_mimeType.Contains("image/")) {
                    _blobType = BlobType.Image;
                    if (_image != null) _image.Dispose();
                    // An empty or missing blob leaves _image null even for an image mime type.
                    if ((_blob != null) && (_blob.Length > 0)) _image = Images.ConvertImage(_blob);
                } else {
                    _blobType = BlobType.Document;
                    if (_image != null) _image.Dispose();
                }
                _fileExt = _mimeType.Substring(_mimeType.IndexOf('/') + 1);
                if ((_blobType == BlobType.Document) && (_fileExt.Equals("ilbc", StringComparison.CurrentCultureIgnoreCase))) {
                    _fileExt = "caf";
                }
            }
            _changed = false;
        }

        /// <summary>
        /// Builds a detached row in a throwaway table. Its image column is taken from Blob, so
        /// both image and document bytes are written by this conversion.
        /// </summary>
        public garsaTraDataSet.FieldNoteRow ConvertToFieldNoteRow(FieldNote fn) {
            garsaTraDataSet.FieldNoteRow row = null;
            using (garsaTraDataSet.FieldNoteDataTable dt = DataLayer.FieldNotes.NewDataTable()) {
                try {
                    row = dt.AddFieldNoteRow(fn.FieldNotesGUID, fn.EnteredDate, (short)fn.Type, fn.EntityGUID, string.Empty, fn.Status, fn.Notes,
                        fn.Blob, fn.CreatedByEmployeeGUID, _entityName, fn.CreatedByEmployeeNumber, fn.MimeType, fn.CreatedDate);
                    // An empty guid and an empty mime type are stored as DBNull. ConvertFrom reads
                    // those back as Guid.Empty and an empty string, so the pair round-trips.
                    if (fn.CreatedByEmployeeGUID == Guid.Empty)
                        row["CreatedByEmployeeGUID"] = DBNull.Value;

                    if (fn.MimeType.Length == 0)
                        row["MimeType"] = DBNull.Value;
                } catch (Exception ex) {
                    // The error is logged as a warning and then passed on to the caller.
                    Log.Warning(ex.Message);
                    throw ex;
                }
            }
            return row;
        }

        public static implicit operator FieldNote(garsaTraDataSet.FieldNoteRow row) {
            // Builds a fresh note through ConvertFrom, so the row must satisfy ConvertFrom's null
            // checks; its Notes column is read without one.
            FieldNote fn = new FieldNote();
            fn.ConvertFrom(row);
            return fn;
        }
        public static implicit operator garsaTraDataSet.FieldNoteRow(FieldNote fn) {
            // Every cast builds a new row in a new table. Add, Update and Delete all depend on
            // this conversion.
            return fn.ConvertToFieldNoteRow(fn);
        }
        public static implicit operator DataRow(FieldNote fn) {
            return fn.ConvertToFieldNoteRow(fn);
        }

        #region Implementation of IDataModifiable

        public void Add() {
            // An empty guid means the note is not stored yet. A new guid is assigned before the
            // cast so the inserted row carries it; a note with a guid goes through Update instead.
            if (_fieldNotesGUID == System.Guid.Empty) {
                _fieldNotesGUID = Guid.NewGuid();
                garsaTra.DataLayer.FieldNote fndl = new garsaTra.DataLayer.FieldNote();
                fndl.Add((garsaTraDataSet.FieldNoteRow)this);
                fndl = null;
            } else {
                Update();
            }
            _changed = false;
        }

        public void Update() {
            garsaTra.DataLayer.FieldNote fndl = new garsaTra.DataLayer.FieldNote();
            fndl.Update((garsaTraDataSet.FieldNoteRow)this);
            fndl = null;
            _changed = false;
        }

        public void Delete() {
            // Going through the Status setter raises the changed flag. Unlike Add and Update, this
            // method leaves the flag set after the write.
            Status = 0;
            garsaTra.DataLayer.FieldNote fndl = new garsaTra.DataLayer.FieldNote();
            fndl.Update((garsaTraDataSet.FieldNoteRow)this);
            fndl = null;
        }
        #endregion

        #region Implementation of IData
        public bool Changed {
            get {
                return _changed;
            }
        }

        public DataRow DataRow {
            get {
                return ConvertToFieldNoteRow(this);
            }
        }

        public void Load() {
            DataLayer.FieldNotes fndl = new DataLayer.FieldNotes();
            // Only the first returned row is used. The guid is passed together with fixed values
            // for the remaining arguments.
            using (garsaTraDataSet.FieldNoteDataTable dt = fndl.Load(_fieldNotesGUID, Guid.Empty, UserSettings.LastNameFirst, (short)0, false)) {
                if ((dt != null) && (dt.Rows.Count > 0)) {
                    ConvertFrom((garsaTraDataSet.FieldNoteRow)dt.Rows[0]);
                } else {
                    // A null or empty result both end in RecordNotFound.
                    throw new RecordNotFound();
                }
            }
        }

        public void Load(Guid fieldNotesGUID) {
            // Nothing is cleared first. ConvertFrom clears on success, but on failure the old
            // field values stay in place with only the guid replaced.
            _fieldNotesGUID = fieldNotesGUID;
            Load();
        }

        public void Clear() {
            _fieldNotesGUID = Guid.Empty;
            // Clear sets the type to Note, while a newly constructed note starts as Unknown.
            _fieldNotesType = FieldNoteType.Note;
            _entityGUID = Guid.Empty;
            _entityName = string.Empty;
            _enteredDate = new DateTime(0);
            _notes = string.Empty;
            _status = (short)1;
            _changed = false;

            _blobType = BlobType.Image;
            _blob = null;
            if (_image != null) _image.Dispose();
            _image = null;
        }

        public DataTable DataTable {
            get { return null; }
        }
        #endregion
        #region Implementation of IDisposable
        public void Dispose() {
            // Disposing only resets the fields through Clear, which also frees the decoded image.
            Clear();
        }
        #endregion
    }
}
