/*
 * Validates and stores licence serial numbers for the application. Every check reads the serial
 * rows from the database and requires the Security serial format to be valid and the stored hash
 * to match a one-way hash of the serial keyed on _key, the serial and the user count. The primary
 * serial, the current application name and a loaded flag are kept in static fields shared by all
 * instances. Changing ApplicationName clears the primary serial and the loaded flag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using garsaTra.DataLayer;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using garsaTra.Common;
using System.Linq;
using System.Xml.XPath;
using garsaTra.Common.ExtensionMethods;
using ApplicationSettings = garsaTra.Common.SystemSettings;

namespace garsaTra
{
	public class SerialNumber : IDisposable
	{
		/// <summary>
		/// Becomes true once Primary has run a load, whether or not a serial was found.
		/// </summary>
		private static bool _loaded = false;
		private static string _key = "<serial-hash-key>";
		private static string _primary = string.Empty;
		private static string _applicationName = ApplicationSettings.SerialApplicationName;
		private garsaTraDataSet.SerialNumbersDataTable _serialNumbers;

		public SerialNumber() { }

		public static bool PrimaryLoaded { get { return _loaded; } }

		/// <summary>
		/// A change is also written back to the system settings and forces Primary to reload on its
		/// next read.
		/// </summary>
		internal static string ApplicationName
		{
			get
			{
				return _applicationName;
			}
			set
			{
				if (_applicationName != value)
				{
					_applicationName = value;
					ApplicationSettings.SerialApplicationName = value;
					_loaded = false;
					_primary = string.Empty;
				}
			}
		}

		/// <summary>
		/// Reloads on every read while no primary serial exists, for example when the database has
		/// no rows for the application.
		/// </summary>
		public static string Primary
		{
			get
			{
				if (_primary.Length == 0)
				{
					SerialNumber s = new SerialNumber();
					s.Load();
					_loaded = true;
				}
				return _primary;
			}
		}

		/// <summary>
		/// Takes the first returned row as the primary serial. Any failure leaves the primary empty
		/// and the failure is swallowed.
		/// </summary>
		public void Load()
		{
			_primary = string.Empty;
			try
			{
				DataLayer.SerialNumbers sn = new DataLayer.SerialNumbers();
				_serialNumbers = sn.Load(_applicationName);

				if (_serialNumbers.Rows.Count > 0)
				{
					_primary = _serialNumbers.Rows[0]["SerialNumber"].ToString();
				}
			}
			catch { }
		}

		/// <summary>
		/// Also replaces the static application name, but without the reset and settings write that
		/// the ApplicationName setter performs.
		/// </summary>
		public void Load(string ApplicationName)
		{
			_applicationName = ApplicationName;
			Load();
		}

		public string this[int sequence]
		{
			get
			{
				string sn = string.Empty;
				if (_serialNumbers != null)
				{
					sn = _serialNumbers.FindBySequence(sequence).SerialNumber;
				}
				return sn;
			}
		}

		public static bool HasValidApplication(string applicationName)
		{
			bool isValid = false;
			using (SerialNumber serial = new SerialNumber())
			{
				isValid = serial.IsValid(applicationName);
			}
			return isValid;
		}

		/// <summary>
		/// Returns false when there are no rows, and otherwise stops at the first row whose format
		/// or hash check fails. One bad serial makes the whole application invalid.
		/// </summary>
		public bool IsValid(string applicationName)
		{
			bool isvalid = true;
			DataLayer.SerialNumbers sn = new DataLayer.SerialNumbers();
			using (garsaTraDataSet.SerialNumbersDataTable dt = sn.Load(applicationName))
			{
				if (dt.Rows.Count == 0)
				{
					isvalid = false;
				}
				else
				{
					foreach (garsaTraDataSet.SerialNumbersRow r in dt.Rows)
					{
						// The hash is computed the same way as in Add, so changing the user count
						// or the key breaks every stored serial.
						isvalid = (isvalid && garsaTra.Security.SerialNumber.IsValid(applicationName, r.SerialNumber) &&
							garsaTra.Common.Encryption.OneWayHash(r.SerialNumber, _key + r.SerialNumber + r.Users.ToString()) == r.Hash);
						if (!isvalid)
						{
							break;
						}
					}
				}
			}
			sn = null;
			return isvalid;
		}

		/// <summary>
		/// Same check as IsValid but for the current application name, with any exception reported
		/// as false.
		/// </summary>
		public static bool AllValid
		{
			get
			{
				bool isvalid = true;
				try
				{
					DataLayer.SerialNumbers sn = new DataLayer.SerialNumbers();
					using (garsaTraDataSet.SerialNumbersDataTable dt = sn.Load(_applicationName))
					{
						if (dt.Rows.Count == 0)
						{
							isvalid = false;
						}
						else
						{
							foreach (garsaTraDataSet.SerialNumbersRow r in dt.Rows)
							{
								isvalid = (isvalid && garsaTra.Security.SerialNumber.IsValid(_applicationName, r.SerialNumber) &&
									garsaTra.Common.Encryption.OneWayHash(r.SerialNumber, _key + r.SerialNumber + r.Users.ToString()) == r.Hash);
								if (!isvalid)
								{
									break;
								}
							}
						}
					}
					sn = null;
				}
				catch
				{
					isvalid = false;
				}
				return isvalid;
			}
		}

		public garsaTraDataSet.SerialNumbersDataTable Items { get { return _serialNumbers; } }

		public bool Add(string serialNumber)
		{
			return Add(serialNumber, 0);
		}

		/// <summary>
		/// The first dash-separated part is taken as the application name. The user count comes
		/// from the second part only when there are at least four parts; for example "A-5-B-C"
		/// gives 5, and a non-numeric count gives 0. The starter edition is always given one user.
		/// </summary>
		public bool Add(string serialNumber, int sequence)
		{
			serialNumber = serialNumber.Trim();
			string[] ssn = serialNumber.Split('-');
			bool isvalid = garsaTra.Security.SerialNumber.IsValid(ssn[0], serialNumber);
			if (isvalid)
			{
				DataLayer.SerialNumber sn = new DataLayer.SerialNumber();
				int users = 0;
				if (ssn.Length > 3)
				{
					users = ConvertMethods.StringToInt(ssn[1], 0);
				}
				if(ssn[0] == LicenseLimitation.StaterEditionAppName)
				{
					users = 1;
				}

				bool add = true;
				// With limitations active, a valid starter-edition serial is not stored, but the
				// method still returns true.
				if (LicenseLimitation.HasLimitations && ssn[0] == LicenseLimitation.StaterEditionAppName)
				{
					add = false;
				}

				if (add)
				{
					sn.Add(serialNumber, ssn[0], users, garsaTra.Common.Encryption.OneWayHash(serialNumber, _key + serialNumber + users.ToString()), sequence);
				}
			}
			return isvalid;
		}

		/// <summary>
		/// Adds only the serial element values that are not already stored. Except also drops
		/// repeats within the document itself, and a duplicate-record error during storage is
		/// ignored.
		/// </summary>
		public void Add(XmlDocument serialNumbers)
		{
			using (SerialNumbers sns = new SerialNumbers())
			{
				sns.Load();
				List<string> snsToAdd = new List<string>();
				if (serialNumbers.InnerXml != "")
				{
					snsToAdd = serialNumbers.ToXDocument().XPathSelectElements("/serialNumbers/serialNumber")
							.Select(s => s.Value).ToList()
							.Except(sns.Items.Select(s => s.SerialNumber).ToList()).ToList();
				}

				foreach (string sn in snsToAdd)
				{
					try
					{
						this.Add(sn);
					}
					catch (Common.DuplicateRecordFound)
					{
					}
				}
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			if (_serialNumbers != null)
			{
				_serialNumbers.Dispose();
				_serialNumbers = null;
			}
		}

		#endregion



	}
}
