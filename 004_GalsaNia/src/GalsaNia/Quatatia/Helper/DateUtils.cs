namespace GalsaNia.Quatatia.Helper
{
    #region using

    using GalsaNia.Quatatia.Services;
    using System;

    #endregion

    public static class DateUtils
    {
        public static TimeSpan ClientServerTimeDiff { get; internal set; }

        /// <summary>
        /// gets milliseconds from the UTC-Time
        /// </summary>
        public static long GetTime()
        {
            // The epoch has Kind Unspecified, but the subtraction ignores Kind, so the result is
            // still milliseconds since the Unix epoch.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// checks if given date is today based on current timezone
        /// </summary>
        public static bool DateEqualsToday(DateTime date)
        {
            // Compares against the local calendar day, so a UTC date near midnight can land on the
            // neighbouring day.
            return date.Date.Equals(DateTime.Now.Date);
        }

        /// <summary>
        /// returns a locialized formatted date string based on current timezone 
        /// </summary>
        /// <param name="date">The DateTime Object</param>
        /// <returns>A formatted string</returns>
        public static string DateString(DateTime date)
        {
            return formatDate(date, Loca.Get("date_format_string_full_date_unity"));
        }

        /// <summary>
        /// returns a locialized day for given date
        /// </summary>
        /// <param name="date">The DateTime Object</param>
        /// <returns>A formatted string</returns>
        public static string DateOnlyString(DateTime date)
        {
            return formatDate(date, Loca.Get("date_format_string_day_only"));
        }

        /// <summary>
        /// returns a locialized formatted date string based on current timezone
        /// </summary>
        public static string MessageDateString(DateTime date)
        {
            return formatDate(date, Loca.Get("date_format_string_message_date_unity"));
        }

        /// <summary>
        /// formats a date with a given format string
        /// </summary>
        /// <param name="date">THe DateTime Object</param>
        /// <param name="format">the given format template</param>
        /// <returns>a formatted date string</returns>
        private static string formatDate(DateTime date, string format)
        {
            return date.ToString(format);
        }

        /// <summary>
        /// converts a specific number of seconds into a timestring
        /// </summary>
        /// <param name="seconds"></param>
        public static string timeString(float seconds)
        {
            // Exactly zero is special-cased; negative input goes through the arithmetic below.
            if (seconds == 0)
            {
                return "00:00:00";
            }
      
            // roundup
            if (seconds - Math.Floor(seconds) > 0)
            {
                seconds = (float) Math.Floor(seconds) + 1;
            }

            // Despite the names, s is seconds, h is minutes and d is hours. Example: 3725 s gives
            // s=5, m=62, h=2, d=1, printed as "01:02:05".
            var s = seconds % 60;
            var m = (seconds - s) / 60;
            var h = m % 60;
            var d = (m - h) / 60;
            return twoDigits(d) + ":" + twoDigits(h) + ":" + twoDigits(s);
        }

        /// <summary>
        /// Pads only values below ten, so hours of 100 or more print with three digits, and
        /// negatives get a stray leading zero.
        /// </summary>
        private static string twoDigits(float number)
        {
            if (number < 10)
            {
                return "0" + number.ToString();
            }

            return number.ToString();
        }

        /// <summary>
        /// converts a specific number of seconds into a readable timestring which automaticly cuts irrelevant values
        /// </summary>
        /// <param name="seconds"></param>
        /// <param name="forceSec"></param>
        public static string timeSpanString(float seconds, bool forceSec = false)
        {
            // Same naming as timeString: h holds minutes and d holds hours; days are split out
            // below.
            if (seconds == 0)
            {
                return "0 s";
            }

            // roundup
            seconds = (float)Math.Ceiling(Convert.ToDouble(seconds));

            // Example: 90061 s gives s=1, m=1501, h=1, d=25, then d0=1 day and d1=1 hour.
            var s = seconds % 60;
            var m = (seconds - s) / 60;
            var h = m % 60;
            var d = (m - h) / 60;

            if (d <= 0)
            {
                // m counts total minutes, so when it is zero the span is under one minute and only
                // seconds are shown.
                if (m <= 0)
                {
                    return Loca.Get("time_span_seconds", "seconds", (int)s + string.Empty);
                }

                return Loca.Get("time_span_minutes_seconds", "minutes", (int)h + string.Empty, "seconds", twoDigits((int)s) + string.Empty);
            }

            // Below one day, seconds are shown only with forceSec; otherwise they are dropped.
            if (d < 24)
            {
                if (forceSec)
                {
                    return Loca.Get("time_span_hours_minutes_seconds", "hours", (int)d + string.Empty, "minutes", twoDigits((int)h), "seconds", twoDigits((int)s));
                }

                if (h <= 0)
                {
                    return Loca.Get("time_span_hours", "hours", (int)d + string.Empty);
                }

                return Loca.Get("time_span_hours_minutes", "hours", (int)d + string.Empty, "minutes", twoDigits((int)h));
            }

            // Spans of a day or more: d0 is whole days and d1 the remaining hours. Without
            // forceSec, minutes and seconds are dropped.
            var d1 = d % 24;
            var d0 = (d - d1) / 24;

            if (forceSec)
            {
                return Loca.Get("time_span_days_hours_minutes_seconds", "days", (int)d0 + string.Empty, "hours", (int)d1 + string.Empty, "minutes", (int)h + string.Empty, "seconds", (int)s + string.Empty);
            }

            return Loca.Get("time_span_days_hours", "days", (int)d0 + string.Empty, "hours", (int)d1 + string.Empty);
        }

        public static DateTime FromUnixTime(this long unixTime)
        {
            // The result is always Kind Utc; fractional seconds cannot occur because the input is
            // a long.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime);
        }

        public static long ToUnixTime(this DateTime date)
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // ToUniversalTime treats an Unspecified date as local time. Convert.ToInt64 rounds to
            // the nearest second rather than truncating.
            return Convert.ToInt64((date.ToUniversalTime()- epoch).TotalSeconds);
        }

        public static long GetRemainingSeconds(this DateTime date)
        {
            // Compared with UtcNow, so a local-kind date is off by the UTC offset. The cast
            // truncates toward zero, and past dates give negative values.
            return (long)(date - DateTime.UtcNow).TotalSeconds;
        }
    }
}
