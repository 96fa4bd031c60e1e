using System;
using System.IO;

namespace BrariVan.Utility.Common.tar
{
    /// <summary>
    /// Represents a directory entry in the TAR archive. This includes the full path and the date/time properties.
    /// </summary>
    internal class TARDirectoryEntry : TAREntry
    {
        public TARDirectoryEntry(DirectoryInfo oDirectoryInfo, String sBaseDirectory)
            : base(oDirectoryInfo, sBaseDirectory)
        {
            // Type flag '5' marks a directory; it always has a size of zero and a trailing slash
            // on its name.
            _header._headerIndicator = '5';
            _header._fileSize = TARUtility.OctalValue(0, 12);
            _fileName += "/";
            setHeaderFileName();
        }
    }
}
