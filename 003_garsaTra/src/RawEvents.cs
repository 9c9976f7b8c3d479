/*
 * Holds three data-layer tables of raw clock events: the main event list, other data and
 * reconciled items. Each Load method disposes only the table it replaces and then fetches a fresh
 * one. Add builds new rows in memory and Update writes them back. Status changes, deletions and
 * counts go straight to a new DataLayer.RawEvents without touching the cached tables.
 */
using System;
using System.Data;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;

namespace garsaTra
{
	public class RawEvents : DataLayer.IData
	{

		/// <summary>
		/// Shared by every Load method, Add and Update; Items and DataTable return this same table.
		/// </summary>
		private garsaTraDataSet.RawEventsDataTable _rawEvents;
		private garsaTraDataSet.RawEventsOtherDataDataTable _otherData;
		private garsaTraDataSet.RawEventsReconciledDataTable _reconciled;

		public RawEvents() { }

		public garsaTraDataSet.RawEventsDataTable Items { get { return _rawEvents; } }
		public garsaTraDataSet.RawEventsOtherDataDataTable OtherData { get { return _otherData; } }
		public garsaTraDataSet.RawEventsReconciledDataTable ReconciledItems { get { return _reconciled; } }


		/// <summary>
		/// Passes only the year part of the configured ErrorYear to the data layer.
		/// </summary>
		public void CheckYear()
		{
			using (Settings s = new Settings())
			{
				DataLayer.RawEvents raw = new garsaTra.DataLayer.RawEvents();
				raw.CheckYear(s.ErrorYear.Year);
				raw = null;
			}
		}

		#region IDataClear Members

		public void Clear() { }

		public DataTable DataTable
		{
			get { return _rawEvents; }
		}

		#endregion

		#region IDataLoadable Members

		public void Load() { }
		/// <summary>
		/// The table is fetched with names ordered according to the user's LastNameFirst
		/// preference.
		/// </summary>
		public void LoadOtherData(Guid employeeGUID, DateTime startDate, DateTime stopDate)
		{
			if (_otherData != null)
			{
				_otherData.Dispose();
				_otherData = null;
			}
			DataLayer.RawEvents raw = new DataLayer.RawEvents();
			_otherData = raw.LoadOtherData(UserSettings.LastNameFirst, employeeGUID, startDate, stopDate);
			raw = null;
		}

		public void LoadReconciled(Guid employeeGUID, DateTime startDate, DateTime stopDate)
		{
			if (_reconciled != null)
			{
				_reconciled.Dispose();
				_reconciled = null;
			}
			DataLayer.RawEvents raw = new DataLayer.RawEvents();
			_reconciled = raw.LoadForReconciled(UserSettings.LastNameFirst, employeeGUID, startDate, stopDate);
			raw = null;
		}

		public void LoadBySessionGUID(Guid sessionGUID)
		{
			if (_rawEvents != null)
			{
				_rawEvents.Dispose();
				_rawEvents = null;
			}
			DataLayer.RawEvents raw = new DataLayer.RawEvents();
			_rawEvents = raw.LoadBySessionGUID(sessionGUID, UserSettings.LastNameFirst);
			raw = null;
		}

		/// <summary>
		/// Moves events from import status 0 to 1 before loading status 1. The loaded set therefore
		/// includes the rows just moved as well as any that were already at 1.
		/// </summary>
		public void LoadForProcessing()
		{
			if (_rawEvents != null)
			{
				_rawEvents.Dispose();
				_rawEvents = null;
			}
			DataLayer.RawEvents raw = new DataLayer.RawEvents();
			raw.ChangeImportStatus(0, 1, false);
			_rawEvents = raw.Load(1);
			raw = null;
		}

		public void LoadByTimeRecordGUID(Guid timeRecordGUID)
		{
			if (_rawEvents != null)
			{
				_rawEvents.Dispose();
				_rawEvents = null;
			}
			DataLayer.RawEvents raw = new DataLayer.RawEvents();
			_rawEvents = raw.LoadByTimeRecordGUID(timeRecordGUID, UserSettings.LastNameFirst);
			raw = null;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (_rawEvents != null)
			{
				_rawEvents.Dispose();
				_rawEvents = null;
			}
			if (_reconciled != null)
			{
				_reconciled.Dispose();
				_reconciled = null;
			}
		}

		#endregion

		public void ChangeImportStatus(int From, int To, bool IgnoreError, DateTime? EndDate)
		{
			DataLayer.RawEvents re = new garsaTra.DataLayer.RawEvents();
			re.ChangeImportStatus(From, To, IgnoreError, EndDate);
		}

		/// <summary>
		/// Replaces the main table with the events at the given import status up to EndDate.
		/// </summary>
		public void LoadByImportStatusAndDate(int ImportStatus, DateTime EndDate, bool TransposeActivityGUID)
		{
			if (_rawEvents != null)
			{
				_rawEvents.Dispose();
				_rawEvents = null;
			}
			DataLayer.RawEvents raw = new DataLayer.RawEvents();
			_rawEvents = raw.Load(ImportStatus, EndDate, TransposeActivityGUID);
			raw = null;
		}

		/// <summary>
		/// Passes an empty activity GUID, so the new row stores DBNull in ActivityGUID.
		/// </summary>
		public void Add(Guid sessionGUID, RawEventType rawEventsTypeID, string clockSerialNumber, string keytabSerialNumber, DateTime touchDate)
		{
			Add(sessionGUID, rawEventsTypeID, clockSerialNumber, keytabSerialNumber, touchDate, string.Empty);
		}
		/// <summary>
		/// Creates the table if nothing is loaded yet and appends a row with a new GUID, the
		/// session GUID and the touch date. The fixed empty strings and zeros fill the other
		/// columns.
		/// </summary>
		public void Add(Guid sessionGUID, RawEventType rawEventsTypeID, string clockSerialNumber, string keytabSerialNumber, DateTime touchDate, string ActivityGUID)
		{
			if (_rawEvents == null)
			{
				_rawEvents = new garsaTraDataSet.RawEventsDataTable();
			}
			garsaTraDataSet.RawEventsRow r = _rawEvents.AddRawEventsRow(
					Guid.NewGuid().ToString(),
					(short)rawEventsTypeID,
					sessionGUID.ToString(),
					string.Empty,
					string.Empty,
					string.Empty,
					ActivityGUID,
					string.Empty,
					0,
					clockSerialNumber,
					0,
					keytabSerialNumber,
					touchDate,
					0,
					0,
					0,
					string.Empty,
					string.Empty);
			// A blank or whitespace-only activity GUID is stored as a database null rather than as
			// an empty string.
			if (ActivityGUID.Trim().Length == 0)
			{
				r["ActivityGUID"] = DBNull.Value;
			}
		}

		/// <summary>
		/// Does nothing when no table has been loaded or added to.
		/// </summary>
		public void Update()
		{
			if (_rawEvents != null)
			{
				DataLayer.RawEvents raw = new DataLayer.RawEvents();
				raw.Update(_rawEvents);
			}
		}

		public void Delete(int ImportStatus, DateTime EndDate)
		{
			DataLayer.RawEvents raw = new garsaTra.DataLayer.RawEvents();
			raw.Delete(ImportStatus, EndDate);
		}
		public void DeleteDupicates()
		{
			DataLayer.RawEvents raw = new DataLayer.RawEvents();
			raw.DeleteDuplicates();
		}

		/// <summary>
		/// Static; it counts what archiving up to EndDate would affect, without loading any table.
		/// </summary>
		public static ArchiveAffectedCount RawEventsAffectedCount(DateTime EndDate)
		{
			return DataLayer.RawEvents.RawEventsAffectedCount(EndDate);
		}
	}
}
