/*
 * Tests three utility areas in isolation: XML value encoding and parsing in FormatXml, the LogFile
 * singleton's line format and size cap, and drawing a stored image into a Bitmap. The log tests
 * delete the log file both before and after each test. xUnit creates a new LogFileTests instance
 * per test, and the log file is shared with other test classes.
 */
using System;
using System.Drawing;
using System.IO;
using garsaTra.CF.Images;
using garsaTra.CF.Util;
using OpenNETCF.Drawing.Imaging;
using Xunit;

namespace MobileData.Tests
{
    public class FormatXmlTests
    {
        [Fact]
        public void EncodedTextDecodesToItself()
        {
            // Holds each character that the expected output shows escaped: apostrophe, angle
            // brackets, ampersand and double quote.
            string text = "Tom's <crew> & \"night\"";
            string encoded = FormatXml.EncodeValue(text);

            Assert.Equal("Tom&apos;s &lt;crew&gt; &amp; &quot;night&quot;", encoded);
            Assert.Equal(text, FormatXml.StringFromValue(encoded));
            // An empty value gives a self-closing tag. An empty date value decodes to
            // DateTime.MinValue rather than throwing.
            Assert.Equal("<name/>", FormatXml.MakeXMLTag("name", ""));
            Assert.Equal(DateTime.MinValue, FormatXml.DateTimeFromValue(""));
        }

        [Theory]
        [InlineData("<latitude> 45.5 </latitude><longitude>-122.25</longitude>", true, 45.5, -122.25)]
        [InlineData("<latitude>45.5</latitude>", false, 999, 999)]
        [InlineData("</latitude>45.5<latitude></longitude>1<longitude>", false, 999, 999)]
        [InlineData("<latitude>north</latitude><longitude>1</longitude>", false, 999, 999)]
        public void LatLongIsReadFromItsTags(string value, bool ok, double latitude, double longitude)
        {
            double lat, lon;
            Assert.Equal(ok, FormatXml.LatLongFromValue(value, out lat, out lon));
            Assert.Equal(latitude, lat);
            Assert.Equal(longitude, lon);
        }
    }

    public class LogFileTests : IDisposable
    {
        public LogFileTests()
        {
            LogFile.Instance.Delete();
        }

        public void Dispose()
        {
            LogFile.Instance.Delete();
        }

        [Fact]
        public void ExceptionIsLoggedWithItsDetailsAndCappedComment()
        {
            SAXParseException sax = new SAXParseException("XPath error");
            sax.LineNumber = "7";

            // The 1500-character comment is expected to be cut to 1000. The inner
            // SAXParseException goes on the same line after "Inner:".
            LogFile.Instance.AddException(new Exception("outer", sax), new string('c', 1500));
            LogFile.Instance.AddException(sax);

            string[] lines = File.ReadAllLines(LogFile.Instance.GetPath());
            // Two lines, one per AddException call, so the inner exception's details do not start
            // a line of their own.
            Assert.Equal(2, lines.Length);
            Assert.Contains("\t[E]\tSystem.Exception;" + new string('c', 1000) + ";", lines[0]);
            Assert.DoesNotContain(new string('c', 1001), lines[0]);
            Assert.Contains("Inner:garsaTra.CF.Util.SAXParseException: XPath error", lines[0]);
            Assert.Contains("garsaTra.CF.Util.SAXParseException;Line: 7;", lines[1]);
        }

        [Fact]
        public void LogOverTheLimitIsCutToItsLastTenKilobytes()
        {
            // 205 KB of filler ends with a marker. The next write is expected to cut the file to
            // about its last 10 KB; "xTAIL" shows both that the end was kept and that kept text
            // reaches back into the filler.
            File.WriteAllText(LogFile.Instance.GetPath(), new string('x', 205 * 1024) + "TAIL");

            LogFile.Instance.AddInfo("after");

            string log = File.ReadAllText(LogFile.Instance.GetPath());
            // The upper bound leaves 100 characters for the new line's timestamp, tag and text.
            Assert.InRange(log.Length, 10 * 1024, 10 * 1024 + 100);
            Assert.Contains("xTAIL", log);
            Assert.EndsWith("[I]\tafter" + Environment.NewLine, log);
        }
    }

    public class ImageTests
    {
        [Fact]
        public void StoredImageIsDrawnOnTheBackColorWithItsKeyColorMasked()
        {
            // The stored image is expected to be 32 pixels wide, so drawing it at 16 scales it
            // down.
            IImage opaque = ImageStore.FetchImage(ImageStore.ImageWait1, false);
            ImageInfo info;
            opaque.GetImageInfo(out info);
            Assert.Equal(32u, info.Width);

            Bitmap masked = Draw.CreateBitmap(opaque, 16, Color.Red, false);
            Bitmap alpha = Draw.CreateBitmap(ImageStore.FetchImage(ImageStore.ImageWait1, true), 16, Color.Blue, true);

            Assert.Equal(16, masked.Width);
            // The pixel at (8, 8) is expected to be the back colour in both modes: masked in the
            // opaque image and transparent in the alpha one.
            Assert.Equal(Color.Red.ToArgb(), masked.GetPixel(8, 8).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), alpha.GetPixel(8, 8).ToArgb());
        }
    }
}
