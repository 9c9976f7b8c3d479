/*
 * Tests the activity queue and the refresh XML kept through XmlStore.Instance, each starting from
 * an emptied data folder.
 */
using System;
using System.Linq;
using SyncCenter;
using Xunit;

namespace AppCore.Tests
{
	[Collection("DataFolder")]
	public class XmlStoreTests
	{
		public XmlStoreTests()
		{
			DataFolder.Reset();
		}

		[Fact]
		public void ActivityIsKeptListedAndSentOldestFirst()
		{
			// A fresh module guid lets the test match every stored entry to this run.
			Guid module = Guid.NewGuid();
			XmlStore.Instance.AddActivityXml(module, "<jobClockNET><packet id=\"1\"/></jobClockNET>");
			XmlStore.Instance.AddActivityXml(module, "<jobClockNET><packet id=\"2\"/></jobClockNET>");

			var all = XmlStore.Instance.GetAllActivity();
			Assert.Equal(2, all.Count);
			Assert.All(all, map => Assert.Equal(module.ToString(), map["moduleGuid"]));
			// An entry that has not been sent yet has an empty sentDate.
			Assert.All(all, map => Assert.Equal(String.Empty, map["sentDate"]));
			// The created date must fall within a minute either side of now.
			Assert.InRange(XmlStore.Instance.GetCreatedDate(new Guid(all[0]["guid"])), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

			// NextActivityXmlGuid gives the oldest unsent entry. Marking it sent moves the queue
			// to the next one, and Guid.Empty means none is left.
			Guid first = XmlStore.Instance.NextActivityXmlGuid();
			Assert.Equal(all[0]["guid"], first.ToString());
			Assert.Equal("1", XmlStore.Instance.GetActivityXml(first).SelectSingleNode("/jobClockNET/packet/@id").Value);

			XmlStore.Instance.MarkActivityXmlAsSent(first);
			Guid second = XmlStore.Instance.NextActivityXmlGuid();
			Assert.Equal("2", XmlStore.Instance.GetActivityXml(second).SelectSingleNode("/jobClockNET/packet/@id").Value);

			XmlStore.Instance.MarkActivityXmlAsSent(second);
			Assert.Equal(Guid.Empty, XmlStore.Instance.NextActivityXmlGuid());
			// After both entries are marked sent, every sentDate must parse as a date, since
			// Convert.ToDateTime throws otherwise.
			Assert.All(XmlStore.Instance.GetAllActivity(), map => Convert.ToDateTime(map["sentDate"]));
		}

		[Fact]
		public void RefreshXmlIsKeptAfterNone()
		{
			// Reset leaves no refresh XML behind, so the first read must be null.
			Assert.Null(XmlStore.Instance.GetRefreshXml());

			XmlStore.Instance.SetRefreshXml("<jobClockNET><packet><system/></packet></jobClockNET>");

			Assert.NotNull(XmlStore.Instance.GetRefreshXml().SelectSingleNode("/jobClockNET/packet/system"));
		}
	}
}
