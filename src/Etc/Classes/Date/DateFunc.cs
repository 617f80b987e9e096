using System;

namespace Etc.Classes.Date
{
    /// <summary>
    /// Arithmetic on times packed as yyyyMMddHHmmss longs, for example 20240315123000 for
    /// 2024-03-15 12:30:00.
    /// </summary>
    public static class DateFunc
    {
        static DateTime unpack(long time)
        {
            return new DateTime((int)(time / 10000000000), (int)(time / 100000000 % 100), (int)(time / 1000000 % 100),
                (int)(time / 10000 % 100), (int)(time / 100 % 100), (int)(time % 100));
        }

        static long pack(DateTime t)
        {
            return long.Parse(t.ToString("yyyyMMddHHmmss"));
        }

        /// <summary>
        /// Seconds from one packed time to another; negative when to is earlier than from.
        /// </summary>
        public static long getTimeInterval(long from, long to)
        {
            return (long)(unpack(to) - unpack(from)).TotalSeconds;
        }

        /// <summary>
        /// The packed time n seconds after time.
        /// </summary>
        public static long getTimeSince(long time, int n)
        {
            return pack(unpack(time).AddSeconds(n));
        }

        /// <summary>
        /// How long ago time was, seen from now: "now" under a minute, else minutes, hours or days
        /// ago. Mode 1 takes yyyyMMddHHmmss times; mode 0 takes yyyyMMddHHmm times (no seconds).
        /// </summary>
        public static string TimeToMessage(long time, long now, int mode = 1)
        {
            long seconds = mode == 0 ? getTimeInterval(time * 100, now * 100) : getTimeInterval(time, now);
            if (seconds < 60)
                return "now";
            if (seconds < 3600)
                return string.Format("{0} min ago", seconds / 60);
            if (seconds < 86400)
                return string.Format("{0} h ago", seconds / 3600);
            return string.Format("{0} days ago", seconds / 86400);
        }
    }
}
