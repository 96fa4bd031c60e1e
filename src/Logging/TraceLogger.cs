/*
 * Writes each message straight to the System.Diagnostics.Trace listeners on the calling thread.
 * Write calls SynchronousWrite directly and never goes through the base class's queue.
 */
using System.Diagnostics;

namespace BrariVan.Utility.Common.Logging
{
	internal class TraceLogger : BaseAsynchronousLogger
	{
		public TraceLogger(LogManager logManager) : base(logManager)
		{
		}


		#region BaseLogger implementation

		public override void Write(LoggingLevel loggingLevel, string message)
		{
            SynchronousWrite(message);
		}

        /// <summary>
        /// Synchronously writes the log message. 
        /// </summary>
        /// <param name="message">The log message</param>

        public override void SynchronousWrite(string message)
        {
            Trace.WriteLine(message);
        }
        #endregion


        protected override void DisposeCore()
        {
            BaseDisposeCore();
        }
    }
}
