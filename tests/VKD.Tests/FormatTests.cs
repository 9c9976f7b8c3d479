using garsaTra.VKD;
using Xunit;

namespace VKD.Tests
{
    /// <summary>The device's date/time notation and .NET format strings, both ways.</summary>
    public class FormatTests
    {
        [Theory]
        [InlineData("d.m.Y H:M", "d.M.yyyy H:mm")]
        [InlineData("m/d/y h:M a", "M/d/yy h:mm tt")]
        [InlineData("D d.m", "ddd d.M")]
        public void DeviceFormatTranslatesToDotNetAndBack(string device, string dotNet)
        {
            Assert.Equal(dotNet, DateTimeFormat.FromVKDFormat(device));
            Assert.Equal(device, DateTimeFormat.ToVKDFormat(dotNet));
        }

        /// <summary>A letter repeated back to back, or a format of one character, is invalid.</summary>
        [Theory]
        [InlineData("dd.m.Y")]
        [InlineData("d")]
        [InlineData("")]
        public void RepeatedOrTooShortFormatIsInvalid(string device)
        {
            Assert.Equal("-INVALID-", DateTimeFormat.FromVKDFormat(device));
        }
    }
}
