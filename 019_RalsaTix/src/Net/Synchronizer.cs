/*
 * Runs a sync with a web service on a background thread in phases: prepare (open the service,
 * start a log item), send pending activity, request a refresh, then save and report. SyncNext
 * picks the next phase from three flags; each phase either calls the service, whose completion in
 * WebServiceCallCompleted parses the response and calls SyncNext again, or calls SyncNext
 * directly. Every outcome ends in CallDelegate, which closes the service, saves the sync log,
 * closes the wait form and tells the SynchronizerDelegate the result code, the phase and the
 * collected messages.
 */
using System;
using garsaTra.CF.Data;
using garsaTra.CF.Communication;
using garsaTra.CF.Util;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using RalsaTix.Net.XmlParsers;
using RalsaTix.Forms;
using System.IO;
using System.Collections;
using garsaTra.CF.Images;
using System.Diagnostics;
using OpenNETCF.Drawing;
using OpenNETCF.Net;

namespace RalsaTix.Net {
	public interface SynchronizerDelegate {
		void SynchronizerSyncComplete(int responseCode, int syncPhase, string messageText);
	}

	class Synchronizer : WebServiceDelegate {

		/// <summary>
		/// Phase flags read by SyncNext; each is set just before its phase runs, so the next call
		/// to SyncNext moves on.
		/// </summary>
		private bool _performedPrepare;
		private bool _performedSend;
		private bool _performedReceive;

		/// <summary>
		/// Filled while the outgoing XML is built; FinishSend marks only the entity types counted
		/// here as sent.
		/// </summary>
		private SyncCounts _sendCounts;
		/// <summary>
		/// Filled by ResponseHandler while parsing; FinishReceive sorts only the types with a
		/// nonzero count.
		/// </summary>
		private SyncCounts _receiveCounts;
		private bool _shouldSendEvents;
		private bool _shouldSendFieldNotes;

		public SynchronizerDelegate Delegate;
		private WebService _webService;
		private StringBuilder _responseMessages;

		private WaitForm _waitForm;
		private SyncLogItem _logItem;
		/// <summary>
		/// Updated only when a response carries a date other than MinValue; stored as
		/// LastRefreshDate on success.
		/// </summary>
		private DateTime _packetCreatedDate;
		/// <summary>
		/// Set when LastRefreshDate still equals FULL_REFRESH_DATE; enables removal of stale
		/// entities and a statistics update.
		/// </summary>
		private bool _fullRefresh;

		public Synchronizer(bool syncEvents, bool syncFieldNotes) {
			_shouldSendEvents = syncEvents;
			_shouldSendFieldNotes = syncFieldNotes;
			_sendCounts = new SyncCounts();
			_receiveCounts = new SyncCounts();
			_responseMessages = new StringBuilder();
		}

		public void Sync() {
			String substatus = null;
			if (AppSettings.Instance.LastRefreshDate == Constants.FULL_REFRESH_DATE) {
				_fullRefresh = true;
				substatus = "Updating for the first time, this may take several minutes";
			} else {
				_fullRefresh = false;
			}

			String status = "Connecting...";
			_waitForm = new WaitForm(status, substatus, AppSettings.Instance.ApplicationName);
			FormStack.Instance.ShowForm(_waitForm);

			// Reset so that SyncNext starts again at Prepare.
			_performedPrepare = false;
			_performedSend = false;
			_performedReceive = false;

			Thread t = new Thread(new ThreadStart(SyncNext));
			t.IsBackground = true;
			t.Start();
		}


		/// <summary>
		/// A null request means there is nothing to send, so SyncNext is called directly and goes
		/// on to FinishSend and the refresh.
		/// </summary>
		private void SendData() {
			StringBuilder requestXml = RequestWriter.GetActivityXml(_shouldSendEvents, _shouldSendFieldNotes, _sendCounts);
			if (requestXml != null) {
				String status = "Sending...";
				_waitForm.SetStatus(status);

				_webService.CallService(requestXml.ToString());

			} else {
				SyncNext();
			}
		}


		/// <summary>
		/// Deletes each entity whose InLastSync bit the latest refresh did not set; with
		/// groupsOnly, only Group entities are checked.
		/// </summary>
		public void RemoveBasicEntitiesNotInLastSync(Boolean groupsOnly) {
			String[] entities;

			if (groupsOnly)
				entities = new String[] { "Group" };
			else
				entities = new String[] { "Employee", "Jobsite", "Activity", "Equipment", "Group" };


			for (int i = 0; i < entities.Length; i++) {

				ArrayList instances = DataContext.Instance.FetchEntity(entities[i]);
				for (int j = 0; j < instances.Count; j++) {

					BasicEntity entity = (BasicEntity)instances[j];
					if ((entity.Status & EntityStatus.InLastSync) == 0) {
						// Stepping j back revisits the same index, which fits a list that shrinks
						// on each removal: removing item 2 of 5 moves the old item 3 into slot 2.
						j--;
						switch (entities[i]) {
							case "Employee": Employee.Remove(null, entity.Guid); break;
							case "Jobsite": Jobsite.Remove(null, entity.Guid); break;
							case "Activity": Activity.Remove(null, entity.Guid); break;
							case "Equipment": Equipment.Remove(null, entity.Guid); break;
							case "Group": Group.Remove(entity.Guid); break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears InLastSync on every basic entity before the refresh, so only entities flagged
		/// afterwards count as present in it.
		/// </summary>
		public void ResetInSyncFlag() {
			String[] entities = new String[] { "Employee", "Jobsite", "Activity", "Equipment", "Group" };
			for (short i = 0; i < entities.Length; i++) {
				String entityType = entities[i];
				ArrayList instances = DataContext.Instance.FetchEntity(entityType);
				for (int j = 0; j < instances.Count; j++) {
					BasicEntity entity = (BasicEntity)instances[j];
					entity.Status &= ~EntityStatus.InLastSync;
				}
			}
		}


		private void receiveData() {
			_waitForm.SetStatus("Receiving...");
			ResetInSyncFlag();
			StringBuilder refreshRequestXml = RequestWriter.GetRefreshRequestXml();
			_webService.CallService(refreshRequestXml.ToString());
		}

		/// <summary>
		/// The log item is created first so that CallDelegate can record a result even when opening
		/// the service fails.
		/// </summary>
		private void Prepare() {
			_logItem = new SyncLogItem(_sendCounts, _receiveCounts);
			_logItem.Guid = Guid.NewGuid();
			_logItem.CreatedByGuid = DataContext.Instance.Settings.EmployeeGuid;
			_logItem.CreatedDate = DateTime.Now;
			_logItem.Action = 0;
			AppSettings.Instance.LastSyncAttempt = DateTime.Now;
			AppSettings.Instance.Write();

			_webService = new WebService();
			int err = _webService.OpenService(this);

			// A nonzero open error ends the sync at once and reports phase 1.
			if (err != 0) {
				CallDelegate(err);
			} else {
				SyncNext();
			}
		}

		/// <summary>
		/// Successive calls run Prepare, SendData, FinishSend plus receiveData, and finally
		/// FinishReceive.
		/// </summary>
		private void SyncNext() {
			if (!_performedPrepare) {
				_performedPrepare = true;
				Prepare();

			} else if (!_performedSend) {
				_performedSend = true;
				SendData();

			} else if (!_performedReceive) {
				// Sent records are marked only after the send response parsed without error, and
				// before the refresh request goes out.
				FinishSend();
				_performedReceive = true;
				receiveData();

			} else {
				FinishReceive();
			}
		}

		private void FinishSend() {
			if (_sendCounts.KnownEvent > 0)
				DataContext.Instance.SetEntityAsSentAndReadOnly("KnownEvent");
			if (_sendCounts.RawEvent > 0) {
				DataContext.Instance.SetEntityAsSentAndReadOnly("Session");
				DataContext.Instance.SetEntityAsSentAndReadOnly("RawEvent");
			}
			if (_sendCounts.FieldNote > 0)
				DataContext.Instance.SetEntityAsSentAndReadOnly("FieldNote");
			if (_sendCounts.Employee > 0)
				DataContext.Instance.SetEntityAsSentAndReadOnly("Employee");
			if (_sendCounts.Jobsite > 0)
				DataContext.Instance.SetEntityAsSentAndReadOnly("Jobsite");
			if (_sendCounts.Activity > 0)
				DataContext.Instance.SetEntityAsSentAndReadOnly("Activity");
			if (_sendCounts.Equipment > 0)
				DataContext.Instance.SetEntityAsSentAndReadOnly("Equipment");
			if (_sendCounts.Jobsite > 0)
				DataContext.Instance.SetEntityAsSentAndReadOnly("AssignedDevice");
			UsageStat.EraseAll();

		}

		/// <summary>
		/// Tidies the saved refresh, stores the sync dates, appends default jobsite and cost code
		/// notices, and reports success with code 0.
		/// </summary>
		private void FinishReceive() {

			Stopwatch s = new Stopwatch();
			s.Start();

			if (_fullRefresh)
				RemoveBasicEntitiesNotInLastSync(false);
			if (_receiveCounts.Employee > 0)
				DataContext.Instance.SortEntity("Employee");
			if (_receiveCounts.Jobsite > 0)
				DataContext.Instance.SortEntity("Jobsite");
			if (_receiveCounts.Activity > 0)
				DataContext.Instance.SortEntity("Activity");
			if (_receiveCounts.Equipment > 0)
				DataContext.Instance.SortEntity("Equipment");

			EquipmentType.removeUnusedTypes(null);

			// With non-incremental group sync after a sync that included groups, groups missing
			// from this refresh are removed.
			if (AppSettings.Instance.IsIncrementalGroupSync == 0 && AppSettings.Instance.LastSyncWithGroups)
				RemoveBasicEntitiesNotInLastSync(true);

			if (_fullRefresh)
				DataContext.UpdateStatistics();


			AppSettings.Instance.LastSyncDate = DateTime.Now;
			AppSettings.Instance.LastRefreshDate = _packetCreatedDate;
			AppSettings.Instance.Write();

			String messageText = AppSettings.Instance.UpdateDefaultJobsite();
			if (messageText != null)
				_responseMessages.Append(messageText);
			messageText = AppSettings.Instance.UpdateDefaultCostCode();
			if (messageText != null)
				_responseMessages.Append(messageText);

			s.Stop();
			// Integer division logs whole seconds, e.g. 2900 ms is logged as 2s.
			LogFile.Instance.AddInfo("Sync:RefreshSave:" + (s.ElapsedMilliseconds / 1000) + "s");

			CallDelegate(0);
		}


		/// <summary>
		/// The response string is treated as a path to the saved XML: it is parsed, then deleted
		/// unless SaveXml is set. An error code from the service, the handler or an exception is
		/// passed to CallDelegate.
		/// </summary>
		public void WebServiceCallCompleted(int errorCode, String response) {
			if (errorCode == 0) {

				ResponseHandler handler = new ResponseHandler(_receiveCounts);

				try {
					if (_performedReceive) {
						_waitForm.SetStatus("Saving...");
					}

					SaxParser parser = new SaxParser();
					parser.setContentHandler(handler);
					parser.parse(response);

					if (handler.ErrorCode != 0) {
						errorCode = handler.ErrorCode;
						// Thrown so the catch block logs the response and cleans up the handler.
						throw new Exception("Parse Error");
					}

					if (handler.PacketCreatedDate != DateTime.MinValue) {
						_packetCreatedDate = handler.PacketCreatedDate;
					}

					_responseMessages.Append(handler.InfoMessages);

					if (!AppSettings.Instance.SaveXml) {
						File.Delete(response);
					}

					// SyncNext runs inside the try, so an exception from the next phase also lands
					// in the catch.
					SyncNext();

				} catch (Exception e) {
					LogFile.Instance.AddException(e, response);
					handler.CleanUp();

					// A code already set by the service or the handler is kept; otherwise 103
					// marks an unexpected exception.
					if (errorCode == 0) {
						if (handler.ErrorCode != 0) {
							errorCode = handler.ErrorCode;
						} else {
							errorCode = 103;
						}
					}

					response = e.ToString();
				}
			}

			if (errorCode != 0) {
				CallDelegate(errorCode);
			}
		}

		public void WebServiceUpdateStatus(String message) {
			_waitForm.SetStatus(message);
		}

		private void CallDelegate(int errorCode) {
			_webService.CloseService();

			_logItem.ResultCode = errorCode;
			SyncLog syncLog = new SyncLog();
			syncLog.Save(null, _logItem);

			if (_waitForm != null) {
				_waitForm.CloseNow();
			}

			// Phase 1 means the sync stopped before the refresh request started; phase 2 covers
			// the refresh and the success path.
			int syncPhase = 0;
			if (!_performedReceive) {
				syncPhase = 1;
			} else {
				syncPhase = 2;
			}

			if (Delegate != null) {
				Delegate.SynchronizerSyncComplete(errorCode, syncPhase, _responseMessages.ToString());
			}
		}

	}
}
