/*
 * Checks the security library's serial-number rule against malformed serials and a CRC32 check
 * value that is one bit off, and checks Luhn check digits for plain numbers and for
 * eight-character job clock codes. It then checks the SecurityOptions key lookup after reflection
 * fills its private table with rows built in memory, so the lookup runs over those rows. Last, it
 * checks which connection string the security data layer reports. That test sets process-wide
 * static strings and resets them to empty in a finally block so later tests do not see them.
 */
using System;
using System.Linq;
using System.Reflection;
using garsaTra.DataLayer;
using garsaTra.Security;
using securityDataSet = garsaTra.Security.DataLayer.securityDataSet;
using MitaTo.DependencyResolution;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// 016's serial-number and Luhn rules, the permission look-up over the options of a role, and
    /// the connection that its adapters open.
    /// </summary>
    public class SecurityTests
    {
        [Fact]
        public void SerialNumberIsValid_RefusesMalformedSerialsAndAWrongCheckValue()
        {
            // The first two cases use the right prefix but have no fourth part or a non-numeric
            // one. The next two use other prefixes with a one-digit check part. All four must be
            // refused.
            Assert.False(garsaTra.Security.SerialNumber.IsValid("TSENT", "TSENT-25-0001"));
            Assert.False(garsaTra.Security.SerialNumber.IsValid("TSENT", "TSENT-25-0001-XYZ"));
            Assert.False(garsaTra.Security.SerialNumber.IsValid("NOAPP", "NOAPP-25-0001-0"));
            Assert.False(garsaTra.Security.SerialNumber.IsValid("TSSE30", "TSSE30-25-0001-0"));

            // The check value is the CRC32 of the other parts: one off is refused.
            int crc = Convert.ToInt32(new CRC32().GenerateCRC32("TSENT" + "25" + "0001"), 16);
            // XOR with 1 flips only the lowest bit, so the check value differs from the right one.
            // X8 pads it to eight uppercase hex digits: 0x1A2B would become 00001A2B.
            Assert.False(garsaTra.Security.SerialNumber.IsValid("TSENT", "TSENT-25-0001-" + (crc ^ 1).ToString("X8")));
            // IsValidFormat takes the same parts joined without dashes: prefix, two digits, four
            // digits, then the eight hex digits.
            Assert.False(garsaTra.Security.SerialNumber.IsValidFormat("TSENT250001" + (crc ^ 1).ToString("X8")));
        }

        [Fact]
        public void Luhn_GeneratesAndValidatesCheckDigits()
        {
            // For 7992739871 the Luhn digits total 2+7+7+9+6+7+4+9+9+7 = 67, so the appended check
            // digit is (10 - 7) = 3.
            Assert.Equal(79927398713L, Luhn.Generate(7992739871L));
            Assert.True(Luhn.Validate(79927398713L));
            // With 0 in place of 3 the total is 67, which is not a multiple of 10.
            Assert.False(Luhn.Validate(79927398710L));

            // The code made from 123456 is expected to be eight characters that begin with 5.
            string jobClock = Luhn.JobClockGenerateHex(123456);
            Assert.StartsWith("5", jobClock);
            Assert.Equal(8, jobClock.Length);
            Assert.True(Luhn.JobClockValidateHex(jobClock));
            // The last character becomes 1 if it was 0, and 0 otherwise, so it always changes and
            // validation must fail.
            Assert.False(Luhn.JobClockValidateHex(jobClock.Substring(0, 7) + (jobClock[7] == '0' ? '1' : '0')));
        }

        [Fact]
        public void SecurityOptions_ContainsOnlyCheckedKeysOfTheOptionTree()
        {
            // The rows form a two-level tree for one role: a checked top option, a checked child,
            // and an unchecked sibling. The apostrophe in the child's key must still be matched.
            Guid role = Guid.NewGuid(), top = Guid.NewGuid(), child = Guid.NewGuid(), other = Guid.NewGuid();
            var table = new securityDataSet.SecurityOptionsDataTable();
            foreach (var (guid, parent, key, check) in new[] { (top, Guid.Empty, "Employees", true), (child, top, "Employees.Edit's", true), (other, top, "Employees.Delete", false) })
            {
                // NewRow returns a plain DataRow, so it is cast to the typed row to reach the
                // generated column properties.
                securityDataSet.SecurityOptionsRow row = table.NewRow() as securityDataSet.SecurityOptionsRow;
                row.SecurityOptionGUID = guid; row.ParentOptionGUID = parent; row.SecurityRoleGUID = role; row.Key = key; row.Checked = check;
                table.Rows.Add(row);
            }

            using (var options = new SecurityOptions())
            {
                // With no table set yet, the lookup finds nothing.
                Assert.False(options.ContainsKey("Employees"));
                // Reflection sets the private _dataTable so the lookup runs over the rows built
                // above.
                typeof(SecurityOptions).GetField("_dataTable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(options, table);

                Assert.True(options.ContainsKey("Employees"));
                Assert.True(options.ContainsKey("Employees.Edit's"));
                // An unchecked option is not contained even though its row exists.
                Assert.False(options.ContainsKey("Employees.Delete"));
                // A key with no row at all.
                Assert.False(options.ContainsKey("Sites"));
                // Items is the typed table, and its generated FindBy method looks rows up by
                // SecurityOptionGUID.
                Assert.Equal(top, options.Items.FindBySecurityOptionGUID(child).ParentOptionGUID);
                // Checked rows come back in the order they were added.
                Assert.Equal(new[] { "Employees", "Employees.Edit's" }, options.Items.Where(s => s.Checked).Select(s => s.Key).ToArray());
            }
        }

        [Fact]
        public void AdaptersOpenTheDesktopConnectionUnlessGivenTheirOwn()
        {
            // Registers the data dependency module with IoC before the connection strings are
            // used.
            IoC.AddModule<TimeSummitDataDependencyModule>();
            Connections.ApplicationsConnection = "Server=127.0.0.1;Database=garsaTraSecurityTest;Trusted_Connection=true";
            try
            {
                // Before the security data layer is given its own string, it reports the same
                // string as Connections.CurrentConnection.
                Assert.Equal(Connections.CurrentConnection, garsaTra.Security.DataLayer.Connection.CurrentConnection);
                // An explicit string replaces the shared one.
                garsaTra.Security.DataLayer.Connection.CurrentConnection = "Server=127.0.0.1;Database=Other";
                Assert.Equal("Server=127.0.0.1;Database=Other", garsaTra.Security.DataLayer.Connection.CurrentConnection);
            }
            finally
            {
                // Both values are static, so they are reset to empty for any test that runs later.
                garsaTra.Security.DataLayer.Connection.CurrentConnection = string.Empty;
                Connections.ApplicationsConnection = string.Empty;
            }
        }
    }
}
