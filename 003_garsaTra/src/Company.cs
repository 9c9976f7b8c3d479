/*
 * Holds one company record in memory and converts it to and from the typed company row of the data
 * set. The constructor loads the row for the preset company GUID, and property setters raise a
 * changed flag when a value differs. The Address and ContactInformation properties create their
 * child objects on first read and reload them when the stored keys no longer match. Add saves
 * changed children first, then writes the company row through the data layer and resets the flag;
 * Update goes through Add. Clear and Dispose release the logo and the children, so later reads
 * rebuild them.
 */
using System;
using garsaTra.Common;
using System.Drawing;
using garsaTra.DataLayer;
using System.Data.SqlClient;
using garsaTra.Logging;
using System.Data;

namespace garsaTra
{
    public class Company : garsaTra.DataLayer.IDataModifiable, garsaTra.DataLayer.IData, IDisposable
    {
        #region Data Members
        private Image _Logo;
        /// <summary>
        /// Preset key: the constructor's Load reads the row with this GUID, and Add only generates
        /// a new GUID when this is empty.
        /// </summary>
        private Guid _CompanyGUID = new Guid("C8D0DCEA-78FA-450e-976B-DAAEAD1A4C3D");
        private Guid _AddressGUID = System.Guid.Empty;
        private string _CompanyID = "";
        private string _Name = "";
        private string _Notes = "";
        private garsaTra.Address _Address;
        private ContactInformation _ContactInfo;
        /// <summary>
        /// Raised by the setters and by the address GUID callback; only Add lowers it, after the
        /// row has been written.
        /// </summary>
        private bool _Changed;
        #endregion

        public Company()
        {
            Load();
        }

        #region Properties

        public Guid CompanyGUID
        {
            get { return _CompanyGUID; }
        }

        public Guid AddressGUID
        {
            get { return _AddressGUID; }
            set
            {
                if (value != _AddressGUID) _Changed = true;
                _AddressGUID = value;
            }
        }

        public string CompanyID
        {
            get { return _CompanyID; }
            set
            {
                if (value != _CompanyID) _Changed = true;
                _CompanyID = value;
            }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name) _Changed = true;
                _Name = value.Trim();
            }
        }

        public string Notes
        {
            get { return _Notes; }
            set
            {
                if (value != _Notes) _Changed = true;
                _Notes = value.Trim();
            }
        }

        public Image Logo
        {
            get { return _Logo; }
            set
            {
                // Compares references, not pixels, so assigning a different Image object with
                // identical content still marks the record changed.
                if (((object)value) != ((object)_Logo)) _Changed = true;
                _Logo = value;
            }
        }

        public garsaTra.Address Address
        {
            get 
            {
                if (_Address == null)
                {
                    _Address = new Address();
                    // Hooks the address's GUID callback so a GUID it reports flows into
                    // AddressGUID through the setter.
                    _Address.GUIDUpdated = new garsaTra.GUIDUpdated(AddressGUIDUpdated);
                    if (_AddressGUID != System.Guid.Empty)
                    {
                        _Address.Load(_AddressGUID);
                    }
                    else
                    {
                        _Address.Clear();
                    }
                }
                // Reloads the address when AddressGUID has changed since the child was built, for
                // example after ConvertFrom copied in another row.
                if (_AddressGUID != _Address.AddressGUID)
                {
                    _Address.Load(_AddressGUID);
                }
                return _Address;
            }
        }

        public garsaTra.ContactInformation ContactInformation
        {
            get 
            {
                if (_ContactInfo == null)
                {
                    // Contact rows are keyed by the company GUID with holder type COMPANY, and
                    // this constructor loads them at once.
                    _ContactInfo = new ContactInformation(HolderType.COMPANY, _CompanyGUID);
                }
                // Keeps the child tied to the current company GUID, repointing it and reloading
                // its rows when the keys differ.
                if (_CompanyGUID != _ContactInfo.HolderGUID)
                {
                    _ContactInfo.HolderGUID = _CompanyGUID;
                    _ContactInfo.Load();
                }
                return _ContactInfo; 
            }
        }

        private void AddressGUIDUpdated(Guid Guid)
        {
            // Goes through the property setter so a new address GUID also marks the company
            // changed.
            this.AddressGUID = Guid;
        }
        #endregion

        #region Methods and Functions

        #region Conversion
        public static implicit operator Company(garsaTraDataSet.CompanyRow cr)
        {
            // The Company constructor runs Load first, then ConvertFrom overwrites the fields with
            // the given row.
            Company c = new Company();
            c.ConvertFrom(cr);
            return c;
        }

        public static implicit operator DataRow(Company c)
        {
            return ConvertToCompanyRow(c);
        }

        public static implicit operator garsaTraDataSet.CompanyRow(Company c)
        {
            return ConvertToCompanyRow(c);
        }

        public  void ConvertFrom(garsaTraDataSet.CompanyRow cr)
        {
            // Clear disposes the logo and child objects first, so a null row leaves an emptied
            // company that keeps its company GUID.
            Clear();
            if (cr != null)
            {
                // Fields are written directly rather than through the setters, so a conversion
                // leaves the changed flag as it was.
                _AddressGUID = new Guid(cr.AddressGUID);
                _CompanyID = cr.CompanyID;
                _Name = cr.Name;
                _Notes = cr.Notes;
                // Tested through the untyped indexer because the logo column may hold DBNull,
                // which the typed Logo accessor does not accept.
                if (cr["Logo"] == DBNull.Value)
                {
                    _Logo = null;
                }
                else
                {
                    _Logo = Images.ConvertImage(cr.Logo);
                }
            }
        }

        private static garsaTraDataSet.CompanyRow ConvertToCompanyRow(Company c)
        {
            // A fresh table supplies the company schema for building a standalone row.
            garsaTra.DataLayer.garsaTraDataSet.CompanyDataTable dt = garsaTra.DataLayer.Company.NewDataTable();
            garsaTraDataSet.CompanyRow cr = null;

            try
            {
                // The logo is passed as null here and set just below, so a missing logo ends up as
                // DBNull.
                cr = dt.AddCompanyRow(c.CompanyGUID.ToString(), c.CompanyID, c.Name, c.AddressGUID.ToString(), c.Notes, null);
                if (c.Logo == null)
                {
                    cr["Logo"] = DBNull.Value;
                }
                else
                {
                    cr.Logo = Images.ConvertImage(c.Logo);
                }
            }
            catch (Exception x)
            {
                Log.Error(x.Message);
                throw x;
            }
            finally
            {
                dt.Dispose();
                dt = null;
            }
            return cr;
        }
        #endregion
        #region CRUD
        public void Delete()
        {
        }

        public void Update()
        {
            Add();
        }

        public void Add()
        {
            // Child objects are saved before the company row is built from AddressGUID. An address
            // without a GUID is added, and any other address is updated.
            if (_Address != null && _Address.Changed)
            {
                if (_Address.AddressGUID == System.Guid.Empty)
                {
                    _Address.Add();
                }
                else
                {
                    _Address.Update();
                }
            }
            if (_ContactInfo != null && _ContactInfo.Changed)
            {
                _ContactInfo.Save();
            }

            // A new GUID is only generated when the key is empty; otherwise the preset or loaded
            // key is kept.
            if (_CompanyGUID == System.Guid.Empty)
            {
                _CompanyGUID = System.Guid.NewGuid();
            }
            garsaTra.DataLayer.Company c = new garsaTra.DataLayer.Company();
            // The cast runs ConvertToCompanyRow, so the row handed to the data layer holds the
            // current field values.
            c.Update((garsaTraDataSet.CompanyRow)this);
            c = null;
            _Changed = false;
        }
        #endregion

        public bool Changed
        {
            get { return _Changed; }
        }

        public DataRow DataRow
        {
            // The implicit conversion builds a new row on every read, so edits made to it do not
            // flow back into this object.
            get { return this; }
        }

        public void Clear()
        {
            // Releases the logo, address and contact info; the company GUID and the changed flag
            // are left untouched.
            this.Dispose();
            _AddressGUID = System.Guid.Empty;
            _CompanyID = "";
            _Name = "";
            _Notes = "";
            _Logo = null;
        }

        public DataTable DataTable
        {
            get { return null; }
        }

        public void Load()
        {
            garsaTra.DataLayer.Company c = new garsaTra.DataLayer.Company();
            // Reads the row for the current company GUID and copies it in through ConvertFrom.
            ConvertFrom(c.Load(_CompanyGUID));
            c = null;
        }

        public void Dispose()
        {
            if (_Logo != null)
            {
                _Logo.Dispose();
                _Logo = null;
            }
            if (_Address != null)
            {
                _Address.Dispose();
                _Address = null;
            }
            if (_ContactInfo != null)
            {
                _ContactInfo.Dispose();
                _ContactInfo = null;
            }
        }
        #endregion
    }
}
