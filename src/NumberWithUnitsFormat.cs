/*
 * Defines a fixed set of unit descriptors, each holding a divisor, a suffix and a numeric format
 * string. The selector methods choose the descriptor for a raw value by comparing it with each
 * divisor. NumericValueFormatter divides by the divisor, formats the quotient and appends the
 * suffix; when parsing, it multiplies back.
 */
using System;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Defines the format method in which numbers with Units (e.g. 500 MB, 500 Kbps, 5000 GHz)
    /// will be output or input to target string method e.g. String.Format.
    /// </summary>
    public class NumberWithUnitsFormat
    {
        #region Static instances 
        /// <summary>
        /// MinSize is both the selection threshold and the divisor. Byte sizes are in bytes (base
        /// 1024), frequencies in MHz, network speeds in Kbps, and printer values are left unscaled.
        /// </summary>
        public static NumberWithUnitsFormat Bytes           = new NumberWithUnitsFormat(1L, " Bytes", "0");
        public static NumberWithUnitsFormat KiloByte        = new NumberWithUnitsFormat(1024L, " KB", "#.0");
        public static NumberWithUnitsFormat MegaByte        = new NumberWithUnitsFormat(1048576L, " MB", "#.0");
        public static NumberWithUnitsFormat GigaByte        = new NumberWithUnitsFormat(1073741824L, " GB", "#.00");
        public static NumberWithUnitsFormat TeraByte        = new NumberWithUnitsFormat(1099511627776L, " TB", "#.00");
        public static NumberWithUnitsFormat MegaHertz       = new NumberWithUnitsFormat(1L, " MHz", "0");
        public static NumberWithUnitsFormat GigaHertz       = new NumberWithUnitsFormat(1000L, " GHz", "0.0");
        public static NumberWithUnitsFormat KiloBitsPerSecond  = new NumberWithUnitsFormat(1L, " Kbps", "0");
        public static NumberWithUnitsFormat MegaBitsPerSecond  = new NumberWithUnitsFormat(1000L, " Mbps", "0.0");

        public static NumberWithUnitsFormat PagesPerMinute = new NumberWithUnitsFormat(1L, " ppm", "0");
        public static NumberWithUnitsFormat DotsPerInch     = new NumberWithUnitsFormat(1L, " dpi", "0");
        #endregion
        #region Private fields
        private long   _size  = 0L;
        private string _units = "";
        private string _format = "";
        #endregion

        #region Private Constructors
        /// <summary>
        /// The constructor is private, so only the static instances above can exist.
        /// </summary>
        private NumberWithUnitsFormat(Int64 size, string suffix, string format)
        {
            _units = suffix;
            _size  = size;
            _format = format;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The tests are strict, so a value must exceed a divisor to move up a unit. For example,
        /// 1024 returns Bytes ("1024 Bytes"), while 1536 returns KiloByte and prints as 1.5 KB.
        /// Zero and negative values return Bytes.
        /// </summary>
        public static NumberWithUnitsFormat GetCorrectSizeType(long size)
        {
            if (size > NumberWithUnitsFormat.TeraByte.MinSize)
                return NumberWithUnitsFormat.TeraByte;

            if (size > NumberWithUnitsFormat.GigaByte.MinSize)
                return NumberWithUnitsFormat.GigaByte;

            if (size > NumberWithUnitsFormat.MegaByte.MinSize)
                return NumberWithUnitsFormat.MegaByte;

            if (size > NumberWithUnitsFormat.KiloByte.MinSize)
                return NumberWithUnitsFormat.KiloByte;

            return NumberWithUnitsFormat.Bytes;
        }

        /// <summary>
        /// This test uses &gt;=, unlike GetCorrectSizeType, so 1000 MHz already gives "1.0 GHz",
        /// while 999 stays "999 MHz".
        /// </summary>
        public static NumberWithUnitsFormat GetCorrectSpeedType(long size)
        {
            if (size >= NumberWithUnitsFormat.GigaHertz.MinSize)
                return NumberWithUnitsFormat.GigaHertz;

            return NumberWithUnitsFormat.MegaHertz;
        }

        /// <summary>
        /// 1000 Kbps or more gives Mbps; for example, 1500 becomes "1.5 Mbps".
        /// </summary>
        public static NumberWithUnitsFormat GetCorrectNetworkSpeedType(long size)
        {
            if (size >= NumberWithUnitsFormat.MegaBitsPerSecond.MinSize)
                return NumberWithUnitsFormat.MegaBitsPerSecond;

            return NumberWithUnitsFormat.KiloBitsPerSecond;
        }
        #endregion

        #region Properties

        public string Units
        {
            get 
            {
                return this._units;
            }
        }

        /// <summary>
        /// This is the divisor used for display and the multiplier used when parsing back.
        /// </summary>
        public long MinSize
        {
            get
            {
                return this._size;
            }
        }

        public string Format
        {
            get
            {
                return this._format;
            }
        }
        #endregion
    }
}
