using System;
using System.IO;

namespace BrariVan.Utility.Common.tar
{
    /// <summary>
    /// Represents a TAREntry
    /// </summary>
    public class TAREntry
    {
        protected TARHeader _header;
        protected String _fileName;
        private String _path;

        public String Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public TAREntry(FileSystemInfo oFileInfo, String sBaseDirectory)
        {
            _header = new TARHeader();
            this.Path = oFileInfo.FullName;
            // The base directory is removed wherever it occurs in the full name, and backslashes
            // become the forward slashes that tar names use.
            this._fileName = oFileInfo.FullName.Replace(sBaseDirectory, "").Replace("\\", "/");
            // The timestamp field is exactly 12 characters, matching the length of the header's
            // modification time field.
            Array.Copy(TARUtility.FileTime(oFileInfo), _header._modificationTime, 12);
        }

        public Byte[] getHeaderBytes()
        {
            return _header.getBytes();
        }
    }
}
