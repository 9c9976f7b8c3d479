/*
 * Checks two small JobClock rules. Luhn hex serials validate, and JobClocks.Add accepts each valid
 * serial once, rejecting repeats and invalid strings. PIN setters drop spaces, keep at most four
 * characters and read non-digits as 0.
 */
using garsaTra.Communication.JobClock;
using garsaTra.Communication.JobClock.Bluetooth;
using Xunit;

namespace Communication.Tests
{
	public class SerialAndPinTests
	{
		[Fact]
		public void LuhnMakesJobClockSerialsThatTheDiscoveryListAccepts()
		{
			string serial = Luhn.JobClockGenerateHex(12345);
			Assert.Equal("5001E23F", serial);
			Assert.True(Luhn.JobClockValidateHex(serial));
			Assert.False(Luhn.JobClockValidateHex("5001E23E"));
			Assert.False(Luhn.JobClockValidateHex("4001E23F"));

			JobClocks jobClocks = new JobClocks();
			Assert.True(jobClocks.Add(serial, 1));
			Assert.False(jobClocks.Add(serial, 2));
			Assert.True(jobClocks.Add("55000000", 3));
			Assert.True(jobClocks.Add("6ABCDEF0", 4));
			Assert.False(jobClocks.Add("5001E23E", 5));
			Assert.False(jobClocks.Add("Headset", 6));
			Assert.Equal(3, jobClocks.Count);
		}

		[Fact]
		public void PinsAreCutToFourDigitsWithNonDigitsAsZero()
		{
			string before = Security.PIN;
			try
			{
				// Worked case: " 12a45 " loses its spaces, keeps the first four characters 12a4,
				// and the a becomes 0, giving 1204.
				Security.PIN = " 12a45 ";
				Assert.Equal("1204", Security.PIN);
			}
			finally
			{
				Security.PIN = before;
			}
			SetConfiguration2 configuration = new SetConfiguration2();
			configuration.PIN = "9x";
			Assert.Equal("90", configuration.PIN);
		}
	}
}
