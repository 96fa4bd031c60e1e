using System;
using System.IO;

namespace BrariVan.Utility.Common.tar
{
    /// <summary>
    /// TAR utility methods
    /// </summary>
    internal class TARUtility
    {
        /// <summary>
        /// Converts an integer according to the TAR octal representation standard
        /// </summary>
        /// <param name="iValue"></param>
        /// <param name="iLength"></param>
        /// <returns></returns>
        public static Char[] OctalValue(Int32 iValue, Int32 iLength)
        {
            // The result is zero-padded on the left, with a NUL terminator as the last character.
            // For example, OctalValue(493, 8) gives "0000755\0".
            string sValue = Convert.ToString(iValue, 8) + '\0'; // 8 = octal
            return sValue.PadLeft(iLength, '0').ToCharArray();
        }

        /// <summary>
        /// Converts a long according to the TAR octal representation standard
        /// </summary>
        /// <param name="lValue"></param>
        /// <param name="iLength"></param>
        /// <returns></returns>
        public static Char[] OctalValue(Int64 lValue, Int32 iLength)
        {
            string sValue = Convert.ToString(lValue, 8) + '\0'; // 8 = octal
            // A value whose octal digits do not fit in iLength - 1 characters is not truncated,
            // and the field comes out too long.
            return sValue.PadLeft(iLength, '0').ToCharArray();
        }

        /// <summary>
        /// Converts the creation date in a file to UNIX time
        /// </summary>
        /// <param name="oFile"></param>
        /// <returns></returns>
        public static Char[] FileTime(FileSystemInfo oFile)
        {
            // 116444736000000000th 100-ns interval since 1st January, 1601, sigh
            Int64 lFileTime = oFile.CreationTime.ToFileTime();
            // This converts the Windows FILETIME epoch (1601) to the Unix epoch (1970), then
            // divides 100-ns units down to seconds. The creation time is used, not the last write
            // time.
            Int64 lUnixTicks = (lFileTime - 116444736000000000L) / (10L * 1000L * 1000L);

            return OctalValue(lUnixTicks, 12);
        }
    }
}
