/*
 * Acts as a static gate for licensed enterprise features and role-based permissions. Enabled
 * checks the serial number once on first use and also requires at least one qualifying
 * administrator. The administrator queries join security role holders with active employees that
 * have a non-empty password and a non-zero LoginTypeID. Permission checks load SecurityOptions for
 * UserContext.LoggedInUser and cache them until Login or LogOut forces a reload. Saved logins are
 * binary values under a current-user registry key, one value per UI group GUID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using garsaTra.Logging;
using garsaTra.Common;
using garsaTra.Security;
using garsaTra.Security.DataLayer.securityDataSetTableAdapters;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Security.DataLayer;
using SecurityOptions = garsaTra.Security.SecurityOptions;
using SecurityRole = garsaTra.Security.SecurityRole;
using SecurityRoleHolder = garsaTra.Security.SecurityRoleHolder;
using EmployeeStatusType = garsaTra.Common.Status;

namespace garsaTra
{
	public class Enterprise
	{
		#region Variables
		private const string _key = @"SOFTWARE\MitaTo";
		/// <summary>
		/// Result of the most recent serial check. Both ReCheckSerial and ReCheckSerialAlx
		/// overwrite it, and Enabled and AlxEnabled both read it.
		/// </summary>
		private static bool _enterprise;
		/// <summary>
		/// Lets Enabled run the serial check only once per process. ReCheckSerialAlx also sets it.
		/// </summary>
		private static bool _alreadyCheckedSN;
		private static bool _alreadyCheckedAlxSN;
		/// <summary>
		/// Set only by CheckAdministratorsExist; it is false after an exception there.
		/// </summary>
		private static bool _adminstratorsExist;
		private static int _adminCount;
		#endregion

		#region Properties

		public static bool AdministratorsExist
		{
			get { return _adminstratorsExist; }
		}

		public static bool Enabled
		{
			get
			{
				// The first read runs ReCheckSerial, which also refreshes the administrator flag.
				// The result is true only when the license is valid and at least one administrator
				// was found.
				if (!_alreadyCheckedSN)
				{
					ReCheckSerial();
				}

				return (_enterprise && _adminstratorsExist);
			}
		}

		public static bool AlxEnabled
		{
			get
			{
				// This check has no OEM application test and does not require administrators.
				// Because _enterprise is shared, the first AlxEnabled read replaces any value
				// ReCheckSerial computed with this looser result.
				if (!_alreadyCheckedAlxSN)
				{
					ReCheckSerialAlx();
				}

				return _enterprise;
			}
		}
		public static int AdministratorCount
		{
			get
			{
				return _adminCount;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Counts role-holder rows for the given role and group whose employee is active, has a
		/// password and has a non-zero LoginTypeID, and stores the count and the result in the
		/// static fields. For example, two admin rows where one employee is inactive gives
		/// _adminCount 1 and returns true. Exceptions are logged and the method returns false.
		/// </summary>
		public static bool CheckAdministratorsExist(Guid SecurityOptionGroupUIGuid, Guid AdministratorRoleGUID)
		{
			bool ret = false;

			try
			{
				
				using (var adminSecHolder = new SecurityRoleHolder())
				using (var qr = new QueryRepository())
				{
					adminSecHolder.Load();
					var roleHolders = adminSecHolder.Items.AsQueryable();
					// Active employees are loaded into a list, so the join with the role holders
					// runs in memory.
					var employees = qr.GetAll<EntityFramework.Entities.Employee>(e => e.Status == (int)EmployeeStatusType.Active).ToList();
					var auth = from s in roleHolders
							join e in employees on s.EmployeeGUID equals e.EmployeeGUID
						   where s.SecurityRoleGUID == AdministratorRoleGUID
							&& s.SecurityOptionUIGroupGUID == SecurityOptionGroupUIGuid
							&& e.Password.Length > 0
							&& e.LoginTypeID != 0
						  select new { s, e };

					
					_adminCount = auth.Count();

					if (_adminCount > 0)
					{
						ret = true;
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}

			_adminstratorsExist = ret;

			return ret;
		}

		/// <summary>
		/// Picks the qualifying administrator of the fixed application group whose LastName sorts
		/// first. It returns Guid.Empty when there is none or when the query throws.
		/// </summary>
		public static Guid GetAdministrator()
		{
			Guid? administratorGuid = Guid.Empty;
			try
			{
				
				using (var adminSecHolder = new SecurityRoleHolder())
				using (var qr = new QueryRepository())
				{
					adminSecHolder.Load();
					var roleHolders = adminSecHolder.Items.AsQueryable();
					var employees = qr.GetAll<EntityFramework.Entities.Employee>(e=> e.Status == (int)EmployeeStatusType.Active).ToList();
					var auth = from s in roleHolders
							join e in employees on s.EmployeeGUID equals e.EmployeeGUID
							where s.SecurityRoleGUID == SecurityRole.TimeSummit_AdministratorRoleGuid
							&& s.SecurityOptionUIGroupGUID == SecurityGUIDs.TimeSummit_AppSecID
							&& e.Password.Length > 0
							&& e.LoginTypeID != 0
							select new { s, e };

					administratorGuid = auth.OrderBy(o => o.e.LastName).Select(s => s.s.EmployeeGUID).FirstOrDefault();

				}

			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}

			if (administratorGuid == null)
			{
				Log.Error("Database has no administrators assigned.");
			}

			return administratorGuid == null ? Guid.Empty : administratorGuid.GetValueOrDefault();
		}   
		
		public static bool CheckLastAdministrator(Guid EmployeeGUID, Guid SecurityOptionGroupUIGuid, Guid AdministratorRoleGUID)
		{
			bool ret = false;
			
			// The count comes from the passed group and role GUIDs, while the employee check below
			// uses the fixed application GUIDs. CheckAdministratorsExist also refreshes the shared
			// admin state as a side effect.
			if (Enterprise.Enabled && CheckAdministratorsExist(SecurityOptionGroupUIGuid, AdministratorRoleGUID) && AdministratorCount == 1)
			{
				using (SecurityRoleHolder holder = new SecurityRoleHolder())
				{
					// True only when this employee holds the administrator role and exactly one
					// administrator exists, meaning the employee is the last one.
					if (holder.GetRoleForEmployeeGUID(EmployeeGUID, SecurityGUIDs.TimeSummit_AppSecID) == SecurityRole.TimeSummit_AdministratorRoleGuid)
					{
						ret = true;
					}
				}
			}

			return ret;

		}	

		/// <summary>
		/// True when the employee holds any role in the group. Errors are logged and give false.
		/// </summary>
		public static bool EmployeeAssignedToSecurityRole(Guid EmployeeGUID, Guid SecurityOptionGroupUIGuid)
		{
			bool ret = false;
			try
			{
				using (SecurityRoleHolder holder = new SecurityRoleHolder())
				{
					if (holder.GetRoleForEmployeeGUID(EmployeeGUID, SecurityOptionGroupUIGuid) != Guid.Empty)
					{
						ret = true;
					}
				}

			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}

			return ret;
		}
		
		public static bool ReCheckSerialAlx()
		{
			using (SerialNumber s = new SerialNumber())	
			{
				_enterprise = s.IsValid("TSENT");
			}

			CheckAdministratorsExist(SecurityGUIDs.TimeSummit_AppSecID, SecurityRole.TimeSummit_AdministratorRoleGuid);

			_alreadyCheckedAlxSN = true;
			_alreadyCheckedSN = true;

			return _enterprise;

		}

		public static bool ReCheckSerial()
		{
			using (SerialNumber s = new SerialNumber())
			{
				// The license must be valid and OEM.ApplicationID must match. License limitations
				// are checked only when both hold.
				_enterprise = s.IsValid("TSENT") && (OEM.ApplicationID == OEMApplicationID.TSENT);
			}
			
			if (_enterprise)
			{
				// Check Limitations on demand
				LicenseLimitation.CheckForLimitations(true);
			}

			CheckAdministratorsExist(SecurityGUIDs.TimeSummit_AppSecID, SecurityRole.TimeSummit_AdministratorRoleGuid);
			_alreadyCheckedSN = true;
			return _enterprise;
		}

		public static void Login(Guid empGUID, Guid SecurityOptionUIGroupGUID)
		{
			// The user is set before reloading so that LoadPermissions reads the new identity.
			// When Enabled is false the reload does nothing and the old cache stays.
			UserContext.LoggedInUser = empGUID;
			ReloadPermissions(SecurityOptionUIGroupGUID);

		}

		public static void LogOut(Guid SecurityOptionUIGroupGUID)
		{
			UserContext.LoggedInUser = Guid.Empty;
			ReloadPermissions(SecurityOptionUIGroupGUID);
		}

		public static bool LoginSaved { get; set; }

		#region Security Checks

		/// <summary>
		/// Holds one cached set of options regardless of group GUID. A later call with a different
		/// group gets the set loaded first until ReloadPermissions runs.
		/// </summary>
		static SecurityOptions _securityOptions { get; set; }

		static void LoadPermissions(Guid SecurityUIGroupGUID, bool Reload = false)
		{
			if (Enabled)
			{
				if (_securityOptions == null || Reload)
				{
					_securityOptions = new SecurityOptions();
					_securityOptions.LoadByEmployeeGUID(UserContext.LoggedInUser, SecurityUIGroupGUID);
				}
			}
		}

		public static void ReloadPermissions(Guid SecurityUIGroupGUID)
		{
			LoadPermissions(SecurityUIGroupGUID, true);
		}

		public static bool HasPermission(Guid SecurityUIGroupGUID, string key)
		{
			bool ret = false;

			if (Enabled)
			{
				LoadPermissions(SecurityUIGroupGUID, false);
				// Returns false when enterprise mode is off. Otherwise it is a key lookup in the
				// cached options.
				ret = _securityOptions.ContainsKey(key);
			}
			return ret;
		}

		/// <summary>
		/// Returns a list of keys of which menu options the employee has
		/// access to.
		/// </summary>
		public static List<String> MenuPermissions(Guid SecurityUIGroupGUID)
		{
			// Returns null, not an empty list, when enterprise mode is off, so callers must handle
			// null.
			List<string> keys = null;

			if (Enabled)
			{
				LoadPermissions(SecurityUIGroupGUID, false);
				keys = _securityOptions.Items.Where(s => s.Checked).Select(s => s.Key).ToList();
			}

			return keys;

		}

		#endregion

		
		public static bool SaveLogin(byte[] saveData, Guid SecurityUIGroupGUID)
		{
			bool ret = false;

			try
			{
				// Opens the key for writing and creates it if it is absent. The value is named by
				// the group GUID string.
				var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_key, true);

				if (key == null)
				{
					key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(_key);
				}
				
				key.SetValue(SecurityUIGroupGUID.ToString(), saveData, Microsoft.Win32.RegistryValueKind.Binary);
				LoginSaved = true;
				ret = true;
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				ret = false;
			}
			
			return ret;
		}
		public static byte[] GetSavedLogin(Guid SecurityUIGroupGUID)
		{
			byte[] ret = null;

			try
			{
				var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_key);
				// A missing value casts to null. A missing key throws inside the try, which is
				// logged and returns null.
				ret = (byte[])(key.GetValue(SecurityUIGroupGUID.ToString()));
				LoginSaved = true;
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				ret = null;
			}

			return ret;
		}

		public static void RemoveSavedLogin(Guid SecurityUIGroupGUID)
		{
			try
			{
				var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_key, true);
				// Deletes the value only if it exists. A missing key throws, which is logged, and
				// LoginSaved is then left unchanged.
				if (key.GetValue(SecurityUIGroupGUID.ToString()) != null)
					key.DeleteValue(SecurityUIGroupGUID.ToString());
				LoginSaved = false;
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}

		}
		#endregion
	}
}
