using System;
using garsaTra.Common;
using garsaTra.VKD;
using Xunit;

namespace VKD.Tests
{
    /// <summary>
    /// 017's daylight-saving commands, which write without connecting first, against the VKD device stand-in.
    /// </summary>
    public class DaylightSavingTests : IDisposable
    {
        private readonly VKDDevice.VKD _device = new VKDDevice.VKD();

        public DaylightSavingTests()
        {
            _device.Start(0, 0);
        }

        public void Dispose()
        {
            _device.Dispose();
        }

        /// <summary>
        /// As 026's Synchronizer: the plugged-in device shows as connected without a Connect call, is read (which
        /// disconnects), and then takes the change points, read back the same way; disabling clears both.
        /// </summary>
        [Fact]
        public void ChangePointsAreSetAndReadBackAfterTheDeviceWasFound()
        {
            using (var vkd = new garsaTra.VKD.VKD(ModelNumber.FastTrakker))
            {
                Assert.True(vkd.Connected);
                Assert.Equal(_device.SerialNumber, vkd.GetConfiguration().SerialNumber);

                var forward = new DateTime(2027, 3, 14, 2, 0, 0);
                var backward = new DateTime(2027, 11, 7, 2, 0, 0);
                vkd.SetDaylightSavingTime(forward, 60, backward, 30);
                GetDaylightSavingTime dst = vkd.GetDaylightSavingTime();
                Assert.Equal(forward, dst.ForwardDateTime);
                Assert.Equal(60, dst.ForwardDelta);
                Assert.Equal(backward, dst.BackwardDateTime);
                Assert.Equal(30, dst.BackwardDelta);

                vkd.SetDaylightSavingTime(true, true);
                dst = vkd.GetDaylightSavingTime();
                Assert.False(dst.ForwardTimeEnabled);
                Assert.False(dst.BackwardTimeEnabled);

                // Points read as disabled stay disabled when written back; false keeps them enabled.
                vkd.SetDaylightSavingTime(dst.ForwardDateTime, dst.ForwardDelta, dst.BackwardDateTime, dst.BackwardDelta);
                Assert.False(vkd.GetDaylightSavingTime().ForwardTimeEnabled);
                Assert.True(new SetDaylightSavingTime(false).ForwardTimeEnabled);
            }
        }
    }
}
