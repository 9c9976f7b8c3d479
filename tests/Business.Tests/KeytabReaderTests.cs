using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using garsaTra;
using garsaTra.Common;
using garsaTra.HIDStandIn;
using Xunit;

namespace Business.Tests
{
    /// <summary>
    /// 003's KeytabReader over the USB badge reader (HIDKeytabReader, 1CC1/0006) on the HID stand-in.
    /// </summary>
    public class KeytabReaderTests
    {
        /// <summary>A badge reader plugged in on the HID stand-in: a touch sends one input report.</summary>
        private class BadgeReader : HIDDevice
        {
            public const string Product = "0006";

            public BadgeReader()
                : base("1CC1")
            {
                Plug(Product, 0);
            }

            /// <summary>The family code, then the six button bytes low byte first (the serial shows them high byte first).</summary>
            public void Touch(string serialNumber)
            {
                byte[] touch = new byte[7];
                for (int i = 0; i < 7; i++)
                    touch[i == 0 ? 0 : 7 - i] = byte.Parse(serialNumber.Substring(i * 2, 2), NumberStyles.HexNumber);
                Send(Product, touch);
            }

            protected override IEnumerable<byte[]> Answer(string product, byte[] report)
            {
                return new byte[0][];
            }
        }

        /// <summary>A touched badge reaches Touched with its serial; the same badge touched again in a row does not.</summary>
        [Fact]
        public void KeytabReader_RaisesTouchedForEachNewBadge()
        {
            string first = "01000000ABCDEF" + new KeytabCRC().GenerateCRC("01000000ABCDEF");
            string second = "0100000012345A" + new KeytabCRC().GenerateCRC("0100000012345A");
            List<string> touched = new List<string>();
            using (BadgeReader device = new BadgeReader())
            using (KeytabReader reader = new KeytabReader())
            {
                reader.Touched += (sender, e) => { lock (touched) touched.Add(e.SerialNumber); };
                reader.StartListening();
                Assert.True(reader.Connected);
                Assert.Equal(KeytabReaderListening.ON, reader.Listening);

                // The first touch waits until the device side has taken the reader's link.
                for (int i = 0; i < 50 && Count(touched) == 0; i++)
                {
                    device.Touch(first);
                    Thread.Sleep(100);
                }
                device.Touch(first);
                device.Touch(second);
                for (int i = 0; i < 50 && Count(touched) < 2; i++)
                    Thread.Sleep(100);

                Assert.Equal(new[] { first, second }, touched);
                Assert.Equal(second, reader.LastKeytab);
            }
        }

        /// <summary>A reader plugged in after StartListening switches listening on, with no Found subscriber.</summary>
        [Fact]
        public void KeytabReader_ListensWhenTheReaderIsPluggedInLater()
        {
            using (KeytabReader reader = new KeytabReader())
            {
                reader.StartListening();
                Assert.Equal(KeytabReaderListening.OFF, reader.Listening);

                using (new BadgeReader())
                {
                    for (int i = 0; i < 50 && reader.Listening == KeytabReaderListening.OFF; i++)
                        Thread.Sleep(100);
                    Assert.Equal(KeytabReaderListening.ON, reader.Listening);
                }
            }
        }

        private static int Count(List<string> touched)
        {
            lock (touched)
                return touched.Count;
        }
    }
}
