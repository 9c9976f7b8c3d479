/*
 * Base for a device record holding a GUID, serial number, device type, status and type ID. It uses
 * an IDevice for single-record operations and an IDevices for loading tables. Load prefers the
 * serial number over the GUID and passes the table to ProcessDataTable, which fills fields from
 * the first row or throws RecordNotFound. Many serial-taking overloads store the trimmed serial
 * before querying, so later parameterless calls reuse it. GetGuid combines Exists, Add, Load and
 * MarkReturned to return the GUID for a serial, creating the device when it is absent.
 */
using System;

using Common = garsaTra.Common;
using DAL = garsaTra.DataLayer;
using dt = garsaTra.DataLayer.garsaTraDataSet;
using Log = garsaTra.Logging.Log;

namespace garsaTra
{
	public abstract class Device : DAL.IDataModifiable
	{
		#region "Member Variables"
		/// <summary>
		/// Set by the property setters; no method of this class resets it.
		/// </summary>
		private bool m_bChanged = false;
		/// <summary>
		/// Handles existence, assignment queries, add, update and delete for one device; m_iDevices
		/// below returns device tables for loading.
		/// </summary>
		private DAL.IDevice m_iDevice;
		private DAL.IDevices m_iDevices;

		private Guid m_gGUID = Guid.Empty;
		private String m_sSerialNumber = string.Empty;
		private Common.DeviceType m_dtType = Common.DeviceType.Keytab;
		private DateTime m_dtIssued = new DateTime();
		/// <summary>
		/// Stays 0 until a row is loaded or Add sets it to 1.
		/// </summary>
		private short m_sStatus;
		private short m_sTypeID;
		#endregion

		#region "Constructors/Destructors"
		public Device(Common.DeviceType type, 
						DAL.IDevice device,
						DAL.IDevices devices)
		{
			m_iDevice = device;
			m_iDevices = devices;
			m_dtType = type;
		}
		
		/// <summary>
		/// The serial is trimmed before the load, so a null serial throws on Trim.
		/// </summary>
		public Device(Common.DeviceType type, 
						String serialNumber,
						DAL.IDevice device,
						DAL.IDevices devices) : this(type, device, devices)
		{
			m_gGUID = System.Guid.Empty;
			m_sSerialNumber = serialNumber.Trim();
			this.Load();
		}

		public Device(Common.DeviceType type, 
						Guid guid,
						DAL.IDevice device,
						DAL.IDevices devices) : this(type, device, devices)
		{
			m_gGUID = guid;
			m_sSerialNumber = string.Empty;
			this.Load();
		}
		/// <summary>
		/// Leaves both data-access fields unset and only fills values in memory; nothing is loaded.
		/// </summary>
		public Device(Common.DeviceType type, String serialNumber, DateTime issued)
		{
			m_dtType = type;
			m_sSerialNumber = serialNumber.Trim();
			m_dtIssued = issued;
		}
		#endregion

		#region "Public Properties"
		/// <summary>
		/// Neither the setter nor the row conversion involves this value, so it never marks the
		/// device changed and is not written out.
		/// </summary>
		public DateTime Issued
		{
			get { return m_dtIssued; }
			set { m_dtIssued = value; }
		}
		public bool Changed
		{
			get { return m_bChanged; }
		}
		public Guid GUID
		{
			get { return m_gGUID; }
			set
			{
				if (m_gGUID != value)
				{
					m_bChanged = true;
				}
				m_gGUID = value;
			}
		}
		public String SerialNumber
		{
			get { return m_sSerialNumber; }
			set
			{
				if (m_sSerialNumber != value)
				{
					m_bChanged = true;
				}
				m_sSerialNumber = value.Trim();
			}
		}
		public Common.DeviceType Type
		{
			get { return m_dtType; }
		}
		public short TypeID
		{
			get { return m_sTypeID; }
			set
			{
				if (m_sTypeID != value)
				{
					m_bChanged = true;
				}

				m_sTypeID = value;
			}
		}
		public short Status
		{
			get { return m_sStatus; }
			set
			{
				if (m_sStatus != value)
				{
					m_bChanged = true;
				}
				m_sStatus = value;
			}
		}
		#endregion

		#region "Public Methods"
		/// <summary>
		/// Type, Issued and the changed flag keep their values.
		/// </summary>
		public virtual void Clear()
		{
			m_gGUID = System.Guid.Empty;
			m_sSerialNumber = "";
			m_sStatus = 0;
			m_sTypeID = 0;
		}
		//  The serialnumber is a key get that below to know what we're checking
		//  before we do the check
		public bool Exists()
		{
			bool bExists = false;
			bExists = m_iDevice.Exists(m_sSerialNumber);
			return bExists;
		}
		public bool Exists(String serialNumber)
		{
			bool bExists = false;
			bExists = m_iDevice.Exists(serialNumber.Trim());
			return bExists;
		}
		public DateTime CurrentIssuedDate()
		{
			return CurrentIssuedDate(m_sSerialNumber);
		}
		/// <summary>
		/// As a side effect, the trimmed serial becomes the device's current serial.
		/// </summary>
		public DateTime CurrentIssuedDate(String serialNumber)
		{
			m_sSerialNumber = serialNumber.Trim();
			return m_iDevice.CurrentIssuedDate(m_sSerialNumber);
		}
		public bool IsAssigned()
		{
			return m_iDevice.IsAssigned(m_sSerialNumber);
		}
		public bool IsAssigned(String serialNumber)
		{
			m_sSerialNumber = serialNumber.Trim();
			return m_iDevice.IsAssigned(m_sSerialNumber);
		}
		public bool IsAssignedTo(System.Guid holderGUID)
		{
			return m_iDevice.IsAssignedTo(m_sSerialNumber, holderGUID);
		}
		/// <summary>
		/// The trimmed serial is stored first, then the holder check runs against it.
		/// </summary>
		public bool IsAssignedTo(String serialNumber, System.Guid holderGUID)
		{
			m_sSerialNumber = serialNumber.Trim();
			return IsAssignedTo(holderGUID);
		}
		/// <summary>
		/// Unlike most serial-taking overloads, the serial is passed as given and is not stored.
		/// </summary>
		public Common.ValidDate ValidIssuedDate(String serialNumber, DateTime issued)
		{
			return (Common.ValidDate)m_iDevice.ValidIssuedDate(serialNumber, issued);
		}
		public Common.ValidDate ValidIssuedDate(DateTime issued)
		{
			return this.ValidIssuedDate(m_sSerialNumber, issued);
		}
		#endregion

		#region "Data Conversions"
		/// <summary>
		/// Fields are written directly, so the changed flag is unaffected. A DeviceType of "K" maps
		/// to Keytab and any other code maps to Clock; for example, "C" gives Clock.
		/// </summary>
		public void ConvertFrom(dt.DeviceRow drDevice)
		{
			Clear();
			m_gGUID = new System.Guid(drDevice.GUID);
			m_sSerialNumber = drDevice.SerialNumber;
			m_dtType = (drDevice.DeviceType == "K" ? Common.DeviceType.Keytab : Common.DeviceType.Clock);
			m_sStatus = drDevice.Status;
			m_sTypeID = drDevice.TypeID;
		}
		/// <summary>
		/// The type code is the first letter of the enum name, so Keytab gives "K" and Clock gives
		/// "C", which matches the "K" test in ConvertFrom. The DAL.Keytabs table layout is used for
		/// every device type, and failures are logged and rethrown.
		/// </summary>
		public dt.DeviceRow ConvertToDeviceRow()
		{
			dt.DeviceDataTable dtDevices = DAL.Keytabs.NewDataTable();
			dt.DeviceRow drDevice = null;
			try
			{
				drDevice = dtDevices.AddDeviceRow(m_gGUID.ToString(),
							m_dtType.ToString().Substring(0, 1),
							m_sSerialNumber,
							m_sStatus,
							m_sTypeID);
			}
			catch (Exception e)
			{
				Log.Warning(e.Message);
				throw e;
			}
			finally
			{
				dtDevices.Dispose();
				dtDevices = null;
			}
			return drDevice;
		}
		#endregion

		#region "Public Methods"
		public void MarkReturned(String returnCode)
		{
			MarkReturned(returnCode, DateTime.Now);
		}
		/// <summary>
		/// Loads the activity rows for this device's GUID, stamps each with the return date and
		/// code, and saves them all in one MarkReturned call. With no rows the save is still
		/// called, with nothing changed.
		/// </summary>
		public void MarkReturned(String returnCode, DateTime returned)
		{
			dt.DeviceHolderActivityDataTable dtDeviceHolderActivity = null;

			try
			{
				DAL.DeviceHolderActivities dhas = new DAL.DeviceHolderActivities();

				dtDeviceHolderActivity = dhas.LoadByDeviceGUID(UserSettings.LastNameFirst, 
																	this.m_gGUID, 
																	true);

				foreach (dt.DeviceHolderActivityRow dha in dtDeviceHolderActivity.Rows)
				{
					dha.ReturnedDate = returned;
					dha.ReturnCode = returnCode;

					Log.Verbose("Mark Returned {0} {1} {2}", 
							dha.DeviceHolderActivityGUID,
							returnCode,
							returned);
				}

				dhas.MarkReturned(dtDeviceHolderActivity);
			}
			catch (Exception e)
			{
				Log.Warning(e.Message);
				throw e;
			}
			finally
			{
				if (dtDeviceHolderActivity != null)
				{
					dtDeviceHolderActivity.Dispose();
					dtDeviceHolderActivity = null;
				}
			}
		}
		/// <summary>
		/// Loading by serial first sets m_gGUID, which is the key the activity query uses.
		/// </summary>
		public void MarkReturned(string serialNumber, string returnCode)
		{
			this.Load(serialNumber);
			this.MarkReturned(returnCode);
		}
		public virtual void Add(string serialNumber)
		{
			m_sSerialNumber = serialNumber;
			this.Add();
		}
		/// <summary>
		/// Status is forced to 1 and a GUID is generated if none is set; the changed flag is left
		/// as it was.
		/// </summary>
		public virtual void Add()
		{
			m_sStatus = 1;
			if (m_gGUID == System.Guid.Empty)
			{
				m_gGUID = System.Guid.NewGuid();
			}

			m_iDevice.Add(this.ConvertToDeviceRow());
		}
		public virtual void Update()
		{
			m_iDevice.Update(this.ConvertToDeviceRow());
		}

		public virtual void Delete()
		{
			m_iDevice.Delete(m_gGUID);
		}
		/// <summary>
		/// Deletes whatever GUID is passed, regardless of which device this object holds.
		/// </summary>
		public void Delete(System.Guid clockGUID)
		{
			m_iDevice.Delete(clockGUID);
		}
		public System.Data.DataRow DataRow
		{
			get
			{
				return this.ConvertToDeviceRow();
			}
		}
		/// <summary>
		/// A null table returns without changing any field. An empty table raises RecordNotFound
		/// that names the serial if one is set, and the GUID otherwise. The table is disposed in
		/// both the success and failure cases.
		/// </summary>
		private void ProcessDataTable(dt.DeviceDataTable dt)
		{
			if (dt != null)
			{
				try 
				{
					if (dt.Rows.Count > 0)
					{
						garsaTra.DataLayer.garsaTraDataSet.DeviceRow dr = (garsaTra.DataLayer.garsaTraDataSet.DeviceRow)dt.Rows[0];
						ConvertFrom(dr);
						dr = null;
					}
					else
					{
						if (m_sSerialNumber.Length > 0)
						{
							throw new Common.RecordNotFound((m_dtType.ToString() +  ", serial number was not found."), m_sSerialNumber);
						}
						else
						{
							throw new Common.RecordNotFound((m_dtType.ToString() + ", Guid was not found."), m_gGUID);
						}
					}
				}
				catch (Exception e)
				{
					Log.Warning(e.Message);
					throw e;
				}
				finally
				{
					dt.Dispose();
					dt = null;
				}
			}
		}
		/// <summary>
		/// Example: an unknown serial is added with a new GUID and status 1, then reloaded by
		/// serial. A known serial is loaded, and if markReassigned is true and the device is
		/// assigned, its open activity is marked returned. Either way the loaded GUID is returned.
		/// </summary>
		public Guid GetGuid(bool markReassigned)
		{
			Guid g = Guid.Empty;

			//  Clock doesn't exist, issue it.
			if (!Exists())
			{
				this.Add();
				Load();
			}
			else
			{
				Load();
				//  If it's already assigned to someone else, have them return it.
				if (markReassigned)
				{
					if (IsAssigned())
					{
						this.MarkReturned("Assigned to another holder.");
					}
				}
			}
			g = m_gGUID;

			return g;
		}
		/// <summary>
		/// The serial is stored without trimming, unlike the other serial-taking overloads.
		/// </summary>
		public Guid GetGuid(string serialNumber, bool markReassigned)
		{
			m_sSerialNumber = serialNumber;
			return (GetGuid(markReassigned));
		}
		/// <summary>
		/// The data layer fills the out values and returns a GUID with a type code. Code "E" builds
		/// an Employee from that GUID and any other code builds a Site. An empty GUID returns null,
		/// with holderType defaulting to Employee.
		/// </summary>
		public object GetCurrentAssignmentInformation(string serialNumber, 
													out Common.HolderType holderType, 
													out Guid currentActivity,
													out DateTime issuedDate)
		{
		    object holder = null;
		    Guid activityGUID = Guid.Empty;
			string type = string.Empty;
			currentActivity = Guid.Empty;
			issuedDate = new DateTime();

		    activityGUID = m_iDevice.GetCurrentAssignmentInformation(serialNumber, 
																		out type,
																		out currentActivity,
																		out issuedDate);
			if (activityGUID != Guid.Empty)
			{
				holderType = (type == "E" ? Common.HolderType.Employee : Common.HolderType.Site);
				if (holderType == Common.HolderType.Employee) 
				{
					holder = new Employee(activityGUID);
				}
				else 
				{
					holder = new Site(activityGUID);
				}
			}
			else
			{
				holderType = Common.HolderType.Employee;
			}

			return holder;
		}
		/// <summary>
		/// Same mapping as above: "E" gives an Employee and anything else a Site. No holder returns
		/// null with type Employee.
		/// </summary>
		public object GetCurrentHolder(string serialNumber, out Common.HolderType type)
		{
			object holder = null;
			Guid holderGUID = Guid.Empty;
			string typeCode = string.Empty;

			holderGUID = m_iDevice.GetCurrentHolder(serialNumber, out typeCode);

			if (holderGUID != Guid.Empty)
			{
				type = (typeCode == "E" ? Common.HolderType.Employee : Common.HolderType.Site);
				if (type == Common.HolderType.Employee) 
				{
					holder = new Employee(holderGUID);
				}
				else 
				{
					holder = new Site(holderGUID);
				}
			}
			else
			{
				type = Common.HolderType.Employee;
			}

			return holder;
		}
		/// <summary>
		/// Discards the holder type and returns only the holder object.
		/// </summary>
		public object GetCurrentHolder(string serialNumber)
		{
			Common.HolderType type = Common.HolderType.Employee;
			return (GetCurrentHolder(serialNumber, out type));
		}
		public object GetCurrentHolder()
		{
			return (GetCurrentHolder(m_sSerialNumber));
		}

		public object GetCurrentHolder(out Common.HolderType type)
		{
			return (GetCurrentHolder(m_sSerialNumber, out type));
		}

		public Guid GetCurrentActivity(string serialNumber)
		{
			return m_iDevice.GetCurrentActivity(serialNumber);
		}

		public Guid GetCurrentActivity()
		{
			return GetCurrentActivity(m_sSerialNumber);
		}

        /// <summary>
        /// Loads device info based on either serial number or guid.
        /// Either Serial Number or Guid must be set.
        /// Serial number is used if both are set.
        /// </summary>
		public virtual void Load()
	    {
		    //  Must specify serial number or Guid to load.
		    if ((m_sSerialNumber.Length == 0) && (m_gGUID == System.Guid.Empty))
		    {
				throw new Common.RecordNotFound("No SerialNumber or Guid was specified.", m_sSerialNumber);
		    }

		    //  Load by serial number if specified, otherwise load by guid.
		    dt.DeviceDataTable dtDevice = null;
		    if (m_sSerialNumber.Length > 0) 
		    {
			    dtDevice = m_iDevices.Load(m_sSerialNumber);
		    }
		    else
		    {
			    dtDevice = m_iDevices.Load(m_gGUID);
		    }

			//    dataTable can be null or empty
			ProcessDataTable(dtDevice);
		}
	    /// <summary>
	    /// The trimmed serial is used only for this query; m_sSerialNumber changes only when
	    /// ProcessDataTable converts the found row.
	    /// </summary>
	    public virtual void Load(String serialNumber)
	    {
		    serialNumber = serialNumber.Trim();
		    if (serialNumber.Length == 0)
		    {
				throw new Common.RecordNotFound("No SerialNumber was specified.", m_sSerialNumber);
			}

		    dt.DeviceDataTable dtDevice = m_iDevices.Load(serialNumber);

			//    dataTable can be null or empty
			ProcessDataTable(dtDevice);
		}
	    /// <summary>
	    /// Unlike the parameterless Load, this ignores any stored serial number and loads by GUID
	    /// alone.
	    /// </summary>
	    public virtual void Load(Guid guid)
	    {
		    //  Must specify Guid to load.
		    if (guid == System.Guid.Empty)
		    {
				throw new Common.RecordNotFound("No Guid was specified.", guid.ToString());
		    }

		    dt.DeviceDataTable dtDevice = m_iDevices.Load(guid);

			//    dataTable can be null or empty
			ProcessDataTable(dtDevice);
		}
		public System.Data.DataTable DataTable
		{
			get { return null; }
		}
		/// <summary>
		/// Drops both data-access references, so every later call that uses them throws
		/// NullReferenceException.
		/// </summary>
		public virtual void Dispose()
		{
			m_iDevice = null;
			m_iDevices = null;
		}
		#endregion
	}
}
