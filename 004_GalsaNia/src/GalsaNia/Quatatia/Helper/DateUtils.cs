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

            // Example: 3725 s gives secondsPart=5, totalMinutes=62, minutesPart=2, hours=1, printed
            // as "01:02:05".
            var secondsPart = seconds % 60;
            var totalMinutes = (seconds - secondsPart) / 60;
            var minutesPart = totalMinutes % 60;
            var hours = (totalMinutes - minutesPart) / 60;
            return twoDigits(hours) + ":" + twoDigits(minutesPart) + ":" + twoDigits(secondsPart);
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
            if (seconds == 0)
            {
                return "0 s";
            }

            // roundup
            seconds = (float)Math.Ceiling(Convert.ToDouble(seconds));

            // Example: 90061 s gives secondsPart=1, totalMinutes=1501, minutesPart=1, totalHours=25,
            // then days=1 and hoursPart=1.
            var secondsPart = seconds % 60;
            var totalMinutes = (seconds - secondsPart) / 60;
            var minutesPart = totalMinutes % 60;
            var totalHours = (totalMinutes - minutesPart) / 60;

            if (totalHours <= 0)
            {
                // totalMinutes is zero only when the span is under one minute, so only seconds are
                // shown.
                if (totalMinutes <= 0)
                {
                    return Loca.Get("time_span_seconds", "seconds", (int)secondsPart + string.Empty);
                }

                return Loca.Get("time_span_minutes_seconds", "minutes", (int)minutesPart + string.Empty, "seconds", twoDigits((int)secondsPart) + string.Empty);
            }

            // Below one day, seconds are shown only with forceSec; otherwise they are dropped.
            if (totalHours < 24)
            {
                if (forceSec)
                {
                    return Loca.Get("time_span_hours_minutes_seconds", "hours", (int)totalHours + string.Empty, "minutes", twoDigits((int)minutesPart), "seconds", twoDigits((int)secondsPart));
                }

                if (minutesPart <= 0)
                {
                    return Loca.Get("time_span_hours", "hours", (int)totalHours + string.Empty);
                }

                return Loca.Get("time_span_hours_minutes", "hours", (int)totalHours + string.Empty, "minutes", twoDigits((int)minutesPart));
            }

            // Spans of a day or more: days is whole days and hoursPart the remaining hours. Without
            // forceSec, minutes and seconds are dropped.
            var hoursPart = totalHours % 24;
            var days = (totalHours - hoursPart) / 24;

            if (forceSec)
            {
                return Loca.Get("time_span_days_hours_minutes_seconds", "days", (int)days + string.Empty, "hours", (int)hoursPart + string.Empty, "minutes", (int)minutesPart + string.Empty, "seconds", (int)secondsPart + string.Empty);
            }

            return Loca.Get("time_span_days_hours", "days", (int)days + string.Empty, "hours", (int)hoursPart + string.Empty);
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
