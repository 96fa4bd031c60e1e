/*
 * Acts as a format provider so that String.Format can render numbers as sizes, speeds, network
 * speeds, ppm or dpi, chosen by the format token in the placeholder, for example "{0:size}".
 * Format and Parse match the token and call a paired WithUnits or FromString method. Those methods
 * rely on NumberWithUnitsFormat for the unit choice, divisor and suffix. Tokens not recognised
 * fall back to ordinary formatting and long.Parse.
 */
using System;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Defines the format method in which numbers will be output or input to target string method e.g. String.Format.
    /// The class is used to format numbers as either size or speed. Signature compatible with regular Int64-based Format provider
    /// followed by strings for Size or Speed output formatting. String formatting supports units (e.g. KB, MB for size, MHz, GHz for speed)
    /// </summary>
    public class NumericValueFormatter : IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// Tokens are matched with ==, so they are case-sensitive. "Size" does not match and falls
        /// through to IFormattable as a custom numeric format.
        /// </summary>
        public const string SpeedFormatString            = "speed";
        public const string SizeFormatString             = "size";

        public const string PrinterSpeedFormatString      = "ppm";
        public const string PrinterResolutionFormatString = "dpi";

        public const string NetworkSpeedFormatString      = "networkspeed";


         #region Implementation of IFormatProvider 
        /// <summary>
        /// The method returns itself for every requested type, including the ICustomFormatter that
        /// String.Format asks for.
        /// </summary>
        public object GetFormat(Type type)
        {
            return this;
        }
        #endregion

        #region Implementation of ICustomFormatter
        /// <summary>
        /// A recognised token always wins, whatever the type of arg. Each WithUnits method returns
        /// arg.ToString() when arg cannot be converted to a long.
        /// </summary>
        public string Format(string formatString, object arg, IFormatProvider formatProvider)
        {
            if(formatString == SizeFormatString) 
                return SizeWithUnits(arg);

            if(formatString == SpeedFormatString) 
                return SpeedWithUnits(arg);

            if (formatString == PrinterSpeedFormatString)
                return PrinterSpeedWithUnits(arg);

            if (formatString == PrinterResolutionFormatString)
                return PrinterResolutionWithUnits(arg);

            if(formatString == NetworkSpeedFormatString)
                return NetworkSpeedWithUnits(arg);

            // For other tokens this uses the current culture, not the formatProvider passed in.
            if (arg is IFormattable)
                return ((IFormattable)arg).ToString(formatString, System.Globalization.CultureInfo.CurrentCulture);

            return arg == null ? String.Empty : arg.ToString();
        }

        /// <summary>
        /// arg must not be null, because each branch calls arg.ToString(). The default branch
        /// throws on non-numeric text, whereas the FromString methods return 0.
        /// </summary>
        public long Parse(string formatString, object arg)
        {
            if(formatString == SizeFormatString) 
                return SizeFromString(arg.ToString());

            if(formatString == SpeedFormatString) 
                return SpeedFromString(arg.ToString());

            if(formatString == PrinterSpeedFormatString) 
                return PrinterSpeedFromString(arg.ToString());

            if(formatString == PrinterResolutionFormatString) 
                return PrinterResolutionFromString(arg.ToString());

            if(formatString == NetworkSpeedFormatString)
                return NetworkSpeedFromString(arg.ToString());

            return long.Parse(arg.ToString());
        }
        #endregion

        #region Implementation methods
        /// <summary>
        /// The input is in MHz. For example, 2400 selects GigaHertz, gives 2.4, and returns "2.4
        /// GHz".
        /// </summary>
        public static string SpeedWithUnits(object arg)
        {
            try
            {
                // A null arg or an empty string returns an empty string instead of "0 MHz".
                if (arg == null || (arg is String && String.IsNullOrEmpty(arg.ToString())))
                {
                    return String.Empty;
                }

                long size = Convert.ToInt64(arg);

                NumberWithUnitsFormat format = NumberWithUnitsFormat.GetCorrectSpeedType(size);

                // The quotient is formatted in the current culture, so the decimal separator
                // follows the thread culture. The FromString methods parse with the same culture,
                // so a value round-trips under one culture.
                return ((double)size / (double)format.MinSize).ToString(format.Format) + format.Units;
            }
            catch (Exception)
            {
                // Non-numeric text such as "fast" is returned as it was given.
                return arg.ToString();
            }
        }

        /// <summary>
        /// There is no null check here. Convert.ToInt64(null) yields 0, so null prints "0 Kbps",
        /// while an empty string fails conversion and comes back empty.
        /// </summary>
        public static string NetworkSpeedWithUnits(object arg)
        {
            try
            {
                long size = Convert.ToInt64(arg);

                NumberWithUnitsFormat format = NumberWithUnitsFormat.GetCorrectNetworkSpeedType(size);

                return ((double)size / (double)format.MinSize).ToString(format.Format) + format.Units;
            }
            catch (Exception)
            {
                return arg.ToString();
            }
        }

        /// <summary>
        /// PagesPerMinute has divisor 1, so the whole number is printed with its suffix; for
        /// example, 30 gives "30 ppm".
        /// </summary>
        public static string PrinterSpeedWithUnits(object arg)
        {
            try
            {
                long size = Convert.ToInt64(arg);

                return string.Format("{0}{1}", size, NumberWithUnitsFormat.PagesPerMinute.Units);
            }
            catch (Exception)
            {
                return arg.ToString();
            }
        }

        public static string PrinterResolutionWithUnits(object arg)
        {
            try
            {
                long size = Convert.ToInt64(arg);

                return string.Format("{0}{1}", size, NumberWithUnitsFormat.DotsPerInch.Units);
            }
            catch (Exception)
            {
                return arg.ToString();
            }
        }

        /// <summary>
        /// For example, 1610612736 is greater than the GigaByte divisor, gives 1.5 formatted with
        /// "#.00", and returns "1.50 GB".
        /// </summary>
        public static string SizeWithUnits(object arg)
        {
            try
            {
                if (arg == null || (arg is String && String.IsNullOrEmpty(arg.ToString())))
                {
                    return String.Empty;
                }

                long size = Convert.ToInt64(arg);

                NumberWithUnitsFormat format = NumberWithUnitsFormat.GetCorrectSizeType(size);

                return ((double)size / (double)format.MinSize).ToString(format.Format) + format.Units;
            }
            catch (Exception)
            {
                return arg.ToString();
            }
        }

        /// <summary>
        /// The input must not be null. Text is upper-cased so the suffix match ignores case. The
        /// suffix includes its leading space and must appear after at least one character. For
        /// example, "2.4 GHz" becomes 2400, but "2.4GHz" finds no " GHZ", goes to the MHz branch,
        /// fails to parse and returns 0.
        /// </summary>
        public static long SpeedFromString(string speed)
        {
            Int64 speedVal = 0;
            // The number may have decimals, as the matching WithUnits method writes it.
            Double speedDecimal;

            speed = speed.ToUpper();

            if (speed.IndexOf(NumberWithUnitsFormat.GigaHertz.Units.ToUpper()) > 0)
            {
                speed = speed.Replace(NumberWithUnitsFormat.GigaHertz.Units.ToUpper(), "");

                if(System.Double.TryParse(speed, out speedDecimal))
                {
                    // Rounding stops the double product landing just below a whole number and
                    // being truncated one short by the cast.
                    speedVal = (Int64)Math.Round(speedDecimal * NumberWithUnitsFormat.GigaHertz.MinSize);
                }
            }
            else
            {
                speed = speed.Replace(NumberWithUnitsFormat.MegaHertz.Units.ToUpper(), "");
                // Only whole numbers parse here. A failed TryParse sets speedVal to 0, so "2.5
                // MHz" returns 0.
                Int64.TryParse(speed, out speedVal);
            }

            return speedVal;
        }

        /// <summary>
        /// Units are tried from TB down to KB, and anything else is read as plain bytes. For
        /// example, "1.5 KB" becomes 1.5 × 1024 = 1536, and "512" or "512 Bytes" becomes 512.
        /// Unparseable text returns 0.
        /// </summary>
        public static long SizeFromString(string size)
        {
            Int64 sizeVal = 0;
            // The number may have decimals, as the matching WithUnits method writes it.
            Double sizeDecimal;

            size = size.ToUpper();

            if (size.IndexOf(NumberWithUnitsFormat.TeraByte.Units.ToUpper()) > 0)
            {
                // Replace removes every occurrence of the suffix; the rest must then parse as a
                // number in the current culture.
                size = size.Replace(NumberWithUnitsFormat.TeraByte.Units.ToUpper(), "");

                if(System.Double.TryParse(size, out sizeDecimal))
                {
                    sizeVal = (Int64)Math.Round(sizeDecimal * NumberWithUnitsFormat.TeraByte.MinSize);
                }
            }
            else if (size.IndexOf(NumberWithUnitsFormat.GigaByte.Units.ToUpper()) > 0)
            {
                size = size.Replace(NumberWithUnitsFormat.GigaByte.Units.ToUpper(), "");

                if(System.Double.TryParse(size, out sizeDecimal))
                {
                    sizeVal = (Int64)Math.Round(sizeDecimal * NumberWithUnitsFormat.GigaByte.MinSize);
                }
            }
            else if (size.IndexOf(NumberWithUnitsFormat.MegaByte.Units.ToUpper()) > 0)
            {
                size = size.Replace(NumberWithUnitsFormat.MegaByte.Units.ToUpper(), "");

                if(System.Double.TryParse(size, out sizeDecimal))
                {
                    sizeVal = (Int64)Math.Round(sizeDecimal * NumberWithUnitsFormat.MegaByte.MinSize);
                }
            }
            else if (size.IndexOf(NumberWithUnitsFormat.KiloByte.Units.ToUpper()) > 0)
            {
                size = size.Replace(NumberWithUnitsFormat.KiloByte.Units.ToUpper(), "");

                if(System.Double.TryParse(size, out sizeDecimal))
                {
                    sizeVal = (Int64)Math.Round(sizeDecimal * NumberWithUnitsFormat.KiloByte.MinSize);
                }
            }
            else
            {
                size = size.Replace(NumberWithUnitsFormat.Bytes.Units.ToUpper(), "");
                Int64.TryParse(size, out sizeVal);
            }

            return sizeVal;
        }

        /// <summary>
        /// Only whole numbers are accepted, and the multiplier is 1. For example, "30 ppm" returns
        /// 30, and anything unparseable returns 0.
        /// </summary>
        public static long PrinterSpeedFromString(string speed)
        {
            Int64 speedVal = 0;

            speed = speed.ToUpper();

            speed = speed.Replace(NumberWithUnitsFormat.PagesPerMinute.Units.ToUpper(), "");

            if (System.Int64.TryParse(speed, out speedVal))
            {
                speedVal = speedVal * NumberWithUnitsFormat.PagesPerMinute.MinSize;
            }

            return speedVal;
        }

        /// <summary>
        /// Works the same way as PrinterSpeedFromString, but with the " dpi" suffix; "600 dpi"
        /// returns 600.
        /// </summary>
        public static long PrinterResolutionFromString(string speed)
        {
            Int64 speedVal = 0;

            speed = speed.ToUpper();

            speed = speed.Replace(NumberWithUnitsFormat.DotsPerInch.Units.ToUpper(), "");

            if (System.Int64.TryParse(speed, out speedVal))
            {
                speedVal = speedVal * NumberWithUnitsFormat.DotsPerInch.MinSize;
            }

            return speedVal;
        }
        
        /// <summary>
        /// For example, "1.5 Mbps" becomes 1500. A plain or " Kbps" value must be a whole number,
        /// or the result is 0.
        /// </summary>
        public static long NetworkSpeedFromString(string speed)
        {
            Int64 speedVal = 0;
            // The number may have decimals, as the matching WithUnits method writes it.
            Double speedDecimal;

            speed = speed.ToUpper();

            if (speed.IndexOf(NumberWithUnitsFormat.MegaBitsPerSecond.Units.ToUpper()) > 0)
            {
                speed = speed.Replace(NumberWithUnitsFormat.MegaBitsPerSecond.Units.ToUpper(), "");

                if(System.Double.TryParse(speed, out speedDecimal))
                {
                    speedVal = (Int64)Math.Round(speedDecimal * NumberWithUnitsFormat.MegaBitsPerSecond.MinSize);
                }
            }
            else
            {
                speed = speed.Replace(NumberWithUnitsFormat.KiloBitsPerSecond.Units.ToUpper(), "");
                Int64.TryParse(speed, out speedVal);
            }

            return speedVal;
        }
        #endregion
    }
}
