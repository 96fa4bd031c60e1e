/*
 * Creates an empty, uniquely named directory under the temp path and deletes it, with its
 * contents, on Dispose or finalisation. Create reserves a unique name with GetTempFileName,
 * deletes that file, then creates a directory at the same path.
 */
using System;
using System.IO;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// TemporaryDirectory class implements IDisposable interface. Utilized with a using block, the
    /// underlying directory will be cleaned up automatically via Dispose.
    /// </summary>
    public class TemporaryDirectory : IDisposable
    {
        /// <summary>
        /// Set after the first Dispose so that later calls, including the finalizer, do nothing.
        /// </summary>
        protected Boolean _isDisposed;
        private DirectoryInfo _directory;
        public DirectoryInfo Directory
        {
            get { return _directory; }
        }

        private TemporaryDirectory(DirectoryInfo directory)
        {
            _directory = directory;
        }

        public static TemporaryDirectory Create()
        {
            // GetTempFileName creates an empty file with a unique name; the file is deleted so the
            // same path can become a directory.
            string path = Path.GetTempFileName();

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            DirectoryInfo tempDirectory = new DirectoryInfo(path);

            // Any directory already at that path is removed first, so the caller always starts
            // with an empty directory.
            if (System.IO.Directory.Exists(tempDirectory.FullName))
            {
                FileSystemUtility.DeleteDirectory(tempDirectory);
            }
            
            tempDirectory.Create();

            TemporaryDirectory temporaryDirectory = new TemporaryDirectory(tempDirectory);

            return temporaryDirectory;
        }

        #region IDisposable interface implementation

        /// <summary>
        /// IDispose.Dispose() implementation. Causes garbage collection and suppresses base finalize
        /// </summary>
        public void Dispose()
        {
            // Dispose can be called many times, but resources need to only be freed once.
            // Calling GC.SuppressFinalize(Object) tells the GC that the object has been disposed out of band.
            // .Dispose() should never throw an exception!
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Virtual dispose method. Implements clean up of directory.
        /// </summary>
        /// <param name="disposing">If false, was called through finalization</param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!_isDisposed)
            {
                try
                {
                    // A directory that has already been removed is skipped without error.
                    if (_directory != null && System.IO.Directory.Exists(_directory.FullName))
                    {
                        FileSystemUtility.DeleteDirectory(_directory);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        Log.Error(ex);
                    }
                    catch
                    {
                        //Do nothing, since exception might result from lack of write permission.
                        //We are already in Dispose, so just proceed.
                    }
                }
            }

            // The flag is set even if deletion failed, so deletion is never retried.
            _isDisposed = true;
        }

        /// <summary>
        /// Declare a destructor method for the class.
        /// This will call the virtual Dispose(Boolean) method with false as the argument
        /// </summary>
        ~TemporaryDirectory()
        {
            // The body of Dispose(bool) does not check disposing, so the finalizer path also
            // deletes the directory and may log.
            Dispose(false);
        }
        #endregion
    }
}
