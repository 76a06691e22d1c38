/*
 * Holds a mutable DateTime built from Unix seconds, with factories for now and for now plus an
 * offset. Add and Subtract change the instance in place. Subtracting two instances gives the gap
 * in seconds.
 */
using System;

namespace GalsaNia.Quatatia.Helper {
    public class EpochTime {
        private DateTime _time;

        public EpochTime(long epochTime) {
            _time = epochTime.FromUnixTime();
        }

        public DateTime DateTime { get { return _time; } }

        public static EpochTime FromDelta(long deltaSeconds) {
            // The integer division truncates milliseconds, so 1,700,000,000,900 ms with a delta of
            // 60 gives 1,700,000,060 s.
            return new EpochTime((DateUtils.GetTime() / 1000) + deltaSeconds);
        }

        public long GetRemainingSeconds() {
            // Clamped so a time already past reports 0 rather than a negative count.
            return Math.Max(DateUtils.GetRemainingSeconds(_time), 0);
        }

        public long ToLong() {
            return _time.ToUnixTime();
        }

        public void Add(TimeSpan value) {
            _time = _time.Add(value);
        }

        public void Add(double seconds) {
            _time = _time.AddSeconds(seconds);
        }

        public void Subtract(TimeSpan value) {
            _time = _time.Subtract(value);
        }

        public static EpochTime NOW() {
            return new EpochTime(DateUtils.GetTime()/1000);
        }

        /// <summary>
        /// Positive when time1 is later, and may be fractional after Add(double).
        /// </summary>
        public static double operator -(EpochTime time1, EpochTime time2) {
            return (time1._time - time2._time).TotalSeconds;
        }
    }
}
