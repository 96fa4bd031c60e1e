using System;
using System.Text;
using System.Globalization;

namespace BrariVan.Utility.Common
{
    /// <summary>
    ///  A class of static methods that pertain to DateTimes and timestamps.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    public static class DateUtility
    {
        /// <summary>
        /// The standardized default date format for conversion to/from strings.
        /// </summary>
        public const string DefaultDateTimeCultureName = "en-US";

        /// <summary>
        /// Converts <see cref="Nullable{T}"/> to standard <see cref="DateTime"/>
        /// </summary>
        /// <param name="dateTime">The date to convert</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public static DateTime ConvertNullableDateTime(Nullable<DateTime> dateTime)
        {
            ValueUtility.AssertNotNullObject("dateTime", dateTime);

            // An empty nullable is rejected with ArgumentException rather than turned into a
            // default date.
            if (!dateTime.HasValue)
            {
                throw new ArgumentException();
            }

            // The value is rebuilt from its ticks and Kind, so the result keeps the input's UTC,
            // local or unspecified marking.
            return new DateTime(dateTime.Value.Ticks, dateTime.Value.Kind);
        }

        /// <summary>
        ///  Returns a timestamp based on the current system time.
        /// </summary>
        /// <returns>The timestamp of the now generated DateTime.</returns>
        public static string GetTimeStamp()
        {
            DateTime dateTime = DateTime.Now;

            return GetTimeStamp(dateTime);
        }

        /// <summary>
        ///  Returns a timestamp of the specified time.
        /// </summary>
        /// <returns>The timestamp of the specified DateTime, or an empty string if it has no value.</returns>
        public static string GetTimeStamp(Nullable<DateTime> dateTime)
        {
            // No value gives an empty string rather than an exception.
            if (!dateTime.HasValue)
            {
                return string.Empty;
            }

            // Sortable "s" format plus three-digit milliseconds. A time of 14:07:09 and 45 ms ends
            // in "T14:07:09.045".
            string timestamp = string.Format(SystemUtility.CurrentCultureInfo, "{0}.{1:000}", dateTime.Value.ToString("s", SystemUtility.CurrentCultureInfo), dateTime.Value.Millisecond);

            return timestamp;
        }

        /// <summary>
        /// Gets a string representation of the given date using the specified default culture name.
        /// </summary>
        public static string ToDefaultString(DateTime dateTime)
        {
            // A fixed en-US culture means written strings parse back the same way whatever the
            // machine's regional settings are.
            return dateTime.ToString(new CultureInfo(DefaultDateTimeCultureName));
        }

        /// <summary>
        /// Gets a DateTime from a string representationc using the specified default culture name. 
        /// </summary>
        /// <remarks>
        /// If the date, dateTimeString, can not be parsed, 'DateTime.MinValue' will be returned.
        /// </remarks>
        public static bool TryGetFromDefaultString(string dateTimeString, out DateTime dateTime)
        {
            // On failure TryParse returns false and sets dateTime to DateTime.MinValue.
            return DateTime.TryParse(dateTimeString, new CultureInfo(DefaultDateTimeCultureName), DateTimeStyles.None, out dateTime);
        }

        
        /// <summary>
        /// Converts a time span to a string.
        /// </summary>
        /// <param name="span">The time span to convert.</param>
        public static string FormatTimeSpan(TimeSpan span)
        {
            StringBuilder sb = new StringBuilder();

            // Format is days.hh:mm:ss. For example, 1 day 2 h 3 min 4 s 50 ms gives
            // "1.02:03:04.050", and 90 seconds gives "0.00:01:30" because zero milliseconds are
            // omitted.
            sb.AppendFormat("{0}.{1:00}:{2:00}:{3:00}", span.Days, span.Hours, span.Minutes, span.Seconds);

            if (span.Milliseconds > 0)
            {
                sb.AppendFormat(".{0:000}", span.Milliseconds);
            }

            return sb.ToString();
        }


        /// <summary>
        /// Convenience method for ToShortTimeString
        /// </summary>
        public static string ToShortTimeString(object val)
        {
            return ToShortTimeString(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convenience method for ToShortTimeString
        /// </summary>
        public static string ToShortTimeString(object val, CultureInfo culture)
        {
            // Throws InvalidCastException if val is not a boxed DateTime.
            return ((DateTime)val).ToString(culture.DateTimeFormat.ShortTimePattern, culture);
        }

        /// <summary>
        /// Convenience method for FromShortTimeString
        /// </summary>
        public static DateTime FromShortTimeString(object val)
        {
            return FromShortTimeString(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convenience method for FromShortTimeString
        /// </summary>
        public static DateTime FromShortTimeString(object val, CultureInfo culture)
        {
            // Null or DBNull gives midnight of today rather than an error.
            if (val == null || val is DBNull)
            {
                return DateTime.Now.Date;
            }
            else
            {
                string shortTimeString = (string)val;

                DateTime parsedDateTime;

                // If the culture parse fails, dots are replaced by the culture's time separator
                // and the text is parsed again with the same culture. Under the
                // invariant culture "14.30" becomes "14:30". Text that still does not parse throws
                // FormatException.
                if (!DateTime.TryParse(shortTimeString, culture, DateTimeStyles.None, out parsedDateTime))
                {
                    parsedDateTime = DateTime.Parse(shortTimeString.Replace(".", culture.DateTimeFormat.TimeSeparator), culture);
                }

                return parsedDateTime;
            }
        }

    }//end class DateUtility
}
