/*
 * Business object for one site record. It holds the row's fields and tracks edits through a
 * changed flag that the property setters raise, and it converts to and from the typed SiteRow
 * through implicit operators. The related address, contact information, category and images are
 * created the first time their properties are read and are kept in step with the site or address
 * GUID. Load fetches a row by name or GUID and copies it in through ConvertFrom. Add and Update
 * save changed children and the site row in an order that lets a GUID assigned to one reach the
 * others, and the GUIDUpdated delegate, when set, is told of a new site GUID.
 */
using System;
using System.Data;
using garsaTra.Logging;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.EntityFramework;

namespace garsaTra
{
    /// <summary>
    /// Site
    /// </summary>
    #region Class
    public class Site : IDataModifiable, IDisplay
    {
        #region Private Member Vairables

        private Guid m_guidSiteGUID = Guid.Empty;
        private string m_strName = "";
        private string m_strSiteNumber = "";
        private Guid m_guidAddressGUID = Guid.Empty;
        private string m_strContactName = "";
        /// <summary>
        /// Status starts at 1. Clear resets it to 1, and Display treats only 0 as inactive.
        /// </summary>
        private short m_sStatus = 1;
        private string m_strNotes = "";
        private Address _address;
        private ContactInformation _contactInfo;
        /// <summary>
        /// -1 is the value for no device type. ConvertFrom uses it when the column is null.
        /// </summary>
        private short _deviceTypeID = -1;
        private decimal _cost = 0;
        private Category _category = null;
        private SiteImages _siteImages = null;
        private bool _certified = false;
        /// <summary>
        /// Set by the setters when a value differs and by AddressChanged. Load, Add, Update, Delete
        /// and the GUID setter clear it.
        /// </summary>
        private bool m_blnChanged = false;
        /// <summary>
        /// Callback told of a new site GUID by ConvertFrom and Add. Clear leaves it in place, so it
        /// survives reloads.
        /// </summary>
        private GUIDUpdated m_delIDUpdated;
        /// <summary>
        /// The default comes from the DaylightSavingTime setting, both in the parameterless
        /// constructor and in Clear.
        /// </summary>
        private bool _followsDST = false;

        #endregion

        #region Constructors
        /// <summary>
        /// Construct a Site object
        /// </summary>
        public Site()
        {
            // The GUID constructor skips this read, but its Load reaches Clear through ConvertFrom
            // and then takes the value from the row.
            using (Settings settings = new Settings())
            {
                _followsDST = settings.DaylightSavingTime;
            }
        }

        /// <summary>
        /// Construct and load a Site object
        /// </summary>
        /// <param name="SiteGUID"></param>
        public Site(Guid SiteGUID)
        {
            // Load throws RecordNotFound when the GUID is empty or matches no row, so this
            // constructor returns only with a loaded site.
            m_guidSiteGUID = SiteGUID;
            this.Load();
        }
        #endregion

        #region Implementation IDataModifiable

        public GUIDUpdated GUIDUpdated
        {
            set { m_delIDUpdated = value; }
        }

        public bool Changed
        {
            get { return m_blnChanged; }
        }

        #endregion

        #region Properties

        public Guid SiteGUID
        {
            get { return m_guidSiteGUID; }
            set
            {
                if (m_guidSiteGUID != value)
                {
                    m_blnChanged = true;
                }
                m_guidSiteGUID = value;
            }
        }

        public string Name
        {
            get { return m_strName; }
            set
            {
                // The comparison uses the untrimmed value. Setting " Main " over a stored "Main"
                // therefore marks the site changed even though the stored text stays "Main". A
                // null value throws on Trim, and the same holds for the other trimmed string
                // setters.
                if (m_strName != value)
                {
                    m_blnChanged = true;
                }
                m_strName = value.Trim();
            }
        }

        public string SiteNumber
        {
            get { return m_strSiteNumber; }
            set
            {
                if (m_strSiteNumber != value)
                {
                    m_blnChanged = true;
                }
                m_strSiteNumber = value.Trim();
            }
        }

        public Guid AddressGUID
        {
            get { return m_guidAddressGUID; }
            set
            {
                if (m_guidAddressGUID != value)
                {
                    m_blnChanged = true;
                }
                m_guidAddressGUID = value;
            }
        }

        public string ContactName
        {
            get { return m_strContactName; }
            set
            {
                if (m_strContactName != value)
                {
                    m_blnChanged = true;
                }
                m_strContactName = value.Trim();
            }
        }

        public short Status
        {
            get { return m_sStatus; }
            set
            {
                if (m_sStatus != value)
                {
                    m_blnChanged = true;
                }
                m_sStatus = value;
            }
        }

        public string Notes
        {
            get { return m_strNotes; }
            set
            {
                if (m_strNotes != value)
                {
                    m_blnChanged = true;
                }
                m_strNotes = value.Trim();
            }
        }

        /// <summary>
        /// Setting the device type does not raise the changed flag; Certified behaves the same way.
        /// </summary>
        public short DeviceTypeID
        {
            get { return _deviceTypeID; }
            set { _deviceTypeID = value; }
        }

        public decimal Cost
        {
            get { return _cost; }
            set
            {
                if (value != _cost)
                {
                    m_blnChanged = true;
                }
                _cost = value;
            }
        }

        public bool Certified
        {
            get { return _certified; }
            set { _certified = value; }
        }

        public bool FollowsDST
        {
            get { return _followsDST; }
            set
            {
                if (value != _followsDST)
                {
                    m_blnChanged = true;
                }
                _followsDST = value;
            }
        }
        #endregion

        #region Objects
        public Address Address
        {
            get
            {
                if (_address == null)
                {
                    _address = new Address();
                    // The callback sends GUIDs reported by the address back through the
                    // AddressGUID setter. An address added with a new GUID then marks the site
                    // changed and lands in the row built afterwards.
                    _address.GUIDUpdated = new GUIDUpdated(AddressGUIDUpdated);
                    // An empty GUID means the site has no address yet, so a blank address is
                    // prepared for entry instead of loaded.
                    if (m_guidAddressGUID != Guid.Empty)
                    {
                        _address.Load(m_guidAddressGUID);
                    }
                    else
                    {
                        _address.Clear();
                    }
                }
                // Reloads when AddressGUID changed after the address was created, for example
                // after ConvertFrom brought in another site, so the returned address matches the
                // row.
                if (m_guidAddressGUID != _address.AddressGUID)
                {
                    _address.Load(m_guidAddressGUID);
                }
                return _address;
            }
        }

        public ContactInformation ContactInformation
        {
            get
            {
                if (_contactInfo == null)
                {
                    _contactInfo = new ContactInformation(HolderType.Site, m_guidSiteGUID);
                }
                // If the site GUID changed since the first read, for example after Add assigned a
                // new one or Load brought in another site, the contact data is moved to the new
                // holder and reloaded.
                if (m_guidSiteGUID != _contactInfo.HolderGUID)
                {
                    _contactInfo.HolderGUID = m_guidSiteGUID;
                    _contactInfo.Load();
                }
                return _contactInfo;
            }
        }

        public Category Category
        {
            get
            {
                if (_category == null)
                {
                    _category = new Category();
                    try
                    {
                        Category.LoadByHolderGUID(m_guidSiteGUID);
                    }
                    catch (RecordNotFound ex)
                    {
                        Category.Clear();
                        Log.Information(ex.Message);
                    }
                }
                return _category;
            }
        }

        public SiteImages SiteImages
        {
            get
            {
                // Loaded once for the GUID current at first read. Unlike Address and
                // ContactInformation, it is not reloaded when the site GUID later changes.
                if (_siteImages == null)
                {
                    _siteImages = new SiteImages(m_guidSiteGUID);
                    _siteImages.Load();
                }
                return _siteImages;
            }
        }
        #endregion

        #region Methods

        public override string ToString()
        {
            return m_strName;
        }

        /// <summary>
        /// Child objects are cleared in place rather than dropped, so the instances stay attached
        /// to this site; the category is dropped, so the next read loads it for the new site.
        /// </summary>
        public void Clear()
        {
            if (_siteImages != null)
            {
                _siteImages.Clear();
            }
            if (_category != null)
            {
                _category.Clear();
                _category = null;
            }
            if (_contactInfo != null)
            {
                _contactInfo.Clear();
            }
            if (_address != null)
            {
                _address.Clear();
            }
            // Field values match the initializers, including Status 1 and device type -1. The
            // changed flag and the GUID callback are left as they are.
            m_guidSiteGUID = Guid.Empty;
            m_strName = "";
            m_strSiteNumber = "";
            m_guidAddressGUID = Guid.Empty;
            m_strContactName = "";
            m_sStatus = 1;
            m_strNotes = "";
            _deviceTypeID = -1;
            _cost = 0;
            _certified = false;
            using (Settings settings = new Settings())
            {
                _followsDST = settings.DaylightSavingTime;
            }
        }

        /// <summary>
        /// The new site's constructor reads settings, then ConvertFrom overwrites every field, so
        /// the result has the changed flag false.
        /// </summary>
        public static implicit operator Site(garsaTraDataSet.SiteRow sr)
        {
            Site site = new Site();
            site.ConvertFrom(sr);
            return site;
        }
        /// <summary>
        /// Both row conversions go through ConvertToSiteRow, so each cast builds a fresh row.
        /// </summary>
        public static implicit operator garsaTraDataSet.SiteRow(Site s)
        {
            return (ConvertToSiteRow(s));
        }
        public static implicit operator DataRow(Site s)
        {
            return (ConvertToSiteRow(s));
        }
        public void ConvertFrom(garsaTraDataSet.SiteRow sr)
        {
            // The callback fires before Clear, only when the row's GUID differs from the current
            // one and a callback is set. Reloading the same GUID does not fire it.
            if ((new Guid(sr.SiteGUID) != m_guidSiteGUID) && (m_delIDUpdated != null))
            {
                m_delIDUpdated(new Guid(sr.SiteGUID));
            }
            Clear();
            m_guidSiteGUID = new Guid(sr.SiteGUID);
            m_strName = sr.Name;
            m_strSiteNumber = sr.SiteNumber;
            // An empty address string maps to Guid.Empty, which makes the Address property hand
            // out a blank address.
            m_guidAddressGUID = sr.AddressGUID.Length == 0 ? Guid.Empty : new Guid(sr.AddressGUID);
            m_strContactName = sr.ContactName;
            m_sStatus = sr.Status;
            m_strNotes = sr.Notes;
            _certified = sr.Certified;
            // Nullable columns fall back to fixed values: DST false rather than the settings
            // value, cost 0 and device type -1.
            _followsDST = (sr.IsFollowsDSTNull() ? false : sr.FollowsDST);
            _cost = sr.IsCostNull() ? 0 : sr.Cost;
            _deviceTypeID = sr.IsDeviceTypeIDNull() ? (short)-1 : sr.DeviceTypeID;
        }
        /// <summary>
        /// Builds the row in a new table obtained from the data layer, with audit columns filled
        /// from UserContext.
        /// </summary>
        private static garsaTraDataSet.SiteRow ConvertToSiteRow(Site s)
        {
            garsaTraDataSet.SiteDataTable dt = null;
            garsaTraDataSet.SiteRow sr = null;
            try
            {
                dt = garsaTra.DataLayer.Sites.NewDataTable();
                // Reading s.Category here runs the category's lazy load if it has not been read
                // yet, so a conversion can query the database.
                sr = dt.AddSiteRow(
                    s.SiteGUID.ToString(),
                    "S",
                    s.Name,
                    s.SiteNumber,
                    s.AddressGUID.ToString(),
                    s.ContactName,
                    s.Status,
                    s.Cost,
                    s.Notes,
                    s.DeviceTypeID,
                    s.Category.Description,
                    (short)0,
                    (short)0,
                    0,
                    s.Certified,
                    s.FollowsDST,
                    UserContext.LoggedInUser,
                    (short)UserContext.DeviceType,
                    UserContext.DeviceName);
                // AddSiteRow received Guid.Empty in this case. ByGUID is replaced with DBNull, so
                // no user is recorded.
                if (UserContext.LoggedInUser == Guid.Empty)
                {
                    sr["ByGUID"] = DBNull.Value;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and rethrown; the finally block disposes the
                // table on both paths.
                Log.Warning(ex.Message);
                throw ex;
            }
            finally
            {
                dt.Dispose();
                dt = null;
            }
            return (sr);
        }



        /// <summary>
        /// Marks the site changed on request, for example after its address was edited through the
        /// Address property.
        /// </summary>
        public void AddressChanged()
        {
            m_blnChanged = true;
        }

        #endregion

        #region Support Method

        /// <summary>
        /// Goes through the AddressGUID setter, so a different GUID raises the changed flag.
        /// </summary>
        private void AddressGUIDUpdated(Guid Guid)
        {
            this.AddressGUID = Guid;
        }

        #endregion

        #region Database Methods
        /// <summary>
        /// The address is saved first, so a new address GUID reaches AddressGUID through the
        /// callback before the row is built. The site GUID is then created if empty and the row is
        /// written. Only after that are contact information, category and images saved under that
        /// GUID.
        /// </summary>
        public void Add()
        {
            if ((_address != null) && _address.Changed)
            {
                if (_address.AddressGUID == Guid.Empty)
                {
                    _address.Add();
                }
                else
                {
                    _address.Update();
                }
            }
            if (m_guidSiteGUID == Guid.Empty)
            {
                // A new site with an empty GUID gets a fresh one here. That GUID goes into the
                // row, then to the callback and the child saves.
                m_guidSiteGUID = Guid.NewGuid();
            }
            garsaTra.DataLayer.Site site = new garsaTra.DataLayer.Site();
            site.Add((garsaTraDataSet.SiteRow)this);
            if (m_delIDUpdated != null)
            {
                m_delIDUpdated(m_guidSiteGUID);
            }
            if ((_contactInfo != null) && _contactInfo.Changed)
            {
                _contactInfo.Save(HolderType.Site, m_guidSiteGUID);
            }
            if ((_category != null) && _category.Changed)
            {
                _category.AssignToHolder(m_guidSiteGUID);
                // Disposing and dropping the category makes the next read of Category load it
                // again from the database.
                _category.Dispose();
                _category = null;
            }
            if ((_siteImages != null) && _siteImages.Changed)
            {
                _siteImages.SiteGUID = m_guidSiteGUID;
                _siteImages.Update();
            }
            site = null;
            m_blnChanged = false;
        }

        /// <summary>
        /// Children are saved before the site row. Saving the address first lets a newly added
        /// address's GUID reach AddressGUID before the row is built at the end. Unlike Add, contact
        /// information is saved with the holder it already has.
        /// </summary>
        public void Update()
        {
            if ((_address != null) && _address.Changed)
            {
                if (_address.AddressGUID == Guid.Empty)
                {
                    _address.Add();
                }
                else
                {
                    _address.Update();
                }
            }
            if ((_contactInfo != null) && _contactInfo.Changed)
            {
                _contactInfo.Save();
            }
            if ((_category != null) && _category.Changed)
            {
                _category.AssignToHolder(m_guidSiteGUID);
                _category.Dispose();
                _category = null;
            }
            if ((_siteImages != null) && _siteImages.Changed)
            {
                _siteImages.SiteGUID = m_guidSiteGUID;
                _siteImages.Update();
            }
            garsaTra.DataLayer.Site site = new garsaTra.DataLayer.Site();
            site.Update((garsaTraDataSet.SiteRow)this);
            site = null;
            m_blnChanged = false;
        }

        /// <summary>
        /// Deletes the row by the current GUID and then resets every field, leaving a blank object
        /// with the changed flag false.
        /// </summary>
        public void Delete()
        {
            garsaTra.DataLayer.Site site = new garsaTra.DataLayer.Site();
            site.Delete(m_guidSiteGUID);
            Clear();
            site = null;
            m_blnChanged = false;
        }

        /// <summary>
        /// The Address and ContactInformation getters load these objects on demand, so their
        /// deletes act on the records tied to this site even if they were never read. The site row
        /// is removed last.
        /// </summary>
        public void Delete(bool SubItems)
        {
            Address.Delete();
            ContactInformation.Delete();
            ContactInformation.Save();
            Delete();
        }

        public DataRow DataRow
        {
            get
            {
                // Each read builds a new row through the implicit DataRow conversion.
                return (this);
            }
        }

        /// <summary>
        /// A non-empty name takes precedence over the GUID. Load("North") clears the GUID and
        /// searches by name, while Load(guid) clears the name and searches by GUID. Only the first
        /// matching row is used.
        /// </summary>
        public void Load()
        {
            garsaTraDataSet.SiteDataTable dt = null;
            garsaTra.DataLayer.Sites s = null;
            if ((m_guidSiteGUID == Guid.Empty) && (m_strName.Length == 0))
            {
                throw new RecordNotFound("No SiteGUID or Name was spevified", m_guidSiteGUID);
            }
            try
            {
                s = new garsaTra.DataLayer.Sites();
                if (m_strName.Length == 0)
                    dt = s.Load(m_guidSiteGUID);
                else
                    dt = s.Load(m_strName);

                if (dt.Rows.Count > 0)
                {
                    garsaTraDataSet.SiteRow sr = (garsaTraDataSet.SiteRow)dt.Rows[0];
                    ConvertFrom(sr);
                    sr = null;
                }
                else
                {
                    throw new RecordNotFound("Invalid SiteGUID or Name", m_guidSiteGUID);
                }
                m_blnChanged = false;
            }
            catch (Exception ex)
            {
                // Every failure, including both not-found cases, is logged at information level
                // and rethrown. Both tables are disposed either way.
                Log.Information(ex.Message);
                throw ex;
            }
            finally
            {
                if (dt != null)
                {
                    dt.Dispose();
                    dt = null;
                }
                if (s != null)
                {
                    s.Dispose();
                    s = null;
                }
            }
        }

        public void Load(string Name)
        {
            Clear();
            m_strName = Name.Trim();
            this.Load();
        }

        public void Load(Guid SiteGUID)
        {
            Clear();
            m_guidSiteGUID = SiteGUID;
            this.Load();
        }

        public DataTable DataTable
        {
            // Always null; a single site exposes its data through DataRow.
            get { return (null); }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Children are disposed and dropped, so a later read of their properties builds and loads
        /// new instances.
        /// </summary>
        public void Dispose()
        {
            if (_siteImages != null)
            {
                _siteImages.Dispose();
                _siteImages = null;
            }
            if (_category != null)
            {
                _category.Dispose();
                _category = null;
            }
            if (_address != null)
            {
                _address.Dispose();
                _address = null;
            }
            if (_contactInfo != null)
            {
                _contactInfo.Dispose();
                _contactInfo = null;
            }
        }
        #endregion

        #region IDisplay Members
        /// <summary>
        /// Property evaluates the current status of this Site and returns a value suitable for 
        /// diisplaying purposes.
        /// </summary>
        public string Display
        {
            get
            {
                // Only status 0 reads as inactive. The default of 1 and any other value give an
                // empty string.
                if (Status == 0)
                {
                    return "Inactive";
                }
                else
                {
                    return "";
                }
            }
        }
        #endregion

        #region ISecured members
        public Guid GUID
        {
            get
            {
                return (m_guidSiteGUID);
            }
            set
            {
                // Unlike SiteGUID, this setter never marks the site changed, and it also clears
                // any pending changed flag.
                m_guidSiteGUID = value;
                m_blnChanged = false;
            }
        }
        #endregion
    }
    #endregion
}
