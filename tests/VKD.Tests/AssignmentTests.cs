using System;
using System.Xml.Linq;
using garsaTra.VKD;
using garsaTra.VKD.Business;
using garsaTra.VKD.Business.Xml;
using Xunit;

namespace VKD.Tests
{
    /// <summary>
    /// VKDGroupAssignment's activity serial numbers and the computer id they rest on, over the refresh-XML repository
    /// with its settings file and the sync service replaced by in-memory doubles (the virtual members they offer).
    /// </summary>
    public class AssignmentTests
    {
        private class MemorySettings : VKDXmlSettings
        {
            public int Saves;
            public override bool CheckFileExists() { return false; }
            public override void CreateDirectory(string Path) { }
            public override void Save() { Saves++; }
        }

        private class ServiceComputerId : JCNETComputerId
        {
            public ushort Answer;
            public int Calls;
            public override ushort GetComputerId(string UserName, string Password, string DeviceId, string URL)
            {
                Calls++;
                return Answer;
            }
        }

        private static readonly XDocument Refresh = new XDocument(new XElement("jobClockNET", new XElement("packet")));

        /// <summary>The serial is the counter in the low 32 bits and the computer id above it, asked for once.</summary>
        [Fact]
        public void ActivitySerialNumberJoinsTheCounterAndTheComputerId()
        {
            var settings = new MemorySettings();
            var service = new ServiceComputerId { Answer = 0x1234 };
            var assignment = new VKDGroupAssignment(new VKDXmlRepository(Refresh, settings, service));

            uint next = assignment.GetNextActivitySerialNumber(3);
            Assert.Equal(0u, next);
            Assert.Equal(3u, assignment.GetNextActivitySerialNumber(1));
            Assert.Equal(0x0000123400000005UL, assignment.BuildActivitySerialNumber(5));
            Assert.Equal(0x0000123400000006UL, assignment.BuildActivitySerialNumber(6));
            Assert.Equal(1, service.Calls);
            Assert.Equal(0x1234, settings.ComputerId);
        }

        /// <summary>An id below 0x1001 is refused and not kept, so the next call asks the service again.</summary>
        [Fact]
        public void ComputerIdBelowTheFirstAcceptedIsRefused()
        {
            var settings = new MemorySettings();
            var service = new ServiceComputerId { Answer = 0x1000 };
            var repository = new VKDXmlRepository(Refresh, settings, service);

            Assert.Throws<ArgumentOutOfRangeException>(() => repository.GetComputerId("user", "secret"));
            Assert.Equal(0, settings.ComputerId);
            service.Answer = 0x1001;
            Assert.Equal(0x1001, repository.GetComputerId("user", "secret"));
            Assert.Equal(2, service.Calls);
        }

        /// <summary>An employee's number comes from the packet's number element.</summary>
        [Fact]
        public void EmployeesCarryTheirNumberFromTheRefreshPacket()
        {
            var refresh = new XDocument(new XElement("jobClockNET", new XElement("packet", new XElement("employees",
                new XElement("employee", new XAttribute("guid", Guid.NewGuid()), new XAttribute("createdDate", "2025-01-01T00:00:00"), new XAttribute("status", "1"),
                    new XElement("number", "E100"), new XElement("firstName", "Ann"))))));
            var repository = new VKDXmlRepository(refresh, new MemorySettings(), new ServiceComputerId());

            Assert.Equal("E100", Assert.Single(repository.GetEmployees()).EmployeeNumber);
        }
    }
}
