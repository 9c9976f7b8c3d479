/*
 * Unit tests for the shared helpers in garsaTra.Common, each test exercising one helper on its
 * own: pay-period generation and week numbering, daylight-saving detection through a fixed test
 * time zone, date arithmetic extensions, encryption and hashing, gzip and zip compression, XML
 * builders, touch-record parsing, natural sorting, text formatting and the auto-lunch roll-up over
 * a DataTable. The tests share no state except the thread culture, which the first test sets to
 * en-US and restores in a finally block. The compression test works in a fresh temporary folder
 * that it deletes when done.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using garsaTra.Common;
using garsaTra.Common.ExtensionMethods;
using Xunit;
using garsaTra.Common.JobClock;

namespace Common.Tests
{
    public class CommonJobsTests
    {
        [Fact]
        public void PayPeriods_AreContiguousBiWeeklyRangesAlignedToTheLastCycleEnd()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // Week and cycle numbers follow the current culture's calendar rules, so the culture
            // is pinned here to keep the expected cycle number stable.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                // Every generated period must end a whole number of 14-day steps from this anchor.
                DateTime lastEnd = new DateTime(2021, 1, 9);
                List<PayCycleInfo> periods = PayCycleCalculator.GeneratePayPeriodsInDateRange(new DateTime(2021, 3, 1), new DateTime(2021, 6, 30), lastEnd, PayCycleType.BiWeekly).ToList();

                // A bi-weekly period covers 14 days counted inclusively, so the end minus the
                // start is 13 days.
                Assert.All(periods, p => Assert.Equal(13, (p.EndDate - p.StartDate).Days));
                // C# keeps the dividend's sign in a remainder, but an exact multiple of 14 still
                // gives 0, so periods before the anchor pass as well.
                Assert.All(periods, p => Assert.Equal(0, (p.EndDate - lastEnd).Days % 14));
                // Each period starts the day after the previous one ends: no gaps and no overlaps.
                for (int i = 1; i < periods.Count; i++)
                    Assert.Equal(periods[i - 1].EndDate.AddDays(1), periods[i].StartDate);
                // The range is widened by 31 days each side.
                Assert.True(periods.First().EndDate <= new DateTime(2021, 3, 1).AddDays(-31 + 13));
                // Worked numbers: the first period must end by Feb 11 (Mar 1 minus 31 plus 13),
                // and the last must end after Jul 17 (Jun 30 plus 31 minus 14).
                Assert.True(periods.Last().EndDate > new DateTime(2021, 6, 30).AddDays(31 - 14));
                // Mar 21 - Apr 3 starts in week 12 (en-US, first four-day week from Sunday Jan 3): cycle ceil(12/2) = 6.
                PayCycleInfo april = periods.Single(p => p.EndDate == new DateTime(2021, 4, 3));
                Assert.Equal(6, april.CycleNumber);
                // The period from Mar 21 to Apr 3 lies wholly in 2021, so no year boundary affects
                // its cycle year.
                Assert.Equal(2021, april.CycleYear);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void PayPeriod_CrossingNewYearWithFewDecemberDays_BelongsToWeekOneOfTheNewYear()
        {
            // The weekly period ending Tuesday Jan 4, 2022 runs Dec 29 to Jan 4: three December
            // days against four January days, so the test expects week 1 of 2022.
            PayCycleInfo period = PayCycleCalculator.GeneratePayPeriodsInDateRange(new DateTime(2021, 12, 1), new DateTime(2022, 1, 31), new DateTime(2022, 1, 4), PayCycleType.Weekly)
                .Single(p => p.EndDate == new DateTime(2022, 1, 4));
            Assert.Equal(new DateTime(2021, 12, 29), period.StartDate);
            Assert.Equal(2022, period.CycleYear);
            Assert.Equal(1, period.CycleNumber);
        }

        /// <summary>
        /// A time zone with zero UTC offset that returns the same given DaylightTime for any year;
        /// given null, it throws instead, acting as a zone that cannot report its rules.
        /// </summary>
        private class FixedZone : TimeZone
        {
            private readonly DaylightTime _daylight;
            public FixedZone(DaylightTime daylight) { _daylight = daylight; }
            public override string StandardName { get { return "Test"; } }
            public override string DaylightName { get { return "Test DST"; } }
            public override TimeSpan GetUtcOffset(DateTime time) { return TimeSpan.Zero; }
            public override DaylightTime GetDaylightChanges(int year)
            {
                if (_daylight == null)
                    throw new ArgumentOutOfRangeException("year");
                return _daylight;
            }
        }

        [Fact]
        public void FollowsDST_IsFalseOnlyForAZoneWithoutDaylightChanges()
        {
            // FixedZone ignores the year it is asked for, so the year only places the dates in a
            // plausible range.
            int year = DateTime.Now.Year;
            // A zero delta with equal start and end means no daylight changes, the one case
            // expected to give false.
            Assert.False(new FixedZone(new DaylightTime(DateTime.MinValue, DateTime.MinValue, TimeSpan.Zero)).FollowsDST());
            Assert.True(new FixedZone(new DaylightTime(new DateTime(year, 3, 10, 2, 0, 0), new DateTime(year, 11, 3, 2, 0, 0), TimeSpan.FromHours(1))).FollowsDST());
            // A zone that cannot tell is taken to follow DST.
            Assert.True(new FixedZone(null).FollowsDST());
        }

        [Fact]
        public void MonthsApart_CountsCalendarMonthsIgnoringDays()
        {
            // Days are ignored and both end months count: May to May gives 1, and Nov, Dec, Jan
            // gives 3.
            Assert.Equal(1, new DateTime(2024, 5, 31).MonthsApart(new DateTime(2024, 5, 1)));
            Assert.Equal(3, new DateTime(2024, 11, 30).MonthsApart(new DateTime(2025, 1, 1)));
        }

        /// <summary>
        /// The result is 1-based from the start day: with Sunday first, Sun 1, Mon 2, Tue 3, Wed 4;
        /// with Monday first, Wednesday is 3 and Sunday is 7.
        /// </summary>
        [Theory]
        [InlineData("2024-05-15", DayOfWeek.Sunday, 4)]   // a Wednesday
        [InlineData("2024-05-15", DayOfWeek.Monday, 3)]
        [InlineData("2024-05-12", DayOfWeek.Monday, 7)]   // a Sunday wraps to the end of the week
        public void DayOfWeekFromStartDay_CountsFromTheStartDay(string date, DayOfWeek startDay, int expected)
        {
            // Parsing with the invariant culture reads the ISO date the same way under any thread
            // culture.
            Assert.Equal(expected, DateTime.Parse(date, CultureInfo.InvariantCulture).DayOfWeekFromStartDay(startDay));
        }

        [Fact]
        public void Encryption_RoundTripsWithThePasswordAndHashesOneWay()
        {
            // The non-ASCII character checks that the text encoding survives the round trip.
            byte[] cypher = Encryption.Encrypt("Sälary 1234", "secret");
            Assert.NotEqual(Encoding.UTF8.GetBytes("Sälary 1234"), cypher);
            Assert.Equal("Sälary 1234", Encryption.Decrypt(cypher, "secret"));
            // A wrong password may throw, which SafeDecrypt turns into null, or may give other
            // text; either outcome passes.
            Assert.NotEqual("Sälary 1234", SafeDecrypt(cypher, "other"));

            // The expected hash is the Base64 of the MD5 of the UTF-8 bytes of the password
            // followed by the salt.
            string expected = Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("pin1234salt")));
            Assert.Equal(expected, Encryption.OneWayHash("pin1234", "salt"));
            // The one-argument overload must not give the same hash as hashing with this salt.
            Assert.NotEqual(Encryption.OneWayHash("pin1234"), Encryption.OneWayHash("pin1234", "salt"));
        }

        /// <summary>
        /// Turns a CryptographicException from a failed decrypt into null so the caller can compare
        /// results.
        /// </summary>
        private static string SafeDecrypt(byte[] cypher, string password)
        {
            try { return Encryption.Decrypt(cypher, password); }
            catch (CryptographicException) { return null; }
        }

        [Fact]
        public void Compression_GzipAndZipRoundTrip()
        {
            // Two hundred repeats compress well, and the trailing é checks multi-byte UTF-8
            // handling.
            string text = string.Concat(Enumerable.Repeat("<timerecord id=\"12\"/>", 200)) + "é";
            byte[] gz = Compression.Compress(text);
            Assert.True(gz.Length < Encoding.UTF8.GetByteCount(text));
            Assert.Equal(text, Encoding.UTF8.GetString(Compression.DeCompressGzip(gz)));
            // Both gzip readers must give back the same text.
            Assert.Equal(text, Encoding.UTF8.GetString(Compression.UnGzip(gz)));

            byte[] data = Encoding.UTF8.GetBytes(text);
            byte[] zip = Compression.Compress(data, "export.zip", "export.xml");
            // 0x50 is "P", the first byte of a zip local file header signature.
            Assert.Equal(0x50, zip[0]);                        // "PK"
            Assert.Equal(data, Compression.Decompress(zip));

            // A saved archive replaces the earlier one of the same name; a folder it can't be saved in is an error.
            string folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // The first save writes different content, so reading back the second save's data
                // proves it replaced the first.
                Compression.CompressWithArchive(Encoding.UTF8.GetBytes("first"), "export.xml", "export.zip", folder);
                Compression.CompressWithArchive(data, "export.xml", "export.zip", folder);
                Assert.Equal(data, Compression.Decompress(System.IO.File.ReadAllBytes(System.IO.Path.Combine(folder, "export.zip"))));
                // The "missing" subfolder is never created, so saving into it must fail.
                Assert.Throws<System.IO.DirectoryNotFoundException>(() => Compression.CompressWithArchive(data, "export.xml", "export.zip", System.IO.Path.Combine(folder, "missing")));
            }
            finally
            {
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void EmployeeXml_HoldsOneElementPerRowAndAnEmptyRootWithoutRows()
        {
            DataTable table = new DataTable();
            table.Columns.Add("EmployeeID", typeof(int));
            table.Rows.Add(12);
            table.Rows.Add(7);

            // One element per row in view order, 12 then 7, with the column value as the id
            // attribute.
            var dom = XML.GenerateEmployeeXML(table.DefaultView, "EmployeeID");
            Assert.Equal("<employees><employee id=\"12\" /><employee id=\"7\" /></employees>", dom.DocumentElement.OuterXml);
            // A null view still gives a document, with only an empty root.
            Assert.Equal("<exported></exported>", XML.GenerateExportedXML(null, "ID").DocumentElement.OuterXml);
        }

        [Fact]
        public void ElevenByteTouchRecords_GiveKeytabSerialsWithTheirOneWireCrcInTheXmlPacket()
        {
            // Maxim AN27 example ROM: family 02, serial 00000001B81C, CRC A2; the device sends the
            // serial bytes least significant first.
            byte[] record = { 0x00, 0x00, 0x00, 0x00, 0x02, 0x1C, 0xB8, 0x01, 0x00, 0x00, 0x00 };
            // The first four bytes are overwritten with the seconds value 1700000000, low byte
            // first, which the expected XML shows as its date attribute.
            BitConverter.GetBytes((uint)1700000000).CopyTo(record, 0);
            byte[] empty = new byte[11];                      // family code 0: no record

            TimeRecords records = new TimeRecords();
            // Add returns the new record's index, or -1 for a record whose family code is 0.
            Assert.Equal(0, records.Add(record));
            Assert.Equal(-1, records.Add(empty));

            TimeRecord tr = records.Single();
            Assert.Equal(2, tr.FamilyCode);
            // Family 02, the six serial bytes reversed to high byte first (00000001B81C), then the
            // CRC A2.
            Assert.Equal("0200000001B81CA2", tr.KeytabSerialNumber);
            Assert.Equal("<timeRecords><timeRecord date=\"2023-11-14T22:13:20\">0200000001B81CA2</timeRecord></timeRecords>", records.ToXml().OuterXml);
        }

        [Fact]
        public void NaturalSorting_OrdersNumberRunsByValue()
        {
            List<string> items = new List<string> { "Job 10", "Job 2", "job 1", "Job 2a", "Area" };
            items.Sort(new NaturalSorting());
            // Digit runs compare by value, so 2 comes before 10, a suffix sorts after its bare
            // number, and case is ignored for "job 1".
            Assert.Equal(new[] { "Area", "job 1", "Job 2", "Job 2a", "Job 10" }, items);
        }

        [Theory]
        [InlineData("123456789", "123-45-6789")]
        [InlineData("123 45 6789", "123-45-6789")]
        [InlineData("12345", "12345")]
        public void Ssn_IsFormattedOnlyWithNineDigits(string input, string expected)
        {
            // Only digits count: nine of them give the 3-2-4 form, and any other count leaves the
            // input as it is.
            Assert.Equal(expected, Formatting.SSN(input));
        }

        [Theory]
        [InlineData("5551234", "555-1234")]
        [InlineData("(555) 123-4567", "555 123-4567")]
        [InlineData("011441234567", "011 441234567")]
        [InlineData("12-34", "1234")]
        public void PhoneNumber_IsSplitByLength(string input, string expected)
        {
            // After non-digits are dropped, 7 digits give 3-4, 10 give "3 3-4", 12 split after 3,
            // and 4 stay plain.
            Assert.Equal(expected, Formatting.PhoneNumber(input));
        }

        [Fact]
        public void TimeFormats_ShowMinutesAsHoursMinutesDecimalOrClock()
        {
            Assert.Equal("1h 30m", DateTimeMethods.FormatTime(TimeDisplayFormat.Time, 90));
            Assert.Equal("1.50", DateTimeMethods.FormatTime(TimeDisplayFormat.Decimal, 90));
            // The DotNetDecimal format gives a signed hours:minutes clock string, here for minus
            // 90 minutes.
            Assert.Equal("-01:30", DateTimeMethods.FormatTime(TimeDisplayFormat.DotNetDecimal, -90));
        }

        [Fact]
        public void ParseName_SplitsFirstAndLastNameAfterALeadingEmployeeNumber()
        {
            string first, last, number;
            // A leading "#" token is taken as the employee number, and the remaining words as
            // first and last name.
            CommonMethods.ParseName("#123 John Smith", out first, out last, out number);
            Assert.Equal("#123", number);
            Assert.Equal("John", first);
            Assert.Equal("Smith", last);
        }

        [Fact]
        public void AlignTo2Weeks_KeepsAStartTwoWeeksAfterAnAnchorWithATimeOfDay()
        {
            DateTime start = new DateTime(2021, 1, 18);
            DateTime end = new DateTime(2021, 1, 31);
            // Jan 18 is exactly 14 days after the Monday anchor, so the range stays put; the
            // anchor's 8:00 time does not shift it.
            DateTimeMethods.AlignTo2Weeks(DayOfWeek.Monday, new DateTime(2021, 1, 4, 8, 0, 0), ref start, ref end);
            Assert.Equal(new DateTime(2021, 1, 18), start);
            Assert.Equal(new DateTime(2021, 1, 31), end);
        }

        [Fact]
        public void AutoLunchRollUp_MovesEachStopDateByTheHoursItAbsorbed()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("TimeRecordGUID", typeof(string));
            dt.Columns.Add("TimeRecordTypeID", typeof(int));
            dt.Columns.Add("PolicyStatus", typeof(int));
            dt.Columns.Add("Processed", typeof(bool));
            dt.Columns.Add("Error", typeof(int));
            dt.Columns.Add("RollUpRow", typeof(string));
            dt.Columns.Add("WorkDate", typeof(DateTime));
            dt.Columns.Add("EmployeeGUID", typeof(string));
            dt.Columns.Add("StartSiteGUID", typeof(string));
            dt.Columns.Add("StartActivityGUID", typeof(string));
            dt.Columns.Add("Timespan", typeof(int));
            dt.Columns.Add("HoursWorked", typeof(decimal));
            dt.Columns.Add("Regular", typeof(decimal));
            dt.Columns.Add("OT1", typeof(decimal));
            dt.Columns.Add("OT2", typeof(decimal));
            dt.Columns.Add("StopDate", typeof(DateTime));
            DateTime day = new DateTime(2021, 3, 1);
            // The lunch row (type 2) carries a Regular of -1, a one-hour deduction to spread over
            // the work rows.
            dt.Rows.Add("lunch", 2, 1, false, 0, null, day, "e", "s", "a", 0, 0m, -1m, 0m, 0m, day.AddHours(12));
            dt.Rows.Add("long", 1, 1, false, 0, null, day, "e", "s", "a", 300, 5m, 0.5m, 4.5m, 0m, day.AddHours(11));
            dt.Rows.Add("short", 1, 1, false, 0, null, day, "e", "s", "a", 120, 2m, 2m, 0m, 0m, day.AddHours(15));

            AutoLunchRollUp.ProcessAutoLunch(dt, true, false);

            // Expected: the long row has only 0.5 regular hours, so it absorbs half an hour and
            // its stop moves from 11:00 to 10:30.
            Assert.Equal(day.AddHours(10.5), (DateTime)dt.Rows[1]["StopDate"]);
            // The remaining half hour comes from the short row: Regular 2 becomes 1.5, and its
            // stop moves from 15:00 to 14:30.
            Assert.Equal(1.5m, (decimal)dt.Rows[2]["Regular"]);
            Assert.Equal(day.AddHours(14.5), (DateTime)dt.Rows[2]["StopDate"]);
            // The lunch row is marked processed once its hours have been absorbed.
            Assert.True((bool)dt.Rows[0]["Processed"]);
        }

        [Fact]
        public void DeCompressGzip_ReturnsBinaryBytesUnchanged()
        {
            // These bytes are not valid UTF-8, so any text decoding along the way would change
            // them.
            byte[] data = { 0x00, 0xFF, 0x80, 0xC3, 0x41 };
            Assert.Equal(data, Compression.DeCompressGzip(Compression.Compress(data)));
        }
    }
}
