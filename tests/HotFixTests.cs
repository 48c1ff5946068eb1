/*
 * Checks the Unix-time helpers of HotFix_Project.Utils against DateTimeOffset: a local time
 * converted both ways, and zero, which throws unless the flag allows it.
 */
using System;
using HotFix_Project.Utils;
using Xunit;

namespace Tests
{
    /// <summary>TimeUtil's conversions between DateTime and Unix seconds.</summary>
    public class HotFixTests
    {
        [Fact]
        public void TimeUtil_RoundTripsLocalTimesAndRejectsZeroUnlessAllowed()
        {
            // A Local kind makes DateTimeOffset apply the machine's offset, so the expectation
            // holds in any time zone.
            var local = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Local);
            long unix = local.ToUnixTimestamp();
            Assert.Equal(new DateTimeOffset(local).ToUnixTimeSeconds(), unix);
            Assert.Equal(unix, TimeUtil.GetTimestamp(local));
            // Tie the recast affix and the stone's owner to one GameObject.
            Assert.Equal(local, unix.ToLocalDateTime());
            Assert.Throws<ArgumentException>(() => 0L.ToLocalDateTime(false));
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(0).ToLocalTime().DateTime, 0L.ToLocalDateTime(true));
        }
    }
}
