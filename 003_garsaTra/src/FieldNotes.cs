/*
 * Holds a table of field notes loaded from DataLayer.FieldNotes and imports new notes from an XML
 * packet. ProcessXML walks each fieldNote element, maps its attributes and child nodes onto one
 * data-layer Insert call, and stops at the first insert that fails, raising Status events as it
 * goes. The Load overloads differ only in the entity filter, note type and dashboard flag they
 * pass. Update writes the table back and then accepts its changes.
 */
using System;
using System.Data;
using System.Xml;

using garsaTra.AddIns;
using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    public class FieldNotes : IDataModifiable, IDisposable
    {
        #region Private Variables

        private garsaTraDataSet.FieldNoteDataTable _fieldNotes;

        #endregion

        #region Status Event

        public event AddInsStatusEventHandler Status;

        #endregion

        #region Public Methods

        public static Boolean Supported
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Public Properties

        public garsaTraDataSet.FieldNoteDataTable Items
        {
            get
            {
                return _fieldNotes;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true when every note is inserted, including when there are none. A missing
        /// required attribute, or a GUID, date or base64 value that cannot be read, raises an
        /// exception that is logged and yields false.
        /// </summary>
        public bool ProcessXML(XmlDocument fieldNotes)
        {
            Boolean ok = true;
            Int32 i = 0;

            try
            {
                // strip the namespaces
                fieldNotes = XML.RemoveNameSpace(fieldNotes);

                XmlNodeList fnNodeList = fieldNotes.SelectNodes("/jobClockNET/packet/fieldNotes/fieldNote");

                OnStatusEvent("Processing Field Notes", StatusType.Detail, 0, fnNodeList.Count, 0);

                DataLayer.FieldNotes fieldNote = new DataLayer.FieldNotes();
                foreach (XmlNode fnNode in fnNodeList)
                {
                    OnStatusEvent("Processing Field Notes", StatusType.Detail, 0, fnNodeList.Count, ++i);

                    // Only the first blob element is read; any further blobs in the same note are
                    // ignored.
                    XmlNode blobNode = fnNode.SelectSingleNode("blobs/blob");

                    // The type attribute is parsed without regard to case, so differently cased
                    // spellings of one member name give the same value; an unknown name throws
                    // ArgumentException.
                    FieldNoteType fnType = (FieldNoteType)Enum.Parse(typeof(FieldNoteType), fnNode.Attributes["type"].Value, true);

                    // Optional parts fall back to defaults: no comment gives an empty string, no
                    // createdByGuid gives Guid.Empty, no blob gives null bytes and an empty MIME
                    // type, and no geoCoordinate gives an empty string. A geo node that is present
                    // is stored as its full outer XML.
                    ok = fieldNote.Insert(
                        new Guid(fnNode.Attributes["guid"].Value),
                        (Int16)fnType,
                        new Guid(fnNode.Attributes["assocGuid"].Value),
                        fnNode.SelectSingleNode("comment") == null ? String.Empty : fnNode.SelectSingleNode("comment").InnerText,
                        Convert.ToDateTime(fnNode.Attributes["localCreatedDate"].Value),
                        fnNode.Attributes["createdByGuid"] != null ? new Guid(fnNode.Attributes["createdByGuid"].Value) : Guid.Empty,
                        blobNode == null ? null : Convert.FromBase64String(blobNode.InnerText),
                        blobNode == null ? String.Empty : blobNode.Attributes["mimeType"].Value,
                        fnNode.SelectSingleNode("geoCoordinate") == null ? string.Empty : fnNode.SelectSingleNode("geoCoordinate").OuterXml
                    );

                    if (!ok)
                        break;
                }
            }
            catch (Exception ex)
            {
                Logging.Log.Error(ex);

                ok = false;
            }

            return ok;
        }

        protected void OnStatusEvent(String Message, StatusType StatusType, Int32 Min, Int32 Max, Int32 Current)
        {
            if (Status != null)
                Status(this, new AddInsStatusEventArgs(Min, Max, Current, StatusType, Message));
        }

        public void Load()
        {
            // FieldNoteType.None is passed as the type, with no entity filter and dashboard false.
            Load(FieldNoteType.None);        
        }

        public void Load(FieldNoteType type)
        {
            Dispose();

            DataLayer.FieldNotes fn = new DataLayer.FieldNotes();
            _fieldNotes = fn.Load(Guid.Empty, UserSettings.LastNameFirst, (Int16)type, false);
            fn = null;        
        }

        public void Load(Boolean dashboard)
        {
            Dispose();

            DataLayer.FieldNotes fn = new DataLayer.FieldNotes();
            _fieldNotes = fn.Load(Guid.Empty, UserSettings.LastNameFirst, (Int16)FieldNoteType.None, dashboard);
            fn = null;        
        }

        /// <summary>
        /// Filters by the given entity GUID and note type, with dashboard false.
        /// </summary>
        public void Load(Guid entityGUID, FieldNoteType type)
        {
            DataLayer.FieldNotes fn = new DataLayer.FieldNotes();
            _fieldNotes = fn.Load(entityGUID, UserSettings.LastNameFirst, (Int16)type, false);
            fn = null;        
        }

        /// <summary>
        /// Removes all rows and then accepts changes, leaving an empty table with nothing pending.
        /// </summary>
        public void Clear()
        {
            this._fieldNotes.Clear();
            this._fieldNotes.AcceptChanges();
        }

        public DataTable DataTable
        {
            get
            {
                return _fieldNotes;
            }
        }

        public void Dispose()
        {
            if (this._fieldNotes != null)
            {
                this._fieldNotes.Dispose();
                this._fieldNotes = null;
            }
        }

        public void Add()
        {

        }

        /// <summary>
        /// AcceptChanges after the save clears the pending row states held in this table.
        /// </summary>
        public void Update()
        {
            DataLayer.FieldNotes fieldNotes = new DataLayer.FieldNotes();
            fieldNotes.Update(this._fieldNotes);
            this._fieldNotes.AcceptChanges();
            fieldNotes = null;        
        }

        public void Delete()
        {

        } 

        #endregion

        #region IDataModifiable Members

        public bool Changed
        {
            get { return false; }
        }

        public System.Data.DataRow DataRow
        {
            get { return null; }
        } 
        
        #endregion
    }
}
