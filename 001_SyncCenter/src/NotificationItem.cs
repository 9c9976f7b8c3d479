using System;
using System.Collections.ObjectModel;

namespace SyncCenter
{
	/// <summary>
	/// A message for the notification list: from a module (or SyncCenter itself), of a kind
	/// Constants.NOTIFICATION_KIND_INFO, _NOTIFY or _ERROR.
	/// </summary>
	public class NotificationItem
	{
		public Guid ModuleGuid { get; set; }
		public int Kind { get; set; }
		public string Text { get; set; }
		public DateTime Date { get; set; }
		public bool IsRead { get; set; }

		public static NotificationItem Create(Guid moduleGuid, int kind, string text)
		{
			return new NotificationItem() { ModuleGuid = moduleGuid, Kind = kind, Text = text, Date = DateTime.Now };
		}
	}

	public class NotificationCollection : ObservableCollection<NotificationItem>
	{
		public void MarkAllAsRead()
		{
			foreach (NotificationItem item in this.Items)
				item.IsRead = true;
		}
	}
}
