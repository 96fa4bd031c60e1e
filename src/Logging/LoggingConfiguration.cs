using System;
using System.Collections.ObjectModel;
using System.IO;



namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Captures the settings that configures logging.  Even though we have only one logging configuration supported (hardcodedly), we wanted to make it extensible to support multithreaded logging contexts in the future (MTC and DMTC, for example).
    /// </summary>
	[Serializable]
    public sealed class LoggingConfiguration : ICloneable
    {
        //default separator for log records
        string _logRecordSeparator = " | "; 

        //default separator between the last log record name going out and its level name, and between the new name and the log level marker
        string _logLevelMarkerSeparator = "-";

        //options panel
        bool _isOriginatorTraceEnabled;
        /// <summary>
        /// Default values of the fields below are what a new or unconfigured instance uses. Clone
        /// copies all of them.
        /// </summary>
        string _orginatorTraceDiscriminator = LoggingConstants.DefaulOriginatorTraceDescriminator;

        bool _isInfoLoggingEnabled;
        bool _isDebugLoggingEnabled;
        bool _isWarnLoggingEnabled;
        bool _isTimingLoggingEnabled;

        //output sinks panel
        bool _isConsoleOutputEnabled = true;
        bool _isTraceOutputEnabled;
        bool _isFileLoggingEnabled;
        bool _isSeparateLogFilePerLevelEnabled;
        bool _isAsynchronousFileWritesEnabled;
        /// <summary>
        /// Asynchronous console writes default to true, so ConsoleLogger uses the queue unless this
        /// is changed.
        /// </summary>
        bool _isAsynchrounousConsoleWritesEnabled = true;
        bool _isLogFilePerProcessEnabled;


        //File Options Panel
        bool _isRelativeLogPathCalculationEnabled;
        string _logFilesFolderPath = LoggingConstants.DefaultLogFilePath;
        string _logFileRootName = LoggingConstants.DefaultLogFileRootName;
        /// <summary>
        /// Cached by LogFileFullPath and cleared when the folder, name or extension changes.
        /// </summary>
        string _logFileFullPath;
        string _logFileExtension = ".log";
        /// <summary>
        /// Default roll size is 10,000,000 bytes, which is above the 1,000,000-byte minimum the
        /// setter enforces.
        /// </summary>
        long _logFileRolloverBytes = LoggingConstants.DefaultLogFileRollSize;

        int _numberOfRolloverFiles = LoggingConstants.MaximumNumberOfRolloverFiles;

        //filters panels
        Collection<string> _loggingAssembliesFilterCollection = new Collection<string>();
        Collection<string> _loggingCategoriesFilterCollection = new Collection<string>();
        Collection<string> _loggingFilesPerLevelsFilerCollection = new Collection<string>();


        bool _isWindowsEventsLoggingEnabled;
        string _windowsEventCategoryName = "BrariVan Logging";

        bool _isEmailOnErrorLevelEnabled;
        bool _isEmailOnFatalLevelEnabled;

        string _emailOnErrorServerHost = "localhost";
        string _emailOnErrorToAddress = string.Empty;
        string _emailOnErrorFromAddress = string.Empty;
        string _emailOnErrorSubject = string.Empty;

        string _emailOnFatalServerHost = "localhost";
        string _emailOnFatalToAddress = string.Empty;
        string _emailOnFatalFromAddress = string.Empty;
        string _emailOnFatalSubject = string.Empty;

        #region Properties

        public string LogRecordSeparator
        {
            get
            {
                return _logRecordSeparator;
            }

            // Only the trimmed text is checked, but the untrimmed value is stored, so surrounding
            // spaces are kept. Setting null restores " | ".
            set
            {
                if (value != null)
                {
                    //check that the log record separator does not contain letters or numbers. If it does, log parsing at a later time becomes complicated and impossible
                    string trimmedSeparator = value.Trim();
                    char[] charArray = trimmedSeparator.ToCharArray();
                    foreach (char eachCharacter in charArray)
                    {
                        if (char.IsLetterOrDigit(eachCharacter))
                        {
                            throw new ArgumentException("Log record separator characters cannot be letters or numbers. Value specified: " + value);
                        }
                    }

                    _logRecordSeparator = value;
                }
                else
                {
                    _logRecordSeparator = " | ";
                }
            }
        }



        public string LogLevelMarkerSeparator
        {
            get
            {
                return _logLevelMarkerSeparator;
            }

            // Follows the same rules as LogRecordSeparator: letters and digits are rejected, and
            // null restores "-".
            set
            {
                if (value != null)
                {

                    //check that the log level marker does not contain letters or numbers. If it does, log parsing at a later time becomes complicated and impossible
                    string trimmedSeparator = value.Trim();
                    char[] charArray = trimmedSeparator.ToCharArray();
                    foreach (char eachCharacter in charArray)
                    {
                        if (char.IsLetterOrDigit(eachCharacter))
                        {
                            throw new ArgumentException("Level marker characters cannot be letters or numbers. Value specified: " + value);
                        }
                    }


                    _logLevelMarkerSeparator = value;
                }
                else
                {
                    _logLevelMarkerSeparator = "-";
                }
            }
        }



        /// <summary>
        /// Write-only setters paired with read-only Is properties are used throughout this class.
        /// </summary>
        public bool EnableOriginatorTrace
        {
            set
            {
                _isOriginatorTraceEnabled = value;
            }

        }

        public bool IsOriginatorTraceEnabled
        {
            get
            {
                return _isOriginatorTraceEnabled;
            }
        }

        public string OrginatorTraceDiscriminator
        {
            get
            {
                return _orginatorTraceDiscriminator;
            }

            set
            {
                _orginatorTraceDiscriminator = value;
            }

        }

        public bool EnableInfoLogging
        {
            set
            {
                _isInfoLoggingEnabled = value;
            }

        }

        public bool IsInfoLoggingEnabled
        {
            get
            {
                return _isInfoLoggingEnabled;
            }
        }


        public bool EnableDebugLogging
        {
            set
            {
                _isDebugLoggingEnabled = value;
            }
        }

        public bool IsDebugLoggingEnabled
        {
            get
            {
                return _isDebugLoggingEnabled;
            }
        }


        public bool EnableWarnLogging
        {
            set
            {
                _isWarnLoggingEnabled = value;
            }

        }

        public bool IsWarnLoggingEnabled
        {
            get
            {
                return _isWarnLoggingEnabled;
            }
        }

        /// <summary>
        /// Enables or disables timing logging. It enables or disables timing logging levels such as Timing and TimingGrandTotal
        /// </summary>
        public bool EnableTimingLogging
        {
            set
            {
                _isTimingLoggingEnabled = value;
            }

        }

        public bool IsTimingLoggingEnabled
        {
            get
            {
                return _isTimingLoggingEnabled;
            }
        }


        public bool EnableConsoleOutput
        {
            set
            {
                _isConsoleOutputEnabled = value;
            }

        }

        public bool IsConsoleOutputEnabled
        {
            get
            {
                return _isConsoleOutputEnabled;
            }
        }



        public bool EnableTraceOutput
        {
            set
            {
                _isTraceOutputEnabled = value;
            }

        }

        public bool IsTraceOutputEnabled
        {
            get
            {
                return _isTraceOutputEnabled;
            }
        }

        public bool EnableAsynchrounousConsoleWrites
        {
            set
            {
                _isAsynchrounousConsoleWritesEnabled = value;
            }

        }


        public bool IsAsynchrounousConsoleWritesEnabled
        {
            get
            {
                return _isAsynchrounousConsoleWritesEnabled;
            }

        }

        public bool EnableFileLogging
        {
            set
            {
                _isFileLoggingEnabled = value;
            }
        }

        public bool IsFileLoggingEnabled
        {
            get
            {
                return _isFileLoggingEnabled;
            }
        }


        public bool EnableSeparateLogFilePerLevel
        {
            set
            {
                _isSeparateLogFilePerLevelEnabled = value;
            }
        }

        public bool IsSeparateLogFilePerLevelEnabled
        {
            get
            {
                return _isSeparateLogFilePerLevelEnabled;
            }
        }


        public bool EnableAsynchronousFileWrites
        {
            set
            {
                _isAsynchronousFileWritesEnabled = value;
            }

        }

        public bool IsAsynchronousFileWritesEnabled
        {
            get
            {
                return _isAsynchronousFileWritesEnabled;
            }
        }


        public bool EnableLogFilePerProcess
        {
            set
            {
                _isLogFilePerProcessEnabled = value;
            }

        }

        public bool IsLogFilePerProcessEnabled
        {
            get
            {
                return _isLogFilePerProcessEnabled;
            }
        }

        public string LogFilesFolderPath
        {
            get
            {
                return _logFilesFolderPath;
            }
            set
            {
                _logFilesFolderPath = value;
                _logFileFullPath = null;
            }
        }

        public bool EnableRelativeLogPathCalculation
        {
            set
            {
                _isRelativeLogPathCalculationEnabled = value;
            }
        }

        public bool IsRelativeLogPathCalculationEnabled
        {
            get
            {
                return _isRelativeLogPathCalculationEnabled;
            }
        }

        /// <summary>
        /// The logFileName can be a filename only, or a full file path with a filename. If it's filename only, it's persisted as such. In other words, a template does not need to have
        /// an absolute path specifed. At runtime, it gets calculated as needed. Otherwise, it's persisted with the full path
        /// </summary>
        public string LogFileRootName
        {
            get
            {
                return _logFileRootName;
            }

            set
            {
                ProcessLogFileName(value);
                _logFileFullPath = null;
            }
        }


        /// <summary>
        /// A rooted path is split into folder and file name, and the extension is discarded. For
        /// example, "C:\Logs\App.txt" gives root name App and folder C:\Logs. A bare name such as
        /// "App.txt" is kept as given, so the configured extension is added after it.
        /// </summary>
        private void ProcessLogFileName(string logFileName)
        {
            //Log file name not provided, use the default filename
            if (ValueUtility.IsEmptyOrNullString(logFileName))
            {
                _logFileRootName = LoggingConstants.DefaultLogFileRootName;
                return;
            }


            if (Path.IsPathRooted(logFileName))
            {
                //If the path is rooted, the assumption is that it includes the full path, so justs assign it and break it down to folder path and file name for later
              
                //Full constituent parts of the file path
               _logFileRootName = Path.GetFileNameWithoutExtension(logFileName);
                _logFilesFolderPath = Path.GetDirectoryName(logFileName);
            }
            else
            {
                // So, if only the filename is included, the assumption is that the log folder will be appended later to the filename
                _logFileRootName = logFileName;
            }

        }

        /// <summary>
        /// Built once and cached until the folder, name or extension changes.
        /// </summary>
        public string LogFileFullPath
        {
            get
            {
                if (_logFileFullPath == null)
                {
                    string template = this.LogFileRootName + this.LogFileExtension;
                    _logFileFullPath = Path.Combine(LogFilesFolderPath, template);
                }

                return _logFileFullPath;
            }

        }

        public string LogFileExtension
        {
            set
            {
                _logFileExtension = value;
                _logFileFullPath = null;
            }

            get
            {
                return _logFileExtension;
            }
        }

        public long LogFileRolloverBytes
        {
            get
            {
                return _logFileRolloverBytes;
            }

            // Values below 1,000,000 are raised to it. For example, 5000 becomes 1,000,000.
            set
            {
                //minimum rollover file size is 1 million bytes
                if (value < LoggingConstants.MinimumLogFileRollSize)
                {
                    value = LoggingConstants.MinimumLogFileRollSize;
                }
                _logFileRolloverBytes = value;
            }
        }


		public int NumberOfRolloverFiles
		{
			set 
			{
				// Negative counts become 0, which means an oversized file is deleted instead of
				// rolled.
				if (value < 0)
				{
					_numberOfRolloverFiles = 0;
				}
				else
				{
					_numberOfRolloverFiles = value;
				}

			}

			get 
			{
				return _numberOfRolloverFiles;
			}
		}



        public Collection<string> LoggingAssembliesFilterCollection
        {
            get
            {
                return _loggingAssembliesFilterCollection;
            }

            // The assigned collection is stored by reference, not copied.
            set
            {
                _loggingAssembliesFilterCollection = value;
            }

        }

        public Collection<string> LoggingCategoriesFilterCollection
        {
            get
            {
                return _loggingCategoriesFilterCollection;
            }

            set
            {
                _loggingCategoriesFilterCollection = value;
            }

        }


        public Collection<string> LoggingFilesPerLevelsFilerCollection
        {
            get
            {
                return _loggingFilesPerLevelsFilerCollection;
            }

            set
            {
                _loggingFilesPerLevelsFilerCollection = value;
            }

        }

        public bool EnableWindowsEventsLogging
        {
            set
            {
                _isWindowsEventsLoggingEnabled = value;
            }

        }


        public bool IsWindowsEventsLoggingEnabled
        {
            get
            {
                return _isWindowsEventsLoggingEnabled;
            }

        }

        public string WindowsEventCategoryName
        {
            get
            {
                return _windowsEventCategoryName;
            }

            set
            {
                _windowsEventCategoryName = value;
            }

        }

        public bool EnableEmailOnErrorLevel
        {
            set
            {
                _isEmailOnErrorLevelEnabled = value;
            }

        }


        public bool IsEmailOnErrorLevelEnabled
        {
            get
            {
                return _isEmailOnErrorLevelEnabled;
            }

        }


        public bool EnableEmailOnFatalLevel
        {
            set
            {
                _isEmailOnFatalLevelEnabled = value;
            }

        }

        public bool IsEmailOnFatalLevelEnabled
        {
            get
            {
                return _isEmailOnFatalLevelEnabled;
            }
        }



        public string EmailOnErrorServerHost
        {
            get
            {
                return _emailOnErrorServerHost;
            }

            set
            {
                _emailOnErrorServerHost = value;
            }

        }

        public string EmailOnErrorToAddress
        {
            get
            {
                return _emailOnErrorToAddress;
            }

            set
            {
                _emailOnErrorToAddress = value;
            }

        }

        public string EmailOnErrorFromAddress
        {
            get
            {
                return _emailOnErrorFromAddress;
            }

            set
            {
                _emailOnErrorFromAddress = value;
            }

        }

        public string EmailOnErrorSubject
        {
            get
            {
                return _emailOnErrorSubject;
            }

            set
            {
                _emailOnErrorSubject = value;
            }

        }




        public string EmailOnFatalServerHost
        {
            get
            {
                return _emailOnFatalServerHost;
            }

            set
            {
                _emailOnFatalServerHost = value;
            }

        }

        public string EmailOnFatalToAddress
        {
            get
            {
                return _emailOnFatalToAddress;
            }

            set
            {
                _emailOnFatalToAddress = value;
            }

        }

        public string EmailOnFatalFromAddress
        {
            get
            {
                return _emailOnFatalFromAddress;
            }

            set
            {
                _emailOnFatalFromAddress = value;
            }

        }

        public string EmailOnFatalSubject
        {
            get
            {
                return _emailOnFatalSubject;
            }

            set
            {
                _emailOnFatalSubject = value;
            }

        }

		#endregion

		#region Methods

		/// <summary>
		/// Create a default LoggingConfiguraion. The values are hardcoded.
		/// </summary>
        public LoggingConfiguration()
		{
			//All members are instantiated with their default values, thereby
			//providing a valid LoggingConfiguration.
		}

		#endregion

        #region ICloneable Members

        public object Clone()
        {
            return DeepClone();
        }

        /// <summary>
        /// MemberwiseClone shares the collection instances, so the clone gets new collections
        /// before the items are copied into them.
        /// </summary>
        private LoggingConfiguration DeepClone()
        {

            // Perform a shallow copy using the base class method
            LoggingConfiguration loggingConfiguration = this.MemberwiseClone() as LoggingConfiguration;
            loggingConfiguration.LoggingAssembliesFilterCollection = new Collection<string>();
            loggingConfiguration.LoggingCategoriesFilterCollection = new Collection<string>();
            loggingConfiguration.LoggingFilesPerLevelsFilerCollection = new Collection<string>();

            // Deep copy relevant objects like collections
            foreach (string assemblyName in LoggingAssembliesFilterCollection)
            {
                loggingConfiguration.LoggingAssembliesFilterCollection.Add(assemblyName);
            }

            foreach (string categoryName in LoggingCategoriesFilterCollection)
            {
                loggingConfiguration.LoggingCategoriesFilterCollection.Add(categoryName);
            }

            foreach (string loggingLevelName in LoggingFilesPerLevelsFilerCollection)
            {
                loggingConfiguration.LoggingFilesPerLevelsFilerCollection.Add(loggingLevelName);
            }


            return loggingConfiguration;

        }


        #endregion
    }
}
