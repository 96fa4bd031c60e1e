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

        /// <summary>
        /// Writes the entry name into the header. A name longer than the 100-character name field
        /// is split at a slash, and the part before it goes into the 155-character prefix field.
        /// </summary>
        protected void setHeaderFileName()
        {
            String sName = _fileName;
            if (sName.Length > _header._fileName.Length)
            {
                int iSlash = sName.LastIndexOf('/', Math.Min(_header._filenamePrefix.Length, sName.Length - 2));
                Array.Copy(sName.ToCharArray(), _header._filenamePrefix, iSlash);
                sName = sName.Substring(iSlash + 1);
            }
            Array.Copy(sName.ToCharArray(), _header._fileName, sName.Length);
        }

        public Byte[] getHeaderBytes()
        {
            return _header.getBytes();
        }
    }
}
