using System;
using System.IO;
using System.Diagnostics;
using System.Security;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Logging constants.
    /// </summary>
    public static class LoggingConstants
    {
        #region Members
        /// <summary>
        /// Logging filtering separator.
        /// </summary>
        public const String LoggingLevelFilteringSeparator = "-";

        /// <summary>
        /// Process name separator.
        /// </summary>
        public const String LoggingProcessNameSeparator = "-";

        /// <summary>
        /// Record separtor config param.
        /// </summary>
        public const String LogRecordSeparatorConfigParam = "recordSeparator";

        /// <summary>
        /// Default log record separator.
        /// </summary>
        public const String DefaultLogRecordSeparator = " | ";

        /// <summary>
        /// Default log level separator.
        /// </summary>
        public const String DefaultLogLevelMarkerSeparator = "-";

        /// <summary>
        /// Default attribute name config param.
        /// </summary>
        public const String DefaultAttributeName = "value";

        /// <summary>
        /// Enable attribute name config param.
        /// </summary>
        public const String EnableAttributeName = "enable";

        /// <summary>
        /// Default windows event log category.
        /// </summary>
        public const String DefaultWindowsEventLogCategory = "BrariVan Logging";

        /// <summary>
        /// Default Event log originator.
        /// </summary>
        public const String DefaultWindowsEventLogOriginator = "BrariVan";

        /// <summary>
        /// Reduced report stack trace size.
        /// </summary>
        public const Int32 ReducedReportStackTraceSize = 8;

        /// <summary>
        /// Enable info logging config params.
        /// </summary>
        public const String EnableInfoConfigParam = "enableLoggingInfo";
        /// <summary>
        /// Enable debug logging config params.
        /// </summary>
        public const String EnableDebugConfigParam = "enableLoggingDebug";
        /// <summary>
        /// Enable warn logging config params.
        /// </summary>
        public const String EnableWarnConfigParam = "enableLoggingWarn";
        /// <summary>
        /// Enable timing logging config params.
        /// </summary>
        public const String EnableTimingConfigParam = "enableLoggingTiming";

        /// <summary>
        /// Enable Console output config param.
        /// </summary>
        public const String EnableConsoleOutputConfigParam = "enableConsoleOutput";
        /// <summary>
        /// Enable trace output config param.
        /// </summary>
        public const String EnableTraceOutputConfigParam = "enableTraceOutput";
        /// <summary>
        /// Enable asynch output config param.
        /// </summary>
        public const String EnableAsynchrounousConsoleWritesConfigParam = "enableAsynchConsoleWrites";

        /// <summary>
        /// Enable originator trace config param.
        /// </summary>
        public const String EnableOriginatorTraceConfigParam = "enableOriginatorTrace";

        /// <summary>
        /// Log assemblies config param.
        /// </summary>
        public const String LogAssembliesConfigParam = "loggingAssembliesList";
        /// <summary>
        /// Log caregories config param.
        /// </summary>
        public const String LogCategoriesConfigParam = "loggingCategoriesList";

        /// <summary>
        /// Enable file logging config param.
        /// </summary>
        public const String EnableFileLoggingConfigParam = "enableFileLogging";
        /// <summary>
        /// Enable use process name file config param.
        /// </summary>
        public const String EnableFilePerProcessConfigParam = "useLogFilePerProcess";
        /// <summary>
        /// Enale use asynchrounous file writes config param.
        /// </summary>
        public const String EnableFileAsynchWritesConfigParam = "enableAsynchFileWrites";
        /// <summary>
        /// Log directory config param.
        /// </summary>
        public const String LogsDirectoryConfigParam = "logsDirectory";
        /// <summary>
        /// Log file name config param.
        /// </summary>
        public const String LogFileNameConfigParam = "logFileName";
        /// <summary>
        /// Enable log file roll config param.
        /// </summary>
        public const String LogFileRollSizeConfigParam = "logFileRollSize";
        /// <summary>
        /// Use file level config param.
        /// </summary>
        public const String LogFilePerLevelConfigParam = "useLogFilePerLevel";
        /// <summary>
        /// Max number or rollover files config param.
        /// </summary>
        public const String NumberOfRolloverFilesConfigParam = "maximumNumberOfRolloverFiles";

        /// <summary>
        /// Default log file extension.
        /// </summary>
        public const String DefaultLogFileExtension = ".log";
        /// <summary>
        /// Max number of rollover files.
        /// </summary>
        public const Int32 MaximumNumberOfRolloverFiles = 5;
        /// <summary>
        /// Default log file roll size.
        /// </summary>
        public const Int64 DefaultLogFileRollSize = 10000000;
        /// <summary>
        /// Minimum log file roll size.
        /// </summary>
        public const Int64 MinimumLogFileRollSize = 1000000;


        //Directory/files related:
        /// <summary>
        /// Default log path.
        /// </summary>
        public static String DefaultLogFilePath = System.IO.Path.GetTempPath();
        /// <summary>
        /// Default log file root name.
        /// </summary>
        public static String DefaultLogFileRootName = "BrariVan";
        /// <summary>
        /// Enable directiory path calculation config param.
        /// </summary>
        public const String EnableLogsDirectoryPathCalculationConfigParam = "calculateBaseDirectoryPath";

        /// <summary>
        /// Enable email on error config param.
        /// </summary>
        public const String EnableEmailOnErrorConfigParam = "enableEmailOnError";
        /// <summary>
        /// Enable email on fatal config param.
        /// </summary>
        public const String EnableEmailOnFatalConfigParam = "enableEmailOnFatal";
        /// <summary>
        /// Email IP config param.
        /// </summary>
        public const String EmailServerIPConfigParam = "emailServerHostIP";

        /// <summary>
        /// Email to config access.
        /// </summary>
        public const String EmailToConfigAttr = "to";
        /// <summary>
        /// Email from config attribute.
        /// </summary>
        public const String EmailFromConfigAttr = "from";
        /// <summary>
        /// Email subject config attribute.
        /// </summary>
        public const String EmailSubjectConfigAttr = "subject";

        /// <summary>
        /// Email on error IP config param.
        /// </summary>
        public const string EmailOnErrorServerIPConfigParam = "emailServerHostIP";
        /// <summary>
        /// Email on error to config param.
        /// </summary>
        public const String EmailOnErrorToConfigParam = "emailOnErrorTo";
        /// <summary>
        /// Email on error from config param.
        /// </summary>
        public const String EmailOnErrorFromConfigParam = "emailOnErrorFrom";
        /// <summary>
        /// Email on error subject config param.
        /// </summary>
        public const String EmailOnErrorSubjectConfigParam = "emailOnErrorSubject";
        /// <summary>
        /// Email on fatal IP config param.
        /// </summary>
        public const String EmailOnFatalServerIPConfigParam = "emailServerHostIP";
        /// <summary>
        /// Email on fatal to config param.
        /// </summary>
        public const String EmailOnFatalToConfigParam = "emailOnFatalTo";
        /// <summary>
        /// Email on fatal from config param.
        /// </summary>
        public const String EmailOnFatalFromConfigParam = "emailOnFatalFrom";
        /// <summary>
        /// Email on fatal subject config param.
        /// </summary>
        public const String EmailOnFatalSubjectConfigParam = "emailOnFatalSubject";

        // Remoting:

        /// <summary>
        /// Default remoting port.
        /// </summary>
        public const Int32 DefaultLoggingRemotingPort = 9011;
        /// <summary>
        /// Default remoting channel type.
        /// </summary>
        public const RemoteConsumerChannelType DefaultLoggingRemotingChannelType = RemoteConsumerChannelType.IPC;

        //Time:
        /// <summary>
        /// Time to wait for messages to be logged.
        /// </summary>
        public const Int32 DefaultMaxWaitForLogMessageMilliseconds = 10000;

        // Markers:
        /// <summary>
        /// Marker trace in.
        /// </summary>
        public static readonly LoggingMarker MarkerTraceIn = new LoggingMarker("In");
        /// <summary>
        /// Marker trace out.
        /// </summary>
        public static readonly LoggingMarker MarkerTraceOut = new LoggingMarker("Out");

        // Other:
        /// <summary>
        /// Filter specification seperator.
        /// </summary>
        public static Char[] FilterSpecificationSeparator = new Char[] { ',' };
        /// <summary>
        /// Default originator trace discriminator.
        /// </summary>
        public static String DefaulOriginatorTraceDescriminator = typeof(LoggingConstants).Namespace;
        #endregion
    }
}
