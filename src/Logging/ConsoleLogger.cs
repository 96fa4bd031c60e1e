using System;

namespace BrariVan.Utility.Common.Logging
{
	internal class ConsoleLogger : BaseAsynchronousLogger
	{
		public ConsoleLogger(LogManager logManager) : base(logManager)
		{
			// The mode is fixed at construction. The setting defaults to true, so console output
			// is queued unless asynchronous console writes are turned off.
			IsAsynchronousLoggingEnabled = logManager.ActiveLoggingConfiguration.IsAsynchrounousConsoleWritesEnabled;
		}


		#region BaseLogger implementation

		public override void Write(LoggingLevel loggingLevel, string message)
		{
			//we know if we're writing asynchronously at construction, so we decide here which method to call
			if (IsAsynchronousLoggingEnabled) 
			{
				AsynchronousWrite(message);
			}
			else
			{
				SynchronousWrite(message);
			}
		}

        /// <summary>
        /// Synchronously writes the log message. 
        /// </summary>
        /// <param name="message">The log message</param>

        public override void SynchronousWrite(string message)
		{
			//if we're here, we're writing synchronously
			System.Console.WriteLine(message);
		}

        protected override void DisposeCore()
        {
            BaseDisposeCore();
        }
        #endregion
    }
}
