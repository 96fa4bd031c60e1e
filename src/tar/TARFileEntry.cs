using System;
using System.IO;

namespace BrariVan.Utility.Common.tar
{
    /// <summary>
    /// Represents an individual file in a TAR archive
    /// </summary>
    internal class TARFileEntry : TAREntry
    {
        //Entry file size
        private long _fileSize;

        public long FileSize
        {
            get { return _fileSize; }
        }

        public TARFileEntry(FileInfo oFile, String sBaseDirectory)
            : base(oFile, sBaseDirectory)
        {
            _fileSize = oFile.Length;
            // Type flag '0' marks a regular file; the size field must equal the number of body
            // bytes written after the header.
            _header._headerIndicator = '0';
            _header._fileSize = TARUtility.OctalValue(oFile.Length, 12);
            setHeaderFileName();
        }
    }
}
