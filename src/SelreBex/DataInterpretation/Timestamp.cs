/*
 * Converts between a week count plus milliseconds within the week and a date-time, on two time
 * scales offset by a leap-second value. The three-argument constructor computes every field at
 * once and the instance stays fixed. The single-argument constructor starts from milliseconds
 * since midnight only. SetRecordingDate and SetLeapSeconds may then run in either order, and the
 * UTC and week fields are filled in only after both have run.
 */
using System;

namespace SelreBex.DataInterpretation
{
    public class Timestamp
    {
        private static readonly DateTime UTC_START_TIME = new DateTime(1980, 1, 6, 0, 0, 0);
        private static readonly Decimal SECONDS_IN_MILLISECONDS = 1000M;
        private static readonly Decimal MINUTE_IN_MILLISECONDS = 60M * SECONDS_IN_MILLISECONDS;
        private static readonly Decimal HOURS_IN_MILLISECONDS = 60M * MINUTE_IN_MILLISECONDS;
        private static readonly Decimal DAY_IN_MILLISECONDS = 24M * HOURS_IN_MILLISECONDS;

        /// <summary>
        /// False for the three-argument constructor, so on such an instance both setters and
        /// SetUTCTimeParts change nothing.
        /// </summary>
        private readonly Boolean _isDateSettable;

        public Boolean IsRecordingDateSet { get; private set; }

        public Boolean IsLeapSecondsSet { get; private set; }

        public Boolean IsTimeSinceMidnightSet { get; private set; }

        public DateTime UTCTimeStamp { get; private set; }

        public DateTime GPSTimeStamp { get; private set; }

        public Decimal LeapSeconds { get; private set; }

        public Decimal INSTimeMsec { get; private set; }

        public Decimal INSTimeWeek { get; private set; }

        public Decimal GPSTimeSinceMidnight { get; }

        public Timestamp(Decimal insTimeMsec, Decimal insTimeWeek, Decimal leapSeconds)
        {
            this.INSTimeMsec = insTimeMsec;
            this.INSTimeWeek = insTimeWeek;
            this.LeapSeconds = leapSeconds;

            // Example: week 2 and 90000 ms give the start constant plus 14 days and 90 seconds; a
            // leap-second value of 18 then puts GPSTimeStamp 18 seconds later.
            this.UTCTimeStamp = UTC_START_TIME.AddDays((Double)(this.INSTimeWeek * 7M)).AddMilliseconds((Double)this.INSTimeMsec);
            this.GPSTimeStamp = this.UTCTimeStamp.AddSeconds((Double)this.LeapSeconds);
            // Milliseconds since midnight of GPSTimeStamp; since the start constant has no time of
            // day, the example above gives 108000.
            this.GPSTimeSinceMidnight = (Decimal)(this.GPSTimeStamp.Hour) * HOURS_IN_MILLISECONDS + (Decimal)(this.GPSTimeStamp.Minute) * MINUTE_IN_MILLISECONDS + (Decimal)this.GPSTimeStamp.Second * SECONDS_IN_MILLISECONDS + (Decimal)this.GPSTimeStamp.Millisecond;
            this._isDateSettable = false;
            this.IsRecordingDateSet = true;
            this.IsLeapSecondsSet = true;
            this.IsTimeSinceMidnightSet = true;
        }

        /// <summary>
        /// Date, leap seconds, UTC and week fields stay at their defaults until both setters have
        /// run.
        /// </summary>
        public Timestamp(Decimal gpsTimeSinceMidnight)
        {
            this.GPSTimeSinceMidnight = gpsTimeSinceMidnight;
            this._isDateSettable = true;
            this.IsRecordingDateSet = false;
            this.IsLeapSecondsSet = false;
            this.IsTimeSinceMidnightSet = true;
        }

        public void SetRecordingDate(DateTime date)
        {
            if (_isDateSettable)
            {
                this.GPSTimeStamp = new DateTime(date.Year, date.Month, date.Day);
                // Decimal to Int32 casts truncate, so 45296789 ms splits into 12 h, 34 min, 56 s
                // and 789 ms, and any fractional millisecond is dropped.
                Int32 hours = (Int32)(this.GPSTimeSinceMidnight / HOURS_IN_MILLISECONDS);
                Int32 minutes = (Int32)(this.GPSTimeSinceMidnight % HOURS_IN_MILLISECONDS / MINUTE_IN_MILLISECONDS);
                Int32 seconds = (Int32)(this.GPSTimeSinceMidnight % HOURS_IN_MILLISECONDS % MINUTE_IN_MILLISECONDS / SECONDS_IN_MILLISECONDS);
                Int32 milliSeconds = (Int32)(this.GPSTimeSinceMidnight % HOURS_IN_MILLISECONDS % MINUTE_IN_MILLISECONDS % SECONDS_IN_MILLISECONDS);

                this.GPSTimeStamp = this.GPSTimeStamp.AddHours(hours);
                this.GPSTimeStamp = this.GPSTimeStamp.AddMinutes(minutes);
                this.GPSTimeStamp = this.GPSTimeStamp.AddSeconds(seconds);
                this.GPSTimeStamp = this.GPSTimeStamp.AddMilliseconds(milliSeconds);

                IsRecordingDateSet = true;
            }

            // Called even when the date was not accepted; the check inside SetUTCTimeParts makes
            // that call do nothing.
            SetUTCTimeParts();
        }

        public void SetLeapSeconds(Decimal leapSeconds)
        {
            if (_isDateSettable)
            {
                this.LeapSeconds = leapSeconds;
                IsLeapSecondsSet = true;
            }

            SetUTCTimeParts();
        }

        private void SetUTCTimeParts()
        {
            if (IsRecordingDateSet && IsLeapSecondsSet && _isDateSettable)
            {
                // Subtracting the leap seconds reverses what the three-argument constructor adds
                // to get GPSTimeStamp.
                this.UTCTimeStamp = this.GPSTimeStamp.AddSeconds((Double)(-this.LeapSeconds));

                DayOfWeek day = this.UTCTimeStamp.DayOfWeek;
                // Milliseconds since the start of the week, with Sunday as day 0 in DayOfWeek.
                this.INSTimeMsec = (Int32)day * DAY_IN_MILLISECONDS + (Decimal)this.UTCTimeStamp.TimeOfDay.TotalMilliseconds;

                TimeSpan daysSinceUTCStart = this.UTCTimeStamp.Subtract(UTC_START_TIME);

                // The cast applies to TotalDays before the division, so 15.5 days give 15 / 7 = 2
                // whole weeks.
                this.INSTimeWeek = (Int32)daysSinceUTCStart.TotalDays / 7;
            }

            return;
        }
    }
}
