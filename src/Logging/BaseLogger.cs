using System;

using ErrorUtility = BrariVan.Framework.ErrorHandling.ErrorUtility;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Base type for every log sink. Subclasses must provide Write and both write modes, and must
    /// release their own resources in DisposeCore.
    /// </summary>
    internal abstract class BaseLogger : IDisposable
    {
        bool _isDisposed;

        LogManager _logManager;

        /// <summary>
        /// Writes the actual log message
        /// </summary>
        /// <param name="loggingLevel">The level that this log is recorded against</param>
        /// <param name="message">The log message</param>
        public abstract void Write(LoggingLevel loggingLevel, string message);

        public LogManager LogManager
        {
            get
            {
                return _logManager;
            }

            private set
            {
                _logManager = value;
            }
        }


        public BaseLogger(LogManager logManager)
        {
            LogManager = logManager;
        }

        #region Methods

        /// <summary>
        /// Synchronously writes the log message. Every logger has to implement this where if synchronous writes, the internal Write(.) should instead call the SynchronousWriter, which is reused for asynchronous writes (when the Async property is enabled). ConsoleLogger has an example implementation.
        /// </summary>
        /// <param name="message">The log message</param>
        public abstract void SynchronousWrite(string message);


        /// <summary>
        /// Asynchronously writes the log message. Every logger has to implement this where the internal Write(.) should instead call the AsynchronousWriter, which in turn calls SynchronousWriter eventually. FileLogger has an example implementation
        /// </summary>
        /// <param name="message">The log message</param>
        public abstract void AsynchronousWrite(string message);

        protected abstract void DisposeCore();
        #endregion


        #region IDispose implementation

        ~BaseLogger()
        {
            // Execute in destructor in case the user did not call Dispose to
            // make sure that resources are cleaned
            Dispose(false);
        }



        public void Dispose()
        {
            // Dispose managed and unmanaged resources
            Dispose(true);

            // Since Dispose(true) already did the cleanup, there is
            // no need for the garbage collector to call the destructor
            // (when using a destructor, the garbage collector requires two
            // passes at collecting the memory of the object)
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(true) runs DisposeCore exactly once. The finalizer path only sets the flag and
        /// releases nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    ReleaseResources();
                }
            }
            _isDisposed = true;
        }

        #endregion




        #region Private methods

        private void ReleaseResources()
        {
            // DisposeCore runs before the manager reference is cleared, so subclass cleanup can
            // still use LogManager.
            DisposeCore();
            _logManager = null;
        }

        #endregion
    }
}
