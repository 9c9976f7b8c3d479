using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Xml;
using garsaTra.DataLayer;
using MitaTo.DependencyResolution;
using Xunit;

namespace DataLayer.Tests
{
    /// <summary>
    /// With no SQL Server reachable (127.0.0.1 on a closed port) the data calls fail on the
    /// SqlException path that their callers handle.
    /// </summary>
    public class NoServerTests
    {
        const string NoServer = "Server=127.0.0.1,1;Database=garsaTra;UID=garsaTra;PWD=none;Application Name=garsaTra;Connection Timeout=2";
        const string Packet = "<jobClockNET><packet /></jobClockNET>";

        public NoServerTests()
        {
            IoC.AddModule<TimeSummitDataDependencyModule>();
            Connections.ApplicationsConnection = NoServer;
        }

        [Fact]
        public void ValidConnectionReportsTheSqlException()
        {
            Assert.False(Connections.ValidConnection(2, out Exception error));
            Assert.IsType<SqlException>(error);
        }

        /// <summary>
        /// Each sync-packet merge (Groups.AddGroupsXml through MergeXmlTwoPacketSiglings, and
        /// MergeSettingsXml) rethrows the SqlException and leaves the packet as it was.
        /// </summary>
        [Theory]
        [InlineData("AddGroupsXml")]
        [InlineData("MergeSettingsXml")]
        public void SyncPacketHelpersRethrowTheSqlException(string helper)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Packet);
            if (helper == "MergeSettingsXml")
                Assert.Throws<SqlException>(() => Common.MergeSettingsXml(doc, "usp_SettingsGetXML", "/settings", "/jobClockNET/packet"));
            else
                Assert.Throws<SqlException>(() => new Groups().AddGroupsXml(doc));
            Assert.Equal(Packet, doc.OuterXml);
        }

        /// <summary>
        /// The sites packet node is built before any batch goes to the server: with no sites there
        /// is no call at all; with one, the node stands and the batch call fails.
        /// </summary>
        [Fact]
        public void SitesPacketNodeIsBuiltBeforeTheBatchCalls()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Packet);
            new Sites().AddSitesXml(doc, new System.Collections.Generic.List<Guid>());
            Assert.Equal("<jobClockNET><packet><sites schemaID=\"100\" count=\"0\" /></packet></jobClockNET>", doc.OuterXml);

            doc.LoadXml(Packet);
            Assert.Throws<SqlException>(() => new Sites().AddSitesXml(doc, new System.Collections.Generic.List<Guid> { Guid.NewGuid() }));
            Assert.Equal("<jobClockNET><packet><sites schemaID=\"100\" count=\"1\" /></packet></jobClockNET>", doc.OuterXml);
        }

        /// <summary>
        /// A group-member save or clear that cannot reach the server reports it, so the caller does
        /// not take the edit as saved.
        /// </summary>
        [Fact]
        public void GroupMemberSaveAndClearReportTheSqlException()
        {
            garsaTraDataSet.GroupMembersDataTable members = new garsaTraDataSet.GroupMembersDataTable();
            members.AddGroupMembersRow((short)1, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), (short)GroupKind.Employee, string.Empty, null, string.Empty, 1);
            Assert.Throws<SqlException>(() => new GroupMembers().Update(members));
            Assert.Throws<SqlException>(() => new GroupMembers().Clear(Guid.NewGuid()));
        }

        [Fact]
        public void ActivityListLogsAndRethrowsTheSqlException()
        {
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                Assert.Throws<SqlException>(() => new Activities().LoadSelectionList(false));
            }
            finally
            {
                Trace.Flush();
                Trace.Listeners.Remove(listener);
            }
            Assert.StartsWith("[W]", log.ToString());
        }
    }
}
