/*
 * Sets up a logging pipeline from an app-settings file or a caller-supplied configuration, then
 * formats each message once and hands the text to every registered logger in turn. Construction
 * reads settings (parameterless constructor only), then Initialize builds the logger list and
 * snapshots the configuration so ResetLoggingConfiguration can restore it. The Log overloads all
 * funnel into Log(LogMessage), which also sends an email for Error or Fatal messages when enabled.
 * Failures while building a message are reported once per process to the Windows Event Log through
 * a static flag and lock. Dispose disposes every logger and clears the configuration and
 * formatter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Security;


using System.Configuration;
using BrariVan.Framework.ErrorHandling;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Manages logging facilities.
    /// </summary>
    public sealed class LogManager : IDisposable
    {
        #region Members
        /// <summary>
        /// Configuration read by every Log call; replaced as a whole by ResetLoggingConfiguration
        /// and set to null by ReleaseResources.
        /// </summary>
        private LoggingConfiguration _activeLoggingConfiguration;
        /// <summary>
        /// Copy taken at the end of Initialize; it is the source for ResetLoggingConfiguration and
        /// is never handed out as the active object itself.
        /// </summary>
        private LoggingConfiguration _originalLoggingConfiguration;
        /// <summary>
        /// Turns a message plus the record and level-marker separators into the single string
        /// passed to every logger.
        /// </summary>
        private ILogMessageFormatter _logMessageFormater;
        /// <summary>
        /// Created lazily by the EventPublisherLogger getter, so it exists as soon as Initialize
        /// touches that property.
        /// </summary>
        private EventPublisherLogger _eventPublisherLogger;
        /// <summary>
        /// Created lazily by the RemotePublisherLogger getter; IsRemotePublisherLoggerCreated reads
        /// this field directly so that it does not force creation.
        /// </summary>
        private RemotePublisherLogger _remotePublisherLogger;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="LogManager"/> class.
        /// </summary>
        public LogManager()
        {
            // Starts from the configuration type's defaults; only app settings that are present
            // and parse successfully override them.
            ActiveLoggingConfiguration = new LoggingConfiguration();

            // Must run before Initialize, because Initialize decides which loggers to add from the
            // values this step writes.
            ReadAssemblyConfigFile();
            // Builds the logger list and takes the configuration snapshot.
            Initialize();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LogManager"/> class with the given configuration.
        /// </summary>
        /// <param name="loggingConfiguration">The logging configuration.</param>
        public LogManager(LoggingConfiguration loggingConfiguration)
        {
            // The caller's object is stored by reference and no app settings are read, so any
            // later change the caller makes to it is seen by this manager, and Initialize's
            // changes are seen by the caller.
            ActiveLoggingConfiguration = loggingConfiguration;
            Initialize();
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Runs once per constructor call. It installs the default formatter, optionally suffixes
        /// the log file root name with the process name, adds the configured loggers, and finally
        /// clones the configuration into OriginalLoggingConfiguration.
        /// </summary>
        private void Initialize()
        {
            // Replaces any formatter; a custom one can only be set through LogMessageFormater
            // after construction.
            LogMessageFormater = new DefaultLogMessageFormatter();

            if (ActiveLoggingConfiguration.IsLogFilePerProcessEnabled)
            {
                // Changes the configuration in place, so the process name is appended once per
                // LogManager created on this configuration object. For root "BrariVan" and process
                // "svc" the result is "BrariVan-svc".
                ActiveLoggingConfiguration.LogFileRootName = ActiveLoggingConfiguration.LogFileRootName + "-" + Process.GetCurrentProcess().ProcessName;
            }

            // Loggers are added in a fixed order (console, trace, file, remote publisher, event
            // publisher), which is the order Log writes to them.
            if (ActiveLoggingConfiguration.IsConsoleOutputEnabled)
            {
                ConsoleLogger logger = new ConsoleLogger(this);
                LoggersCollection.Add(logger);
            }
            if (ActiveLoggingConfiguration.IsTraceOutputEnabled)
            {
                TraceLogger logger = new TraceLogger(this);
                LoggersCollection.Add(logger);
            }
            if (ActiveLoggingConfiguration.IsFileLoggingEnabled)
            {
                FileLogger logger = new FileLogger(this);
                LoggersCollection.Add(logger);
            }

            // The two publisher loggers are added whatever the configuration says; whether they
            // actually publish is controlled separately through EnableRemotePublishing and
            // EnableEventPublishing.
            RemotePublisherLogger.IsAsynchronousLoggingEnabled = true;
            LoggersCollection.Add(RemotePublisherLogger);

            EventPublisherLogger.IsAsynchronousLoggingEnabled = true;
            LoggersCollection.Add(EventPublisherLogger);

            // The snapshot is taken after the process-name suffix is applied, so resetting
            // restores the suffixed name and does not append it again.
            OriginalLoggingConfiguration = ActiveLoggingConfiguration.Clone() as LoggingConfiguration;
        }
        /// <summary>
        /// Copies each recognised app setting into the active configuration. A missing key gives
        /// null from AppSettings, the parse or emptiness check fails, and the default stays in
        /// place.
        /// </summary>
        private void ReadAssemblyConfigFile()
        {
            // Read all assembly messages settings:

            String configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.LogRecordSeparatorConfigParam];
            // An empty value is ignored the same way as a missing one, so the separator cannot be
            // set to an empty string from settings.
            if (ValueUtility.IsNotEmptyOrNullString(configParamValue))
            {
                ActiveLoggingConfiguration.LogRecordSeparator = configParamValue;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.LogFileNameConfigParam];
            if (ValueUtility.IsNotEmptyOrNullString(configParamValue))
            {
                ActiveLoggingConfiguration.LogFileRootName = configParamValue;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableConsoleOutputConfigParam];
            Boolean configParamValueBool = false;
            // Boolean.TryParse accepts only "true" or "false" in any letter case, with surrounding
            // spaces allowed; values such as "1" or "yes" leave the default unchanged.
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableConsoleOutput = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableTraceOutputConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableTraceOutput = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableInfoConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableInfoLogging = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableDebugConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableDebugLogging = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableTimingConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableTimingLogging = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableWarnConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableWarnLogging = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableAsynchrounousConsoleWritesConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableAsynchrounousConsoleWrites = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableOriginatorTraceConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableOriginatorTrace = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableFileLoggingConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableFileLogging = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableFilePerProcessConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableLogFilePerProcess = configParamValueBool;
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableFileAsynchWritesConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableAsynchronousFileWrites = configParamValueBool;
            }

            // Roll size is taken as read; for example "5000000" sets 5,000,000 bytes, and no range
            // check is applied here.
            Int64 configParamValueInt64 = 0;
            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.LogFileRollSizeConfigParam];
            if (Int64.TryParse(configParamValue, out configParamValueInt64))
            {
                ActiveLoggingConfiguration.LogFileRolloverBytes = configParamValueInt64;
            }

            Int32 configParamValueInt32 = 0;
            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.NumberOfRolloverFilesConfigParam];
            if (Int32.TryParse(configParamValue, out configParamValueInt32))
            {
                ActiveLoggingConfiguration.NumberOfRolloverFiles = configParamValueInt32;
            }

            // The address, subject and host settings are read only when the flag parses as true.
            // With "false", or with a value that does not parse, they keep their defaults.
            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableEmailOnErrorConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableEmailOnErrorLevel = configParamValueBool;
                if (configParamValueBool)
                {
                    ActiveLoggingConfiguration.EmailOnErrorFromAddress = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EmailOnErrorFromConfigParam];
                    ActiveLoggingConfiguration.EmailOnErrorToAddress = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EmailOnErrorToConfigParam];
                    ActiveLoggingConfiguration.EmailOnErrorSubject = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EmailOnErrorSubjectConfigParam];
                    // The Error and Fatal host keys in LoggingConstants are both
                    // "emailServerHostIP", so both levels read the same host setting.
                    ActiveLoggingConfiguration.EmailOnErrorServerHost = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EmailOnErrorServerIPConfigParam];
                }
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EnableEmailOnFatalConfigParam];
            configParamValueBool = false;
            if (Boolean.TryParse(configParamValue, out configParamValueBool))
            {
                ActiveLoggingConfiguration.EnableEmailOnFatalLevel = configParamValueBool;
                if (configParamValueBool)
                {
                    ActiveLoggingConfiguration.EmailOnFatalFromAddress = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EmailOnFatalFromConfigParam];
                    ActiveLoggingConfiguration.EmailOnFatalToAddress = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EmailOnFatalToConfigParam];
                    ActiveLoggingConfiguration.EmailOnFatalSubject = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EmailOnFatalSubjectConfigParam];
                    ActiveLoggingConfiguration.EmailOnFatalServerHost = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.EmailOnFatalServerIPConfigParam];
                }
            }

            // Update filters



            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.LogAssembliesConfigParam];
            // The assembly, category and per-level lists are added to the collections already in
            // the configuration rather than replacing them.
            if (ValueUtility.IsNotEmptyOrNullString(configParamValue))
            {
                // Splitting is on commas only and empty pieces are dropped, but spaces are kept:
                // "A, B,,C" yields "A", " B" and "C".
                String[] filterParams = configParamValue.Split(LoggingConstants.FilterSpecificationSeparator, StringSplitOptions.RemoveEmptyEntries);
                foreach (String filterParam in filterParams)
                {
                    this.ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Add(filterParam);
                }

            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.LogCategoriesConfigParam];
            if (ValueUtility.IsNotEmptyOrNullString(configParamValue))
            {
                String[] filterParams = configParamValue.Split(LoggingConstants.FilterSpecificationSeparator, StringSplitOptions.RemoveEmptyEntries);
                foreach (String filterParam in filterParams)
                {
                    this.ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Add(filterParam);
                }
            }

            configParamValue = System.Configuration.ConfigurationManager.AppSettings[LoggingConstants.LogFilePerLevelConfigParam];
            if (ValueUtility.IsNotEmptyOrNullString(configParamValue))
            {
                String[] filterParams = configParamValue.Split(LoggingConstants.FilterSpecificationSeparator, StringSplitOptions.RemoveEmptyEntries);
                foreach (String filterParam in filterParams)
                {
                    this.ActiveLoggingConfiguration.LoggingFilesPerLevelsFilerCollection.Add(filterParam);
                }
            }
        }
        /// <summary>
        /// Resets the logging configuration.
        /// </summary>
        public void ResetLoggingConfiguration()
        {
            // A copy is activated, so later changes leave the snapshot as it was.
            this.ActiveLoggingConfiguration = this.OriginalLoggingConfiguration.Clone() as LoggingConfiguration;
        }

        /// <summary>
        /// Logs the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void Log(LogMessage message)
        {
            // A null message is ignored silently, without notifying any logger or sending email.
            if (message == null)
            {
                return;
            }
            // Only a null originator is filled in. The 7-argument overload passes null and so gets
            // the calling method name, while a LogMessage built with the parameterless constructor
            // starts with an empty string and keeps it.
            if (message.Originator == null)
            {
                message.Originator = SystemUtility.GetOriginatingMethodName(this.ActiveLoggingConfiguration.IsOriginatorTraceEnabled, this.ActiveLoggingConfiguration.OrginatorTraceDiscriminator);
            }
            // Formatting happens once, and every logger receives the same string.
            String messageFormatted = this.LogMessageFormater.Format(message, this.ActiveLoggingConfiguration.LogRecordSeparator, this.ActiveLoggingConfiguration.LogLevelMarkerSeparator);
            // Write is called synchronously on each logger in list order; an exception from one
            // logger stops the rest and the email step.
            foreach (BaseLogger logger in this.LoggersCollection)
            {
                logger.Write(message.Level, messageFormatted);
            }

            // LoggingLevel.Equals compares level text, so any LoggingLevel whose Level is "ERROR"
            // or "FATAL" triggers email, not just the static instances. A null Level throws here.
            LoggingLevel level = message.Level;
            if (level.Equals(LoggingLevel.Error))
            {
                if (ActiveLoggingConfiguration.IsEmailOnErrorLevelEnabled)
                {
                    SendEmailNotification(LoggingLevel.Error, messageFormatted);
                }
            }
            else if (level.Equals(LoggingLevel.Fatal))
            {
                if (ActiveLoggingConfiguration.IsEmailOnFatalLevelEnabled)
                {
                    SendEmailNotification(LoggingLevel.Fatal, messageFormatted);
                }
            }
        }

        /// <summary>
        /// Logs the  log error message.
        /// </summary>
        /// <param name="logErrorMessage">The log error message.</param>
        public void Log(LogErrorMessage logErrorMessage)
        {
            // Writes at Error level to every logger but, unlike Log(LogMessage), neither fills an
            // originator nor sends email.
            if (logErrorMessage == null)
            {
                return;
            }
            String messageFormatted = LogMessageFormater.Format(logErrorMessage, ActiveLoggingConfiguration.LogRecordSeparator, ActiveLoggingConfiguration.LogLevelMarkerSeparator);
            foreach (BaseLogger logger in this.LoggersCollection)
            {
                logger.Write(LoggingLevel.Error, messageFormatted);
            }
        }
        /// <summary>
        /// Logs the message.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="levelMarker">The level marker.</param>
        /// <param name="category">The category.</param>
        /// <param name="watch">The watch.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="message">The message.</param>
        /// <param name="messageArgs">The message args.</param>
        public void Log(LoggingLevel level, LoggingMarker levelMarker, LoggingCategory category, Stopwatch watch, Exception exception, String message, params Object[] messageArgs)
        {
            // Passing a null originator makes Log(LogMessage) compute it from the call stack.
            this.Log(level, levelMarker, category, watch, exception, null, message, messageArgs);
        }
        /// <summary>
        /// Logs the message.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="levelMarker">The level marker.</param>
        /// <param name="category">The category.</param>
        /// <param name="watch">The watch.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="originator">The originator.</param>
        /// <param name="message">The message.</param>
        /// <param name="messageArgs">The message args.</param>
        public void Log(LoggingLevel level, LoggingMarker levelMarker, LoggingCategory category, Stopwatch watch, Exception exception, String originator, String message, params Object[] messageArgs)
        {
            // The watch is stopped before formatting, so the recorded timing excludes the cost of
            // building the log entry.
            if (watch != null)
            {
                watch.Stop();
            }
            try
            {
                StringBuilder messageTemp = new StringBuilder();

                // A null or empty template still produces a log entry, with an empty message text.
                if (ValueUtility.IsNotEmptyOrNullString(message))
                {
                    // With no arguments the template is appended unformatted, so a message such as
                    // "{x}" is logged literally instead of throwing.
                    if (messageArgs == null || messageArgs.Length == 0)
                    {
                        messageTemp.Append(message);
                    }
                    else
                    {
                        try
                        {
                            messageTemp.Append(String.Format(message, messageArgs));
                        }
                        catch
                        {
                            // If String.Format throws, the raw template is logged with the
                            // non-null arguments listed after it. For example, "Count {0} of {1}"
                            // with the single argument 5 becomes "Count {0} of {1} [5, ]".
                            messageTemp.Append(message).Append(" [");
                            foreach (Object arg in messageArgs)
                            {
                                if (arg != null)
                                {
                                    messageTemp.Append(arg.ToString()).Append(", ");
                                }
                            }
                            messageTemp.Append("]");
                        }
                    }
                }

                String timing = null;
                if (watch != null)
                {
                    timing = watch.Elapsed();
                }
                String exceptionMessage = null;
                String exceptionDetails = null;
                // With no exception, both exception fields are null on the message.
                if (exception != null)
                {
                    exceptionMessage = exception.Message;
                    exceptionDetails = ErrorUtility.GetExceptionReport(exception);
                }

                // Any exception from the formatter, a logger or the email send inside this call is
                // caught below rather than reaching the caller.
                Log(new LogMessage(level, levelMarker, category, messageTemp.ToString(), originator, timing, exceptionMessage, exceptionDetails));
            }
            catch (Exception ex)
            {
                // Double-checked locking on static state: the first failure anywhere in the
                // process is written to the Event Log, and every later failure, from any
                // LogManager, is dropped.
                if (!IsLogErrorAlreadyLoggedToWindowsEventLog)
                {
                    lock (LogErrorToWindowsEventLogLock)
                    {
                        if (!IsLogErrorAlreadyLoggedToWindowsEventLog)
                        {
                            StringBuilder error = new StringBuilder();
                            error.Append("Could not log message: ").Append(message).Append(Environment.NewLine).Append("Details: ").Append(ErrorUtility.GetExceptionReport(ex, LoggingConstants.ReducedReportStackTraceSize));
                            // Forced, so the report is written even if Windows event logging is
                            // disabled in the configuration. The event source is the class name,
                            // "LogManager". The text uses the raw template, not the formatted
                            // message.
                            LogWindowsEvent(EventLogEntryType.Error, error.ToString(), this.GetType().Name, true);
                            IsLogErrorAlreadyLoggedToWindowsEventLog = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Consoles the write.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="messageArgs">The message args.</param>
        public void ConsoleWrite(String message, params Object[] messageArgs)
        {
            // Writes straight to the console, bypassing the configuration and the logger list.
            // Null or empty text writes nothing.
            if (message == null || ValueUtility.IsEmptyOrNullString(message))
            {
                return;
            }
            message = StringUtility.Format(message, messageArgs);
            System.Console.WriteLine(message);
        }
        /// <summary>
        /// Traces the write.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="messageArgs">The message args.</param>
        public void TraceWrite(String message, params Object[] messageArgs)
        {
            if (message == null || ValueUtility.IsEmptyOrNullString(message))
            {
                return;
            }
            // Like ConsoleWrite but through System.Diagnostics.Trace, so output goes to whatever
            // trace listeners are configured.
            message = StringUtility.Format(message, messageArgs);
            System.Diagnostics.Trace.WriteLine(message);
        }
        /// <summary>
        /// Only for emergency - wil ltry to mass to the Event Log regardless of the state of the logger - be careful using this method.
        /// </summary>
        /// <param name="logEntryType">Type of the log entry.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventSourceName">Name of the event source.</param>
        public void LogWindowsEventForce(EventLogEntryType logEntryType, String message, String eventSourceName)
        {
            // Skips the IsWindowsEventsLoggingEnabled check; the source-name handling and error
            // handling are the same as the unforced path.
            LogWindowsEvent(logEntryType, message, eventSourceName, true);
        }
        /// <summary>
        /// Logs the windows event.
        /// </summary>
        /// <param name="logEntryType">Type of the log entry.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventSourceName">Name of the event source.</param>
        public void LogWindowsEvent(EventLogEntryType logEntryType, String message, String eventSourceName)
        {
            // Writes only when Windows event logging is enabled in the active configuration.
            LogWindowsEvent(logEntryType, message, eventSourceName, false);
        }
        /// <summary>
        /// Logs the windows event.
        /// </summary>
        /// <param name="logEntryType">Type of the log entry.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventSourceName">Name of the event source.</param>
        /// <param name="forceLog">if set to <c>true</c> [force log].</param>
        public void LogWindowsEvent(EventLogEntryType logEntryType, String message, String eventSourceName, Boolean forceLog)
        {
            // When not forced, a disabled configuration returns before any Event Log access.
            if (!forceLog)
            {
                if (!this.ActiveLoggingConfiguration.IsWindowsEventsLoggingEnabled)
                {
                    return;
                }
            }

            // Only null gets the default source; an empty string is passed on and handled by the
            // catch below if EventLog rejects it.
            if (eventSourceName == null)
            {
                eventSourceName = LoggingConstants.DefaultWindowsEventLogOriginator;
            }
            try
            {
                String eventSourceNameTemp = eventSourceName;
                // Only the part after the last dot is kept, and only when that dot is past
                // position 2. "BrariVan.Utility.Common.Logging.LogManager" becomes "LogManager",
                // "a.b" stays whole, and "BrariVan" has no dot (index -1) so it is unchanged.
                Int32 index = eventSourceName.LastIndexOf(".");
                if (index > 2)
                {
                    eventSourceNameTemp = eventSourceName.Substring(index + 1);
                }

                // Creating a missing source registers it under the "BrariVan Logging" log; this
                // needs rights the process may lack, and any such failure falls to the catch.
                if (!EventLog.SourceExists(eventSourceNameTemp))
                {
                    EventLog.CreateEventSource(eventSourceNameTemp, LoggingConstants.DefaultWindowsEventLogCategory);
                }
                using (EventLog log = new EventLog())
                {
                    log.Source = eventSourceNameTemp;
                    log.WriteEntry(message, logEntryType);
                }

            }
            catch (Exception e)
            {
                // Event Log failures are reported only to the console and never rethrown, so
                // callers of the forced path cannot tell whether the entry was written.
                this.ConsoleWrite("Could not write to Event Log message: " + message + ". - Reason: '" + e.Message);
            }
        }
        #endregion

        #region Protected Methods

        #endregion

        #region Presentation Methods (Not implemented)
        #endregion

        #region Presentation

        /// <summary>
        /// Event publisher logger.
        /// </summary>
        internal EventPublisherLogger EventPublisherLogger
        {
            get
            {
                // Lazy creation means any access, including from Dispose paths or the Enable
                // methods, creates the logger if it is missing.
                if (_eventPublisherLogger == null)
                {
                    _eventPublisherLogger = new EventPublisherLogger(this);
                }
                return _eventPublisherLogger;
            }
            set
            {
                _eventPublisherLogger = value;
            }
        }

        /// <summary>
        /// Gets the remote publish logger.
        /// </summary>
        /// <value>The remote publish logger.</value>
        internal RemotePublisherLogger RemotePublisherLogger
        {
            get
            {
                // Initialize reads this property, so after construction the field is set unless
                // internal code assigns null through the setter.
                if (_remotePublisherLogger == null)
                {
                    _remotePublisherLogger = new RemotePublisherLogger(this);
                }
                return _remotePublisherLogger;
            }
            set
            {
                _remotePublisherLogger = value;
            }
        }
        /// <summary>
        /// Registers the remote consumer.
        /// </summary>
        /// <param name="remoteConsumer">The remote consumer.</param>
        public void RegisterRemoteConsumer(RemoteConsumer remoteConsumer)
        {
            // Delegates to the publisher owned by the remote publisher logger; going through the
            // property creates that logger if needed.
            this.RemotePublisherLogger.RemotePublisher.RegisterConsumer(remoteConsumer);
        }
        /// <summary>
        /// Unregisters the remote consumer.
        /// </summary>
        /// <param name="remoteConsumer">The remote consumer.</param>
        public void UnregisterRemoteConsumer(RemoteConsumer remoteConsumer)
        {
            this.RemotePublisherLogger.RemotePublisher.UnregisterConsumer(remoteConsumer);
        }
        /// <summary>
        /// Enables the remote publishing.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public void EnableRemotePublishing(Boolean enable)
        {
            // Toggles publishing on the existing logger only; the logger stays in
            // LoggersCollection either way.
            this.RemotePublisherLogger.IsRemotePublishingEnabled = enable;
        }
        /// <summary>
        /// Gets a value indicating whether this instance is remote publishing enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is remote publishing enabled; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsRemotePublishingEnabled
        {
            get
            {
                return this.RemotePublisherLogger.IsRemotePublishingEnabled;
            }
        }
        /// <summary>
        /// Enables the event publishing.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public void EnableEventPublishing(Boolean enable)
        {
            this.EventPublisherLogger.IsEventPublishingEnabled = enable;
        }
        /// <summary>
        /// Gets a value indicating whether this instance is event publishing enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is event publishing enabled; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsEventPublishingEnabled
        {
            get
            {
                return this.EventPublisherLogger.IsEventPublishingEnabled;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is remote publisher logger created.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is remote publisher logger created; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsRemotePublisherLoggerCreated
        {
            get
            {
                // Reads the field instead of the property so the check itself never creates a
                // logger.
                if (_remotePublisherLogger != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the logging configuration.
        /// </summary>
        /// <value>The logging configuration.</value>
        public LoggingConfiguration ActiveLoggingConfiguration
        {
            // Null after Dispose, so logging calls must stop before disposing.
            get { return _activeLoggingConfiguration; }
            private set { _activeLoggingConfiguration = value; }
        }
        /// <summary>
        /// Gets or sets the original logging configuration.
        /// </summary>
        /// <value>The original logging configuration.</value>
        public LoggingConfiguration OriginalLoggingConfiguration
        {
            // Public setter: replacing this changes what a later ResetLoggingConfiguration
            // restores.
            get { return _originalLoggingConfiguration; }
            set { _originalLoggingConfiguration = value; }
        }

        /// <summary>
        /// Initialized at declaration, so the list exists before Initialize adds to it.
        /// </summary>
        private List<BaseLogger> _loggersCollection = new List<BaseLogger>();
        private List<BaseLogger> LoggersCollection
        {
            get { return _loggersCollection; }
            set { _loggersCollection = value; }
        }
        /// <summary>
        /// Gets or sets the log message formater.
        /// </summary>
        /// <value>The log message formater.</value>
        public ILogMessageFormatter LogMessageFormater
        {
            get { return _logMessageFormater; }
            set { _logMessageFormater = value; }
        }
        #endregion

        #region Disposable

        /// <summary>
        /// Sends the email notification.
        /// </summary>
        /// <param name="loggingLevel">The logging level.</param>
        /// <param name="message">The message.</param>
        private void SendEmailNotification(LoggingLevel loggingLevel, String message)
        {
            String fromAddress = null;
            String toAddress = null;
            String subject = null;
            String serverHost = null;
            // Picks the Error or Fatal settings by level text; for any other level every field
            // stays null and the check below returns without sending.
            if (loggingLevel.Equals(LoggingLevel.Error))
            {
                fromAddress = ActiveLoggingConfiguration.EmailOnErrorFromAddress;
                toAddress = ActiveLoggingConfiguration.EmailOnErrorToAddress;
                subject = ActiveLoggingConfiguration.EmailOnErrorSubject;
                serverHost = ActiveLoggingConfiguration.EmailOnErrorServerHost;
            }
            else if (loggingLevel.Equals(LoggingLevel.Fatal))
            {
                fromAddress = ActiveLoggingConfiguration.EmailOnFatalFromAddress;
                toAddress = ActiveLoggingConfiguration.EmailOnFatalToAddress;
                subject = ActiveLoggingConfiguration.EmailOnFatalSubject;
                serverHost = ActiveLoggingConfiguration.EmailOnFatalServerHost;
            }
            // The subject may be null, but a missing recipient, sender or host means no email is
            // sent and no error is reported.
            if (ValueUtility.IsEmptyOrNullString(toAddress) || ValueUtility.IsEmptyOrNullString(fromAddress) || ValueUtility.IsEmptyOrNullString(serverHost))
            {
                return;
            }
            // Sent synchronously inside Log, so a slow mail server delays the logging caller.
            EmailUtility.SendEmail(fromAddress, toAddress, subject, message, serverHost, null);

        }

        #endregion

        #region Destructor IDisposable Members

        /// <summary>
        /// Destructs this instance.
        /// </summary>
        ~LogManager()
        {
            // The finalizer passes false, so loggers are not disposed from the finalizer thread;
            // it only marks the instance as disposed.
            Dispose(false);
        }
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization after a full dispose avoids a second, pointless
            // Dispose(false) call.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private Boolean _isDisposed;
        /// <summary>
        /// Disposing method
        /// </summary>
        /// <param name="disposing"></param>
        void Dispose(Boolean disposing)
        {
            // Repeated Dispose calls find the flag set and do nothing.
            if (!this._isDisposed)
            {
                if (disposing)
                {
                    ReleaseResources();
                }
            }
            // Set on both paths, so a finalizer run also counts as disposed.
            this._isDisposed = true;
        }
        void ReleaseResources()
        {
            // Each logger is disposed separately, so one failure is printed to the console and the
            // rest are still disposed.
            foreach (BaseLogger logger in this.LoggersCollection)
            {
                try
                {
                    logger.Dispose();
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Could not dispose logger. Details: " + ErrorUtility.GetExceptionReport(e, LoggingConstants.ReducedReportStackTraceSize));
                }
            }
            // After this the manager has no loggers, configuration or formatter, so Log and
            // ResetLoggingConfiguration cannot be used; the two lazily held publisher fields are
            // not cleared.
            this.LoggersCollection.Clear();
            this.ActiveLoggingConfiguration = null;
            this.OriginalLoggingConfiguration = null;
            this.LogMessageFormater = null;
        }
        #endregion

        #region Logging Support

        /// <summary>
        /// Static, so these are shared by every LogManager in the process: the lock guards the
        /// single Event Log report of a logging failure, and the flag, once true, is never reset.
        /// </summary>
        static Object LogErrorToWindowsEventLogLock = new Object();
        static Boolean IsLogErrorAlreadyLoggedToWindowsEventLog = false;

        #endregion
    }
}
