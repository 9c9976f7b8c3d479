/*
 * Tests Utils helpers and the z-base-32 encoder. The helpers cover install ids built from the
 * clock and a random part, the short version string, daylight-saving settings read from refresh
 * XML, appending a text element, and spotting special-event keytab serials. Most cases compare
 * fixed inputs with exact outputs. The install id test instead reads the clock before and after
 * the call, because the id's time part changes from run to run.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using Common;
using Xunit;

namespace SyncCenter.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void InstallIdDecodesToTheDateAndRandomPartsItWasMadeFrom()
        {
            // Uses the same modulus as the id's time part, so the decoded value must lie between
            // the two readings.
            long before = DateTime.UtcNow.Ticks % 4294967295;
            string id = Utils.CreateInstallId();
            long after = DateTime.UtcNow.Ticks % 4294967295;

            // Three groups of four characters from the z-base-32 alphabet.
            Assert.Matches(new Regex("^[ybndrfg8ejkmcpqxot1uwisza345h769]{4}-[ybndrfg8ejkmcpqxot1uwisza345h769]{4}-[ybndrfg8ejkmcpqxot1uwisza345h769]{4}$"), id);
            object[] parts = Utils.DecodeInstallId(id);
            // The time part is the creation time's ticks, modulo 2^32 - 1 (which wraps every 7 minutes).
            long time = (long)parts[0];
            // If the counter wrapped between the readings, before is larger than after. The time
            // must then be at or above before, or at or below after.
            Assert.True(before <= after ? time >= before && time <= after : time >= before || time <= after);
            // The random part must fit in 24 bits.
            Assert.InRange((long)parts[1], 0L, 0xFFFFFFL);
        }

        /// <summary>
        /// The seven-byte case has no expected text, so only its round trip is checked.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0xF0, 0xBF, 0xC7 }, "6N9HQ")]
        [InlineData(new byte[] { 0xD4, 0x7A, 0x04 }, "4T7YE")]
        [InlineData(new byte[] { 0x00, 0xFF, 0x10, 0x80, 0x7F, 0x01, 0xAA }, null)]
        public void ZBase32EncodesMostSignificantBitFirstAndDecodesBack(byte[] data, string expected)
        {
            var encoder = new ZBase32Encoder();
            string text = encoder.Encode(data);

            // When expected is null, only Decode(Encode(data)) is compared.
            if (expected != null)
                Assert.Equal(expected, text);
            Assert.Equal(data, encoder.Decode(text));
        }

        [Fact]
        public void NiceVersionShowsMajorMinorThenBuildRevision()
        {
            Assert.Equal("4.2 (1057.3)", Utils.FormatNiceVersion(new Version(4, 2, 1057, 3)));
        }

        /// <summary>
        /// A follow element decides isOn even when a site says otherwise. Without it, a site with
        /// followsDST true turns it on. A missing delta, or a missing daylightSavingsTime element,
        /// makes the method return false with isOn false.
        /// </summary>
        [Theory]
        [InlineData("<daylightSavingsTime><start>2024-03-10T02:00:00</start><end>2024-11-03T02:00:00</end><delta>60</delta><follow>true</follow></daylightSavingsTime>", true, true)]
        [InlineData("<daylightSavingsTime><start>2024-03-10T02:00:00</start><end>2024-11-03T02:00:00</end><delta>60</delta><follow>false</follow></daylightSavingsTime><sites><site followsDST=\"true\"/></sites>", true, false)]
        [InlineData("<daylightSavingsTime><start>2024-03-10T02:00:00</start><end>2024-11-03T02:00:00</end><delta>60</delta></daylightSavingsTime><sites><site/><site followsDST=\"true\"/></sites>", true, true)]
        [InlineData("<daylightSavingsTime><start>2024-03-10T02:00:00</start><end>2024-11-03T02:00:00</end><delta>60</delta></daylightSavingsTime><sites><site followsDST=\"false\"/></sites>", true, false)]
        [InlineData("<daylightSavingsTime><start>2024-03-10T02:00:00</start><end>2024-11-03T02:00:00</end></daylightSavingsTime>", false, false)]
        [InlineData("<sites/>", false, false)]
        public void DaylightSavingsSettingsAreReadFromTheRefreshXml(string packet, bool found, bool expectedOn)
        {
            var doc = new XmlDocument();
            // Wraps each packet in the jobClockNET and packet elements the method reads from.
            doc.LoadXml("<jobClockNET><packet>" + packet + "</packet></jobClockNET>");

            bool isOn;
            DateTime start, stop;
            int delta;
            Assert.Equal(found, Utils.ExtractDaylightSavingsSettings(doc, out isOn, out start, out stop, out delta));
            Assert.Equal(expectedOn, isOn);
            // Start, stop and delta are only compared when the settings were found.
            if (found)
            {
                Assert.Equal(new DateTime(2024, 3, 10, 2, 0, 0), start);
                Assert.Equal(new DateTime(2024, 11, 3, 2, 0, 0), stop);
                Assert.Equal(60, delta);
            }
        }

        [Fact]
        public void AddElementAppendsATextChild()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<device><name>a</name></device>");

            XmlElement element = Utils.AddElement(doc, doc.DocumentElement, "ip", "127.0.0.1 & co");

            Assert.Same(doc.DocumentElement.LastChild, element);
            // The ampersand is written escaped, so the value was added as text rather than parsed
            // as markup.
            Assert.Equal("<device><name>a</name><ip>127.0.0.1 &amp; co</ip></device>", doc.OuterXml);
        }

        /// <summary>
        /// Only the first case, with FE as the second byte and 01 as the third, is special.
        /// Changing either byte, or passing non-hex text, gives false rather than an exception.
        /// </summary>
        [Theory]
        [InlineData("00FE010000000000", true)]
        [InlineData("00FE000000000000", false)]
        [InlineData("00FD010000000000", false)]
        [InlineData("not hex", false)]
        public void SpecialEventKeytabsHaveFEInTheHighBytes(string serial, bool special)
        {
            Assert.Equal(special, Utils.KeytabIsSpecialEvent(serial));
        }
    }
}
