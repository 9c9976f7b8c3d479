using System;
using garsaTra.Policies.AutoLunchPolicy;
using Xunit;

namespace Policies.Tests
{
    /// <summary>
    /// The auto lunch rule's settings panel.
    /// </summary>
    public class AutoLunchConfigurationTests
    {
        /// <summary>The hidden cost code section turns a stored cost code choice off.</summary>
        [Fact]
        public void AutoLunchConfiguration_TurnsOffTheHiddenCostCodeChoice()
        {
            using (AutoLunch rule = new AutoLunch { MinimumHours = 360, LunchMinutes = 30, PunchStartTime = new DateTime(2024, 3, 4, 12, 0, 0), SpecifyActivityForPunch = true })
            using (AutoLunchConfiguration panel = new AutoLunchConfiguration(rule))
            {
                Assert.False(panel.SpecifyActivityForPunch);
            }
        }
    }
}
