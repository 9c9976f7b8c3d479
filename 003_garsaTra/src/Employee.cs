/*
 * Holds one employee record in memory, tracks edits through a shared changed flag, and moves the
 * record to and from the typed garsaTraDataSet employee row that the DataLayer classes read and
 * write. Loading goes through Load or one of the login and PIN lookups. Each of these takes the
 * first returned row and hands it to ConvertFrom, which resets every field through Clear before
 * copying the columns in. Add and Update persist the loaded child objects and the employee row
 * itself; the implicit conversion builds that row fresh from the properties and UserContext.
 * Address, contact information, category and image are created on first access and kept in step
 * with the current employee or address GUID.
 */
using System;
using System.Data;
using System.Drawing;
using garsaTra.Common;
using garsaTra.Logging;
using garsaTra.DataLayer;
using garsaTra.Security;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace garsaTra
{
    /// <summary>
    /// Most setters compare the incoming value with the stored field and raise _changed only when
    /// they differ. Add, Update, Delete and every load reset the flag to false afterwards.
    /// </summary>
    public class Employee : IDataModifiable,IDisplay
    {
        #region Private Variables
        // Key
        Guid _employeeGUID = Guid.Empty;
        string _employeeNumber = String.Empty;
        // Person Information
        string _ssn = String.Empty;            
        string _prefix = String.Empty;               
        string _firstName = String.Empty;
        string _middleName = String.Empty; 
        string _lastName = String.Empty;
        string _suffix = String.Empty;      
        /// <summary>
        /// Cached display name; empty means DisplayName builds one from the name parts. ConvertFrom
        /// fills it from the row, each name setter empties it on change, and Load uses it as the
        /// lookup key when no GUID is set.
        /// </summary>
        string _displayName = String.Empty;
        // Address       
        Guid _addressGUID = Guid.Empty;
        // Employee Information
        short _titleID = 0;
        short _languageID = 0;
        /// <summary>
        /// new DateTime(0) is tick 0, the value Clear restores for both dates. ConvertToEmployeeRow
        /// writes dates through ToDB, and ConvertFrom reads them back through DBToDateTime.
        /// </summary>
        DateTime _dob = new DateTime(0);
        DateTime _hireDate = new DateTime(0);
        /// <summary>
        /// Status starts at 1. A value of 0 makes Display report "Inactive", and Add forces 0 when
        /// the license is over its limit.
        /// </summary>
        short _status = 1;
        string _notes = String.Empty;
        bool _changed = false;
        EmployeeType _type = EmployeeType.Employee;
        string _pin = string.Empty;
        /// <summary>
        /// -1 pairs with a null DeviceTypeID column: ConvertFrom maps a null column to -1, and
        /// Clear restores -1.
        /// </summary>
        short _deviceTypeID = -1;
        decimal _cost = 0;
        LoginType _loginTypeID = LoginType.NoLogin;
        string _login = string.Empty;
        /// <summary>
        /// Holds what the Password setter hashed or what ConvertFrom copied from the row. Empty
        /// means no password, which ConvertToEmployeeRow writes as DBNull.
        /// </summary>
        string _password = string.Empty;
        bool _hasEquipment = false;
        bool _hasBudget = false;
        /// <summary>
        /// Null until set. ConvertFrom stores Guid.Empty rather than null when the column is null,
        /// and ConvertToEmployeeRow writes Guid.Empty for null, so both cases reach the row as
        /// Guid.Empty.
        /// </summary>
        Guid? _PocketClock_SecurityRoleGUID = null;
        #endregion
        #region Constructors
        public Employee()
        {

        }

        /// <summary>
        /// Loads at once by GUID. Load throws RecordNotFound when no row matches, so this
        /// constructor can throw.
        /// </summary>
        public Employee(Guid EmployeeGUID)
        {
            _employeeGUID = EmployeeGUID;
            Load();
        }
        #endregion  
        #region Event Handlers
        /// <summary>
        /// Invoked with the employee GUID after Add saves the row. ConvertFrom also invokes it when
        /// it loads a row whose GUID differs from the current one.
        /// </summary>
        GUIDUpdated _guidUpdated;
        public GUIDUpdated GUIDUpdated { set { _guidUpdated = value; } }
        #endregion
        #region Public Properties
        public bool Changed
        {
            get { return _changed; }
            set { _changed = value; }
        }

        public Guid EmployeeGUID
        {
            get { return _employeeGUID; }
            set
            {
                // Unlike the GUID property, this setter raises _changed only when the value
                // differs.
                if (_employeeGUID != value)
                {
                    _changed = true;
                }
                _employeeGUID = value;
            }
        }

        public string EmployeeNumber
        {
            get { return _employeeNumber; }
            set
            {
                // The comparison uses the untrimmed value. Assigning "A1 " over "A1" therefore
                // raises _changed even though the stored value stays "A1". A null value throws at
                // Trim.
                if (_employeeNumber != value)
                {
                    _changed = true;
                }

                _employeeNumber = value.Trim();
            }
        }

        public string SSN
        {
            get { return _ssn; }
            set
            {
                // Uses the same untrimmed comparison and trim as EmployeeNumber.
                if (_ssn != value)
                {
                    _changed = true;
                }

                _ssn = value.Trim();
            }
        }

        /// <summary>
        /// HasEquipment, HasBudget and the security role GUID below are plain setters that leave
        /// _changed alone. Changing only these leaves Changed false.
        /// </summary>
        public bool HasEquipment
        {
            get { return _hasEquipment; }
            set { _hasEquipment = value; }
        }

        public bool HasBudget
        {
            get { return _hasBudget; }
            set { _hasBudget = value; }
        }

        public Guid? PocketClock_SecurityRoleGUID
        {
            get { return _PocketClock_SecurityRoleGUID; }
            set { _PocketClock_SecurityRoleGUID = value; }
        }
        #region Names and Related
        public string Prefix
        {
            get { return _prefix; }
            set
            {
                // Each name-part setter empties the cached _displayName on change, so DisplayName
                // regenerates from the current parts.
                if (_prefix != value)
                {
                    _changed = true;
                    _displayName = string.Empty;
                }
                _prefix = value.Trim();
            }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName != value)
                {
                    _changed = true;
                    _displayName = string.Empty;
                }
                _firstName = value.Trim();
            }
        }

        public string MiddleName
        {
            get { return _middleName; }
            set
            {
                if (_middleName != value)
                {
                    _changed = true;
                    _displayName = string.Empty;
                }
                _middleName = value.Trim();
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName != value)
                {
                    _changed = true;
                    _displayName = string.Empty;
                }
                _lastName = value.Trim();
            }
        }

        public string Suffix
        {
            get { return _suffix; }
            set
            {
                if (_suffix != value)
                {
                    _changed = true;
                    _displayName = string.Empty;
                }
                _suffix = value.Trim();
            }
        }

        public decimal Cost
        {
            get { return _cost; }

            set
            {
                if (_cost != value)
                {
                    _changed = true;
                }
                _cost = value;
            }
        }

        public string PIN
        {
            get { return _pin; }

            set
            {
                // Unlike the other string setters, this one assigns the field only when the value
                // differs. It stores the trimmed text as given, without the Base64 encoding that
                // SetPIN applies.
                if (_pin != value)
                {
                    _pin = value.Trim();
                    _changed = true;
                }

            }
        }

        public LoginType LoginType
        {
            get { return _loginTypeID; }

            set
            {
                if (_loginTypeID != value)
                {
                    _loginTypeID = value;
                    _changed = true;
                }

            }
        }

        public string Login
        {
            get { return _login; }

            set
            {
                // Login is stored untrimmed.
                if (_login != value)
                {
                    _login = value;
                    _changed = true;
                }
            }
        }

        public string Password
        {
            get { return _password; }

            set
            {
                // Whitespace-only input gives an empty value, which clears the password. Any other
                // input is hashed untrimmed with Encryption.OneWayHash, the same hash
                // LoadByLoginPassword applies before its lookup. _changed is raised only when the
                // resulting value differs from the stored one.
                string hashValue = String.Empty;
                if (value.Trim().Length > 0)
                {
                    hashValue = Encryption.OneWayHash(value);
                }
                if (_password != hashValue)
                {
                    _password = hashValue;
                    _changed = true;
                }
            }
        }


        public override string ToString()
        {
            return DisplayName;
        }

        public string DisplayName
        {
            get
            {
                // A non-empty cached name from the row wins. Otherwise the name is generated from
                // the parts in the order UserSettings.LastNameFirst selects. The generated value
                // is not stored, so each call regenerates it.
                string displayName = _displayName.Trim();
                if (displayName.Length == 0)
                {
                    displayName = StringManipulation.GenerateEmployeeDisplayName(UserSettings.LastNameFirst,
                                                            _prefix, _firstName, _middleName,
                                                            _lastName, _suffix);
                }
                return displayName;
            }
        }

        /// <summary>
        /// The display name with the employee number, as the ID display setting shows them (017's device list).
        /// </summary>
        public string IDDisplayName
        {
            get { return CommonMethods.IDDisplayHelper(DisplayName, EmployeeNumber, garsaTra.EntityFramework.EntityDisplayNames.IDDisplaySetting(false)); }
        }

        public short DeviceTypeID
        {
            get { return _deviceTypeID; }

            // No change tracking here; any value, including -1, is stored as is.
            set
            {
                _deviceTypeID = value;
            }
        }

        public Guid AddressGUID
        {
            get { return _addressGUID; }
            set
            {
                // AddressGUIDUpdated routes the address's new GUID through this setter. Saving a
                // new address therefore raises _changed when the GUID differs.
                if (_addressGUID != value)
                {
                    _changed = true;
                }
                _addressGUID = value;
            }
        }
        #endregion
        #region Employee Information

        public short TitleID
        {
            get { return _titleID; }
            set
            {
                if (_titleID != value)
                {
                    _changed = true;
                }
                _titleID = value;
            }
        }

        public short LanguageID
        {
            get { return _languageID; }
            set
            {
                if (_languageID != value)
                {
                    _changed = true;
                }
                _languageID = value;
            }
        }

        public DateTime DOB
        {
            get { return _dob; }
            set
            {
                if (_dob != value)
                {
                    _changed = true;
                }
                _dob = value;
            }
        }

        public DateTime HireDate
        {
            get { return _hireDate; }
            set
            {
                if (_hireDate != value)
                {
                    _changed = true;
                }
                _hireDate = value;
            }
        }

        public short Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _changed = true;
                }
                _status = value;
            }
        }

        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                if (_notes != value)
                {
                    _changed = true;
                }
                _notes = value.Trim();
            }
        }

        public EmployeeType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _changed = true;
                }
                _type = value;
            }
        }
        #endregion
        #endregion
        #region Public Classes
        #region Address
        /// <summary>
        /// Created on the first access to Address and reused after that. Clear empties it but keeps
        /// the instance, while Dispose releases it.
        /// </summary>
        Address _address;
        public Address Address
        {
            get
            {
                // The first access wires the address's GUIDUpdated callback, so an address that
                // receives a GUID on save pushes it into AddressGUID. It then loads the stored
                // address, or starts blank when none is set.
                if (_address == null)
                {
                    _address = new Address();
                    _address.GUIDUpdated = new GUIDUpdated(AddressGUIDUpdated);
                    if (_addressGUID != Guid.Empty)
                    {
                        _address.Load(_addressGUID);
                    }
                    else
                    {
                        _address.Clear();
                    }
                }
                // Reloads whenever AddressGUID has moved away from the loaded address, for example
                // after ConvertFrom loads another employee.
                if (_addressGUID != _address.AddressGUID) // Not the same address
                {
                    _address.Load(_addressGUID);
                }
                return _address;
            }
        }
        #endregion
        #region Contact Information
        ContactInformation _contactInfo;

        public ContactInformation ContactInformation
        {
            get
            {
                if (_contactInfo == null)
                {
                    // Created with the employee GUID that is current at first access, which is
                    // Guid.Empty for an employee not yet saved.
                    _contactInfo = new ContactInformation(HolderType.Employee, _employeeGUID);

                }
                // When the employee GUID has changed since then, the holder is switched and the
                // contact data reloaded for the new employee.
                if (_employeeGUID != _contactInfo.HolderGUID)
                {

                    _contactInfo.HolderGUID = _employeeGUID; _contactInfo.Load();
                }

                return _contactInfo;

            }
        }
        #endregion
        #region Category
        Category _category;
        public Category Category
        {
            get
            {
                if (_category == null)
                {
                    // The calls below go through the Category property, which now returns this new
                    // instance because the field is already set. An employee without a category
                    // raises RecordNotFound, which is logged at information level and leaves an
                    // empty category. The category is not resynced when the GUID changes; instead,
                    // Clear and a save of a changed category set the field to null, so the next
                    // access loads it again.
                    _category = new Category();
                    try
                    {
                        Category.LoadByHolderGUID(_employeeGUID);
                    }
                    catch (RecordNotFound rnf)
                    {
                        Category.Clear();
                        Log.Information(rnf.Message);
                    }
                }
                return _category;
            }
        }
        #endregion
        #region EmployeeImage
        EmployeeImage _employeeImage;
        public EmployeeImage EmployeeImage
        {
            get
            {
                if (_employeeImage == null)
                {
                    // Loaded once by employee GUID and then kept. Clear does not reset it; only
                    // Dispose does.
                    _employeeImage = new EmployeeImage();
                    _employeeImage.Load(_employeeGUID);
                }
                return _employeeImage;
            }
        }
        #endregion
        #endregion
        #region Public Methods
        /// <summary>
        /// Resets every field to the same defaults as the field initializers. The category is
        /// cleared and dropped so that it reloads. Address and contact objects are cleared but
        /// kept, and the image is left as is.
        /// </summary>
        public void Clear()
        {
            if (_category != null)
            {
                _category.Clear();
                _category = null;
            }
            if (_address != null)
            {
                _address.Clear();
            }
            if (_contactInfo != null)
            {
                _contactInfo.Clear();
            }
            _employeeGUID = Guid.Empty;
            _employeeNumber = String.Empty;
            _ssn = String.Empty;
            _prefix = String.Empty;
            _firstName = String.Empty;
            _middleName = String.Empty;
            _lastName = String.Empty;
            _suffix = String.Empty;
            _displayName = String.Empty;
            _addressGUID = Guid.Empty;
            _titleID = 0;
            _languageID = 0;
            _dob = new DateTime(0);
            _hireDate = new DateTime(0);
            _status = 1;
            _notes = String.Empty;
            _changed = false;
            _type = EmployeeType.Employee;
            _deviceTypeID = -1;
            _pin = String.Empty;
            _cost = 0;
            _loginTypeID = LoginType.NoLogin;
            _login = String.Empty;
            _password = string.Empty;
            _hasEquipment = false;
            _hasBudget = false;
            _PocketClock_SecurityRoleGUID = null;
        }

        /// <summary>
        /// Builds a new Employee from a row. ConvertFrom replaces all fields, so the result starts
        /// with Changed false.
        /// </summary>
        public static implicit operator Employee (garsaTraDataSet.EmployeeRow pr)
        {
            Employee e = new Employee();
            e.ConvertFrom(pr);
            return e;
        }

        /// <summary>
        /// Adds a new row to a new EmployeeDataTable from DataLayer.Employees.NewDataTable, passing
        /// values in the order AddEmployeeRow declares its parameters. Reading p.Category here
        /// loads the category from the database if it has not been loaded yet. The audit values
        /// come from UserContext: the logged-in user, device type and device name.
        /// </summary>
        static garsaTraDataSet.EmployeeRow ConvertToEmployeeRow(Employee p)
        {
            garsaTraDataSet.EmployeeDataTable dt = DataLayer.Employees.NewDataTable();
            garsaTraDataSet.EmployeeRow dr = null;
            try
            {
                dr = dt.AddEmployeeRow( p.EmployeeGUID.ToString()
                                                         , "E"
                                                         , p.EmployeeNumber
                                                         , p.SSN
                                                         , p.Prefix
                                                         , p.FirstName
                                                         , p.MiddleName
                                                         , p.LastName
                                                         , p.Suffix
                                                         , p.DisplayName
                                                         , p.AddressGUID.ToString()
                                                         , p.TitleID
                                                         , p.LanguageID
                                                         , p.DOB
                                                         , p.HireDate
                                                         , p.Cost
                                                         , p.Status
                                                         , p.Notes
                                                         , (short)p.Type
                                                         , p.PIN
                                                         , p.DeviceTypeID
                                                         , (short)0
                                                         , p.Category.Description
                                                         , (short)0
                                                         , (long)0 // timestamp
                                                         , (short)p.LoginType
                                                         , p.Login
                                                         , p.Password
                                                         , UserContext.LoggedInUser
                                                         , (short)UserContext.DeviceType
                                                         , UserContext.DeviceName
                                                         , p.HasEquipment
                                                         , p.HasBudget
                                                         , p.PocketClock_SecurityRoleGUID.HasValue 
                                                                    ? p.PocketClock_SecurityRoleGUID.Value 
                                                                    : Guid.Empty);
            // The two dates are reassigned through ToDB after the row is added, so the row holds
            // the converted values rather than the raw DateTime.
            dr["DOB"] = p.DOB.ToDB();
            dr["HireDate"] = p.HireDate.ToDB();
            // An empty logged-in user GUID is written to ByGUID as DBNull rather than as
            // Guid.Empty.
            if (UserContext.LoggedInUser == Guid.Empty)
            {
                dr["ByGUID"] = DBNull.Value;
            }
            // An empty password becomes DBNull. ConvertFrom maps a null Password column back to an
            // empty string.
            if (p.Password.Trim().Length == 0)
            {
                dr["Password"] = DBNull.Value;
            }
            }
            catch (Exception ex)
            {
                // Any failure while building the row is logged as a warning and passed on to the
                // caller.
                Log.Warning(ex.Message);
                throw ex;
            }
            finally
            {
                // The table is disposed whether or not the build succeeded, and the row built in
                // it is still returned.
                dt.Dispose();
                dt = null;
            }
            return dr;
        }

        /// <summary>
        /// Both outgoing conversions build a new row on each call, so the DataRow property and the
        /// casts in Add and Update each produce their own row.
        /// </summary>
        public static implicit operator garsaTraDataSet.EmployeeRow(Employee p)
        {
            return ConvertToEmployeeRow(p);
        }
        public static implicit operator DataRow(Employee p)
        {
            return ConvertToEmployeeRow(p);
        }

        internal void ConvertFrom(garsaTraDataSet.EmployeeRow drEmployee)
        {
            // The callback fires before Clear, with the row's GUID, and only when that GUID
            // differs from the current one. Loading the same employee again does not fire it.
            if ((new Guid(drEmployee.EmployeeGUID)) != _employeeGUID)
            {
                if (_guidUpdated != null)
                {
                    _guidUpdated(new Guid(drEmployee.EmployeeGUID));
                }
            }

            // Clear resets every field and _changed, so any field not copied below keeps its
            // default.
            Clear();
            _employeeGUID = new Guid(drEmployee.EmployeeGUID);
            _employeeNumber = drEmployee.EmployeeNumber;
            _ssn = drEmployee.SSN;
            _prefix = drEmployee.Prefix;
            _firstName = drEmployee.FirstName;
            _middleName = drEmployee.MiddleName;
            _lastName = drEmployee.LastName;
            _suffix = drEmployee.Suffix;
            _displayName = drEmployee.DisplayName;
            // An empty AddressGUID string maps to Guid.Empty, since new Guid throws on an empty
            // string.
            _addressGUID =  drEmployee.AddressGUID.Length ==0?
                                    System.Guid.Empty:new Guid(drEmployee.AddressGUID);
            _titleID = drEmployee.TitleID;
            _languageID = drEmployee.LanguageID;
            _dob = drEmployee["DOB"].DBToDateTime();
            _hireDate = drEmployee["HireDate"].DBToDateTime();
            _status = drEmployee.Status;
            _notes = drEmployee.Notes;
            _type = (EmployeeType) drEmployee.Type;
            // Nullable columns map to the same defaults Clear uses: empty PIN, device type -1,
            // cost 0, NoLogin, empty login and password, and false for both flags.
            _pin = drEmployee.IsPINNull() ? "" : drEmployee.PIN;
            _deviceTypeID = drEmployee.IsDeviceTypeIDNull() ? (short)(-1) : drEmployee.DeviceTypeID;
            _cost = drEmployee.IsCostNull() ? 0 : drEmployee.Cost;
            _loginTypeID = drEmployee.IsLoginTypeIDNull() ? LoginType.NoLogin : (LoginType) drEmployee.LoginTypeID;
            _login = drEmployee.IsLoginNull() ? string.Empty : drEmployee.Login;
            _password = drEmployee.IsPasswordNull() ? string.Empty : drEmployee.Password;
            _hasEquipment = ! drEmployee.IsHasEquipmentNull() && drEmployee.HasEquipment;
            _hasBudget = ! drEmployee.IsHasBudgetNull() && drEmployee.HasBudget;
            _PocketClock_SecurityRoleGUID = drEmployee.IsPocketClock_SecurityRoleGUIDNull() ?
                                                            Guid.Empty : drEmployee.PocketClock_SecurityRoleGUID;
        }
        #region Data Methods
        /// <summary>
        /// A changed address is saved first, so its GUID reaches AddressGUID through the callback
        /// before the employee row is built.
        /// </summary>
        public void Add()
        {
            if (_address != null && _address.Changed)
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
            // A new GUID is generated only when none is set; a GUID the caller supplied is kept.
            if (_employeeGUID == Guid.Empty)
            {
                _employeeGUID = Guid.NewGuid();
            }
            // When the license is over its limit, the employee is still added but saved with
            // Status 0, which Display shows as "Inactive".
            if (LicenseLimitation.HasLimitations && LicenseLimitation.OverLimit)
            {
                Status = 0;
            }

            // The cast runs ConvertToEmployeeRow, so the row carries the GUID and Status set
            // above.
            DataLayer.Employee staff = new DataLayer.Employee();
            staff.Add((garsaTraDataSet.EmployeeRow)this);
            if (_guidUpdated != null)
                _guidUpdated(_employeeGUID);

            // Dependent records are saved only once the employee GUID is final, and each is tied
            // to it: contact data by holder, category by assignment and image by EmployeeGUID. The
            // category is disposed and set to null so that the next access reloads it.
            if (_contactInfo != null && _contactInfo.Changed)
            {
                _contactInfo.Save(HolderType.Employee, _employeeGUID);
            }
            if (_category != null && _category.Changed)
            {
                _category.AssignToHolder(_employeeGUID);
                _category.Dispose();
                _category = null;
            }
            // An image is added only when one was actually set, not merely because the image
            // object was loaded.
            if (_employeeImage != null && _employeeImage.Image != null && _employeeImage.Changed)
            {
                _employeeImage.EmployeeGUID = _employeeGUID;
                _employeeImage.Add();
            }


            _changed = false;
        }

        /// <summary>
        /// Saves the child objects before the employee row. Unlike Add, it does not check the
        /// license limit or invoke GUIDUpdated. Contact information is saved under the holder it
        /// was created or last reloaded with.
        /// </summary>
        public void Update()
        {
            if (_address != null && _address.Changed)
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
            if (_contactInfo != null && _contactInfo.Changed)
            {
                _contactInfo.Save();
            }
            if (_category != null && _category.Changed)
            {
                _category.AssignToHolder(_employeeGUID);
                _category.Dispose();
                _category = null;
            }
            if (_employeeImage != null && _employeeImage.Changed)
            {
                _employeeImage.Update();
            }

            // The row is rebuilt from the current properties and passed to
            // DataLayer.Employee.Update.
            DataLayer.Employee dbEmployee = new DataLayer.Employee();
            dbEmployee.Update((garsaTraDataSet.EmployeeRow)this);

            _changed = false;
        }

        /// <summary>
        /// Deletes by the current GUID and then clears every field, so the object is blank
        /// afterwards.
        /// </summary>
        public void Delete()
        {
            DataLayer.Employee dbEmployee = new DataLayer.Employee();
            dbEmployee.Delete(_employeeGUID);
            _changed = false;

            Clear();
        }

        /// <summary>
        /// Each access builds a new row through the implicit DataRow conversion.
        /// </summary>
        public DataRow DataRow
        {
            get
            {
                return (DataRow) this;
            }
        }

        /// <summary>
        /// Returns null; no table is exposed.
        /// </summary>
        public DataTable DataTable
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The password is hashed with the same OneWayHash the Password setter uses, so the lookup
        /// compares against the stored value. Clear runs first, so a failed lookup leaves the
        /// object blank and throws RecordNotFound carrying Guid.Empty. If several rows match, the
        /// first one wins.
        /// </summary>
        public void LoadByLoginPassword(string login, string password)
        {
            Clear();
            garsaTraDataSet.EmployeeDataTable dt = null;
            DataLayer.Employees dbEmployee = null;
            try
            {
                password = Encryption.OneWayHash(password);
                dbEmployee = new DataLayer.Employees();
                dt = dbEmployee.LoadByLoginPassword(UserSettings.LastNameFirst, login, password);
                if (dt.Rows.Count > 0)
                {
                    garsaTraDataSet.EmployeeRow dr = (garsaTraDataSet.EmployeeRow)dt.Rows[0];

                    ConvertFrom(dr);

                    dr = null;
                }
                else
                {
                    throw new RecordNotFound("Invalid Login/Password", _employeeGUID);
                }
                _changed = false;
            }
            finally
            {
                // The table and the data-layer object are disposed whether the lookup succeeded or
                // threw.
                if (dt != null)
                {
                    dt.Dispose();
                    dt = null;
                }
                if (dbEmployee != null)
                {
                    dbEmployee.Dispose();
                    dbEmployee = null;
                }
            }
        }

        /// <summary>
        /// Encodes the PIN as Base64 of its UTF-8 bytes before the lookup, so "1234" becomes
        /// "MTIzNA==". Use LoadByPINEncoded when the value is already encoded.
        /// </summary>
        public void LoadByPIN(string pin)
        {
            pin = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(pin));
            LoadByPINEncoded(pin);
        }

        /// <summary>
        /// Takes an already-encoded PIN. It follows the same clear, first-row and RecordNotFound
        /// pattern as LoadByLoginPassword, with the message "Invalid PIN".
        /// </summary>
        public void LoadByPINEncoded(string pin)
        {
            Clear();
            garsaTraDataSet.EmployeeDataTable dt = null;
            DataLayer.Employees dbEmployee = null;
            try
            {
                dbEmployee = new DataLayer.Employees();
                dt = dbEmployee.LoadByPIN(UserSettings.LastNameFirst, pin);
                if (dt.Rows.Count > 0)
                {
                    garsaTraDataSet.EmployeeRow dr = (garsaTraDataSet.EmployeeRow)dt.Rows[0];

                    ConvertFrom(dr);

                    dr = null;
                }
                else
                {
                    throw new RecordNotFound("Invalid PIN", _employeeGUID);
                }
                _changed = false;
            }
            finally
            {
                if (dt != null)
                {
                    dt.Dispose();
                    dt = null;
                }
                if (dbEmployee != null)
                {
                    dbEmployee.Dispose();
                    dbEmployee = null;
                }
            }
        }

        /// <summary>
        /// Uses the same encoding as the single-argument LoadByPIN, with the lookup narrowed by
        /// email address.
        /// </summary>
        public void LoadByPIN(string emailAddress, string pin)
        {
            pin = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(pin));
            LoadByPINEncoded(emailAddress, pin);
        }

        /// <summary>
        /// Looks up by email address and encoded PIN together. When nothing matches, it throws
        /// RecordNotFound after Clear has already blanked the object.
        /// </summary>
        public void LoadByPINEncoded(string emailAddress, string pin)
        {
            Clear();
            garsaTraDataSet.EmployeeDataTable dt = null;
            DataLayer.Employees dbEmployee = null;
            try
            {
                dbEmployee = new DataLayer.Employees();
                dt = dbEmployee.LoadByEmailAddressPIN(UserSettings.LastNameFirst, emailAddress, pin);
                if (dt.Rows.Count > 0)
                {
                    garsaTraDataSet.EmployeeRow dr = (garsaTraDataSet.EmployeeRow)dt.Rows[0];

                    ConvertFrom(dr);

                    dr = null;
                }
                else
                {
                    throw new RecordNotFound("Employee not found", _employeeGUID);
                }
                _changed = false;
            }
            finally
            {
                if (dt != null)
                {
                    dt.Dispose();
                    dt = null;
                }
                if (dbEmployee!= null)
                {
                    dbEmployee.Dispose();
                    dbEmployee = null;
                }
            }

        }

        /// <summary>
        /// Encodes the plain PIN the same way LoadByPIN does, so "1234" is checked as "MTIzNA==".
        /// </summary>
        public bool ValidPIN(Guid employeeGUID, string PIN)
        {
            string encodedPIN = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(PIN));
            return ValidPINEncoded(employeeGUID, encodedPIN);
        }

        /// <summary>
        /// An empty or whitespace-only PIN returns true without querying the database; otherwise
        /// the data layer decides for the given employee GUID. Base64 of "" is "", so ValidPIN("")
        /// also returns true, while "   " encodes to "ICAg" and is checked.
        /// </summary>
        public bool ValidPINEncoded(Guid employeeGUID, string PIN)
        {
            bool retValue = true;
            if (PIN.Trim().Length > 0)
            {
                DataLayer.Employee dbEmployee = new DataLayer.Employee();
                retValue = dbEmployee.ValidPIN(employeeGUID,PIN);
                dbEmployee = null;
            }
            return retValue;
        }

        /// <summary>
        /// Checks against the current employee's GUID.
        /// </summary>
        public bool ValidPIN(string PIN)
        {
            return ValidPIN(_employeeGUID, PIN);
        }

        /// <summary>
        /// Passes the stored _pin through the same encoding as ValidPIN(Guid, string) and checks it
        /// for the current employee.
        /// </summary>
        public bool ValidPIN()
        {
           return ValidPIN(_employeeGUID, _pin);
        }

        /// <summary>
        /// Chooses the lookup by what is set: the GUID when it is not empty, otherwise the cached
        /// display name, otherwise first and last name. Fields are not cleared here, which is why
        /// the overloads below clear and set their key first. The first matching row is loaded
        /// through ConvertFrom, and no match throws RecordNotFound.
        /// </summary>
        public void Load()
        {
            garsaTraDataSet.EmployeeDataTable dt = null;
            DataLayer.Employees dbEmployee = null;
            try
            {
                dbEmployee = new DataLayer.Employees();
                if (_employeeGUID == Guid.Empty)
                {
                    if (this._displayName.Length == 0)
                    {
                        dt = dbEmployee.Load(UserSettings.LastNameFirst, _firstName,_lastName);
                    }
                    else
                    {
                        dt = dbEmployee.Load(UserSettings.LastNameFirst, _displayName); // use the displayname
                    }
                }
                else
                {
 
                    dt = dbEmployee.Load(UserSettings.LastNameFirst, _employeeGUID);
                }
                if (dt.Rows.Count > 0)
                {
                    garsaTraDataSet.EmployeeRow dr = (garsaTraDataSet.EmployeeRow)dt.Rows[0];

                    ConvertFrom(dr);
                  
                    dr = null;
                }
                else
                {
                    throw new RecordNotFound("Employee not found", _employeeGUID);
                }
                _changed = false;
            }
            finally
            {
                if (dt != null)
                {
                    dt.Dispose();
                    dt = null;
                }
                if (dbEmployee != null)
                {
                    dbEmployee.Dispose();
                    dbEmployee = null;
                }
            }
        }

        /// <summary>
        /// Each overload clears, sets only its own key and calls Load, so values left from an
        /// earlier record do not steer the lookup. For example, Load("Ann", "Lee") leaves the GUID
        /// and display name empty, so the name branch runs.
        /// </summary>
        public void Load(Guid EmployeeGUID)
        {
            Clear();
            _employeeGUID = EmployeeGUID;
            Load();
        }

        public void Load(string FirstName, string LastName)
        {
            Clear();
            _firstName = FirstName.Trim();
            _lastName = LastName.Trim();
            Load();
        }

        /// <summary>
        /// With the GUID empty and the trimmed display name set, Load takes the display-name
        /// branch. An all-whitespace argument trims to empty and falls back to a first and last
        /// name lookup with empty names.
        /// </summary>
        public void Load(string DisplayName)
        {
            Clear();
            _displayName = DisplayName.Trim();
            Load();
        }
        #endregion
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Disposes each child created on access and sets its field to null, so the next access
        /// recreates it. Scalar fields are left untouched.
        /// </summary>
        public void Dispose()
        {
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
            if (_employeeImage != null)
            {
                _employeeImage.Dispose();
                _employeeImage = null;
            }

        }

        /// <summary>
        /// Passed to the address as its GUIDUpdated callback. Going through the property raises
        /// _changed when the GUID differs.
        /// </summary>
        private void AddressGUIDUpdated(Guid Guid)
        {
            AddressGUID = Guid;
        }

        #endregion

        #region IDisplay Members

        /// <summary>
        /// Only status 0 yields text; every other status, including the default 1, shows an empty
        /// string.
        /// </summary>
        public string Display
        {
            get { return _status == 0 ? "Inactive" : string.Empty; }
        }

        public Guid GUID
        {
            get
            {
                return _employeeGUID;
            }
            // Unlike EmployeeGUID, this setter raises _changed on every assignment, even when the
            // value is unchanged.
            set
            {
                _employeeGUID = value;
                _changed = true;
            }
        }

        #endregion

        /// <summary>
        /// Stores the Base64 of the UTF-8 bytes directly, skipping the PIN setter's trim and
        /// comparison, so _changed is not raised. For example, "1234" is stored as "MTIzNA==".
        /// </summary>
        public void SetPIN(string unencodedPIN)
        {
            _pin = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(unencodedPIN));
        }
    }
}
