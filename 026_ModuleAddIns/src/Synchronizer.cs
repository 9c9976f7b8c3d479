/*
 * Runs one sync of a FastTrakker device for SyncCenter and reports progress and the result through
 * the SynchronizerDelegate. Sync checks the TimeSummit version in the refresh XML and waits for
 * the device to connect, falling back to bootloader mode and a firmware flash. It reads the
 * configuration into _configuration, collects pending time records as activity XML, stores them
 * and erases them from the device, then sends refresh data and clock settings. Last, it updates
 * firmware older than the latest Cyclops version. IsCancelled is polled only while waiting to
 * connect.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Common;
using garsaTra.Common;
using garsaTra.Common.ExtensionMethods;
using garsaTra.Common.JobClock;
using garsaTra.EntityFramework.Entities;
using garsaTra.VKD;
using garsaTra.VKD.Business;
using garsaTra.VKD.UI;
using MitaTo.DependencyResolution;
using ModuleAddInViews;
using TimeRecord = garsaTra.Common.JobClock.TimeRecord; // the collected record, not the EF entity

#endregion

namespace ModuleAddIns
{
	internal class Synchronizer
	{
		#region Attributes

		// The third value of SynchronizerCompleted is the battery code that DeviceSyncControl.UpdateStatus shows
		// (1 and 2: low); this sync reads no battery level, so it reports "not read", as 025 does.
		private const int BATTERY_NOT_READ = 3;

		/// <summary>
		/// Null until Sync reads it after connecting; CanCollect, ReceiveActivityXml,
		/// SendRefreshXml, UpdateDateTime and CheckAndUpdateFirmware dereference it, so they may
		/// run only after that step.
		/// </summary>
		private GetConfiguration _configuration;
		private VKD _vkd;
		private readonly SynchronizerDelegate _delegate;
		/// <summary>
		/// Employee and group GUIDs are copied here by Sync and forwarded to SendActivitiesToVKD in
		/// SendRefreshXml.
		/// </summary>
		private Guid _employeeGuid = Guid.Empty;
		/// <summary>
		/// Gateway password, URL, username and device ID are copied here by Sync and set on
		/// SendActivitiesToVKD in SendRefreshXml.
		/// </summary>
		private string _gatewayPassword;
		private string _gatewayUrl;
		private string _gatewayUsername;
		private string _gatewayDeviceId;
		private Guid _vkdGroupGuid = Guid.Empty;
		/// <summary>
		/// Set by SearchForDeviceInBootloaderMode; when true, Sync returns at once because the
		/// cancel result has already been reported.
		/// </summary>
		private bool _bootloaderCancelled;

		/// <summary>
		/// Set from outside; Connect and ConnectBootloader check it once per second and stop
		/// waiting when it is true.
		/// </summary>
		public bool IsCancelled { get; set; }

		#endregion

		#region Constructor

		public Synchronizer(VKD vkd, SynchronizerDelegate syncDelegate)
		{
			_delegate = syncDelegate;
			_vkd = vkd;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Reads /jobClockNET/packet/application/saasApp; a missing element or a value that is not
		/// true or false gives false. Malformed XML throws, which the catch in Sync turns into a
		/// failed sync.
		/// </summary>
		private bool IsTimeSummitSaas(byte[] refreshXml)
		{
			XDocument doc = XDocument.Parse(Encoding.UTF8.GetString(refreshXml));
			XElement saasApp = doc.XPathSelectElement("/jobClockNET/packet/application/saasApp");
			bool result;
			if (saasApp != null && bool.TryParse(saasApp.Value, out result))
			{
				return result;
			}
			return false;
		}

		/// <summary>
		/// Returns null when the version element is missing or unparsable, and Sync then skips the
		/// version check entirely.
		/// </summary>
		private Version GetTimeSummitVersion(byte[] refreshXml)
		{
			XDocument doc = XDocument.Parse(Encoding.UTF8.GetString(refreshXml));
			XElement version = doc.XPathSelectElement("/jobClockNET/packet/application/version");
			Version result;
			if (version != null && Version.TryParse(version.Value, out result))
			{
				return result;
			}
			return null;
		}

		#endregion

		public void Sync(bool resignAfterSync, byte[] refreshXml, string gatewayNickname, string gatewayUsername,
						 string gatewayPassword, string gatewayDeviceId, string gatewayUrl, Guid EmployeeGuid, Guid VKDGroupGuid)
		{
			VKD.Working = true;

			LogFile.Instance.Info("ModuleFastTrakker.Sync()");

			string message = null;
			// Stays -1 when no collection happens, which the message logic below treats like zero
			// records.
			int recordCount = -1;
			// Starts as success; later steps may set MORE_INFO, and any failure overwrites it with
			// FAILURE before reporting.
			int syncState = (int) SynCenterModuleIntPtrExchange.SynCenterResultState.SYNC_RESULT_SUCCESS;
			int logoutLevel = (int) SynCenterModuleIntPtrExchange.LogoutLevel.LOGOUT_EVERYTHING;
			_gatewayUsername = gatewayUsername;
			_gatewayPassword = gatewayPassword;
			_gatewayDeviceId = gatewayDeviceId;
			_gatewayUrl = gatewayUrl;
			_employeeGuid = EmployeeGuid;
			_vkdGroupGuid = VKDGroupGuid;

			bool success = true;
			string waitId = _delegate.SynchronizerShowWait();

			try
			{
				// The version check applies only when a refresh is supplied and it is not a SaaS
				// application.
				if (success && refreshXml != null && !IsTimeSummitSaas(refreshXml))
				{
					Version timeSummitVersion = GetTimeSummitVersion(refreshXml);
					if (timeSummitVersion != null)
					{
						Version minTimeSummitVersionForEnterprise = new Version(4, 4, 0, 1057);
						Version minTimeSummitVersionForPro = new Version(1, 4, 0, 1057);

						// The version is compared against the two minimums by
						// TimeSummitVersionCheck, which chooses between them by the major version.
						if (!TimeSummitVersionCheck.VersionIsAtLeast(timeSummitVersion, minTimeSummitVersionForPro, minTimeSummitVersionForEnterprise))
						{
							message = "TimeSummit version unsupported. Update TimeSummit to the latest version.";
							success = false;
						}
					}
				}

				if (success)
				{
					_delegate.SynchronizerUpdateWaitStatus(waitId, "Looking for FastTrakker");

					bool didCancel;
					success = Connect(out didCancel);
					// Cancelling while waiting reports CANCEL with no messages and returns,
					// skipping the final report below.
					if (didCancel)
					{
						_delegate.SynchronizerHideWait(waitId);
						_delegate.SynchronizerCompleted((int) SynCenterModuleIntPtrExchange.SynCenterResultState.SYNC_RESULT_CANCEL, null,
														Synchronizer.BATTERY_NOT_READ, resignAfterSync,
														new List<ModuleMessage>());
						return;
					}
					if (!success)
					{
						message = "No FastTrakkers found to sync. Disconnect and reconnect the FastTrakker and then try syncing again.";
						// MORE_INFO is kept even if the bootloader path later connects, because
						// the success branch below does not reset syncState; only a failure
						// replaces it.
						syncState = (int) SynCenterModuleIntPtrExchange.SynCenterResultState.SYNC_RESULT_MORE_INFO;
						LogFile.Instance.Info("Sync(): Looking for FastTrakker in Bootloader Mode");
						success = SearchForDeviceInBootloaderMode(waitId, resignAfterSync);
						if (_bootloaderCancelled)
						{
							return;
						}
						if (!success)
						{
							message = "No FastTrakkers found to sync. Disconnect and reconnect the FastTrakker and then try syncing again.";
							syncState = (int) SynCenterModuleIntPtrExchange.SynCenterResultState.SYNC_RESULT_MORE_INFO;
						}
						else
						{
							LogFile.Instance.Info("Sync(): Found Bootloader Mode FastTrakker Updating Firmware");
							// _configuration has not been read yet, so the flash uses a new
							// configuration for the Cyclops model; afterwards the normal connect
							// wait runs again.
							UpdateFirmware(waitId, new GetConfiguration(ModelNumber.Cyclops));
							success = Connect(out didCancel);
						}
					}

					// After this point nothing polls IsCancelled, so the sync can no longer be
					// cancelled.
					_delegate.SynchronizerWaitCancelDisable(waitId);
				}

				if (success)
				{
					// A null configuration fails the sync without a specific message, which gives
					// the generic failure text.
					_configuration = _vkd.GetConfiguration();
					if (_configuration == null)
					{
						success = false;
					}
				}

				// CanCollect is true only for the Cyclops model; other models skip collection and
				// keep recordCount at -1.
				if (success && CanCollect())
				{
					_delegate.SynchronizerUpdateWaitStatus(waitId, "Collecting Records");
					string collectedXml;
					success = ReceiveActivityXml(out collectedXml, out recordCount, gatewayNickname);

					if (success && collectedXml != null)
					{
						// If SyncCenter does not store the XML, success becomes false, so the
						// collections below stay on the device.
						success = _delegate.SynchronizerStoreActivityXml(collectedXml);
					}

					// The collections are erased from the device only once SyncCenter has stored them.
					if (success && _configuration.NumberOfCollections > 0)
					{
						_vkd.DeleteCollections();
					}
				}

				if (success && refreshXml != null)
				{
					_delegate.SynchronizerUpdateWaitStatus(waitId, "Updating FastTrakker");
					XDocument refreshFile = XDocument.Parse(Encoding.UTF8.GetString(refreshXml));

					// if vkd is assigned to deactivated employee skip updating fasttrakker
					bool isDeactivatedEmployee = false;
					// The assignment object is given this refresh so the device's employee can be
					// looked up by serial number.
					var vkdGroupAssignment = IoC.Get<VKDGroupAssignment>();
					vkdGroupAssignment.Refresh = refreshFile;
					VKDGroupEmployee vkdGroupEmployee = vkdGroupAssignment
						.GetVKDGroupEmployee(_configuration.SerialNumber);
					if (vkdGroupEmployee != null)
					{
						var employees = refreshFile.XPathSelectElements("jobClockNET//packet//employees//employee");
						if (employees != null)
						{
							foreach (var employeeXml in employees)
							{
								// There is no break, so if several employee elements share the
								// GUID, the last one decides. A status of "0" marks deactivation;
								// an element without guid or status throws, and the sync fails
								// through the catch.
								if (new Guid(employeeXml.Attribute("guid").Value) == vkdGroupEmployee.EmployeeGUID)
								{
									isDeactivatedEmployee = employeeXml.Attribute("status").Value == "0";
								}
							}
						}
					}
					// A device assigned to a deactivated employee gets no refresh and no date and
					// time update, yet success stays true.
					if (isDeactivatedEmployee)
					{
						LogFile.Instance.Info("Sync(): FastTrakker is assigned to deactivated employee");
					}
					else
					{
						success = SendRefreshXml(refreshFile);
					}

				}

				if (success)
				{
					// Firmware is checked only after every earlier step succeeded.
					CheckAndUpdateFirmware(waitId);
				}

				// Disconnect runs only when no exception was thrown.
				_vkd.Disconnect();
			}
			catch (Exception ex)
			{
				LogFile.Instance.Error(ex.ToString());
				success = false;
			}

			// Show a completion dialog
			_delegate.SynchronizerHideWait(waitId);

			var msgs = new List<ModuleMessage>();
			if (success)
			{
				// Example: recordCount 3 with a refresh gives "Collected 3 time records and
				// updated FastTrakker"; -1 or 0 without a refresh gives "No records need to be
				// collected".
				if (recordCount <= 0)
				{
					if (refreshXml != null)
					{
						message = "FastTrakker updated successfully";
					}
					else
					{
						message = "No records need to be collected";
					}
				}
				else if (recordCount == 1)
				{
					if (refreshXml != null)
					{
						message = "Collected one time record and updated FastTrakker";
					}
					else
					{
						message = "Collected one time record";
					}
				}
				else
				{
					if (refreshXml != null)
					{
						message = string.Format("Collected {0} time records and updated FastTrakker", recordCount);
					}
					else
					{
						message = string.Format("Collected {0} time records", recordCount);
					}
				}

				msgs.Add(new ModuleMessage(message, "success"));
			}
			else
			{
				// A message set earlier, such as the version text or the no-device text, is kept;
				// otherwise the generic text is used.
				if (message == null)
				{
					message = "Failed to sync FastTrakker. Please try again and if the problem continues contact MitaTo Support at 555-010-0100";
				}

				msgs.Add(new ModuleMessage(message, "failure"));
				syncState = (int) SynCenterModuleIntPtrExchange.SynCenterResultState.SYNC_RESULT_FAILURE;
			}

			// The battery value is BATTERY_NOT_READ on this path and on both cancel paths, since
			// no voltage is read during this sync.
			_delegate.SynchronizerCompleted(syncState, message, Synchronizer.BATTERY_NOT_READ, resignAfterSync, msgs);

			VKD.Working = false;
		}

		private bool SearchForDeviceInBootloaderMode(string waitId, bool resignAfterSync)
		{
			bool didCancel = false;

			_delegate.SynchronizerUpdateWaitStatus(waitId, "Looking for FastTrakker");

			bool success = ConnectBootloader(out didCancel);
			// Stored in a field so Sync can tell that a cancel already produced the CANCEL report
			// and return without reporting again.
			_bootloaderCancelled = didCancel;
			if (didCancel)
			{
				_delegate.SynchronizerHideWait(waitId);
				_delegate.SynchronizerCompleted((int) SynCenterModuleIntPtrExchange.SynCenterResultState.SYNC_RESULT_CANCEL, null,
												Synchronizer.BATTERY_NOT_READ, resignAfterSync,
												new List<ModuleMessage>());
				success = false;
			}
			return success;
		}

		private void CheckAndUpdateFirmware(string WaitId)
		{
			LogFile.Instance.Info("CheckAndUpdateFirmware()");

			VKD.Working = true;

			// Only Cyclops devices with firmware below CyclopsLatestVersion are flashed; others
			// pass through unchanged.
			if (_configuration.ModelNumber == ModelNumber.Cyclops)
			{
				if (_configuration.Firmware < garsaTra.VKD.Firmware.Version.CyclopsLatestVersion)
				{
					UpdateFirmware(WaitId, _configuration);
				}
			}

			VKD.Working = false;
		}

		private void UpdateFirmware(string waitId, GetConfiguration getConfiguration)
		{
			LogFile.Instance.Info("Updating Firmware");
			_delegate.SynchronizerUpdateWaitStatus(waitId, "Updating Firmware");
			_vkd.UpdateFirmware(getConfiguration);
		}

		public bool Connect(out bool didCancel)
		{
			// Assume no cancel
			didCancel = false;

			// The loop polls once per second while the device is not connected, so it checks about
			// ten times; because the sleep follows the time check, the total wait can run slightly
			// past ten seconds.
			const int connectWaitMilliseconds = 10000;
			var connectTimer = new Stopwatch();
			connectTimer.Start();

			// Wait up to 10 seconds for a FastTrakker to connect
			while (connectTimer.ElapsedMilliseconds < connectWaitMilliseconds && !_vkd.Connected)
			{
				if (IsCancelled)
				{
					didCancel = true;
					return false;
				}

				if (!_vkd.Connected)
				{
					Utils.Sleep(1000);
				}
			}

			// Returns the state at the end, so a device that connects during the last sleep still
			// counts.
			return _vkd.Connected;
		}

		public bool ConnectBootloader(out bool didCancel)
		{
			// Assume no cancel
			didCancel = false;

			// Same polling as Connect but for BootloaderFound, with half the time limit.
			const int connectWaitTimeMilliseconds = 5000;
			var connectTimer = new Stopwatch();
			connectTimer.Start();

			// Wait up to 5 seconds for a FastTrakker to connect
			while (connectTimer.ElapsedMilliseconds < connectWaitTimeMilliseconds && !_vkd.BootloaderFound)
			{
				if (IsCancelled)
				{
					didCancel = true;
					return false;
				}

				if (!_vkd.BootloaderFound)
				{
					Utils.Sleep(1000);
				}
			}

			return _vkd.BootloaderFound;
		}

		public bool CanCollect()
		{
			if (_configuration.ModelNumber == ModelNumber.Cyclops)
			{
				return true;
			}

			return false;
		}

		public bool SendRefreshXml(XDocument refresh)
		{
			var success = false;

			LogFile.Instance.Info("SendRefreshXml() - Sending refresh file");

			// Saved fires during Process, and its handler stores each saved activity through the
			// delegate; the using block disposes the sender before the date and time update.
			using (var sendToVKD = new SendActivitiesToVKD(refresh, _vkd, _configuration.SerialNumber, _employeeGuid, _vkdGroupGuid))
			{
				sendToVKD.UserName = _gatewayUsername;
				sendToVKD.Password = _gatewayPassword;
				sendToVKD.DeviceId = _gatewayDeviceId;
				sendToVKD.URL = _gatewayUrl;

				sendToVKD.Saved += sendActivities_Saved;
				// The result reflects only Process; the date and time update after the block runs
				// whether or not it succeeded.
				success = sendToVKD.Process();
			}

			// Update the FastTrakker's date and time
			UpdateDateTime(refresh.ToXmlDocument());

			return success;
		}

		private void UpdateDateTime(XmlDocument Refresh)
		{
			bool useDaylightSavingTime;
			DateTime startDST, endDST;
			int daylightAdjuster;
			if (Utils.ExtractDaylightSavingsSettings(Refresh, out useDaylightSavingTime, out startDST, out endDST,
													 out daylightAdjuster))
			{
				// Daylight saving settings are written only to Cyclops firmware 7 or later; other
				// devices skip this step.
				if (_configuration.ModelNumber == ModelNumber.Cyclops && _configuration.Firmware >= 7)
				{
					if (useDaylightSavingTime)
					{
						DateTime now = DateTime.Now;

						//push to log if calls are bad 
						if (startDST < now || endDST < now)
						{
							var error = string.Format("InvalidDST:F={0}:B={1}:N={2}", startDST, endDST, now);
							LogFile.Instance.Error(error);
							return;
						}
						// The same adjustment value is used for the start and the end transition.
						_vkd.SetDaylightSavingTime(startDST, (ushort) daylightAdjuster, endDST, (ushort) daylightAdjuster);
					}
					else
					{
						_vkd.SetDaylightSavingTime(true, true);
					}
				}
			}
			else
			{
				LogFile.Instance.Info("Error while extracting daylight savings settings");
			}
		}

		private void sendActivities_Saved(object sender, EventArgs e)
		{
			// The sender is cast to VKDGroupAssignment; a sender of another type throws
			// InvalidCastException.
			var sendAssignments = (VKDGroupAssignment) sender;
			XDocument Activity = sendAssignments.Activity;
			if (Activity != null)
			{
				// The command and authentication children of the jobClockNET root are removed
				// before storing; a document without that root throws a NullReferenceException
				// here.
				if (Activity.Element("jobClockNET").Element("command") != null)
				{
					Activity.Element("jobClockNET").Element("command").Remove();
				}
				if (Activity.Element("jobClockNET").Element("authentication") != null)
				{
					Activity.Element("jobClockNET").Element("authentication").Remove();
				}

				// Formatting is disabled so the stored XML has no added whitespace.
				var savedActivityXml = Activity.ToString(SaveOptions.DisableFormatting);
				_delegate.SynchronizerStoreActivityXml(savedActivityXml);
			}
		}

		private static XmlElement AddElement(XmlDocument doc, XmlElement parentElement, string name, string value)
		{
			var element = doc.CreateElement(name);
			element.InnerText = value;
			parentElement.AppendChild(element);

			return element;
		}

		// Used to receive activities and return as an XML string with the new (11/3/09) schema.
		// returns the xml in the activityXml string
		// returns sucess or failure in return value
		public bool ReceiveActivityXml(out string activityXml, out int recordCount, string gatewayNickname)
		{
			// recordCount counts only events that are not special keytab events, while every event
			// is still written to the XML.
			recordCount = 0;

			var doc = new XmlDocument();
			doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><jobClockNET></jobClockNET>");
			XmlElement jobClockNetElement = doc.DocumentElement;

			// Create Packet
			var packetElement = doc.CreateElement("packet");
			packetElement.SetAttribute("validation", String.Empty);
			packetElement.SetAttribute("validationType", "0");
			// The s format gives a sortable local timestamp with no time-zone offset.
			packetElement.SetAttribute("createdDate", string.Format("{0:s}", DateTime.Now));
			jobClockNetElement.AppendChild(packetElement);

			packetElement.AppendChild(Utils.CreatePacketDeviceElement(doc, gatewayNickname));

			// Dump out the FastTrakker application info
			XmlElement applicationElement = doc.CreateElement("application");
			applicationElement.SetAttribute("schemaID", "100");
			packetElement.AppendChild(applicationElement);
			AddElement(doc, applicationElement, "name", "FastTrakker for SyncCenter");
			AddElement(doc, applicationElement, "version", Assembly.GetExecutingAssembly().GetName().Version.ToString());

			// If more than 0 collections pending
			if (_configuration.NumberOfCollections > 0)
			{
				var sessionsElement = doc.CreateElement("sessions");
				sessionsElement.SetAttribute("schemaID", "100");
				packetElement.AppendChild(sessionsElement);

				// Dump all available collection data from the Cyclops
				for (var i = 0; i < _configuration.NumberOfCollections; i++)
				{
					// The header is read by loop index, cast to byte, and the collection by the
					// number stored in that header.
					GetCollectionHeader collectionHeader = _vkd.GetCollectionHeader((byte) i);
					// Dump the general section of the collection header
					GetCollection collection = _vkd.GetCollection(collectionHeader.CollectionNumber);

					var sessionElement = doc.CreateElement("session");
					// Each session gets a new random GUID, so collecting the same data again
					// yields different IDs.
					sessionElement.SetAttribute("guid", Guid.NewGuid().ToString());
					sessionElement.SetAttribute("date", FormatXml.FormatDateTime(collectionHeader.CollectionDateTime));
					sessionsElement.AppendChild(sessionElement);

					var collectorElement = doc.CreateElement("collector");
					collectorElement.SetAttribute("type", "FastTrakker");
					collectorElement.SetAttribute("date", FormatXml.FormatDateTime(_configuration.DateTime));
					sessionElement.AppendChild(collectorElement);
					AddElement(doc, collectorElement, "name", _configuration.SerialNumber.ToString("X8"));
					AddElement(doc, collectorElement, "version", _configuration.Firmware.ToString());

					string clockType = null;
					// The first two hex digits of the clock serial choose the type: 0x5012ABCD
					// formats as "5012ABCD" and gives "JobClock 2". Other prefixes leave clockType
					// null.
					switch (collectionHeader.JobClockSerialNumber.ToString("X8").Substring(0, 2))
					{
						case "50":
							clockType = "JobClock 2";
							break;
						case "51":
							clockType = "JobClock/EX";
							break;
						case "60":
							clockType = "JobClock Hornet";
							break;
					}

					var jobClockElement = doc.CreateElement("clock");
					jobClockElement.SetAttribute("type", clockType);
					jobClockElement.SetAttribute("date", FormatXml.FormatDateTime(collectionHeader.JobClockDateTime));
					sessionElement.AppendChild(jobClockElement);
					AddElement(doc, jobClockElement, "serialNumber", collectionHeader.JobClockSerialNumber.ToString("X8"));
					AddElement(doc, jobClockElement, "voltage",
							   Convert.ToInt16(collectionHeader.JobClockBatteryLevel).ToString());
					// The collector version above writes the device firmware in decimal, while
					// this element writes the same value as two hex digits, so 10 appears as "10"
					// and "0A".
					AddElement(doc, jobClockElement, "firmware", _configuration.Firmware.ToString("X2"));

					if (collection.TimeRecords.Count > 0)
					{
						var rawEventsElement = doc.CreateElement("rawEvents");
						rawEventsElement.SetAttribute("type", "JobClock");
						sessionElement.AppendChild(rawEventsElement);

						// Dump the time records read into XML format
						foreach (TimeRecord t in collection.TimeRecords)
						{
							var rawEventElement = doc.CreateElement("rawEvent");
							rawEventElement.SetAttribute("date", FormatXml.FormatDateTime(t.DateTime));
							rawEventsElement.AppendChild(rawEventElement);

							AddElement(doc, rawEventElement, "entityID", t.KeytabSerialNumber);

							if (!Utils.KeytabIsSpecialEvent(t.KeytabSerialNumber))
							{
								recordCount++;
							}
						}
					}
				}
			}

			// The method has no false path; any exception propagates to the catch in Sync.
			activityXml = doc.InnerXml;
			return true;
		}

		private bool IsBatteryLow()
		{
			const byte adaptorIsConnectedBatteryLevel = 188;
			// Compares the configuration's Voltage with a fixed threshold, so _configuration must
			// be set first.
			return _configuration.Voltage < adaptorIsConnectedBatteryLevel;
		}
	}
}
