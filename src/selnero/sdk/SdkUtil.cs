using System;

namespace selnero.sdk
{
    public class SdkUtil
    {
        /// <summary>
        /// Wall-clock time as milliseconds since 1970-01-01 UTC, so values stay comparable across
        /// app launches.
        /// </summary>
        public static long systemCurrentMiliseconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Formats a duration as "hh:mm:ss", each part with at least two digits. Hours are not
        /// wrapped at 24, so 90000 gives "25:00:00". A negative duration shows as "00:00:00".
        /// </summary>
        public static string int2TimeString(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            int h = seconds / 3600;
            int m = (seconds % 3600) / 60;
            int s = seconds % 60;
            return string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
        }
    }
}
