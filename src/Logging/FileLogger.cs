using System;
using System.IO;
using System.Text;
using System.Collections;

using BrariVan.Utility.Common;
using ErrorUtility = BrariVan.Framework.ErrorHandling.ErrorUtility;

namespace BrariVan.Utility.Common.Logging
{
	/// <summary>
	/// Writes to a size-limited file with numbered rollover copies. When levels are listed in the
	/// per-level setting, those levels get child loggers, one per file, kept in
	/// FileLoggersCollection.
	/// </summary>
	internal class FileLogger : BaseAsynchronousLogger
	{
		
		bool _isNewFileCreated = true;
        bool _isNewLoggingSession = true;
		Hashtable _fileLoggersCollection = new Hashtable();
		IList _separateFilesPerLevelsCollection = new ArrayList();

		string _logFileRootPath;
		string _logFileFullPath;

		/// <summary>
		/// Default roll size is 10,000,000 bytes. The constructor replaces it from the
		/// configuration.
		/// </summary>
		long _logFileRollSize = LoggingConstants.DefaultLogFileRollSize;
		int _numberOfRolloverFiles;
		string _firstRolloverFileName;
		string[] _rolloverFilesNames;

        #region Properties

        public bool IsNewFileCreated
        {
            get
            {
                return _isNewFileCreated;
            }

            set
            {
                _isNewFileCreated = value;
            }

        }

        public bool IsNewLoggingSession
        {
            get
            {
                return _isNewLoggingSession;
            }

            set
            {
                _isNewLoggingSession = value;
            }

        }


        public Hashtable FileLoggersCollection
        {
            get
            {
                return _fileLoggersCollection;
            }

            set
            {
                _fileLoggersCollection = value;
            }
        }

        private IList SeparateFilesPerLevelsCollection
        {
            get
            {
                return _separateFilesPerLevelsCollection;
            }

            set
            {
                _separateFilesPerLevelsCollection = value;
            }
        }

        public string LogFileRootPath
        {
            get
            {
                return _logFileRootPath;
            }

            set
            {
                _logFileRootPath = value;
            }
        }


        /// <summary>
        /// The path is cached on first use, so changing LogFileRootPath or the extension afterwards
        /// has no effect on it.
        /// </summary>
        public string LogFileFullPath
        {
            get
            {
                if (_logFileFullPath == null)
                {
                    _logFileFullPath = LogFileRootPath + LogManager.ActiveLoggingConfiguration.LogFileExtension;
                }

                return _logFileFullPath;
            }
        }


        public int NumberOfRolloverFiles
        {
            get
            {
                return _numberOfRolloverFiles;
            }

            set
            {
                _numberOfRolloverFiles = value;
            }


        }


        public long LogFileRollSize
        {
            get
            {
                return _logFileRollSize;
            }

            set
            {
                _logFileRollSize = value;
            }

        }


        string FirstRolloverFileName
        {
            get
            {
                return _firstRolloverFileName;
            }

            set
            {
                _firstRolloverFileName = value;
            }
        }

        string[] RolloverFilesNames
        {
            get
            {
                return _rolloverFilesNames;
            }

            set
            {
                _rolloverFilesNames = value;
            }
        }

        #endregion


        /// <summary>
        /// For example, folder "C:\Logs" and root name "App" give a root path of C:\Logs\App; the
        /// extension is added later by LogFileFullPath.
        /// </summary>
        public FileLogger(LogManager logManager) : this(logManager, Path.Combine(logManager.ActiveLoggingConfiguration.LogFilesFolderPath, logManager.ActiveLoggingConfiguration.LogFileRootName))
		{
        }

        public FileLogger(LogManager logManager, string logFileRootPath) : base(logManager)
        {
            LogFileRootPath = logFileRootPath;
            LogFileRollSize = logManager.ActiveLoggingConfiguration.LogFileRolloverBytes;
            NumberOfRolloverFiles = logManager.ActiveLoggingConfiguration.NumberOfRolloverFiles;

            IsAsynchronousLoggingEnabled = logManager.ActiveLoggingConfiguration.IsAsynchronousFileWritesEnabled;
            if (IsAsynchronousLoggingEnabled)
            {
                LogManager.ConsoleWrite("***** WARNING: Asynchronous file logging enabled!");
            }

            InitializeRolloverFilesNames();
        }

        /// <summary>
        /// With 3 rollover files and root C:\Logs\App, the array is [App.03, App.02, App.01], so
        /// the last entry, App.01, is the slot the live file is renamed to. When the count is 0 or
        /// less, the names stay null and rolling only deletes the file.
        /// </summary>
        private void InitializeRolloverFilesNames()
        {
            if (NumberOfRolloverFiles <= 0)
            {
                return;
            }

            RolloverFilesNames = new string[NumberOfRolloverFiles];
            int number = NumberOfRolloverFiles;
            for (int i = 0; i < NumberOfRolloverFiles; i++)
            {
                // The format pads to two digits, so counts above 99 produce names of three or more
                // digits.
                RolloverFilesNames[i] = LogFileRootPath + StringUtility.Format(".{0:00}", number);
                number = number - 1;
            }
            FirstRolloverFileName = RolloverFilesNames[NumberOfRolloverFiles - 1];

        }


        #region BaseLogger implementation

        public override void Write(LoggingLevel loggingLevel, string message)
		{
            //if we have separate files per logging level
            // If the specified file naming convention separate logging per levels, create separate log file for the current log level and use it
            string currentFileNameCandidate = LogFileRootPath;

            // Matching is on the level's ToString text and is exact. For example, listing "Error"
            // sends Error messages to App-Error.log.
            if (LogManager.ActiveLoggingConfiguration.LoggingFilesPerLevelsFilerCollection.Count > 0 && LogManager.ActiveLoggingConfiguration.LoggingFilesPerLevelsFilerCollection.Contains(loggingLevel.ToString()))
            {
                currentFileNameCandidate = LogFileRootPath + "-" + loggingLevel.ToString();
            }

            // Child loggers inherit the parent's asynchronous setting through the shared
            // configuration, but this line calls the child's own write method.
            FileLogger logger = GetFileLogger(currentFileNameCandidate);
            
            if (IsAsynchronousLoggingEnabled)
            {
                logger.AsynchronousWrite(message);
            }
            else
            {
                logger.SynchronousWrite(message);
            }
        }

		#endregion


        /// <summary>
        /// Get the specific FileLogger instance for this particular log file name
        /// </summary>
        /// <param name="logFileRootPath">The specific log filename</param>
        /// <returns></returns>
		private FileLogger GetFileLogger(string logFileRootPath)
		{
            if (ValueUtility.IsEmptyOrNullString(logFileRootPath))
            {
                throw new ArgumentException("Log file name not specified.");
            }

            //try no to lock the object more than a few times a day since this call is synchronized
            if (logFileRootPath == LogFileRootPath)
            {
                return this;
            }

            
			FileLogger fileLogger = null;

            // Guards the shared dictionary so two threads cannot create and add the same child
            // logger twice.
            lock (this)
            {
                fileLogger = (FileLogger)FileLoggersCollection[logFileRootPath];

                //no logger found for specific filename
                if (fileLogger == null)
                {
                    //create a new one
                    fileLogger = new FileLogger(LogManager, logFileRootPath);
                    FileLoggersCollection.Add(logFileRootPath, fileLogger);
                }
            }
			return fileLogger;
		}


        /// <summary>
        /// Empty or null messages are dropped. The file is opened, written and closed on every
        /// call, so nothing stays open between writes. The lock serializes writers within this
        /// instance only.
        /// </summary>
        public override void SynchronousWrite(string message)
		{
            if (ValueUtility.IsEmptyOrNullString(message))
            {
                return;
            }

            // This lock is invoked by this logger instance only
            lock (this)
            {
                StreamWriter streamWriter = null;

                try
                {
                    streamWriter = GetStreamWriter();
                    // IsNewFileCreated starts true and becomes true again after a roll, so a
                    // header is written once per session and once after each roll.
                    if (IsNewFileCreated || IsNewLoggingSession)
                    {
                        streamWriter.WriteLine(GetFileHeader());
                        IsNewLoggingSession = false;
                    }
                    streamWriter.WriteLine(message);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (streamWriter != null)
                    {
                        streamWriter.Flush();
                        streamWriter.Close();
                        streamWriter.Dispose();
                    }
                }

            }
		}

		private StreamWriter GetStreamWriter()
		{
            StreamWriter sw = new StreamWriter(GetFileStream());
            sw.AutoFlush = true;
			return sw;
		}

        private FileStream GetFileStream()
		{
            // Opening in Append mode creates a missing file. The catch blocks cover a missing
            // directory: they create it and try again without rolling.
            try
            {
			    return OpenRollingFileStream();
            }
            catch(FileNotFoundException)
            {
                Directory.CreateDirectory(new FileInfo(LogFileFullPath).DirectoryName);
                return OpenFileStream();
            }
            catch (DirectoryNotFoundException)
            {
                Directory.CreateDirectory(new FileInfo(LogFileFullPath).DirectoryName);
                return OpenFileStream();
            }

		}

		private FileStream OpenFileStream()
		{
            FileStream fs = new FileStream(LogFileFullPath, FileMode.Append);
			return fs;
		}

		private FileStream OpenRollingFileStream()
		{
			// The size is read before opening. The file can grow past the limit by at most one
			// write before the next call rolls it.
			FileInfo fileInfo = new FileInfo(LogFileFullPath);
            if (fileInfo.Exists)
            {
                IsNewFileCreated = false;
            }

			if (fileInfo.Exists && fileInfo.Length >= LogFileRollSize)
			{
                if (NumberOfRolloverFiles > 0)
                {
                    RecycleRolloverFiles();
                    fileInfo.MoveTo(FirstRolloverFileName);
                    IsNewFileCreated = true;
                }
                else
                {
                    fileInfo.Delete();
                    IsNewFileCreated = true;
                }
			}
			return OpenFileStream();
		}

		/// <summary>
		/// Host and OS lookups may fail; the header is still written with empty values in that
		/// case.
		/// </summary>
		private string GetFileHeader()
		{
            string osString = string.Empty;
            string hostName = string.Empty;

            try
            {
                osString = Environment.OSVersion.ToString();
                hostName = System.Net.Dns.GetHostName();
            }
            catch {}

			StringBuilder sb = new StringBuilder();
			sb.AppendLine().AppendLine();
			sb.AppendLine("======================================================");
			sb.AppendLine("========================  Log  =======================");
			sb.Append("   Date: ").AppendLine(System.DateTime.Now.ToString());
            sb.Append("   Host: ").AppendLine(hostName);
            sb.Append("     OS: ").AppendLine(osString);
			sb.AppendLine("=======================================================");
			return sb.ToString();
		}


		/// Changes the log file name of the most stale rollover file to the next rollover file name. That way, the rollover file becomes current
        /// For example, if the names are:
        ///  Logger.log
        ///  Logger.01
        ///  Logger.02
        ///  Logger.03
        ///  
        ///  The method does the following:
        ///   - It renames an existing Logger.01 to be Logger.02.
        ///   - It renames an existing Logger.02 to be Logger.03.
        ///   - And so forth until reaching the number of rollover files
        ///   
        /// In this case, Logger.03 is recycled and Logger.01 becomes available to be rolled to.
        /// So, accessing logger again and writing to Logger.log will cause "move" (rename, actually) of Logger.log to Logger.01, which was the free slot
        ///   All in all, the new filenames are:
        ///     Logger.log
        ///     Logger.01
        ///     Logger.02
        ///     Logger.03
        ///     
        ///     
		private void RecycleRolloverFiles()
		{

			// If the first rollover file does not exist, we have nothing to recycle. FirstRolloverFileName holds the newest rollover file name 
            //(Logger.01 in the example above), which is the slot the current log file is rolled to
            if (!File.Exists(FirstRolloverFileName))
			{
				return;
			}

            // Special case
            if (NumberOfRolloverFiles == 1)
            {
                // With a single slot, the loop below does nothing, so the old .01 is deleted here
                // to make room.
                File.Delete(FirstRolloverFileName);
            }

            // Start loop from second element, because each file is moved to the name of the previous element
			for (int fileIndex = 1; fileIndex < NumberOfRolloverFiles; fileIndex++)
			{
				string newRolloverFileName = RolloverFilesNames[fileIndex - 1];
				string fileToBecomeRolloverFileName = RolloverFilesNames[fileIndex];

                // If there is no file mapped to the current name, no action is taken, as the files is waiting to be rolled to
				if (File.Exists(fileToBecomeRolloverFileName))
				{
                    // If the name of the file to be becomes rollover already exists (it will be overwritten), remove it
					if (File.Exists(newRolloverFileName))
					{
						File.Delete(newRolloverFileName);
					}
					
                    // Rename the file to be become roll over, to a new rollover one
                    File.Move(fileToBecomeRolloverFileName, newRolloverFileName);
				}
			}


		}



        /// <summary>
        /// Disposes child per-level loggers first. A failure in one child is written to the console
        /// and does not stop the others from being disposed.
        /// </summary>
        protected override void DisposeCore()
        {
            // Clean up child file loggers
            foreach (FileLogger logger in FileLoggersCollection.Values)
            {
                try
                {
                    logger.Dispose();
                }
                catch (Exception exception)
                {
                    System.Console.WriteLine("Could not dispose logger. Details: " + ErrorUtility.GetExceptionReport(exception, LoggingConstants.ReducedReportStackTraceSize));
                }
            }
            FileLoggersCollection.Clear();

            BaseDisposeCore();
        }
    }
}
