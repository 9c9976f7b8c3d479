/*
 * Holds one sync log entry: its status, creator, date, action and result code, plus two sets of
 * per-entity counts for what was sent and what was received. The List properties supply a title, a
 * subtitle naming the employee who created the entry, and an image index for showing the entry in
 * a list. CountsToXml writes both count sets as attributes of one counts element, and
 * CountsFromXml reads the same attribute names back into the same objects. CompareTo orders
 * entries newest first.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;

namespace RalsaTix.Net
{
	class SyncLogItem : IComparable
	{
		/// <summary>
		/// Both count objects come from the constructor and are stored by reference, so
		/// CountsFromXml writes into the caller's instances. Both must be non-null before either
		/// XML method runs.
		/// </summary>
		private SyncCounts _sendCounts = null;
		private SyncCounts _receiveCounts = null;

		#region Public Properties

		public Int32 Status { get; set; }
		public Guid Guid { get; set; }
		public Guid CreatedByGuid { get; set; }
		public DateTime CreatedDate { get; set; }
		public Int32 Action { get; set; }
 		public Int32 ResultCode { get; set; }

		public SyncCounts SendCounts
		{
			get { return _sendCounts; }
		}

		public SyncCounts ReceiveCounts
		{
			get { return _receiveCounts; }
		}

		#endregion

		#region List Item Properties

		public String ListTitle
		{
			get 
			{
				return string.Format("Sync: {0}", CreatedDate);
			}
		}

		public String ListSubtitle
		{
			get		
			{
				// Looks the employee up in DataContext each time this property is read.
				garsaTra.CF.Data.Employee employee = (garsaTra.CF.Data.Employee)garsaTra.CF.Data.DataContext.Instance.FetchEntityWithGuid("Employee", CreatedByGuid);
				if (employee == null)
				{
					return "By unknown employee";
				}
				else
				{
					return string.Format("By {0}", employee.TitleSingle);
				}
			}
		}

		public Int32 ListImageIndex
		{
			get
			{
				// A result code of zero maps to image 0; any other value, negatives included, maps
				// to image 1.
				if (ResultCode == 0)
				{
					return 0; // View empty
				}
				else
				{
					return 1; // View selected
				}
			}
		}

		#endregion

		#region IComparable Members

		public int CompareTo(Object obj)
		{
			// Compares the other item's date to this one's, which reverses the usual order: if
			// this item is earlier, the result is positive, so an ascending sort puts it after
			// later items. A null or non-SyncLogItem argument throws.
			return ((SyncLogItem)obj).CreatedDate.CompareTo(CreatedDate);
		}

		#endregion

		#region Construction

		public SyncLogItem(SyncCounts sendCounts, SyncCounts receiveCounts)
		{
			this.Status = 0;
			this.Guid = Guid.Empty;
			this.CreatedByGuid = Guid.Empty;
			// Until it is set, CreatedDate stays DateTime.MinValue, and ListTitle formats that
			// value.
			this.CreatedDate = DateTime.MinValue;
			this.Action = 0;
			this.ResultCode = 0;
			_sendCounts = sendCounts;
			_receiveCounts = receiveCounts;
		}

		#endregion

		#region Serialization

		public void CountsFromXml(String xml)
		{
			if (xml == null) return;	// XML counts will not exist on startup habitual syncs

			// With XmlResolver set to null, the reader fetches no external resources.
			using (XmlReader reader = new XmlTextReader(new StringReader(xml)) { XmlResolver = null })
			{
				// A single Read must land on the counts element itself, as CountsToXml writes it
				// with no declaration or leading whitespace; otherwise GetAttribute returns null.
				// Each attribute must be present and an integer. A missing one passes null to
				// int.Parse and throws, and a non-numeric one throws FormatException. Either way
				// the counts parsed before the failure stay updated.
				reader.Read();

				// Parse send counts
				_sendCounts.Employee = int.Parse(reader.GetAttribute("sentEmployee"));
				_sendCounts.Jobsite = int.Parse(reader.GetAttribute("sentJobsite"));
				_sendCounts.Activity = int.Parse(reader.GetAttribute("sentActivity"));
				_sendCounts.EmployeeGroup = int.Parse(reader.GetAttribute("sentEmployeeGroup"));
				_sendCounts.JobsiteGroup = int.Parse(reader.GetAttribute("sentJobsiteGroup"));
				_sendCounts.ActivityGroup = int.Parse(reader.GetAttribute("sentActivityGroup"));
				_sendCounts.KnownEvent = int.Parse(reader.GetAttribute("sentKnownEvent"));
				_sendCounts.FieldNote = int.Parse(reader.GetAttribute("sentFieldNote"));
				_sendCounts.JobClockAssignment = int.Parse(reader.GetAttribute("sentJobClockAssignment"));
				_sendCounts.KeytabAssignment = int.Parse(reader.GetAttribute("sentKeytabAssignment"));
				_sendCounts.Session = int.Parse(reader.GetAttribute("sentSession"));
				_sendCounts.RawEvent = int.Parse(reader.GetAttribute("sentRawEvent"));

				// Parse receive counts
				_receiveCounts.Employee = int.Parse(reader.GetAttribute("recvEmployee"));
				_receiveCounts.Jobsite = int.Parse(reader.GetAttribute("recvJobsite"));
				_receiveCounts.Activity = int.Parse(reader.GetAttribute("recvActivity"));
				_receiveCounts.EmployeeGroup = int.Parse(reader.GetAttribute("recvEmployeeGroup"));
				_receiveCounts.JobsiteGroup = int.Parse(reader.GetAttribute("recvJobsiteGroup"));
				_receiveCounts.ActivityGroup = int.Parse(reader.GetAttribute("recvActivityGroup"));
				_receiveCounts.KnownEvent = int.Parse(reader.GetAttribute("recvKnownEvent"));
				_receiveCounts.FieldNote = int.Parse(reader.GetAttribute("recvFieldNote"));
				_receiveCounts.JobClockAssignment = int.Parse(reader.GetAttribute("recvJobClockAssignment"));
				_receiveCounts.KeytabAssignment = int.Parse(reader.GetAttribute("recvKeytabAssignment"));
				_receiveCounts.Session = int.Parse(reader.GetAttribute("recvSession"));
				_receiveCounts.RawEvent = int.Parse(reader.GetAttribute("recvRawEvent"));
				
				reader.Close();
			}
		}

		public String CountsToXml()
		{
			StringBuilder xml = new StringBuilder();
			
			// The output is one empty element named counts. For example, with a send Employee
			// count of 3 and all other counts 0, it begins with sentEmployee="3" sentJobsite="0",
			// and a double space follows the tag name because of the two appends.
			xml.Append("<counts ");
				// The values are plain integers, so no attribute escaping is needed. These names
				// must stay in step with the ones CountsFromXml reads.
				xml.Append(" sentEmployee=\"" + _sendCounts.Employee + "\"");
				xml.Append(" sentJobsite=\"" + _sendCounts.Jobsite + "\"");
				xml.Append(" sentActivity=\"" + _sendCounts.Activity + "\"");
				xml.Append(" sentEmployeeGroup=\"" + _sendCounts.EmployeeGroup + "\"");
				xml.Append(" sentJobsiteGroup=\"" + _sendCounts.JobsiteGroup + "\"");
				xml.Append(" sentActivityGroup=\"" + _sendCounts.ActivityGroup + "\"");
				xml.Append(" sentKnownEvent=\"" + _sendCounts.KnownEvent  + "\"");
				xml.Append(" sentFieldNote=\"" + _sendCounts.FieldNote + "\"");
				xml.Append(" sentJobClockAssignment=\"" + _sendCounts.JobClockAssignment + "\"");
				xml.Append(" sentKeytabAssignment=\"" + _sendCounts.KeytabAssignment + "\"");
				xml.Append(" sentSession=\"" + _sendCounts.Session + "\"");
				xml.Append(" sentRawEvent=\"" + _sendCounts.RawEvent + "\"");
				
				xml.Append(" recvEmployee=\"" + _receiveCounts.Employee + "\"");
				xml.Append(" recvJobsite=\"" + _receiveCounts.Jobsite + "\"");
				xml.Append(" recvActivity=\"" + _receiveCounts.Activity + "\"");
				xml.Append(" recvEmployeeGroup=\"" + _receiveCounts.EmployeeGroup + "\"");
				xml.Append(" recvJobsiteGroup=\"" + _receiveCounts.JobsiteGroup + "\"");
				xml.Append(" recvActivityGroup=\"" + _receiveCounts.ActivityGroup + "\"");
				xml.Append(" recvKnownEvent=\"" + _receiveCounts.KnownEvent + "\"");
				xml.Append(" recvFieldNote=\"" + _receiveCounts.FieldNote + "\"");
				xml.Append(" recvJobClockAssignment=\"" + _receiveCounts.JobClockAssignment + "\"");
				xml.Append(" recvKeytabAssignment=\"" + _receiveCounts.KeytabAssignment + "\"");
				xml.Append(" recvSession=\"" + _receiveCounts.Session + "\"");
				xml.Append(" recvRawEvent=\"" + _receiveCounts.RawEvent + "\"");
			xml.Append(">");
			xml.Append("</counts>");

			return xml.ToString();
		}

		#endregion
	}
}
