/*
 * Keeps the app's preferences in one shared object whose properties mirror named values under a
 * single registry key. The private constructor calls Setup to set the key path and create the key,
 * then Read to load each persisted value, falling back to a per-setting default when the value is
 * absent. Callers change properties in memory and must call Write, or Verify, which ends in Write,
 * for changes to reach the registry; ClearAll deletes the key and reloads the defaults. Typed
 * helpers store bools as DWORD 0/1, dates as tick strings and Guids as strings, so each setting
 * must be read and written with the same helper.
 */
using System;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Status;

using garsaTra.CF.Util;
using garsaTra.CF.Communication;
using garsaTra.CF.Data;
using System.Reflection;
using System.Diagnostics;

namespace RalsaTix
{
    /// <summary>
    /// Some members live only in memory: the App and Current Employee groups and
    /// MostRecentLanguageID are never passed to the registry helpers, so they start empty on each
    /// process start.
    /// </summary>
    public sealed class AppSettings : ISettings
    {
        // ApplicationId of the PocketClock/GPS mode (LoginPanel sets it).
        public const int Productivity = 1;

        #region Members

        // App
        public int ApplicationId { get; set; }
        /// <summary>
        /// ClearAll sets the name to a fixed string and the version from the executing assembly's
        /// version; Read leaves both alone.
        /// </summary>
        public string ApplicationName { get; set; }
        public Version ApplicationVersion { get; set; }
        /// <summary>
        /// ClearAll resets ApplicationId and ApplicationMode to 0.
        /// </summary>
        public Int32 ApplicationMode { get; set; }
        public int ApplicationDpi { get; set; }
        public bool GodMode { get; set; }
        public bool FeaturesChanged { get; set; }

        // Current Employee
        public string EmployeeName { get; set; }
        /// <summary>
        /// Filled from an Employee by SetActiveEmployee, and reset to Guid.Empty when that method
        /// gets null.
        /// </summary>
        public Guid EmployeeGuid { get; set; }
        public Int32 EmployeeLanguage { get; set; }
        public Int64 EmployeePermissions { get; set; }
        public int EmployeeApplicationMask { get; set; }

        // New Behavior Options
        public DefaultEntity DefaultJobsite { get; set; }
        /// <summary>
        /// DefaultJobsite and DefaultActivity are rebuilt as new objects on every Read, so
        /// references taken before a Read or ClearAll no longer track the live settings.
        /// </summary>
        public DefaultEntity DefaultActivity { get; set; }
        public bool ShowCrewConfirmation { get; set; }
        public bool RequireFixForClockMeIn { get; set; }
        public bool AskForOutJobsite { get; set; }
        public bool LogoutAfterClockEvent { get; set; }
        public int MostRecentLanguageID { get; set; }

        // Reader Behavior
        public int WirelessRead { get; set; }
        public bool MarkRecordsCollected { get; set; }
        public bool CollectOnlyMode { get; set; }
        public bool AckedDriveWarning { get; set; }
        public bool AckedDataUsage { get; set; }
        public bool AckedDateTime { get; set; }

        // Sync
        public int AutoSyncDaily {get; set;}
        /// <summary>
        /// Email, Password and DeviceNickname must all be non-empty for IsConfigured to return
        /// true.
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// Persisted under the value name Passwd, not Password.
        /// </summary>
        public string Password { get; set; }
        public string DeviceNickname { get; set; }
        /// <summary>
        /// Must be exactly nine characters for DialupUsername to build a name.
        /// </summary>
        public string DialupPin { get; set; }
        public string DialupPrefix { get; set; }
        public Boolean SaveXml { get; set; }
        public Int32 ConnectionMethod { get; set; }
        public Boolean KeepEvents { get; set; }
        /// <summary>
        /// Picks the endpoint in GetJobClockNetUrl; 4 selects ServerCustomUrl.
        /// </summary>
        public Int32 ServerKind { get; set; }
        public Boolean LastSyncWithGroups { get; set; }
        public string ServerCustomUrl { get; set; }
        public DateTime LastSyncAttempt { get; set; }
        public Boolean ShowDetailedErrors { get; set; }
        public Int32 NetworkPreference { get; set; }
        public DateTime LastLaunchTime { get; set; }

        public Boolean UseGps { get; set; }
        public int EmployeeDisplayOrder { get; set; }
        public Boolean AutoShowSip { get; set; }
        public Boolean AllowBeaming { get; set; }
        public int EmployeeShow { get; set; }
        public int JobsiteShow { get; set; }
        public int ActivityShow { get; set; }
        public int EquipmentShow { get; set; }
        public DateTime LastAutoUpdateCheck { get; set; }
        public Boolean RemappedSideButton { get; set; }
        public Boolean IncreasedBacklightTimeout { get; set; }
        public Boolean CrumbingEnabled { get; set; }
        public Guid MostRecentEmployeeGroupGuid { get; set; }
        public Guid MostRecentJobsiteGroupGuid { get; set; }
        public Guid MostRecentActivityGroupGuid { get; set; }
        public Guid MostRecentEquipmentGroupGuid { get; set; }
        public int IsIncrementalGroupSync { get; set; }
        public Int32 EnableJobClockReader { get; set; }
        public Int32 EnablePocketClock { get; set; }
        public DateTime DaylightSavingsStart { get; set; }
        public DateTime DaylightSavingsEnd { get; set; }
        public int DaylightSavingsDelta { get; set; }

        public DateTime LastSyncDate { get; set; }
        /// <summary>
        /// With no stored value, Read uses Constants.FULL_REFRESH_DATE rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastRefreshDate { get; set; }

        #region Properties
        /// <summary>
        /// Splits a nine-character PIN into three three-character groups and formats them into a
        /// fixed user-name pattern, e.g. PIN 123456789 gives the groups 123, 456 and 789; a null
        /// PIN or any other length yields an empty string.
        /// </summary>
        public string DialupUsername
        {
            get
            {
                if (DialupPin != null && DialupPin.Length == 9)
                {
                    return String.Format("jcn_{0}_{1}_{2}@BAMNET",
                        DialupPin.Substring(0, 3),
                        DialupPin.Substring(3, 3),
                        DialupPin.Substring(6, 3));
                }
                else
                {
                    return "";
                }

            }
        }

        /// <summary>
        /// Prefixes the PIN with p; String.Format renders a null PIN as empty, so the result is
        /// then just p.
        /// </summary>
        public string DialupPassword
        {
            get
            {
               return string.Format("p{0}", DialupPin);
                         
            }
        }

        #endregion

        #endregion

        #region Setup

        /// <summary>
        /// Full path including the HKEY_LOCAL_MACHINE root, the form Registry.GetValue and SetValue
        /// take; calls made on Registry.LocalMachine strip that root prefix first.
        /// </summary>
        private string _prefsKey;

        /// <summary>
        /// Must run before any Get or Set helper, since all of them use _prefsKey; creating the
        /// subkey makes sure the key exists before values are read or written.
        /// </summary>
        private void Setup()
        {
            _prefsKey = "HKEY_LOCAL_MACHINE\\Software\\Mitato\\Mobile\\Prefs";
            // HACK: Somehow the prefs key gets deleted with FS_In_ROM... (??!!)
            Registry.LocalMachine.CreateSubKey(_prefsKey.Replace("HKEY_LOCAL_MACHINE\\", ""));
        }

        #endregion

        #region Construction

        /// <summary>
        /// Setup must come before Read so the key path is set and the key exists before the first
        /// lookup.
        /// </summary>
        private AppSettings()
        {
            Setup();
            Read();
        }

        /// <summary>
        /// The CLR runs a type initializer only once, so every caller of Instance gets the same
        /// object, even across threads.
        /// </summary>
        private static class Nested // Initialized on first reference
        {
            public static readonly AppSettings instance = new AppSettings();
        }

        #endregion

        #region Methods

        public static AppSettings Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// A null employee resets every employee field to its empty value (null name, Guid.Empty,
        /// zeros). Nothing here is written to the registry.
        /// </summary>
        public void SetActiveEmployee(Employee employee)
        {
            if (employee != null)
            {
                this.EmployeeName   = employee.TitleSingle;
                this.EmployeeGuid   = employee.Guid;
                this.EmployeeLanguage = employee.Language;
                this.EmployeePermissions = employee.Permissions;
                this.EmployeeApplicationMask = employee.ApplicationMask;
            }
            else
            {
                this.EmployeeName   = null;
                this.EmployeeGuid   = Guid.Empty;
                this.EmployeePermissions = 0;
                this.EmployeeApplicationMask = 0;
                this.EmployeeLanguage = 0;
            }
        }

        /// <summary>
        /// Returns true only if the delete step ran without throwing; a missing key counts as
        /// cleared. The in-memory reset and reload run even when the delete throws, and Read then
        /// reloads whatever values remain.
        /// </summary>
        public bool ClearAll()
        {
            bool cleared = false;

            try
            {
                // The key is opened only to test that it exists and is closed at once, so the tree
                // delete is skipped when there is nothing to remove.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(_prefsKey.Replace("HKEY_LOCAL_MACHINE\\", ""));
                if (key != null)
                {
                    key.Close();

                    Registry.LocalMachine.DeleteSubKeyTree(_prefsKey.Replace("HKEY_LOCAL_MACHINE\\", ""));
                }
                cleared = true;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the method then returns false.
                LogFile.Instance.AddException(ex);
            }

            // Read does not touch these app-level fields, so they are reset here.
            ApplicationName = "RalsaTix";
            ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version;
            ApplicationId = 0;
            ApplicationMode = 0;
            UsageStat.Instance.AppCode = "EKMO";
            GodMode = false;
            FeaturesChanged = true;

            SetActiveEmployee(null);

            // Setup recreates the deleted key so that Read and later writes have a key to use;
            // Read then fills each persisted property from its default.
            Setup();
            Read();

            return cleared;
        }

        #endregion

        #region Read/Write

        /// <summary>
        /// Each value falls back to the default given here when its registry value is missing, so
        /// these defaults set the state after a fresh install or a ClearAll.
        /// </summary>
        public void Read()
        {
            DefaultJobsite = new DefaultEntity();
            // EntityKind is fixed here because only Guid, Name and IsActive are persisted.
            DefaultJobsite.EntityKind = EntityType.Jobsite;
            DefaultJobsite.Guid = GetGuidValue("DefaultJobsiteGuid", Guid.Empty);
            DefaultJobsite.Name = GetStringValue("DefaultJobsiteName", null);
            DefaultJobsite.IsActive = GetBoolValue("DefaultJobsiteActive", false);

            DefaultActivity = new DefaultEntity();
            DefaultActivity.EntityKind = EntityType.Activity;
            DefaultActivity.Guid = GetGuidValue("DefaultActivityGuid", Guid.Empty);
            DefaultActivity.Name = GetStringValue("DefaultActivityName", null);
            DefaultActivity.IsActive = GetBoolValue("DefaultActivityActive", false);

            // Crew confirmation and logout after a clock event default to on; most other flags
            // default to off.
            ShowCrewConfirmation = GetBoolValue("ShowCrewConfirmation", true);
            RequireFixForClockMeIn = GetBoolValue("RequireFixForClockMeIn", false);
            AskForOutJobsite = GetBoolValue("AskForOutJobsite", false);

            WirelessRead = GetIntValue("WirelessRead", 1);
            MarkRecordsCollected = GetBoolValue("MarkRecordsCollected", true);
            CollectOnlyMode = GetBoolValue("CollectOnlyMode", false);
            AckedDataUsage = GetBoolValue("AckedDataUsage", false);
            AckedDriveWarning = GetBoolValue("AckedDriveWarning", false);
            AckedDateTime = GetBoolValue("AckedDateTime", false);

            LogoutAfterClockEvent = GetBoolValue("LogoutAfterClockEvent", true);

            // AutoSyncDaily defaults to 1 on devices with a phone radio and to 0 otherwise; a
            // stored value overrides either.
            Int32 autosync = 0;
            if(SystemState.PhoneRadioPresent)
            {
                autosync = 1;
            }

            AutoSyncDaily = GetIntValue("AutoSyncDaily", autosync);

            Email = GetStringValue("Email", null);
            Password = GetStringValue("Passwd", null);
            DeviceNickname = GetStringValue("DeviceNickname", null);
            DialupPin = GetStringValue("DialupPin", null);
            DialupPrefix = GetStringValue("DialupPrefix", null);
            SaveXml = GetBoolValue("SaveXml", false);
            ConnectionMethod = GetIntValue("ConnectionMethod", 1);
            KeepEvents = GetBoolValue("KeepEvents", false);
            NetworkPreference = GetIntValue("NetworkPreference", 0);

            // ServerKind defaults to 1, which GetJobClockNetUrl treats as the standard endpoint.
            ServerKind = GetIntValue("ServerKind", 1);
            ServerCustomUrl = GetStringValue("ServerCustomUrl", null);

            LastSyncWithGroups = GetBoolValue("LastSyncWithGroups", false);
            LastSyncAttempt = GetDateTimeValue("LastSyncAttempt", DateTime.MinValue);
            ShowDetailedErrors = GetBoolValue("ShowDetailedErrors", false);
            LastSyncDate = GetDateTimeValue("LastSyncDate", DateTime.MinValue);
            LastRefreshDate = GetDateTimeValue("LastRefreshDate", Constants.FULL_REFRESH_DATE);
            IsIncrementalGroupSync = GetIntValue("IsIncrementalGroupSync", 0);

            // With no stored value, the launch time defaults to the moment of this Read.
            LastLaunchTime = GetDateTimeValue("LastLaunchTime", DateTime.Now);
            UseGps = GetBoolValue("UseGps", true);
            EmployeeDisplayOrder = GetIntValue("EmployeeDisplayOrder", 0);

            // The soft input panel shows automatically by default only when no hardware keyboard
            // is reported.
            AutoShowSip = GetBoolValue("AutoShowSip", !Keyboard.HasKeyboard());
            AllowBeaming = GetBoolValue("AllowBeaming", false);

            EmployeeShow = GetIntValue("EmployeeShow", 0);
            JobsiteShow = GetIntValue("JobsiteShow", 0);
            ActivityShow = GetIntValue("ActivityShow", 0);
            EquipmentShow = GetIntValue("EquipmentShow", 0);

            LastAutoUpdateCheck = GetDateTimeValue("LastAutoUpdateCheck", DateTime.MinValue);

            #region Other Settings
            RemappedSideButton = GetBoolValue("RemappedSideButton", false);
            IncreasedBacklightTimeout = GetBoolValue("IncreasedBacklightTimeout", false);
            CrumbingEnabled = GetBoolValue("CrumbingEnabled", false);

            #endregion

            #region DropDown Most Recent

            MostRecentEmployeeGroupGuid = GetGuidValue("MostRecentEmployeeGroupGuid", Guid.Empty);
            MostRecentJobsiteGroupGuid = GetGuidValue("MostRecentJobsiteGroupGuid", Guid.Empty);
            MostRecentActivityGroupGuid = GetGuidValue("MostRecentActivityGroupGuid", Guid.Empty);
            MostRecentEquipmentGroupGuid = GetGuidValue("MostRecentEquipmentGroupGuid", Guid.Empty);
            
            // Always reset to 0 here; Write never saves it, so it does not survive a reload.
            MostRecentLanguageID = 0;

            #endregion

            #region DayClocker stuff
            EnableJobClockReader = GetIntValue("EnableJobClockReader", 0);
            EnablePocketClock = GetIntValue("EnablePocketClock", 0);
            DaylightSavingsStart = GetDateTimeValue("DaylightSavingsStart", DateTime.MinValue);
            DaylightSavingsEnd = GetDateTimeValue("DaylightSavingsEnd", DateTime.MinValue);
            DaylightSavingsDelta = GetIntValue("DaylightSavingsDelta", 0);        
            #endregion
        }

        /// <summary>
        /// Writes each persisted property back under the same value name and helper that Read uses.
        /// It dereferences DefaultJobsite and DefaultActivity, so it relies on Read having created
        /// them.
        /// </summary>
        public void Write()
        {
            SetGuidValue("DefaultJobsiteGuid", DefaultJobsite.Guid);
            SetStringValue("DefaultJobsiteName", DefaultJobsite.Name);
            SetBoolValue("DefaultJobsiteActive", DefaultJobsite.IsActive);

            SetGuidValue("DefaultActivityGuid", DefaultActivity.Guid);
            SetStringValue("DefaultActivityName", DefaultActivity.Name);
            SetBoolValue("DefaultActivityActive", DefaultActivity.IsActive);

            SetBoolValue("ShowCrewConfirmation", ShowCrewConfirmation);
            SetBoolValue("RequireFixForClockMeIn", RequireFixForClockMeIn);
            SetBoolValue("AskForOutJobsite", AskForOutJobsite);

            SetIntValue("WirelessRead", WirelessRead);
            SetBoolValue("MarkRecordsCollected", MarkRecordsCollected);
            SetBoolValue("CollectOnlyMode", CollectOnlyMode);
            SetBoolValue("AckedDataUsage", AckedDataUsage);
            SetBoolValue("AckedDriveWarning", AckedDriveWarning);
            SetBoolValue("AckedDateTime", AckedDateTime);

            SetIntValue("AutoSyncDaily", AutoSyncDaily);
            SetBoolValue("LogoutAfterClockEvent", LogoutAfterClockEvent);


            SetStringValue("Email", Email);
            SetStringValue("Passwd", Password);
            SetStringValue("DeviceNickname", DeviceNickname);
            SetStringValue("DialupPin", DialupPin);
            SetStringValue("DialupPrefix", DialupPrefix);
            SetBoolValue("SaveXml", SaveXml);
            SetIntValue("ConnectionMethod", ConnectionMethod);
            SetBoolValue("KeepEvents", KeepEvents);
            SetIntValue("NetworkPreference", NetworkPreference);

            SetIntValue("ServerKind", ServerKind);
            SetStringValue("ServerCustomUrl", ServerCustomUrl);

            SetBoolValue("LastSyncWithGroups", LastSyncWithGroups);
            SetDateTimeValue("LastSyncAttempt", LastSyncAttempt);
            SetBoolValue("ShowDetailedErrors", ShowDetailedErrors);
            SetDateTimeValue("LastSyncDate", LastSyncDate);
            SetDateTimeValue("LastRefreshDate", LastRefreshDate);

            SetDateTimeValue("LastLaunchTime", LastLaunchTime);
            SetBoolValue("UseGps", UseGps);
            SetIntValue("EmployeeDisplayOrder", EmployeeDisplayOrder);
            SetBoolValue("AutoShowSip", AutoShowSip);
            SetBoolValue("AllowBeaming", AllowBeaming);
            SetIntValue("EmployeeShow", EmployeeShow);
            SetIntValue("JobsiteShow", JobsiteShow);
            SetIntValue("ActivityShow", ActivityShow);
            SetIntValue("EquipmentShow", EquipmentShow);

            SetDateTimeValue("LastAutoUpdateCheck", LastAutoUpdateCheck);

            SetBoolValue("RemappedSideButton", RemappedSideButton);
            SetBoolValue("IncreasedBacklightTimeout", IncreasedBacklightTimeout);
            SetBoolValue("CrumbingEnabled", CrumbingEnabled);

            SetGuidValue("MostRecentEmployeeGroupGuid", MostRecentEmployeeGroupGuid);
            SetGuidValue("MostRecentJobsiteGroupGuid", MostRecentJobsiteGroupGuid);
            SetGuidValue("MostRecentActivityGroupGuid", MostRecentActivityGroupGuid);
            SetGuidValue("MostRecentEquipmentGroupGuid", MostRecentEquipmentGroupGuid);
            SetIntValue("IsIncrementalGroupSync", IsIncrementalGroupSync);

            SetIntValue("EnableJobClockReader", EnableJobClockReader);
            SetIntValue("EnablePocketClock", EnablePocketClock);
            SetDateTimeValue("DaylightSavingsStart", DaylightSavingsStart);
            SetDateTimeValue("DaylightSavingsEnd", DaylightSavingsEnd);
            SetIntValue("DaylightSavingsDelta",DaylightSavingsDelta);
        }

        /// <summary>
        /// Returns false when any of the three account fields is null or empty; GetStringValue
        /// turns stored empty strings into null, so both cases can occur.
        /// </summary>
        public bool IsConfigured()
        {
            if (Email == null || Email == String.Empty || Password == null || Password == String.Empty || DeviceNickname == null || DeviceNickname == String.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ServerKind 2 and 3 map to two fixed alternate endpoints and 4 to ServerCustomUrl, which
        /// may be null; any other value, including the default 1, gives the standard endpoint.
        /// </summary>
        public string GetJobClockNetUrl()
        {
            switch(ServerKind)
            {
                case 2:  return "https://services.timetest.example/share/connect.asmx";
                case 3:  return "http://dev.timetest.example/share/connect.asmx";
                case 4:  return ServerCustomUrl;
            }

            return "https://services.timeservice.example/share/connect.asmx";
        }

        /// <summary>
        /// Checks the stored default jobsite against the data store. When an active default no
        /// longer exists it is disabled and a user-facing message is returned; otherwise the result
        /// is null. Changes stay in memory until Write.
        /// </summary>
        public string UpdateDefaultJobsite()
        {
            string nullificationMessage = null;

            // If the jobsite was active, check to make sure it exists
            if (DefaultJobsite.IsActive)
            {
                // The lookup is by Guid; a null result means no Jobsite with that Guid is in the
                // data store.
                Jobsite defaultJobsite = (Jobsite)garsaTra.CF.Data.DataContext.Instance.FetchEntityWithGuid("Jobsite", DefaultJobsite.Guid);

                if (defaultJobsite == null)
                {
                    string origName = DefaultJobsite.Name;

                    DefaultJobsite.IsActive = false;
                    DefaultJobsite.Guid = Guid.Empty;
                    DefaultJobsite.Name = "";

                    nullificationMessage = "The default location ("+origName+") could not be found and has been disabled";
                }
                else
                {
                    // Update the name in case it changed
                    DefaultJobsite.Name = defaultJobsite.TitleSingle;
                }
            }
            // If the jobsite was not active, clear the values
            else
            {
                // An inactive default keeps no Guid or name, so a later activation starts empty.
                DefaultJobsite.Guid = Guid.Empty;
                DefaultJobsite.Name = "";
            }

            return nullificationMessage;
        }

        /// <summary>
        /// Does the same checks as UpdateDefaultJobsite, applied to DefaultActivity and Activity
        /// entities.
        /// </summary>
        public string UpdateDefaultCostCode()
        {
            string nullificationMessage = null;

            // If the cost code was active, check to make sure it exists
            if (DefaultActivity.IsActive)
            {
                Activity defaultActivity = (Activity)garsaTra.CF.Data.DataContext.Instance.FetchEntityWithGuid("Activity", DefaultActivity.Guid);

                if (defaultActivity == null)
                {
                    string origName = DefaultActivity.Name;

                    DefaultActivity.IsActive = false;
                    DefaultActivity.Guid = Guid.Empty;
                    DefaultActivity.Name = "";

                    nullificationMessage = "The default cost code (" + origName + ") could not be found and has been disabled";
                }
                else
                {
                    // Update the name in case it changed
                    DefaultActivity.Name = defaultActivity.TitleSingle;
                }
            }
            // If the cost code was not active, clear the values
            else
            {
                DefaultActivity.Guid = Guid.Empty;
                DefaultActivity.Name = "";
            }

            return nullificationMessage;
        }

        /// <summary>
        /// Revalidates both defaults, recomputes WirelessRead from the hardware, carries over old
        /// account values, then writes all settings. The messages returned by the two Update calls
        /// are discarded here.
        /// </summary>
        public void Verify()
        {
            UpdateDefaultJobsite();
            UpdateDefaultCostCode();

            // Set the wireless read based on default options (for backwards compatibility)
            bool hasBT = Bluetooth.SupportedRadio;
            // WirelessRead is overwritten on every Verify whatever value is stored: Bluetooth and
            // IR together give 0, Bluetooth alone 2, IR alone 1, and neither 0.
            bool hasIR = DeviceSupport.HasIR();
            if (hasBT == true && hasIR == true)
            {
                WirelessRead = 0;
            }
            else if (hasBT == true && hasIR == false)
            {
                WirelessRead = 2;
            }
            else if (hasBT == false && hasIR == true)
            {
                WirelessRead = 1;
            }
            else
            {
                WirelessRead = 0;
            }

            // Handle upgrade from 1.6.2 to 1.7 of 'Email' field changed
            String email      = (String)Registry.GetValue(_prefsKey, "Email", null);
            // The carry-over runs only when no Email value is stored but an old Username value is;
            // it reads raw registry values, not the properties Read has already loaded.
            String oldUsername = (String)Registry.GetValue(_prefsKey, "Username", null);
            if (email == null && oldUsername != null)
            {
                String prefix = (String)Registry.GetValue(_prefsKey, "CompanyID", null);
                // An old user name that already starts with CompanyID is used as is; otherwise the
                // two are joined with a dot, e.g. prefix c1 and user u1 give c1.u1.
                if (oldUsername.StartsWith(prefix))
                {
                    this.Email = oldUsername;
                }
                else
                {
                    this.Email = String.Format("{0}.{1}", prefix, oldUsername);
                }
                // The old Password and SiteDescription values move into Password and
                // DeviceNickname.
                this.Password     = (String)Registry.GetValue(_prefsKey, "Password",     null);
                this.DeviceNickname = (String)Registry.GetValue(_prefsKey, "SiteDescription", null);
            }

            // Write persists everything above, including the carried-over fields, under the
            // current value names.
            Write();
        }

        #endregion
        #region Helpers

        /// <summary>
        /// Booleans are stored as DWORD 1 or 0.
        /// </summary>
        private void SetBoolValue(string key, bool value)
        {
            int ivalue;

            if (value == true)
            {
                ivalue = 1;
            }
            else
            {
                ivalue = 0;
            }

            Registry.SetValue(_prefsKey, key, ivalue, RegistryValueKind.DWord);
        }

        private bool GetBoolValue(string key, bool defaultValue)
        {
            int iDefaultValue;

            if (defaultValue == true)
            {
                iDefaultValue = 1;
            }
            else
            {
                iDefaultValue = 0;
            }
            
            // Only a stored 1 reads as true; any other number reads as false.
            return (int)Registry.GetValue(_prefsKey, key, iDefaultValue) == 1;
        }

        private void SetIntValue(string key, Int32 value)
        {
            Registry.SetValue(_prefsKey, key, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Returns defaultValue when the value is absent.
        /// </summary>
        private Int32 GetIntValue(string key, Int32 defaultValue)
        {
            return (Int32)Registry.GetValue(_prefsKey, key, defaultValue);
        }

        /// <summary>
        /// 64-bit values are stored as decimal strings rather than as a numeric registry type.
        /// </summary>
        private void SetLongValue(string key, Int64 value)
        {
            Registry.SetValue(_prefsKey, key, String.Format("{0}", value), RegistryValueKind.String);
        }

        private Int64 GetLongValue(string key, Int64 defaultValue)
        {
            Int64 longValue = 0;

            try
            {
                // When the value is missing, the default is formatted and parsed back, so it
                // passes through unchanged; a stored string that fails to parse leaves the result
                // at 0, not at the default.
                longValue = Int64.Parse((string)Registry.GetValue(_prefsKey, key, String.Format("{0}", defaultValue)));
            }
            catch (System.Exception) { }

            return longValue;
        }

        private void SetDateTimeValue(string key, DateTime value)
        {
            SetLongValue(key, value.Ticks);
        }

        /// <summary>
        /// Dates pass through their Ticks, e.g. DateTime.MinValue is stored as 0, so a value that
        /// fails to parse reads back as DateTime.MinValue.
        /// </summary>
        private DateTime GetDateTimeValue(string key, DateTime defaultValue)
        {
            return new DateTime(GetLongValue(key, defaultValue.Ticks));
        }

        /// <summary>
        /// Null is stored as an empty string, which GetStringValue turns back into null, so null
        /// survives a write followed by a read.
        /// </summary>
        private void SetStringValue(string key, string value)
        {
            if (value == null)
            {
                value = "";
            }

            Registry.SetValue(_prefsKey, key, value);
        }

        /// <summary>
        /// An empty stored string comes back as null; a missing value returns defaultValue.
        /// </summary>
        private string GetStringValue(string key, string defaultValue)
        {
            string str = (string)Registry.GetValue(_prefsKey, key, defaultValue);
            if (str == String.Empty)
            {
                return null;
            }

            return str;
        }

        private void SetGuidValue(string key, Guid value)
        {
            // Guid.ToString gives the hyphenated form that the Guid string constructor in
            // GetGuidValue parses back.
            SetStringValue(key, value.ToString());
        }

        /// <summary>
        /// A missing or empty value yields defaultValue; a stored string that the Guid constructor
        /// rejects yields Guid.Empty.
        /// </summary>
        private Guid GetGuidValue(string key, Guid defaultValue)
        {
            Guid guidValue = Guid.Empty;

            try
            {
                string sValue = GetStringValue(key, null);
                if (sValue == null)
                {
                    guidValue = defaultValue;
                }
                else
                {
                    guidValue = new Guid(sValue);
                }
            }
            catch (System.Exception) { }

            return guidValue;
        }

        #endregion
    }
}
