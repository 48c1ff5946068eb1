using System;

namespace HotFix_Project.Utils
{
    public static class TimeUtil
    {
        /// <summary>
        /// 获取当前时间戳
        /// </summary>
        public static double timestamp
        {
            get
            {
                DateTime currentDateTime = DateTime.Now;
                return GetTimestamp(currentDateTime);
            }
        }

        /// <summary>
        /// 获取指定时间的时间戳
        /// </summary>
        public static double GetTimestamp(DateTime time)
        {
            // A Local or Unspecified DateTime is read as local time here, so the result is seconds
            // since the Unix epoch in UTC with any fraction dropped.
            var dateTimeOffset = new DateTimeOffset(time);
            return dateTimeOffset.ToUnixTimeSeconds();
        }

        /// <summary>
        /// 将时间戳转换为本地时间
        /// </summary>
        public static DateTime ToLocalDateTime(this long unix, bool allowZero = false)
        {
            // Zero and negative stamps are rejected unless allowZero is set; with allowZero, 0
            // becomes the epoch shown in local time.
            if (!allowZero && unix <= 0)
            {
                throw new ArgumentException("时间戳值为 0 。", nameof(unix));
            }
            DateTimeOffset dateTimeOffset = DateTimeOffset.FromUnixTimeSeconds(unix).ToLocalTime();
            return dateTimeOffset.DateTime;
        }

        /// <summary>
        /// 将时间戳转换为本地时间
        /// </summary>
        public static DateTime ToLocalDateTime(this long unix)
        {
            // No range check here: any value FromUnixTimeSeconds accepts is converted, and values
            // outside its range throw.
            DateTimeOffset dateTimeOffset = DateTimeOffset.FromUnixTimeSeconds(unix).ToLocalTime();
            return dateTimeOffset.DateTime;
        }

        /// <summary>
        /// 将 DateTime 对象转换为 Unix 时间戳
        /// </summary>
        public static long ToUnixTimestamp(this DateTime dt)
        {
            // Same local-time reading as GetTimestamp, so a DateTime built from the result of
            // ToLocalDateTime round-trips to the same whole second.
            var dateTimeOffset = new DateTimeOffset(dt);
            return dateTimeOffset.ToUnixTimeSeconds();
        }
    }
}
