using System;
using System.Collections.Generic;
using System.Linq;
using garsaTra.Common;
using garsaTra.Common.JobClock;
using garsaTra.VKD;
using Xunit;

namespace VKD.Tests
{
    /// <summary>
    /// The device commands of garsaTra.VKD.VKD against the VKD device stand-in, reached through the HID stand-in.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        private readonly VKDDevice.VKD _device = new VKDDevice.VKD();

        public DeviceTests()
        {
            _device.Start(0, 0);
        }

        public void Dispose()
        {
            _device.Dispose();
        }

        /// <summary>The model-2 device takes and reports the longer configuration (security code, delay, date format).</summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void ConfigurationIsWrittenAndReadBack(byte model)
        {
            _device.Model = model;
            using (var vkd = new garsaTra.VKD.VKD(ModelNumber.FastTrakker))
            {
                SetConfiguration configuration = (SetConfiguration)vkd.GetConfiguration();
                configuration.Flags = ConfigurationFlags.VKD;
                configuration.FamilyCode = 0x2A;
                configuration.Back = "Back text";
                configuration.IdentifierTimer = 30;
                configuration.JobClockSecurityCode = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
                configuration.DeviceShutdownDelay = 9;
                configuration.DateTimeFormat = "d.m.Y H:M";
                vkd.SetConfiguration(configuration, true);

                GetConfiguration read = vkd.GetConfiguration();
                Assert.Equal(ConfigurationFlags.VKD, read.Flags);
                Assert.Equal(0x2A, read.FamilyCode);
                Assert.Equal("Back text", read.Back);
                Assert.Equal(30, read.IdentifierTimer);
                Assert.Equal(_device.SerialNumber, read.SerialNumber);
                Assert.InRange((read.DateTime - DateTime.Now).TotalSeconds, -5, 5);
                if (model == 2)
                {
                    Assert.Equal(ModelNumber.ProModel, read.ModelNumber);
                    Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, read.JobClockSecurityCode);
                    Assert.Equal(9, read.DeviceShutdownDelay);
                    Assert.Equal("d.m.Y H:M", read.DateTimeFormat);
                }
                else
                {
                    Assert.Equal(ModelNumber.Timer, read.ModelNumber);
                    Assert.Equal(string.Empty, read.DateTimeFormat);
                }
            }
        }

        /// <summary>The screens' command path: UICommands opens the Connect dialog, which reads the device and closes with OK.</summary>
        [Fact]
        public void UICommandsReadsTheConfigurationThroughTheConnectDialog()
        {
            using (var commands = new UICommands())
            {
                Assert.True(commands.Process(null, Commands.GetConfiguration));
                Assert.Equal(_device.SerialNumber, commands.GetConfiguration.SerialNumber);
            }
        }

        /// <summary>Sessions come back with their headers, records split over several reports, and are deleted.</summary>
        [Fact]
        public void CollectionsAreReadBackAndDeleted()
        {
            var touched = new DateTime(2026, 3, 2, 7, 30, 0);
            var first = new VKDDevice.Collection { Date = touched.AddHours(9), ClockSerialNumber = 0x5001E23F, ClockBatteryLevel = 190, ClockDate = touched.AddHours(8) };
            for (int i = 0; i < 7; i++)
                first.AddTouch(touched.AddMinutes(i), "0100000012345" + i + "00");
            var second = new VKDDevice.Collection { Date = touched, ClockSerialNumber = 0x6000AAAA };
            second.AddTouch(touched, "01000000ABCDEF00");
            _device.Collections.Add(first);
            _device.Collections.Add(second);

            using (var vkd = new garsaTra.VKD.VKD(ModelNumber.FastTrakker))
            {
                GetConfiguration configuration = vkd.GetConfiguration();
                Assert.Equal(2, configuration.NumberOfCollections);

                GetCollectionHeader header = vkd.GetCollectionHeader(0);
                Assert.Equal(7, header.NumberOfRecords);
                Assert.Equal(0x5001E23Fu, header.JobClockSerialNumber);
                Assert.Equal(190, header.JobClockBatteryLevel);
                Assert.Equal(touched.AddHours(9), header.CollectionDateTime);

                List<TimeRecord> records = vkd.GetCollection(header.CollectionNumber).TimeRecords.ToList();
                Assert.Equal(7, records.Count);
                Assert.Equal(touched.AddMinutes(6), records[6].DateTime);
                Assert.StartsWith("01000000123456", records[6].KeytabSerialNumber);
                Assert.Single(vkd.GetCollection(1).TimeRecords);

                vkd.DeleteCollections();
                Assert.Equal(0, vkd.GetConfiguration().NumberOfCollections);
            }
        }

        /// <summary>
        /// The device restarts into its bootloader, takes the embedded image block by block and comes back running it;
        /// the image's first byte is the version the stand-in then reports.
        /// </summary>
        [Theory]
        [InlineData(2, 12)]
        [InlineData(1, 13)]
        public void FirmwareUpdateRunsThroughTheBootloader(byte model, byte version)
        {
            _device.Model = model;
            var statuses = new List<VKDStatus>();
            using (var vkd = new garsaTra.VKD.VKD(ModelNumber.FastTrakker))
            {
                vkd.Status += (sender, e) => statuses.Add(e.Status);
                vkd.UpdateFirmware(vkd.GetConfiguration());
                // The device restarts into the new firmware after the last command; the host waits for it, as 026 does.
                for (int i = 0; i < 50 && !_device.IsPlugged(VKDDevice.VKD.Product); i++)
                    System.Threading.Thread.Sleep(100);

                Assert.Contains(VKDStatus.BootloaderWriting, statuses);
                Assert.DoesNotContain(VKDStatus.Error, statuses);
                Assert.False(_device.BootloaderMode);
                Assert.Equal(version, vkd.GetFirmwareVersion().Version);
            }
        }

        /// <summary>
        /// Cost codes go to the device in its own character set (accented letters mapped) and come back as written;
        /// group rows carry the parent flag and level.
        /// </summary>
        [Fact]
        public void CostCodesKeepTheirAccentsAndFlags()
        {
            using (var vkd = new garsaTra.VKD.VKD(ModelNumber.FastTrakker))
            {
                vkd.ClearActivities();
                using (var list = new Activities())
                {
                    list.Add("Café niño", 0x123456789AUL, false, 0);
                    list.Add("Équipe >", 0, true, 1);
                    vkd.AddActivity(list);
                }

                Assert.Equal(2, vkd.GetConfiguration().Activities);
                Assert.Equal(0x82, _device.Activities[0][3]);
                GetActivity first = vkd.GetActivity(0);
                Assert.Equal("Café niño", first.Description);
                Assert.Equal(0x123456789AUL, first.SerialNumber);
                GetActivity group = vkd.GetActivity(1);
                Assert.Equal(0x81, group.Flags);
            }
        }

        /// <summary>A custom block is read back whole, all 62 bytes.</summary>
        [Fact]
        public void CustomBlockIsReadBackWhole()
        {
            byte[] data = Enumerable.Range(1, 62).Select(i => (byte)i).ToArray();
            using (var vkd = new garsaTra.VKD.VKD(ModelNumber.FastTrakker))
            {
                vkd.SetCustomConfiguration(3, data);
                Assert.Equal(data, vkd.GetCustomConfiguration(3).Data);
            }
        }
    }
}
