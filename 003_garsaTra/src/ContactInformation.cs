/*
 * Keeps the contact entries of one holder in a typed contact-info table, with lookups made by
 * contact type through FindByContactInfoTypeID. Load fetches the rows for the holder type's first
 * letter and the holder GUID from the data layer. Add, Update, the indexer and Delete edit the
 * table in memory and raise the changed flag. Save writes the table back through the data layer
 * and lowers the flag. ProcessXML chains these for import: it loads the holder, applies each
 * contact node, then saves.
 */
using System;
using garsaTra.Common;
using System.Data;
using garsaTra.DataLayer;
using garsaTra.Logging;
using System.Xml;

namespace garsaTra
{
    public class ContactInformation : garsaTra.DataLayer.IData, IDisposable
    {
        private garsaTraDataSet.ContactInfoDataTable m_dtContactInfo;
        private bool _changed = false;
        /// <summary>
        /// The holder type's name is stored by its first letter, so COMPANY becomes "C".
        /// </summary>
        private HolderType _holderType = HolderType.COMPANY;
        private Guid _holderGUID = System.Guid.Empty;

        public ContactInformation()
        {
        }

        public ContactInformation(HolderType Type, Guid HolderGUID)
        {
            _holderType = Type;
            _holderGUID = HolderGUID;
            Load();
        }

        public bool Changed
        {
            get { return _changed; }
        }

        public HolderType Type
        {
            get { return _holderType; }
            set { _holderType = value; }
        }

        public Guid HolderGUID
        {
            get { return _holderGUID; }
            set { _holderGUID = value; }
        }

        public bool ProcessXML(HolderType holderType, System.Guid holderGUID, XmlNode node)
        {
            bool OK = true;
            try
            {
                // A node without a contactInformation child changes nothing and still returns
                // true.
                XmlNode contacts = node.SelectSingleNode("contactInformation");
                if (contacts != null)
                {
                    Load(holderType, holderGUID);
                    foreach (XmlNode contact in contacts.SelectNodes("contact"))
                    {
                        // The type attribute is matched case-insensitively against ContactInfoType
                        // names. A missing attribute or unknown name throws, which is logged and
                        // returns false, and Save is then skipped.
                        Add((ContactInfoType)Enum.Parse(typeof(ContactInfoType), contact.Attributes["type"].Value, true), contact.InnerText);
                    }
                    Save();
                }
            }
            catch (Exception x)
            {
                Log.Error(x);
                OK = false;
            }
            return OK;
        }

        public void Save()
        {
            using (garsaTra.DataLayer.ContactInformation ci = new garsaTra.DataLayer.ContactInformation())
            {
                // The whole table goes to the data layer, including rows marked deleted, and the
                // flag is reset afterwards.
                ci.Update(m_dtContactInfo);
            }
            _changed = false;
        }

        public void Save(HolderType Type, Guid HolderGUID)
        {
            foreach (garsaTraDataSet.ContactInfoRow cir in m_dtContactInfo.Rows)
            {
                // Deleted rows are skipped because touching their fields throws
                // DeletedRowInaccessibleException.
                if (cir.RowState == DataRowState.Deleted) continue;
                // Every live row is rekeyed to the given holder before saving, so the same entries
                // are written under the new holder.
                cir.HolderType = Type.ToString().Substring(0, 1);
                cir.HolderGUID = HolderGUID.ToString();
            }
            Save();
        }

        public void Add(ContactInfoType Type, string Data)
        {
            // An existing row for the type is edited in place, so adding the same type twice keeps
            // one row with the latest data.
            garsaTraDataSet.ContactInfoRow cir = m_dtContactInfo.FindByContactInfoTypeID((short)Type);
            if (cir != null)
            {
                cir.Data = Data.Trim();
            }
            else
            {
                // A new row gets a fresh GUID, the current holder GUID and code, the trimmed data
                // and an empty AltData.
                m_dtContactInfo.AddContactInfoRow(System.Guid.NewGuid().ToString(), _holderGUID.ToString(), _holderType.ToString().Substring(0, 1), (short)Type, Data.Trim(), "");
            }
            cir = null;
            _changed = true;
        }

        public void Add(ContactInfoType Type, string Data, string AltData)
        {
            garsaTraDataSet.ContactInfoRow cir = m_dtContactInfo.FindByContactInfoTypeID((short)Type);
            if (cir != null)
            {
                cir.Data = Data.Trim();
                cir.AltData = AltData.Trim();
            }
            else
            {
                m_dtContactInfo.AddContactInfoRow(System.Guid.NewGuid().ToString(), _holderGUID.ToString(), _holderType.ToString().Substring(0, 1), (short)Type, Data.Trim(), AltData.Trim());
            }
            cir = null;
            _changed = true;
        }

        public void Update(ContactInfoType Type, string Data)
        {
            // Same effect as Add: it updates the row if the type exists and inserts one otherwise.
            Add(Type, Data);
            _changed = true;
        }

        public void Update(ContactInfoType Type, string Data, string AltData)
        {
            Add(Type, Data, AltData);
            _changed = true;
        }

        public void Delete(ContactInfoType Type)
        {
            garsaTraDataSet.ContactInfoRow cir = m_dtContactInfo.FindByContactInfoTypeID((short)Type);
            // Marks the row deleted so Save can remove it from the database; a type with no row
            // still raises the flag.
            if (cir != null) cir.Delete();
            cir = null;
            _changed = true;
        }

        public void Delete()
        {
            // DataTable.Clear drops the rows without marking them deleted, and the changed flag is
            // not raised.
            m_dtContactInfo.Clear();
        }

        public string this[ContactInfoType Type]
        {
            get
            {
                // The table is loaded on first access through the indexer.
                if (m_dtContactInfo == null) Load();
                string s = "";
                garsaTraDataSet.ContactInfoRow cir = m_dtContactInfo.FindByContactInfoTypeID((short)Type);
                if (cir != null)
                {
                    s = cir.Data;
                }
                cir = null;
                return s;
            }
            set
            {
                if (m_dtContactInfo == null) Load();
                garsaTraDataSet.ContactInfoRow cir = m_dtContactInfo.FindByContactInfoTypeID((short)Type);
                if (cir != null)
                {
                    // The flag is only raised when the stored data differs from the new value.
                    if (cir.Data != value) _changed = true;
                    cir.Data = value.Trim();
                }
                else
                {
                    cir = m_dtContactInfo.AddContactInfoRow(System.Guid.NewGuid().ToString(), _holderGUID.ToString(), _holderType.ToString().Substring(0, 1), (short)Type, value.Trim(), "");
                    _changed = true;
                }
                cir = null;
            }
        }

        public void Clear()
        {
            _changed = false;
            // Resets the holder GUID but keeps the holder type. AcceptChanges leaves no pending
            // row changes for a later Save.
            _holderGUID = System.Guid.Empty;
            if (m_dtContactInfo != null)
            {
                m_dtContactInfo.Clear();
                m_dtContactInfo.AcceptChanges();
            }
        }

        public void Load()
        {
            // The previous table is disposed first, so unsaved edits are discarded by a reload.
            if (m_dtContactInfo != null)
            {
                m_dtContactInfo.Dispose();
                m_dtContactInfo = null;
            }
            using (garsaTra.DataLayer.ContactInformation ci = new garsaTra.DataLayer.ContactInformation())
            {
                m_dtContactInfo = ci.Load(_holderType.ToString().Substring(0, 1), _holderGUID);
            }
        }

        public void Load(HolderType holderType, Guid holderGUID)
        {
            _holderType = holderType;
            _holderGUID = holderGUID;
            Load();
        }

        public DataTable DataTable
        {
            get { return m_dtContactInfo; }
        }

        public void Dispose()
        {
            if (m_dtContactInfo != null)
            {
                m_dtContactInfo.Dispose();
                m_dtContactInfo = null;
            }
        }
    }
}
