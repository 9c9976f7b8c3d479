using System;
using System.Xml;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;

using garsaTra.Common;
using garsaTra.Resources;
using garsaTra.Security;
using garsaTra.Logging;
using garsaTra.DataLayer;

namespace garsaTra
    {
	/// <summary>
	/// Named key/value settings backed by the Settings table. Every accessor goes through the
	/// string indexer, which loads the table on first use and returns an empty string for a missing
	/// or null value.
	/// </summary>
	public class Settings : IDisposable, IXmlEntity
		{
		private DataLayer.garsaTraDataSet.SettingsDataTable _Settings = null;

		public Settings()
			{
			}

		// JobClock user is constructor with settings cached in an external process (Synch)
		public Settings(DataLayer.garsaTraDataSet.SettingsDataTable settings)
			{
			this._Settings = settings;
			}

		// OfflineManager is constructor which loads settings strait from database (no cache)
		public Settings(string server, string database, string userID, string password, bool sqlAuth, string connectionApp)
			{
			DataLayer.Settings settings = new DataLayer.Settings(server, database,
							userID, password, sqlAuth, connectionApp);

			this._Settings = settings.Load();
			settings = null;
			}

        /// <summary>
        /// Determines if the Employee Master File Not Assigned Warning (dtAttention report) is on or off
        /// </summary>
        public Boolean EMFAWA
            {
            get
                {
                Boolean EMFAWA = false;
                // A missing or unparsable value reads as false.
                Boolean.TryParse(this["EMFAWA"].ToString(), out EMFAWA);
                return EMFAWA;
                }
            set { this["EMFAWA"] = value.ToString(); }
            }

        /// <summary>
        /// the singular version of employees in the database
        /// </summary>
		public string EmployeeSingular
			{
			get
				{
				// An empty stored label falls back to the default word. The same pattern is used
				// by the other terminology labels below.
				if (this["EmployeeSingular"].ToString().Length <= 0)
					return "Employee";
				else
					return this["EmployeeSingular"];
				}
			set { this["EmployeeSingular"] = value.ToString(); }
			}

        /// <summary>
        /// the plural version of employees in the database
        /// </summary>
		public string EmployeePlural
			{
			get
				{
				if (this["EmployeePlural"].ToString().Length <= 0)
					return "Employees";
				else
					return this["EmployeePlural"];
				}
			set { this["EmployeePlural"] = value.ToString(); }
			}

        /// <summary>
        /// the singular version of equipment in the database
        /// </summary>
		public string EquipmentSingular
			{
			get
				{
				if (this["EquipmentSingular"].ToString().Length <= 0)
					return "Equipment";
				else
					return this["EquipmentSingular"];
				}
			set { this["EquipmentSingular"] = value.ToString(); }
			}

        /// <summary>
        /// the plural version of equipment in the database
        /// </summary>
		public string EquipmentPlural
			{
			get
				{
				if (this["EquipmentPlural"].ToString().Length <= 0)
					return "Equipment";
				else
					return this["EquipmentPlural"];
				}
			set { this["EquipmentPlural"] = value.ToString(); }
			}

        /// <summary>
        /// the singular version of site in the database
        /// </summary>
		public string SiteSingular
			{
			get
				{
				if (this["SiteSingular"].ToString().Length <= 0)
					return "Location";
				else
					return this["SiteSingular"];
				}
			set { this["SiteSingular"] = value.ToString(); }
			}

        /// <summary>
        /// the plural version of site in the database
        /// </summary>
		public string SitePlural
			{
			get
				{
				if (this["SitePlural"].ToString().Length <= 0)
					return "Locations";
				else
					return this["SitePlural"];
				}
			set { this["SitePlural"] = value.ToString(); }
			}

        /// <summary>
        /// the singular version of activity in the database
        /// </summary>
		public string ActivitySingular
			{
			get
				{
				if (this["ActivitySingular"].ToString().Length <= 0)
					return "Cost Code";
				else
					return this["ActivitySingular"];
				}
			set { this["ActivitySingular"] = value.ToString(); }
			}

        /// <summary>
        /// the plural version of activity in the database
        /// </summary>
		public string ActivityPlural
			{
			get
				{
				if (this["ActivityPlural"].ToString().Length <= 0)
					return "Cost Codes";
				else
					return this["ActivityPlural"];
				}
			set { this["ActivityPlural"] = value.ToString(); }
			}

		/// <summary>
		/// Has the auto update feature been enabled
		/// </summary>
		public bool AutoUpdate
			{
			// An empty value defaults to true. Any text other than True or False throws
			// FormatException.
			get { return System.Convert.ToBoolean(this["AutoUpdate"].ToString().Length > 0 ? this["AutoUpdate"] : "True"); }
			set { this["AutoUpdate"] = value.ToString(); }
			}

		/// <summary>
		/// Get the time stamps option
		/// </summary>
		public bool TimeStamps
			{
			get { return System.Convert.ToBoolean(this["TimeStamps"].ToString().Length > 0 ? this["TimeStamps"] : "False"); }
			set { this["TimeStamps"] = value.ToString(); }
			}

		/// <summary>
		/// Get the policies enabled option
		/// </summary>
		public bool AutoPolicies
			{
			get { return System.Convert.ToBoolean(this["AutoPolicies"].ToString().Length > 0 ? this["AutoPolicies"] : "False"); }
			set { this["AutoPolicies"] = value.ToString(); }
			}

		/// <summary>
		/// Get the account linx to Quick Books
		/// </summary>
		public string AccountLinx
			{
			get { return this["AccountLinx"]; }
			set { this["AccountLinx"] = value; }
			}

		/// <summary>
		/// Get the selected activity green option value
		/// </summary>
		public Guid ActivityGreen
			{
			// The three activity colour settings throw FormatException when the stored value is
			// empty or not a GUID.
			get { return new Guid(this["ActivityGreen"]); }
			set { this["ActivityGreen"] = value.ToString(); }
			}

		/// <summary>
		/// Get the selected activity red option value
		/// </summary>
		public Guid ActivityRed
			{
			get { return new Guid(this["ActivityRed"]); }
			set { this["ActivityRed"] = value.ToString(); }
			}

		/// <summary>
		/// Get the selected activity yellow option value
		/// </summary>
		public Guid ActivityYellow
			{
			get { return new Guid(this["ActivityYellow"]); }
			set { this["ActivityYellow"] = value.ToString(); }
			}

		/// <summary>
		/// Get the value of the last backup
		/// </summary>
		public DateTime BackupLastBackup
			{
			get { return System.Convert.ToDateTime(this["BackupLastBackup"]); }
			set { this["BackupLastBackup"] = value.ToString("yyyy-MM-ddTHH:mm:ss"); }
			}

		/// <summary>
		/// Get the last time a backup warning was shown
		/// </summary>
		public DateTime BackupLastWarning
			{
			get { return System.Convert.ToDateTime(this["BackupLastWarning"]); }
			set { this["BackupLastWarning"] = value.ToString("yyyy-MM-dd"); }
			}

		/// <summary>
		/// Value of the JobClockVoltageIsLow
		/// </summary>
		public decimal JobClockVoltageIsLow
			{
			// The setting is stored in hundredths of a volt, so a stored 350 reads as 3.50. The
			// setter multiplies by 100 and writes the same setting name that the getter reads.
			get { return System.Convert.ToDecimal(this["JobClockVoltageIsLow"]) / 100; }
			set { this["JobClockVoltageIsLow"] = Math.Round(value * 100).ToString(); }
			}

		/// <summary>
		/// Value of the HornetVoltageIsLow
		/// </summary>
		public decimal HornetVoltageIsLow
			{
			// The value is stored in hundredths of a volt, as in the JobClock thresholds above.
			get { return System.Convert.ToDecimal(this["HornetVoltageIsLow"]) / 100; }
			set { this["HornetVoltageIsLow"] = Math.Round(value * 100).ToString(); }
			}

		/// <summary>
		/// Value of the JobClockVoltageIsCritical
		/// </summary>
		public decimal JobClockVoltageIsCritical
			{
			get { return System.Convert.ToDecimal(this["JobClockVoltageIsCritical"]) / 100; }
			set { this["JobClockVoltageIsCritical"] = Math.Round(value * 100).ToString(); }
			}

		/// <summary>
		/// Value of the HornetVoltageIsCritical
		/// </summary>
		public decimal HornetVoltageIsCritical
			{
			get { return System.Convert.ToDecimal(this["HornetVoltageIsCritical"]) / 100; }
			set { this["HornetVoltageIsCritical"] = Math.Round(value * 100).ToString(); }
			}

		/// <summary>
		/// Determines if Solo Login is being used by ClockPoint
		/// </summary>
		public bool ClockPoint_SoloLogin
			{
			get { return System.Convert.ToBoolean(this["ClockPoint_SoloLogin"].ToString().Length > 0 ? this["ClockPoint_SoloLogin"] : "False"); }
			set { this["ClockPoint_SoloLogin"] = value.ToString(); }
			}


        /// <summary>
        /// Determines to use the Clock Time for Positive Adv Auto Lunch
        /// </summary>
        public bool UseClockTimeForPositiveAdvAutoLunch
            {
            get { return System.Convert.ToBoolean(this["UseClockTimeForPosAdvAutoLunch"].ToString().Length > 0 ? this["UseClockTimeForPosAdvAutoLunch"] : "False"); }
            set { this["UseClockTimeForPosAdvAutoLunch"] = value.ToString(); }
            }
        


		public bool CustomRateAndPriceAvailable
			{
			get
				{
				bool temp = false;
				bool.TryParse(this["CustomRateAndPriceAvailable"].ToString(), out temp);
				return temp;
				}
			set
				{
				this["CustomRateAndPriceAvailable"] = value.ToString();
				}
			}

		public bool DaylightSavingTime
			{
			get
				{
				bool temp = false;

				// An empty or unparsable value falls back to whether the local time zone observes
				// daylight saving time.
				if (!bool.TryParse(this["DaylightSavingTime"], out temp))
					temp = TimeZoneInfo.Local.SupportsDaylightSavingTime;

				return temp;
				}
			set
				{
				this["DaylightSavingTime"] = value.ToString();
				}
			}

		/// <summary>
		/// The year the Job Clock is set at when there is a clock error
		/// </summary>
		public DateTime ErrorYear
			{
			// Only the year is stored, so a stored 2000 reads back as 1 January 2000.
			get { return new DateTime(System.Convert.ToInt32(this["ErrorYear"]), 1, 1); }
			set { this["ErrorYear"] = value.Year.ToString(); }
			}

		/// <summary>
		/// The date that the current|last synch started.  Time is utc!
		/// </summary>
		public DateTime LastSyncStart
			{
			get { return System.Convert.ToDateTime(this["LastSyncStart"]); }
			set { this["LastSyncStart"] = value.ToString("yyyy-MM-ddTHH:mm:ss"); }
			}

		/// <summary>
		/// The maximum amount of work time allowed per employee (in hours)
		/// </summary>
		public short MaxTimeSpan
			{
			get { return System.Convert.ToInt16(this["MaxTimeSpan"]); }
			set { this["MaxTimeSpan"] = value.ToString(); }
			}

		public string SecurityCode
			{   // DO NOT CHANGE this setting name
			get { return this["SecurityCode"]; }
			set { this["SecurityCode"] = value.ToString(); }
			}

		public string SecurityVersion
			{   // DO NOT CHANGE this setting name
			get { return this["SecurityVersion"]; }
			set { this["SecurityVersion"] = value.ToString(); }
			}

		public int SecurityCodeLength
			{   // DO NOT CHANGE this setting name
			get { return System.Convert.ToInt32(this["SecurityCodeLength"]); }
			set { this["SecurityCodeLength"] = value.ToString(); }
			}

		public bool ShiftAssignmentAvailable
			{
			get
				{
				bool temp = false;
				bool.TryParse(this["ShiftAssignmentAvailable"].ToString(), out temp);

				return temp;
				}
			set
				{
				this["ShiftAssignmentAvailable"] = value.ToString();
				}
			}

		/// <summary>
		/// Starting day of the week to generate week summary reports.
		/// </summary>
		public DayOfWeek StartPayWeek
			{
			// Parsing ignores case, so "monday" is accepted. An empty value throws
			// ArgumentException.
			get { return (DayOfWeek)Enum.Parse(typeof(DayOfWeek), this["StartPayWeek"], true); }
			set { this["StartPayWeek"] = value.ToString(); }
			}

		/// <summary>
		/// This asks the database directly and does not use the cached table.
		/// </summary>
		public static bool SyncCompleteAndNotRunning()
			{
			bool retVal = false;
			DataLayer.Settings settings = new DataLayer.Settings();

			retVal = settings.SyncCompleteAndNotRunning();

			return retVal;
			}

		/// <summary>
		/// Has the synch process completed
		/// </summary>
		public short SyncComplete
			{
			get { return System.Convert.ToInt16(this["SyncComplete"]); }
			set { this["SyncComplete"] = value.ToString(); }
			}

		/// <summary>
		/// The last computer that tryied to synch the database
		/// </summary>
		public string SyncComputer
			{
			get { return this["SyncComputer"]; }
			set { this["SyncComputer"] = value.ToString(); }
			}

		/// <summary>
		/// Time between synchs
		/// </summary>
		public int SyncInterval
			{
			// The value is parsed as a 16-bit number, so anything above 32767 throws even though
			// the property is an int.
			get { return System.Convert.ToInt16(this["SyncInterval"]); }
			set { this["SyncInterval"] = value.ToString(); }
			}

		/// <summary>
		/// Is synch process still running
		/// </summary>
		public short SyncRunning
			{
			get { return System.Convert.ToInt16(this["SyncRunning"]); }
			set { this["SyncRunning"] = value.ToString(); }
			}

		/// <summary>
		/// The last username that tryied to synch the database
		/// </summary>
		public string SyncUser
			{
			get { return this["SyncUser"]; }
			set { this["SyncUser"] = value; }
			}

		/// <summary>
		/// The current database version
		/// </summary>
		public string Version
			{
			get { return this["Version"]; }
			set { this["Version"] = value; }
			}
		/// <summary>
		/// The revision of the current database version. 
		/// This is a four digit number,  we parse the DB version to return only the last four digits.
		/// </summary>
		private string ShortVersion
			{
			// This returns the text after the last dot. With a version of 1.2.3.4567 it returns
			// 4567, and with no dot it returns the whole string.
			get { return Version.Substring(Version.LastIndexOf('.') + 1); }
			}

		/// <summary>
		/// Do the grids cache the screens
		/// </summary>
		public bool CacheScreens
			{
			get
				{
                bool cacheScreens = false;
				bool.TryParse(this["CacheScreens"], out cacheScreens);

				return cacheScreens;
				}
			set { this["CacheScreens"] = value.ToString(); }
			}

		/// <summary>
		/// Which IDs Identify Employees, Equipment, and Activities
		/// </summary>
		public EntityIDDisplay EntityIDDisplay
			{
			get
				{
				// GPSID is used when the value is empty. Parsing here is case-sensitive.
				EntityIDDisplay ent = EntityIDDisplay.GPSID;
				if (this["EntityIDDisplay"].Length != 0)
					ent = (EntityIDDisplay)Enum.Parse(typeof(EntityIDDisplay), this["EntityIDDisplay"], false);

				return ent;
				}
			set { this["EntityIDDisplay"] = value.ToString(); }
			}

        /// <summary>
        /// Should the Cost Code be visible? 
        /// </summary>
		public bool ExpenseCodeVisible
			{
			get
				{
				bool expenseVisible = false;
				bool.TryParse(this["ExpenseCodeVisible"], out expenseVisible);

				return expenseVisible;
				}
			set { this["ExpenseCodeVisible"] = value.ToString(); }
			}

        /// <summary>
        /// Returns the starting date of the week. 
        /// </summary>
		public DateTime WeeklyOT2WeekDate
			{
			get
				{
				// A missing value is written back as DateTime.MinValue, so the getter adds the
				// setting row as a side effect. The defaulting getters below behave the same way.
				DateTime weekDate = new DateTime(0);
				if (this["WeeklyOT2WeekDate"].Length != 0)
					weekDate = System.Convert.ToDateTime(this["WeeklyOT2WeekDate"]);
				else
					this.WeeklyOT2WeekDate = weekDate;

				return weekDate;
				}
			set { this["WeeklyOT2WeekDate"] = value.ToString("yyyy-MM-dd"); }
			}

		public DateTime LastJobClockNET_Synch
			{
			get
				{
				DateTime lastDate = new DateTime(0);
				if (this["LastJobClock.NET_Synch"].Length != 0)
					lastDate = System.Convert.ToDateTime(this["LastJobClock.NET_Synch"]);
				else
					this.LastJobClockNET_Synch = lastDate;

				return lastDate;
				}
			set { this["LastJobClock.NET_Synch"] = value.ToString("yyyy-MM-dd HH:mm:ss"); }
			}

		public bool JobClockNET_SendUpdate
			{
			get
				{
				bool sendUpdate = false;
				if (this["LastJobClock.NET_SendUpdate"].Length != 0)
					sendUpdate = System.Convert.ToBoolean(this["LastJobClock.NET_SendUpdate"]);
				else
					this.JobClockNET_SendUpdate = sendUpdate;

				return sendUpdate;
				}
			set { this["LastJobClock.NET_SendUpdate"] = value.ToString(); }
			}

        /// <summary>
        /// The date of the usage statistics; defaults to today when not set.
        /// </summary>
		public DateTime UsageStatistics
			{
			get
				{
				DateTime statDate = DateTime.Now;
				if (this["UsageStatistics"].Length != 0)
					statDate = System.Convert.ToDateTime(this["UsageStatistics"]);
				else
					this.UsageStatistics = statDate;

				return statDate;
				}
			set { this["UsageStatistics"] = value.ToString("yyyy-MM-dd"); }
			}

		/// <summary>
		/// One wire 1-wire bus family code
		/// </summary>
		public byte VKDFamilyCode
			{
			get
				{
				// These device byte settings are stored as two-digit hex text, so 0x3C is stored
				// as "3C". A decimal string is read as hex.
				byte vkdFamilyCode = 0x01;
				if (this["VKDFamilyCode"].Length != 0)
					vkdFamilyCode = System.Convert.ToByte(this["VKDFamilyCode"], 16);
				else
					VKDFamilyCode = vkdFamilyCode;

				return vkdFamilyCode;
				}
			set { this["VKDFamilyCode"] = String.Format("{0:X2}", value); }
			}

		/// <summary>
		/// Enable/Disable the vendor ID Option
		/// </summary>
		public bool VKDEmployee
			{
			get
				{
				bool vkdEmployee = true;
				if (this["VKDEmployee"].Length != 0)
					vkdEmployee = System.Convert.ToBoolean(this["VKDEmployee"]);
				else
					VKDEmployee = vkdEmployee; 

				return vkdEmployee;
				}
			set { this["VKDEmployee"] = value.ToString(); }
			}

		/// <summary>
		/// Enable/Disable the Daylight Saving Time Option
		/// </summary>
		public bool VKDDST
			{
			get
				{
				bool vkdDST = true;
				if (this["VKDDST"].Length != 0)
					vkdDST = System.Convert.ToBoolean(this["VKDDST"]);
				else
					VKDDST = vkdDST;

				return vkdDST;
				}
			set { this["VKDDST"] = value.ToString(); }
			}

		/// <summary>
		/// Prompt for the Job at the Job Clock
		/// </summary>
		public string VKDCustom
			{
			get
				{
				string vkdCustom = String.Empty;
				if (this["VKDCustom"].Length != 0)
					vkdCustom = this["VKDCustom"];
				else
					VKDCustom = vkdCustom;

				return vkdCustom;
				}
			set
				{
				string temp = value.Trim();
				// The value is trimmed and then cut to 50 characters before it is stored.
				if (temp.Length > 50) temp = temp.Substring(0, 50);
				this["VKDCustom"] = temp;
				}
			}

		/// <summary>
		/// The delay power unit will wait after initializing the job clock 
		/// before beginning to synch
		/// </summary>
		public byte VKDSplashDelay
			{
			get
				{
				byte vkdSplashDelay = 0x003C;
				if (this["VKDSplashDelay"].Length != 0)
					vkdSplashDelay = System.Convert.ToByte(this["VKDSplashDelay"], 16);
				else
					VKDSplashDelay = vkdSplashDelay;

				return vkdSplashDelay;
				}
			set { this["VKDSplashDelay"] = String.Format("{0:X2}", value); }
			}

		/// <summary>
		/// Enable/Disable the Auto Number Option
		/// </summary>
		public bool VKDAutoNumber
			{
			get
				{
				bool vkdAutoNumber = true;
				if (this["VKDAutoNumber"].Length != 0)
					vkdAutoNumber = System.Convert.ToBoolean(this["VKDAutoNumber"]);
				else
					VKDAutoNumber = vkdAutoNumber;

				return vkdAutoNumber;
				}
			set { this["VKDAutoNumber"] = value.ToString(); }
			}

		/// <summary>
		/// Enable/Disable the Date Time Format Option
		/// </summary>
		public bool VKDCustomDateTimeFormat
			{
			get
				{
				bool vkdCustomDateTimeFormat = false;
				if (this["VKDCustomDateTimeFormat"].Length != 0)
					vkdCustomDateTimeFormat = System.Convert.ToBoolean(this["VKDCustomDateTimeFormat"]);
				else
					VKDCustomDateTimeFormat = vkdCustomDateTimeFormat;

				return vkdCustomDateTimeFormat;
				}
			set { this["VKDCustomDateTimeFormat"] = value.ToString(); }
			}

		/// <summary>
		/// The custom Date Time Format
		/// </summary>
		public string VKDDateTimeFormat
			{
			get
				{
				string vkdDateTimeFormat = "";
				if (this["VKDDateTimeFormat"].Length != 0)
					vkdDateTimeFormat = this["VKDDateTimeFormat"];
				else
					VKDDateTimeFormat = vkdDateTimeFormat;

				return vkdDateTimeFormat;
				}
			set { this["VKDDateTimeFormat"] = value.Trim(); }
			}

		/// <summary>
		/// The delay power unit will wait after finishing the synch process 
		/// before shutting down
		/// </summary>
		public byte VKDShutdownDelay
			{
			get
				{
				byte vkdShutdownDelay = 0x0F;
				if (this["VKDShutdownDelay"].Length != 0)
					vkdShutdownDelay = System.Convert.ToByte(this["VKDShutdownDelay"], 16);
				else
					VKDShutdownDelay = vkdShutdownDelay;

				return vkdShutdownDelay;
				}
			set { this["VKDShutdownDelay"] = value.ToString("X2"); }
			}

		/// <summary>
		/// The standard sync grouping
		/// </summary>
		public short SyncGroups
			{
			get
				{
				short syncGroups = 0;
				if (this["SyncGroups"].Length != 0)
					syncGroups = System.Convert.ToInt16(this["SyncGroups"]);
				else
					this.SyncGroups = syncGroups;

				return syncGroups;
				}
			set { this["SyncGroups"] = value.ToString(); }
			}

		/// <summary>
		/// Blocks the proper time clock from syching. 
		/// </summary>
		public bool SystemStatus
			{
			get
				{
				bool systemStatus = false;
				// True only for this exact marker, compared without case. Any other value,
				// including empty, reads as false.
				if (this["SystemStatus"].Equals("5C0767BB-CFD5-4B86-BD5A-1F086AB37535", StringComparison.CurrentCultureIgnoreCase))
					systemStatus = true;

				return systemStatus;
				}
			set { this["SystemStatus"] = value ? "5C0767BB-CFD5-4B86-BD5A-1F086AB37535" : "A2278879-F042-4261-8096-F546F531A03D"; }
			}

		public bool TravelCostCodeSwapVisible
			{
			get
				{
				bool ccsVisible = false;
				if (this["TravelCostCodeSwapVisible"].Length != 0)
					ccsVisible = System.Convert.ToBoolean(this["TravelCostCodeSwapVisible"]);
				else
					TravelCostCodeSwapVisible = ccsVisible;

				return ccsVisible;
				}
			set { this["TravelCostCodeSwapVisible"] = value.ToString(); }
			}

		public string SyncServiceMaster
			{
			get { return this["SyncServiceMaster"]; }
			set { this["SyncServiceMaster"] = value; }
			}

		/// <summary>
		/// Minutes between two runs of the policy error checker (15 when not set)
		/// </summary>
		public int PolicyErrorCheckerIntervalInMinutes
			{
			get
				{
				int interval = 15;
				if (this["PolicyErrorCheckerIntervalInMinutes"].Length != 0)
					interval = System.Convert.ToInt32(this["PolicyErrorCheckerIntervalInMinutes"]);

				return interval;
				}
			}

		/// <summary>
		/// Weeks back from today that the policy error checker looks for unprocessed records (2 when not set)
		/// </summary>
		public int PolicyErrorCheckerTimeSpanInWeeks
			{
			get
				{
				int weeks = 2;
				if (this["PolicyErrorCheckerTimeSpanInWeeks"].Length != 0)
					weeks = System.Convert.ToInt32(this["PolicyErrorCheckerTimeSpanInWeeks"]);

				return weeks;
				}
			}

		/// <summary>
		/// The last time the policy error checker ran
		/// </summary>
		public DateTime PolicyErrorCheckerLastRunDate
			{
			get { return System.Convert.ToDateTime(this["PolicyErrorCheckerLastRunDate"]); }
			set { this["PolicyErrorCheckerLastRunDate"] = value.ToString("yyyy-MM-ddTHH:mm:ss"); }
			}

		/// <summary>
		/// Did the last run of the policy error checker find records to process again
		/// </summary>
		public bool FoundErrorsLastTimeErrorCheckerRan
			{
			get
				{
				bool foundErrors = false;
				bool.TryParse(this["FoundErrorsLastTimeErrorCheckerRan"], out foundErrors);

				return foundErrors;
				}
			set { this["FoundErrorsLastTimeErrorCheckerRan"] = value.ToString(); }
			}

		/// <summary>
		/// Are the policies being calculated right now
		/// </summary>
		public bool PoliciesRunning
			{
			get
				{
				bool running = false;
				bool.TryParse(this["PoliciesRunning"], out running);

				return running;
				}
			}

		/// <summary>
		/// Minutes by which a day's hours worked may differ from its regular and overtime hours before
		/// the policy error checker runs its policies again
		/// </summary>
		public int TimeSpanDiffAmount
			{
			get
				{
				int minutes = 0;
				if (this["TimeSpanDiffAmount"].Length != 0)
					minutes = System.Convert.ToInt32(this["TimeSpanDiffAmount"]);

				return minutes;
				}
			}

		#region IProcessable Members

		/// <summary>
		/// Gets the settings data table, loading it from the database when it is not cached
		/// </summary>
		public virtual garsaTraDataSet.SettingsDataTable GetSettings()
			{
			// An uncached table is loaded fresh on every call. The indexer keeps the result, so
			// later calls reuse it.
			garsaTraDataSet.SettingsDataTable dt = this._Settings;
			if (this._Settings == null)
				{
				DataLayer.Settings settings = new garsaTra.DataLayer.Settings();
				dt = settings.Load();
				settings = null;
				}

			return dt;
			}

		/// <summary>
		/// Gets or Sets the value described by the name
		/// </summary>
		/// <param name="Name">Name of the value</param>
		/// <returns></returns>
		/// <remarks>
		/// If the value is not found in the data table it will add it when a set is called.
		/// With a get action an empty (zero length) string will be returned
		/// </remarks>
		public string this[string Name]
			{
			get
				{
				this._Settings = GetSettings();
				string value = string.Empty;

				// Names are looked up by FindByName on the table key, and the returned value is
				// trimmed.
				garsaTraDataSet.SettingsRow row = this._Settings.FindByName(Name);
				if (row != null && row["Value"] != System.DBNull.Value)
					value = row.Value;

				return value.Trim();
				}

			set
				{
				this._Settings = GetSettings();
				garsaTraDataSet.SettingsRow row = this._Settings.FindByName(Name);
				// Setting an unknown name adds a row. Nothing is stored in the database until Save
				// runs.
				if (row == null)
					this._Settings.AddSettingsRow(Name, value.Trim());
				else
					row.Value = value.Trim();
				}
			}

		// save any changes to database
		public void Save()
			{
			// Only pending changes are written, so an unchanged table costs no database call.
			if (this._Settings != null && this._Settings.GetChanges() != null)
				{
				DataLayer.Settings settings = new DataLayer.Settings();
				settings.Update(this._Settings);
				settings = null;
				}
			}

		// Reload the Data Table
		public void Reload()
			{
			// Just in case the settings were changed before reloading
			if (this._Settings != null)
				this._Settings.Dispose();

			DataLayer.Settings settings = new DataLayer.Settings();
			this._Settings = settings.Load();
			settings = null;
			}

		/// <summary>
		/// Clears the data in the data table
		/// </summary>
		public void Dispose()
			{
			// Changes are saved before the cache is released, so disposing also persists edits.
			Save();

			if (this._Settings != null)
				{
				this._Settings.Dispose();
				this._Settings = null;
				}
			}

		#endregion

		#region IProcessXML Members

		/// <summary>
		/// Create the xml message used to send Settings table.
		/// </summary>
		/// <returns></returns>
		public XmlDocument CollectXml(XmlDocument doc)
			{
			// The settings XML from the stored procedure is merged under the packet's settings
			// node of the given document, which is then returned.
			DataLayer.Common.MergeSettingsXml(doc, "usp_SettingsGetXML", "/settings", "/jobClockNET/packet/settings", new SqlParameter[0]);
			return doc;
			}

		// Settings only travel out in packets (CollectXml); no packet brings settings back to process.
		bool IXmlEntity.ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument doc, CollectorType deviceType, string deviceName, string appName, string version)
			{
			return true;
			}
		#endregion
		}
    }
