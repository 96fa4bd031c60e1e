/*
 * Builds the 512-byte header block that precedes each entry in the archive. The constructor fills
 * fixed mode, ownership and device fields, and the entry classes then set the name, size, type and
 * time arrays before getBytes is called. getChars lays every field out in header order, sums the
 * block with the checksum field counted as spaces, and writes the octal checksum back at offset
 * 148.
 */
using System;
using System.Text;

namespace BrariVan.Utility.Common.tar
{
    /// <summary>
    /// Represents a TAR archive header
    /// </summary>
    public class TARHeader
    {
        /// <summary>
        /// The offset follows from the fields before it: 100 name + 8 mode + 8 uid + 8 gid + 12
        /// size + 12 time = 148.
        /// </summary>
        public const int ChecksumOffset = 148;
        public static char[] EmptyChecksum = new char[] { ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ' };
        public Char _headerIndicator;

        //file system header
        public Char[] _fileName = new char[100];

        public Char[] _fileMode = new char[8];
        public Char[] _uid = new char[8];
        public Char[] _gid = new char[8];
        public Char[] _fileSize = new char[12];
        public Char[] _modificationTime = new char[12];
        /// <summary>
        /// This starts as the same space-filled array as EmptyChecksum, and getChars replaces it
        /// with a new array that holds the computed checksum.
        /// </summary>
        public Char[] _checksum = EmptyChecksum;
        public Byte[] _linkedFileName = new byte[100];

        //ustar portion of header
        public Char[] _ustar = new char[] { 'u', 's', 't', 'a', 'r', '\0' };

        /// <summary>
        /// Together with "ustar\0" this gives the POSIX magic value and version "00", under which
        /// readers join the name prefix field to the name.
        /// </summary>
        public Byte[] _ustarVersion = new byte[] { 0x30, 0x30 };
        public Char[] _userName = new char[32];
        public Char[] _groupName = new char[32];
        public Char[] _devMajorNumber = new char[8];
        public Char[] _devMinorNumber = new char[8];
        public Char[] _filenamePrefix = new char[155];

        public Char[] _padding = new char[39];

        /// <summary>
        /// As an example, Convert.ToInt16("755", 8) is 493, and OctalValue(493, 8) turns that back
        /// into "755\0", padded to "0000755\0".
        /// </summary>
        public TARHeader()
        {
            //assign values to the other fields
            _fileMode = TARUtility.OctalValue(Convert.ToInt16("755", 8), 8);
            _uid = TARUtility.OctalValue(Convert.ToInt16("765", 8), 8);
            _gid = TARUtility.OctalValue(Convert.ToInt16("24", 8), 8);

            Array.Copy("admin".ToCharArray(), _userName, 5);
            Array.Copy("staff".ToCharArray(), _groupName, 5);

            _devMajorNumber = TARUtility.OctalValue(0, 8);
            _devMinorNumber = TARUtility.OctalValue(0, 8);
        }

        private int calculateHeaderChecksum(char[] headerContent)
        {
            // Spaces are written over the checksum field before summing, because the checksum is
            // defined over the block with that field blank.
            Array.Copy(EmptyChecksum, 0, headerContent, ChecksumOffset, _checksum.Length);

            int iHeaderChecksum = 0;
            for (int iCounter = 0; iCounter < headerContent.Length; iCounter++)
            {
                // Each char adds its low byte, and unused slots are '\0', so they add zero.
                iHeaderChecksum += (byte)headerContent[iCounter];
            }
            return iHeaderChecksum;
        }

        public char[] getChars()
        {
            char[] retval = new char[512];
            int iOffset = 0;

            //file system header
            //entry name
            Array.Copy(_fileName, retval, _fileName.Length);
            iOffset += _fileName.Length;
            Array.Copy(_fileMode, 0, retval, iOffset, _fileMode.Length);
            iOffset += _fileMode.Length;
            _uid.CopyTo(retval, iOffset);
            iOffset += _uid.Length;
            _gid.CopyTo(retval, iOffset);
            iOffset += _gid.Length;
            _fileSize.CopyTo(retval, iOffset);
            iOffset += _fileSize.Length;
            _modificationTime.CopyTo(retval, iOffset);
            iOffset += _modificationTime.Length;
            _checksum.CopyTo(retval, iOffset);
            iOffset += _checksum.Length;
            // The type flag goes at offset 156, straight after the eight checksum chars.
            retval[iOffset++] = _headerIndicator;
            _linkedFileName.CopyTo(retval, iOffset);
            iOffset += _linkedFileName.Length;

            //Ustar fields
            _ustar.CopyTo(retval, iOffset);
            iOffset += _ustar.Length;
            _ustarVersion.CopyTo(retval, iOffset);
            iOffset += _ustarVersion.Length;
            _userName.CopyTo(retval, iOffset);
            iOffset += _userName.Length;
            _groupName.CopyTo(retval, iOffset);
            iOffset += _groupName.Length;
            _devMajorNumber.CopyTo(retval, iOffset);
            iOffset += _devMajorNumber.Length;
            _devMinorNumber.CopyTo(retval, iOffset);
            iOffset += _devMinorNumber.Length;
            // The prefix field ends at offset 500, and the last 12 chars of the block stay '\0'.
            _filenamePrefix.CopyTo(retval, iOffset);
            iOffset += _filenamePrefix.Length;

            // Calculated checksum...
            _checksum = TARUtility.OctalValue(calculateHeaderChecksum(retval), 7);
            // Seven chars land at offsets 148 to 154, and the eighth keeps the space from the
            // earlier copy, so a sum of 5000 is stored as "011610\0 ".
            _checksum.CopyTo(retval, ChecksumOffset);

            return retval;
        }

        /// <summary>
        /// ASCII gives one byte per char, so the block written is 512 bytes long.
        /// </summary>
        public Byte[] getBytes()
        {
            return Encoding.ASCII.GetBytes(getChars()); // Note, ASCII (not UTF8) due to binary mapping in header
        }
    }
}
