/*
 * Static helpers convert between DateTime, TimeSpan, date strings and millisecond counts from the
 * Unix epoch, and format them for display. The string and double overloads first turn their input
 * into a DateTime through ConvertToDateTime, then pass it to the DateTime overload that subtracts.
 * Every GetString call ends in GetString(DateTime), which prints local time.
 */
using System;
using UnityEngine;

namespace Library.Common
{
    public class cUnixTimeUtility
    {
        public cUnixTimeUtility() { }

        /// <summary>
        /// Has UTC kind, so dates built from it by the double overloads are UTC values.
        /// </summary>
        public static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 현재 시간
        /// </summary>
        public static DateTime GetDateTimeNow()
        {
            return System.DateTime.Now;
        }

        public static string GetStringNow()
        {
            return GetString(GetDateTimeNow());
        }

        /// <summary>
        /// 표준 Epoch 시간
        /// </summary>
        public static TimeSpan GetUnixTimeStamp()
        {
            // Both sides are UTC, so TotalSeconds of the result is the current Unix timestamp.
            return DateTime.UtcNow - UNIX_EPOCH;
        }

        /// <summary>
        /// Epoch 시간으로부터 주어진 시간까지의 경과 시간
        /// </summary>
        public static TimeSpan CompareTimeEpoch(string time)
        {
            return CompareTimeEpoch(ConvertToDateTime(time));
        }

        public static TimeSpan CompareTimeEpoch(Double time)
        {
            return CompareTimeEpoch(ConvertToDateTime(time));
        }

        public static TimeSpan CompareTimeEpoch(DateTime Date)
        {
            return Date - UNIX_EPOCH;
        }

        public static TimeSpan CompareTimeNow(string time)
        {
            return CompareTimeNow(ConvertToDateTime(time));
        }

        public static TimeSpan CompareTimeNow(Double time)
        {
            return CompareTimeNow(ConvertToDateTime(time));
        }

        public static TimeSpan CompareTimeNow(DateTime Date)
        {
            return DateTime.Now - Date;
        }

        /// <summary>
        /// 시간 T1 - T2
        /// </summary>
        /// <param name="BaseTime">기준 시간</param>
        /// <param name="Date">뺄 시간</param>
        public static TimeSpan CompareTime(DateTime BaseTime, DateTime Date)
        {
            return BaseTime - Date;
        }

        /// <summary>
        /// 기준시간 + 경과시간(초)
        /// </summary>
        /// <param name="BaseTime">기준 시간</param>
        /// <param name="time">더할 시간(초)</param>
        public static DateTime AddDateTime(DateTime BaseTime, Double time)
        {
            return BaseTime.AddSeconds(time);
        }

        public static DateTime ConvertToDateTime(TimeSpan timespan)
        {
            // Counts from DateTime(0), midnight of 0001-01-01, so 90 seconds gives 0001-01-01
            // 00:01:30; a negative span throws ArgumentOutOfRangeException.
            return new DateTime(0).Add(timespan);
        }

        public static DateTime ConvertToDateTime(string time)
        {
            // Parses by current-culture rules; null throws ArgumentNullException and unreadable
            // text throws FormatException.
            return DateTime.Parse(time);
        }

        public static DateTime ConvertToDateTime(double time)
        {
            // The double is treated as milliseconds from UNIX_EPOCH, so
            // 1000 gives 1970-01-01 00:00:01 (UTC).
            return UNIX_EPOCH.AddMilliseconds(time);
        }

        public static string GetString(TimeSpan timespan)
        {
            // Marking the kind Local stops ToLocalTime from shifting the value, so 90 seconds
            // prints as 0001/01/01 00:01:30.
            return GetString(DateTime.SpecifyKind(ConvertToDateTime(timespan), DateTimeKind.Local));
        }

        public static string GetString(DateTime time)
        {
            // ToLocalTime shifts Utc and Unspecified values into the machine's time zone and
            // leaves Local values unchanged.
            return time.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
        }
    }
}
