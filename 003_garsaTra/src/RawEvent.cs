/*
 * Passes raw clock events through to a single DataLayer.RawEvent instance, which parses and
 * processes them. ParseRecord yields the time record, activity, employee and site GUIDs, and the
 * Process methods take those values back as inputs. Every call shares the same data-layer object.
 */
using System;
using garsaTra.Common;

namespace garsaTra
{
	public class RawEvent
	{
		private DataLayer.RawEvent _rawEvent = new garsaTra.DataLayer.RawEvent();

		public RawEvent()
		{
		}

		/// <summary>
		/// Converts the device type enum to short for the data layer, and returns the resolved
		/// GUIDs through its out parameters.
		/// </summary>
		public void ParseRecord(TimeRecordDateType deviceType, Guid importSessionGUID, string rawEventGUID, out Guid timeRecordGUID, out Guid activityGUID, out Guid EmployeeGUID, out Guid SiteGUID)
		{
			_rawEvent.ParseRecord((short)deviceType, importSessionGUID, rawEventGUID, out timeRecordGUID, out activityGUID, out EmployeeGUID, out SiteGUID);
		}
		/// <summary>
		/// Takes the GUIDs that ParseRecord produced, together with the touch time, and returns the
		/// time record GUID that was written.
		/// </summary>
		public void ProcessRecord(TimeRecordDateType deviceType, Guid importSessionGUID, string rawEventGUID, DateTime touchDate, Guid EmployeeGUID, Guid activityGUID, Guid SiteGUID, out Guid timeRecordGUID)
		{
			_rawEvent.ProcessRecord((short)deviceType, importSessionGUID, rawEventGUID, touchDate, EmployeeGUID, activityGUID, SiteGUID, out timeRecordGUID);
		}
		public void ProcessOtherData(Guid rawEventGUID, Guid timeRecordGUID, Guid activityGUID)
		{
			_rawEvent.ProcessOtherData(rawEventGUID, timeRecordGUID, activityGUID);
		}
		public void ProcessSpecialEvent(Guid rawEventGUID)
		{
			_rawEvent.ProcessSpecialEvent(rawEventGUID);
		}
		public void ProcessEquipment(Guid rawEventGUID, Guid timeRecordGUID, Guid activityGUID)
		{
			_rawEvent.ProcessEquipment(rawEventGUID, timeRecordGUID, activityGUID);
		}
		public void ProcessDataTypeItems(Guid rawEventGUID, Guid timeRecordGUID)
		{
			_rawEvent.ProcessDataTypeItems(rawEventGUID, timeRecordGUID);
		}
	}
}
