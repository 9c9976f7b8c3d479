/*
 * Loads every stored serial number, fetches serials from a remote service and records message
 * checks. The constructor loads immediately and Load disposes the previous table first.
 * DownloadAndUpdate ties the pieces together: it sends the primary serial to the service and
 * passes the XML it gets back to SerialNumber.Add(XmlDocument), which stores only the new entries.
 */
using System;
using System.Data;
using garsaTra.Common;
using System.Xml;

namespace garsaTra
{
	public class SerialNumbers : DataLayer.IData
	{
		private DataLayer.garsaTraDataSet.SerialNumbersDataTable _serialNumbers;

		public SerialNumbers()
		{
			Load();
		}

		public DataLayer.garsaTraDataSet.SerialNumbersDataTable Items { get { return _serialNumbers; } }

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

		#region IDataLoadable Members
		public void Load()
		{
			Dispose();
			DataLayer.SerialNumbers sn = new DataLayer.SerialNumbers();
			_serialNumbers = sn.Load();
		}
		#endregion

		#region IDataClear Members

		public void Clear()
		{
			Dispose();
		}

		public DataTable DataTable
		{
			get { return _serialNumbers; }
		}

		#endregion

		#region Web Service
		/// <summary>
		/// Returns an empty document with count 0 if the call fails. A NullReferenceException, as
		/// from a null response, is logged as a warning, and any other error is logged as an error.
		/// </summary>
		public XmlDocument Get(string serialNumber, out int count)
		{
			count = 0;
			XmlDocument serials = new XmlDocument();
			serials.XmlResolver = null;
			try
			{
				System.Xml.XmlNode xsns = null;
                using (SerialNumbersWS.SerialNumbers sns = new SerialNumbersWS.SerialNumbers())
				{
					
					Logging.Log.Information("Getting serial numbers based on serial number: {0}", serialNumber);
					xsns = sns.GetAll("<caller-token>", serialNumber);
					serials.LoadXml(xsns.OuterXml);
					// Count is the number of serialNumber elements under the root, which is the
					// same path that SerialNumber.Add reads.
					if (serials.SelectNodes("/serialNumbers/serialNumber") != null)
					{
						count = serials.SelectNodes("/serialNumbers/serialNumber").Count;
					}
				}
			}
			catch(NullReferenceException)
			{
				Logging.Log.Warning("Getting Serial Numbers:  No serial numbers.");
			}
			catch (Exception ex)
			{
				Logging.Log.Error("Getting SerialNumbers: {0}", false, ex.Message);
			}
			return serials;
		}

		/// <summary>
		/// Runs only when Primary has already been loaded elsewhere. The returned value is the
		/// number of serials received, not the number newly added.
		/// </summary>
		public static int DownloadAndUpdate()
		{
			int count = 0;
			if (SerialNumber.PrimaryLoaded)
			{
				using (SerialNumber serial = new SerialNumber())
				{
					using (SerialNumbers serials = new SerialNumbers())
					{
						count = 0;
						serial.Add(serials.Get(SerialNumber.Primary, out count));
					}
				}
			}
			return count;
		}
		#endregion

		#region Important Messages
		/// <summary>
		/// Verify the important messages for the logged in user on this device.
		/// </summary>
		public static void VerifyImportantMessages()
		{
			DataLayer.SerialNumbers sns = new DataLayer.SerialNumbers();
			sns.VerifyImportantMessages(UserContext.LoggedInUser, (short)UserContext.DeviceType, UserContext.DeviceName);
		}
		#endregion
	}
}
