/*
 * Previews and applies a time shift to the raw events of an import session. The session GUID,
 * original start, new start and XML list of checked events are stored as state. Load uses that
 * state to fill a preview table, and Update writes the shift and then drops the table.
 */
using System;
using System.Data;
using System.Xml;
using garsaTra.Common;

namespace garsaTra
{
	public class RawEventsTimeShift : DataLayer.IDataModifiable
	{
		private DataLayer.garsaTraDataSet.RawEventsTimeShiftDataTable _data;
		private Guid _sessionGUID = Guid.Empty;
		/// <summary>
		/// Tick 0 (DateTime.MinValue) marks an unset start. Clear restores this value.
		/// </summary>
		private DateTime _start = new DateTime(0);
		private DateTime _newStart = new DateTime(0);
		private string _checkedRawEventsXML = string.Empty;

		public RawEventsTimeShift() { }

		public DataLayer.garsaTraDataSet.RawEventsTimeShiftDataTable Items { get { return _data; } }
		public Guid SessionGUID
		{
			get
			{
				return _sessionGUID;
			}
			set
			{
				_sessionGUID = value;
			}
		}
		public DateTime StartDate
		{
			get
			{
				return _start;
			}
			set
			{
				_start = value;
			}
		}
		public DateTime NewStartDate
		{
			get
			{
				return _newStart;
			}
			set
			{
				_newStart = value;
			}
		}

		/// <summary>
		/// Derived from both dates and truncated to whole minutes. For example, a start of 08:00
		/// and a new start of 09:30 give 90. Setting 90 moves the new start to 09:30, so StartDate
		/// must be set first.
		/// </summary>
		public int MinutesOffset
		{
			get
			{
				return (int)(_newStart - _start).TotalMinutes;
			}
			set
			{
				_newStart = _start.AddMinutes(value);
			}
		}

		/// <summary>
		/// Kept as a string. Each get parses a new document with external resolution turned off,
		/// and returns null when nothing has been stored.
		/// </summary>
		public XmlDocument CheckedRawEvents
		{
			get
			{
				XmlDocument xml = null;
				if (_checkedRawEventsXML.Length > 0)
				{
					xml = new XmlDocument();
					xml.XmlResolver = null;
					xml.LoadXml(_checkedRawEventsXML);
				}
				return xml;
			}
			set
			{
				// Only the inner markup is kept, so later edits to the document passed in are not
				// seen.
				_checkedRawEventsXML = value.InnerXml;
			}
		}

		#region IDataClear Members

		/// <summary>
		/// Resets the session and both dates but leaves the checked-events XML as it is.
		/// </summary>
		public void Clear()
		{
			Dispose();
			_sessionGUID = Guid.Empty;
			_start = new DateTime(0);
			_newStart = new DateTime(0);
		}

		public DataTable DataTable
		{
			get { return _data; }
		}

		#endregion

		#region IDataLoadable Members

		/// <summary>
		/// Reloads the preview from whatever state the properties and the Load overload last set.
		/// </summary>
		public void Load()
		{
			Dispose();
			DataLayer.RawEventsTimeShift rets = new DataLayer.RawEventsTimeShift();
			_data = rets.Load(UserSettings.LastNameFirst, _sessionGUID, _start, _newStart, _checkedRawEventsXML);
			rets = null;
		}

		public void Load(Guid sessionGUID, DateTime start, DateTime newStart, string checkedRawEventsXML)
		{
			_sessionGUID = sessionGUID;
			_start = start;
			_newStart = newStart;
			_checkedRawEventsXML = checkedRawEventsXML;
			Load();
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (_data != null)
			{
				_data.Dispose();
				_data = null;
			}
		}

		#endregion

		#region IDataModifiable Members

		public DataRow DataRow
		{
			get { return null; }
		}

		public void Delete()
		{
		}

		/// <summary>
		/// Disposes the preview before writing, so Items is null afterwards until Load runs again.
		/// The session GUID is not passed to the data layer here.
		/// </summary>
		public void Update()
		{
			Dispose();
			DataLayer.RawEventsTimeShift rets = new DataLayer.RawEventsTimeShift();
			rets.Update(_start, _newStart, _checkedRawEventsXML);
			rets = null;
		}
		public void Update(DateTime start, DateTime newStart, string checkedRawEventsXML)
		{
			_start = start;
			_newStart = newStart;
			_checkedRawEventsXML = checkedRawEventsXML;
			Update();
		}
		public void Add() { }

		#endregion

		#region IData Members

		public bool Changed { get { return false; } }

		#endregion

	}
}
