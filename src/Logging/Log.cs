/*
 * Provides a static front end for logging in which every public call forwards to one shared
 * LogManager held in a private field, created and replaced by Initialize, so any call made before
 * Initialize throws from the LogManager getter. Trace, Info, Debug, Timing and Warn first run a
 * matching IsXxxEnabledForCategory check, which combines a per-level flag in the active
 * configuration with category and assembly filter sets. Error and Fatal skip every check. Each
 * filter set holds keys built as level text, a hyphen and a name, and filtering counts as on
 * whenever its set is nonempty. Further members toggle level flags, console and file write modes,
 * and event and remote publishing, and parse formatted messages back into objects.
 */
using System;
using System.Diagnostics;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Applies to every member of the class, so a debugger set to Just My Code steps over these
    /// forwarding calls instead of into them.
    /// </summary>
    [DebuggerNonUserCode]
    public static class Log
    {
        /// <summary>
        /// Makes the check, dispose and replace steps of the two Initialize overloads run as one
        /// step against each other; the getters and logging calls read the field without taking
        /// this lock.
        /// </summary>
        private static object InitializationLock = new object();
        /// <summary>
        /// Stays null until the first Initialize call; every member except Initialize reaches the
        /// manager only through the LogManager getter.
        /// </summary>
        private static LogManager _logManager;
        /// <summary>
        /// Every logging call, check and setter below goes through this getter, so all of them
        /// throw this same exception until one of the Initialize overloads has run.
        /// </summary>
        public static LogManager LogManager
        {
            get
            {
                if (_logManager == null)
                {
                    throw new Exception("Logging configuration is not initialized.");
                }
                return _logManager;
            }
        }
        /// <summary>
        /// Fetches the live configuration from the current manager on each access, so after
        /// Initialize replaces the manager, every check and setter acts on the new manager's
        /// configuration.
        /// </summary>
        public static LoggingConfiguration ActiveLoggingConfiguration
        {
            get
            {
                return LogManager.ActiveLoggingConfiguration;
            }
        }
        /// <summary>
        /// The OriginalXxxLevelEnabledValue getters further down read their flags from this
        /// configuration, while the Enable setters in this class write only to the active one.
        /// </summary>
        public static LoggingConfiguration OriginalLoggingConfiguration
        {
            get
            {
                return LogManager.OriginalLoggingConfiguration;
            }
        }
        public static void ResetLoggingConfiguration()
        {
            LogManager.ResetLoggingConfiguration();
        }
        /// <summary>
        /// Disposes any existing manager before building a default one, so a second Initialize
        /// releases the first manager rather than leaving two alive; handlers attached to the
        /// static LogMessagePublished event are not affected.
        /// </summary>
        public static void Initialize()
        {
            lock (InitializationLock)
            {
                if (_logManager != null)
                {
                    _logManager.Dispose();
                }
                _logManager = new LogManager();
            }
        }
        /// <summary>
        /// Uses the same dispose-then-replace sequence under the lock, but builds the new manager
        /// from the supplied configuration instead of a default one.
        /// </summary>
        public static void Initialize(LoggingConfiguration loggingConfiguration)
        {
            lock (InitializationLock)
            {
                if (_logManager != null)
                {
                    _logManager.Dispose();
                }
                _logManager = new LogManager(loggingConfiguration);
            }
        }
        /// <summary>
        /// Unlike the level methods, this and the next two methods forward straight to the manager
        /// with no level flag or filter check.
        /// </summary>
        public static void ConsoleWrite(string message, params object[] messageArgs)
        {
            LogManager.ConsoleWrite(message, messageArgs);
        }
        public static void TraceWrite(string message, params object[] messageArgs)
        {
            LogManager.TraceWrite(message, messageArgs);
        }
        public static void LogWindowsEvent(EventLogEntryType logEntryType, string message, string eventSourceName)
        {
            LogManager.LogWindowsEvent(logEntryType, message, eventSourceName);
        }
        /// <summary>
        /// The shorter TraceIn overloads fill in null for the category, message and arguments they
        /// lack; the Stopwatch they return is the one meant to be handed back to TraceOut.
        /// </summary>
        public static Stopwatch TraceIn()
        {
            return TraceIn(null, null, null);
        }
        public static Stopwatch TraceIn(LoggingCategory category)
        {
            return TraceIn(category, null, null);
        }
        public static Stopwatch TraceIn(string message, params object[] messageArgs)
        {
            return TraceIn(null, message, messageArgs);
        }
        /// <summary>
        /// The trace-in marker goes through Trace, which applies the category check, but the
        /// returned Stopwatch depends only on IsTraceLoggingEnabled. A caller can therefore get a
        /// watch even when its category is filtered out and the in-marker was never written.
        /// </summary>
        public static Stopwatch TraceIn(LoggingCategory category, string message, params object[] messageArgs)
        {
            Trace(LoggingConstants.MarkerTraceIn, category, null, message, messageArgs);
            // The Stopwatch is created here but not started; when trace logging is off the method
            // returns null, and that null is what the caller later passes to TraceOut.
            if (IsTraceLoggingEnabled)
            {
                return new Stopwatch();
            }
            return null;
        }
        /// <summary>
        /// Each TraceOut overload funnels into the last one, which logs the trace-out marker
        /// together with whatever watch the caller kept from TraceIn, null included.
        /// </summary>
        public static void TraceOut()
        {
            TraceOut(null, null, null, null);
        }
        public static void TraceOut(LoggingCategory category)
        {
            TraceOut(category, null, null, null);
        }
        public static void TraceOut(Stopwatch watch)
        {
            TraceOut(null, watch, null, null);
        }
        public static void TraceOut(LoggingCategory category, Stopwatch watch)
        {
            TraceOut(category, watch, null, null);
        }
        public static void TraceOut(Stopwatch watch, string message, params object[] messageArgs)
        {
            TraceOut(null, watch, message, messageArgs);
        }
        public static void TraceOut(LoggingCategory category, Stopwatch watch, string message, params object[] messageArgs)
        {
            Trace(LoggingConstants.MarkerTraceOut, category, watch, message, messageArgs);
        }
        public static void Trace(string message, params object[] messageArgs)
        {
            // Calling Trace(message) with no extra arguments yields an empty messageArgs array.
            // Internal overloads that pass a literal null hand the manager a null array instead,
            // so LogManager.Log receives either form depending on the overload used.
            Trace(null, null, message, messageArgs);
        }
        public static void Trace(LoggingMarker levelMarker, Stopwatch watch, string message, params object[] messageArgs)
        {
            Trace(levelMarker, null, watch, message, messageArgs);
        }
        /// <summary>
        /// The single gate is IsTraceLoggingEnabledForCategory, which needs the trace flag, the
        /// assembly filter and the category filter to allow the call all at once. Trace has no
        /// force variant, so a call that fails the gate is dropped.
        /// </summary>
        public static void Trace(LoggingMarker levelMarker, LoggingCategory category, Stopwatch watch, string message, params object[] messageArgs)
        {
            if (IsTraceLoggingEnabledForCategory(category))
            {
                LogManager.Log(LoggingLevel.Trace, levelMarker, category, watch, null, message, messageArgs);
            }
        }
        public static void Info(string message, params object[] messageArgs)
        {
            Info(false, null, null, message, messageArgs);
        }
        public static void Info(LoggingCategory category, string message, params object[] messageArgs)
        {
            Info(false, null, category, message, messageArgs);
        }
        public static void InfoForce(string message, params object[] messageArgs)
        {
            Info(true, null, null, message, messageArgs);
        }
        public static void InfoForce(LoggingCategory category, string message, params object[] messageArgs)
        {
            Info(true, null, category, message, messageArgs);
        }
        public static void Info(LoggingMarker levelMarker, string message, params object[] messageArgs)
        {
            Info(false, levelMarker, null, message, messageArgs);
        }
        public static void Info(LoggingMarker levelMarker, LoggingCategory category, string message, params object[] messageArgs)
        {
            Info(false, levelMarker, category, message, messageArgs);
        }
        public static void InfoForce(LoggingMarker levelMarker, string message, params object[] messageArgs)
        {
            Info(true, levelMarker, null, message, messageArgs);
        }
        public static void InfoForce(LoggingMarker levelMarker, LoggingCategory category, string message, params object[] messageArgs)
        {
            Info(true, levelMarker, category, message, messageArgs);
        }
        /// <summary>
        /// When forceWrite is true, the info flag and both filters are skipped entirely, so the
        /// InfoForce overloads write even while info logging is switched off. Otherwise the
        /// category-or-assembly rule decides.
        /// </summary>
        private static void Info(bool forceWrite, LoggingMarker levelMarker, LoggingCategory category, string message, params object[] messageArgs)
        {
            if (forceWrite || IsInfoLoggingEnabledForCategory(category))
            {
                LogManager.Log(LoggingLevel.Info, levelMarker, category, null, null, message, messageArgs);
            }
        }
        public static void Debug(string message, params object[] messageArgs)
        {
            Debug(null, null, message, messageArgs);
        }
        public static void Debug(LoggingCategory category, string message, params object[] messageArgs)
        {
            Debug(null, category, message, messageArgs);
        }
        public static void Debug(LoggingMarker marker, string message, params object[] messageArgs)
        {
            Debug(marker, null, message, messageArgs);
        }
        /// <summary>
        /// Debug has no force variant. Unlike Trace, either an allowed category or an allowed
        /// assembly is enough here; the watch and exception passed on are always null.
        /// </summary>
        public static void Debug(LoggingMarker marker, LoggingCategory category, string message, params object[] messageArgs)
        {
            if (IsDebugLoggingEnabledForCategory(category))
            {
                LogManager.Log(LoggingLevel.Debug, marker, category, null, null, message, messageArgs);
            }
        }
        /// <summary>
        /// Returns a new, unstarted Stopwatch only when the timing flag and the assembly filter
        /// allow timing, without consulting category filters. Otherwise it returns null, which the
        /// Timing overloads pass on unchanged.
        /// </summary>
        public static Stopwatch TimingWatch()
        {
            if (IsTimingLoggingEnabled)
            {
                return new Stopwatch();
            }
            return null;
        }
        public static void Timing(string message, params object[] messageArgs)
        {
            Timing(null, null, null, message, messageArgs);
        }
        public static void Timing(LoggingCategory category, string message, params object[] messageArgs)
        {
            Timing(null, category, null, message, messageArgs);
        }
        public static void Timing(LoggingMarker marker, string message, params object[] messageArgs)
        {
            Timing(marker, null, null, message, messageArgs);
        }
        public static void Timing(LoggingMarker marker, LoggingCategory category, string message, params object[] messageArgs)
        {
            Timing(marker, category, null, message, messageArgs);
        }
        /// <summary>
        /// The watch-only overloads pass an empty message and no arguments, so messageArgs reaches
        /// the manager as an empty array, not null.
        /// </summary>
        public static void Timing(Stopwatch watch)
        {
            Timing(null, null, watch, "");
        }
        public static void Timing(LoggingCategory category, Stopwatch watch)
        {
            Timing(null, category, watch, "");
        }
        public static void Timing(LoggingMarker marker, Stopwatch watch)
        {
            Timing(marker, null, watch, "");
        }
        public static void Timing(LoggingMarker marker, LoggingCategory category, Stopwatch watch)
        {
            Timing(marker, category, watch, "");
        }
        public static void Timing(Stopwatch watch, string message, params object[] messageArgs)
        {
            Timing(null, null, watch, message, messageArgs);
        }
        public static void Timing(LoggingCategory category, Stopwatch watch, string message, params object[] messageArgs)
        {
            Timing(null, category, watch, message, messageArgs);
        }
        public static void Timing(LoggingMarker marker, Stopwatch watch, string message, params object[] messageArgs)
        {
            Timing(marker, null, watch, message, messageArgs);
        }
        /// <summary>
        /// The category-or-assembly check alone decides, and there is no TimingForce. A watch
        /// obtained from TimingWatch can therefore still be dropped here when its category is
        /// filtered out.
        /// </summary>
        public static void Timing(LoggingMarker marker, LoggingCategory category, Stopwatch watch, string message, params object[] messageArgs)
        {
            if (IsTimingLoggingEnabledForCategory(category))
            {
                LogManager.Log(LoggingLevel.Timing, marker, category, watch, null, message, messageArgs);
            }
        }
        public static void Warn(string message, params object[] messageArgs)
        {
            Warn(false, null, null, null, message, messageArgs);
        }
        public static void Warn(LoggingCategory category, string message, params object[] messageArgs)
        {
            Warn(false, null, category, null, message, messageArgs);
        }
        public static void WarnForce(string message, params object[] messageArgs)
        {
            Warn(true, null, null, null, message, messageArgs);
        }
        public static void WarnForce(LoggingCategory category, string message, params object[] messageArgs)
        {
            Warn(true, null, category, null, message, messageArgs);
        }
        public static void Warn(LoggingMarker levelMarker, string message, params object[] messageArgs)
        {
            Warn(false, levelMarker, null, null, message, messageArgs);
        }
        public static void Warn(LoggingMarker levelMarker, LoggingCategory category, string message, params object[] messageArgs)
        {
            Warn(false, levelMarker, category, null, message, messageArgs);
        }
        public static void WarnForce(LoggingMarker levelMarker, string message, params object[] messageArgs)
        {
            Warn(true, levelMarker, null, null, message, messageArgs);
        }
        public static void WarnForce(LoggingMarker levelMarker, LoggingCategory category, string message, params object[] messageArgs)
        {
            Warn(true, levelMarker, category, null, message, messageArgs);
        }
        /// <summary>
        /// Exception-only overloads pass null for both message and messageArgs, so the manager gets
        /// a null array rather than an empty one.
        /// </summary>
        public static void Warn(Exception exception)
        {
            Warn(false, null, null, exception, null, null);
        }
        public static void Warn(LoggingCategory category, Exception exception)
        {
            Warn(false, null, category, exception, null, null);
        }
        public static void WarnForce(Exception exception)
        {
            Warn(true, null, null, exception, null, null);
        }
        public static void WarnForce(LoggingCategory category, Exception exception)
        {
            Warn(true, null, category, exception, null, null);
        }
        public static void Warn(LoggingMarker levelMarker, Exception exception)
        {
            Warn(false, levelMarker, null, exception, null, null);
        }
        public static void Warn(LoggingMarker levelMarker, LoggingCategory category, Exception exception)
        {
            Warn(false, levelMarker, category, exception, null, null);
        }
        public static void WarnForce(LoggingMarker levelMarker, Exception exception)
        {
            Warn(true, levelMarker, null, exception, null, null);
        }
        public static void WarnForce(LoggingMarker levelMarker, LoggingCategory category, Exception exception)
        {
            Warn(true, levelMarker, category, exception, null, null);
        }
        public static void Warn(Exception exception, string message, params object[] messageArgs)
        {
            Warn(false, null, null, exception, message, messageArgs);
        }
        public static void Warn(LoggingCategory category, Exception exception, string message, params object[] messageArgs)
        {
            Warn(false, null, category, exception, message, messageArgs);
        }
        public static void WarnForce(LoggingCategory category, Exception exception, string message, params object[] messageArgs)
        {
            Warn(true, null, category, exception, message, messageArgs);
        }
        public static void Warn(LoggingMarker levelMarker, Exception exception, string message, params object[] messageArgs)
        {
            Warn(false, levelMarker, null, exception, message, messageArgs);
        }
        public static void Warn(LoggingMarker levelMarker, LoggingCategory category, Exception exception, string message, params object[] messageArgs)
        {
            Warn(false, levelMarker, category, exception, message, messageArgs);
        }
        public static void WarnForce(LoggingMarker levelMarker, Exception exception, string message, params object[] messageArgs)
        {
            Warn(true, levelMarker, null, exception, message, messageArgs);
        }
        public static void WarnForce(LoggingMarker levelMarker, LoggingCategory category, Exception exception, string message, params object[] messageArgs)
        {
            Warn(true, levelMarker, category, exception, message, messageArgs);
        }
        /// <summary>
        /// The force overloads bypass the warn flag and both filters. The exception passes through
        /// unchanged, and the watch is always null for warnings.
        /// </summary>
        private static void Warn(bool forceWrite, LoggingMarker levelMarker, LoggingCategory category, Exception exception, string message, params object[] messageArgs)
        {
            if (forceWrite || IsWarnLoggingEnabledForCategory(category))
            {
                LogManager.Log(LoggingLevel.Warn, levelMarker, category, null, exception, message, messageArgs);
            }
        }
        /// <summary>
        /// No Error overload checks a flag or a filter; all of them end in the last overload. This
        /// matches IsLevelEnabled, which reports ERROR as always enabled.
        /// </summary>
        public static void Error(string message, params object[] messageArgs)
        {
            Error(null, null, null, message, messageArgs);
        }
        public static void Error(LoggingCategory category, string message, params object[] messageArgs)
        {
            Error(null, category, null, message, messageArgs);
        }
        public static void Error(LoggingMarker levelMarker, string message, params object[] messageArgs)
        {
            Error(levelMarker, null, null, message, messageArgs);
        }
        public static void Error(LoggingMarker levelMarker, LoggingCategory category, string message, params object[] messageArgs)
        {
            Error(levelMarker, category, null, message, messageArgs);
        }
        public static void Error(Exception exception)
        {
            Error(null, null, exception, null, null);
        }
        public static void Error(LoggingCategory category, Exception exception)
        {
            Error(null, category, exception, null, null);
        }
        public static void Error(LoggingMarker levelMarker, Exception exception)
        {
            Error(levelMarker, null, exception, null, null);
        }
        public static void Error(LoggingMarker levelMarker, LoggingCategory category, Exception exception)
        {
            Error(levelMarker, category, exception, null, null);
        }
        public static void Error(Exception exception, string message, params object[] messageArgs)
        {
            Error(null, null, exception, message, messageArgs);
        }
        public static void Error(LoggingCategory category, Exception exception, string message, params object[] messageArgs)
        {
            Error(null, category, exception, message, messageArgs);
        }
        public static void Error(LoggingMarker levelMarker, Exception exception, string message, params object[] messageArgs)
        {
            Error(levelMarker, null, exception, message, messageArgs);
        }
        /// <summary>
        /// Goes straight to the manager, so errors are written whatever the level flags and filter
        /// sets hold.
        /// </summary>
        public static void Error(LoggingMarker levelMarker, LoggingCategory category, Exception exception, string message, params object[] messageArgs)
        {
            LogManager.Log(LoggingLevel.Error, levelMarker, category, null, exception, message, messageArgs);
        }
        public static void Fatal(string message, params object[] messageArgs)
        {
            Fatal(null, null, null, message, messageArgs);
        }
        public static void Fatal(LoggingCategory category, string message, params object[] messageArgs)
        {
            Fatal(null, category, null, message, messageArgs);
        }
        public static void Fatal(LoggingMarker marker, string message, params object[] messageArgs)
        {
            Fatal(marker, null, null, message, messageArgs);
        }
        public static void Fatal(LoggingMarker marker, LoggingCategory category, string message, params object[] messageArgs)
        {
            Fatal(marker, category, null, message, messageArgs);
        }
        public static void Fatal(Exception exception)
        {
            Fatal(null, null, exception, null, null);
        }
        public static void Fatal(LoggingCategory category, Exception exception)
        {
            Fatal(null, category, exception, null, null);
        }
        public static void Fatal(LoggingMarker marker, Exception exception)
        {
            Fatal(marker, null, exception, null, null);
        }
        public static void Fatal(Exception exception, string message, params object[] messageArgs)
        {
            Fatal(null, null, exception, message, messageArgs);
        }
        public static void Fatal(LoggingCategory category, Exception exception, string message, params object[] messageArgs)
        {
            Fatal(null, category, exception, message, messageArgs);
        }
        public static void Fatal(LoggingMarker marker, Exception exception, string message, params object[] messageArgs)
        {
            Fatal(marker, null, exception, message, messageArgs);
        }
        /// <summary>
        /// Like Error, this reaches the manager without any flag or filter check and always passes
        /// a null watch.
        /// </summary>
        public static void Fatal(LoggingMarker marker, LoggingCategory category, Exception exception, string message, params object[] messageArgs)
        {
            LogManager.Log(LoggingLevel.Fatal, marker, category, null, exception, message, messageArgs);
        }
        /// <summary>
        /// Gives a level-wide answer that ignores categories: the trace flag plus the assembly
        /// filter, where the caller's assembly name is looked up only if the assembly set is
        /// nonempty.
        /// </summary>
        public static bool IsTraceLoggingEnabled
        {
            get
            {
                return (ActiveLoggingConfiguration.IsTraceOutputEnabled && IsAssemblyEnabledToLog(LoggingLevel.Trace));
            }
        }
        public static bool IsTraceLoggingEnabledForCategory(LoggingCategory category)
        {
            // A null category is checked as a null name.
            string categoryName = null;
            if (category != null)
            {
                categoryName = category.Name;
            }
            return IsTraceLoggingEnabledForCategory(categoryName);
        }
        /// <summary>
        /// Trace, unlike the other levels, requires the category filter and the flag-plus-assembly
        /// check to pass together. Example: category keys exist only for Net, and the caller's
        /// assembly is keyed for both trace and info. A trace call in category Db fails, while an
        /// info call in Db passes through the assembly half of the OR.
        /// </summary>
        public static bool IsTraceLoggingEnabledForCategory(string categoryName)
        {
            // The category check runs before the flag test, so it is evaluated even when trace is
            // off; its result is used only when IsTraceLoggingEnabled is true.
            bool categoryEnabled = IsCategoryEnabledToLog(LoggingLevel.Trace, categoryName);
            if (IsTraceLoggingEnabled)
            {
                return categoryEnabled;
            }
            return false;
        }
        public static bool IsInfoLoggingEnabled
        {
            get
            {
                return (ActiveLoggingConfiguration.IsInfoLoggingEnabled && IsAssemblyEnabledToLog(LoggingLevel.Info));
            }
        }
        public static bool IsInfoLoggingEnabledForCategory(LoggingCategory category)
        {
            // A null category passes a null name. When only category filtering is on, such calls
            // are dropped, but an assembly set that lists the caller for this level can still let
            // them through.
            string categoryName = null;
            if (category != null)
            {
                categoryName = category.Name;
            }
            return IsInfoLoggingEnabledForCategory(categoryName);
        }
        public static bool IsInfoLoggingEnabledForCategory(string categoryName)
        {
            // The info flag is tested first and short-circuits all filter work. When both filter
            // sets are empty, the flag alone decides.
            return (ActiveLoggingConfiguration.IsInfoLoggingEnabled && IsCategoryOrAssemblyEnabledToLog(LoggingLevel.Info, categoryName));
        }
        /// <summary>
        /// The level-wide properties ignore category filters, so IsDebugLoggingEnabled can be true
        /// while a particular category's debug calls are still dropped.
        /// </summary>
        public static bool IsDebugLoggingEnabled
        {
            get
            {
                return (ActiveLoggingConfiguration.IsDebugLoggingEnabled && IsAssemblyEnabledToLog(LoggingLevel.Debug));
            }
        }
        public static bool IsDebugLoggingEnabledForCategory(LoggingCategory category)
        {
            string categoryName = null;
            if (category != null)
            {
                categoryName = category.Name;
            }
            return IsDebugLoggingEnabledForCategory(categoryName);
        }
        /// <summary>
        /// Has the same shape as the info check, and so do the timing and warn versions below: the
        /// flag first, then the category-or-assembly rule.
        /// </summary>
        public static bool IsDebugLoggingEnabledForCategory(string categoryName)
        {
            return (ActiveLoggingConfiguration.IsDebugLoggingEnabled && IsCategoryOrAssemblyEnabledToLog(LoggingLevel.Debug, categoryName));
        }
        public static bool IsTimingLoggingEnabled
        {
            get
            {
                return (ActiveLoggingConfiguration.IsTimingLoggingEnabled && IsAssemblyEnabledToLog(LoggingLevel.Timing));
            }
        }
        public static bool IsTimingLoggingEnabledForCategory(LoggingCategory category)
        {
            string categoryName = null;
            if (category != null)
            {
                categoryName = category.Name;
            }
            return IsTimingLoggingEnabledForCategory(categoryName);
        }
        public static bool IsTimingLoggingEnabledForCategory(string categoryName)
        {
            return (ActiveLoggingConfiguration.IsTimingLoggingEnabled && IsCategoryOrAssemblyEnabledToLog(LoggingLevel.Timing, categoryName));
        }
        public static bool IsWarnLoggingEnabled
        {
            get
            {
                return (ActiveLoggingConfiguration.IsWarnLoggingEnabled && IsAssemblyEnabledToLog(LoggingLevel.Warn));
            }
        }
        public static bool IsWarnLoggingEnabledForCategory(LoggingCategory category)
        {
            string categoryName = null;
            if (category != null)
            {
                categoryName = category.Name;
            }
            return IsWarnLoggingEnabledForCategory(categoryName);
        }
        public static bool IsWarnLoggingEnabledForCategory(string categoryName)
        {
            return (ActiveLoggingConfiguration.IsWarnLoggingEnabled && IsCategoryOrAssemblyEnabledToLog(LoggingLevel.Warn, categoryName));
        }
        /// <summary>
        /// An allowed category or an allowed assembly is enough, but a filter that is off allows
        /// nothing while the other one is on. With both filters off, everything is allowed.
        /// </summary>
        private static bool IsCategoryOrAssemblyEnabledToLog(LoggingLevel loggingLevel, string categoryName)
        {
            // When both sets are empty, this returns true before any key is built or the caller's
            // assembly name is looked up.
            if (!IsCategoryFilteringEnabled && !IsAssemblyFilteringEnabled)
            {
                return true;
            }
            // Example: the category set holds only the key for Debug and Net, and the assembly set
            // is empty. Debug in Net passes through the category half. Debug in Db fails that
            // half, and the assembly half is skipped because assembly filtering is off, so the
            // call is dropped.
            return (IsCategoryFilteringEnabled && IsCategoryEnabledToLog(loggingLevel, categoryName))
                || (IsAssemblyFilteringEnabled && IsAssemblyEnabledToLog(loggingLevel));
        }
        /// <summary>
        /// These write-only setters change just the active configuration's per-level flag and leave
        /// both filter sets as they are.
        /// </summary>
        public static bool EnableTraceLogging
        {
            set
            {
                ActiveLoggingConfiguration.EnableTraceOutput = value;
            }
        }
        public static bool EnableInfoLogging
        {
            set
            {
                ActiveLoggingConfiguration.EnableInfoLogging = value;
            }
        }
        public static bool EnableDebugLogging
        {
            set
            {
                ActiveLoggingConfiguration.EnableDebugLogging = value;
            }
        }
        public static bool EnableTimingLogging
        {
            set
            {
                ActiveLoggingConfiguration.EnableTimingLogging = value;
            }
        }
        public static bool EnableWarnLogging
        {
            set
            {
                ActiveLoggingConfiguration.EnableWarnLogging = value;
            }
        }
        /// <summary>
        /// The console and file write-mode properties are plain pass-throughs to the active
        /// configuration; no logging method in this class reads them.
        /// </summary>
        public static bool IsAsynchrounousConsoleWritesEnabled
        {
            get
            {
                return (ActiveLoggingConfiguration.IsAsynchrounousConsoleWritesEnabled);
            }
        }
        public static bool EnableAsynchrounousConsoleWrites
        {
            set
            {
                ActiveLoggingConfiguration.EnableAsynchrounousConsoleWrites = value;
            }
        }
        public static bool IsFileLoggingEnabled
        {
            get
            {
                return (ActiveLoggingConfiguration.IsFileLoggingEnabled);
            }
        }
        public static bool EnableFileLogging
        {
            set
            {
                ActiveLoggingConfiguration.EnableFileLogging = value;
            }
        }
        public static bool IsAsynchrounousFileWritesEnabled
        {
            get
            {
                return (ActiveLoggingConfiguration.IsAsynchronousFileWritesEnabled);
            }
        }
        public static bool EnableAsynchrounousFileWrites
        {
            set
            {
                ActiveLoggingConfiguration.EnableAsynchronousFileWrites = value;
            }
        }
        /// <summary>
        /// These getters read the original configuration's flags rather than the active
        /// configuration that the Enable setters modify.
        /// </summary>
        public static bool OriginalInfoLevelEnabledValue
        {
            get
            {
                return LogManager.OriginalLoggingConfiguration.IsInfoLoggingEnabled;
            }
        }
        public static bool OriginalDebugLevelEnabledValue
        {
            get
            {
                return LogManager.OriginalLoggingConfiguration.IsDebugLoggingEnabled;
            }
        }
        public static bool OriginalTimingLevelEnabledValue
        {
            get
            {
                return LogManager.OriginalLoggingConfiguration.IsTimingLoggingEnabled;
            }
        }
        public static bool OriginalTraceLevelEnabledValue
        {
            get
            {
                return LogManager.OriginalLoggingConfiguration.IsTraceOutputEnabled;
            }
        }
        public static bool OriginalWarnLevelEnabledValue
        {
            get
            {
                return LogManager.OriginalLoggingConfiguration.IsWarnLoggingEnabled;
            }
        }
        /// <summary>
        /// Matches on the level's string form, which only the level-wide properties use, so
        /// category filters play no part. ERROR and FATAL are always reported enabled, consistent
        /// with Error and Fatal logging without checks, and text that matches no case gives false.
        /// </summary>
        public static bool IsLevelEnabled(LoggingLevel loggingLevel)
        {
            switch (loggingLevel.ToString())
            {
                case "INFO":
                    return IsInfoLoggingEnabled;
                case "TRACE":
                    return IsTraceLoggingEnabled;
                case "DEBUG":
                    return IsDebugLoggingEnabled;
                case "WARN":
                    return IsWarnLoggingEnabled;
                case "TIME":
                    return IsTimingLoggingEnabled;
                case "ERROR":
                    return true;
                case "FATAL":
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Only the five switchable levels are handled. ERROR, FATAL and any unmatched text fall
        /// through without effect, because this class has no flag setter for them.
        /// </summary>
        public static void EnableLevel(LoggingLevel loggingLevel, bool enable)
        {
            switch (loggingLevel.ToString())
            {
                case "INFO":
                    EnableInfoLogging = enable;
                    break;
                case "TRACE":
                    EnableTraceLogging = enable;
                    break;
                case "DEBUG":
                    EnableDebugLogging = enable;
                    break;
                case "WARN":
                    EnableWarnLogging = enable;
                    break;
                case "TIME":
                    EnableTimingLogging = enable;
                    break;
            }
        }
        /// <summary>
        /// Filtering is on exactly when the set holds at least one key for any level. Adding a
        /// single key therefore starts restricting every level and assembly that lacks a key of its
        /// own.
        /// </summary>
        public static bool IsAssemblyFilteringEnabled
        {
            get
            {
                if (ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }
        public static int NumberOfAssembliesEnabledToLog
        {
            get
            {
                return ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Count;
            }
        }
        /// <summary>
        /// With filtering on, this asks SystemUtility for the originating assembly's name and tests
        /// its key; with filtering off, it returns true without that lookup.
        /// </summary>
        public static bool IsAssemblyEnabledToLog(LoggingLevel loggingLevel)
        {
            if (IsAssemblyFilteringEnabled)
            {
                string callerAssemblyName = SystemUtility.GetOriginatingAssemblyName();
                return IsAssemblyEnabledToLog(loggingLevel, callerAssemblyName);
            }
            return true;
        }
        /// <summary>
        /// Example: if the level's text is DEBUG and the caller is Sample.Core, the key tested is
        /// DEBUG-Sample.Core. A key for the same assembly under another level does not count.
        /// </summary>
        public static bool IsAssemblyEnabledToLog(LoggingLevel loggingLevel, string callerAssemblyName)
        {
            if (IsAssemblyFilteringEnabled)
            {
                string assemblyLoggingKey = loggingLevel.ToString() + "-" + callerAssemblyName;
                return ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Contains(assemblyLoggingKey);
            }
            return true;
        }
        /// <summary>
        /// Adding a key allows this level for the assembly, and if the set was empty it also
        /// switches assembly filtering on for every level. Null or empty names are ignored, and an
        /// existing key is not added twice.
        /// </summary>
        public static void EnableAssemblyFiltering(LoggingLevel loggingLevel, string assemblyName)
        {
            if (ValueUtility.IsEmptyOrNullString(assemblyName))
            {
                return;
            }
            string assemblyLoggingKey = loggingLevel.ToString() + "-" + assemblyName;
            if (!ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Contains(assemblyLoggingKey))
            {
                ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Add(assemblyLoggingKey);
            }
        }
        /// <summary>
        /// Removes a single level's key. Removing the last key empties the set, which turns
        /// assembly filtering off and lets every assembly log again instead of none.
        /// </summary>
        public static void DisableAssemblyFiltering(LoggingLevel loggingLevel, string assemblyName)
        {
            if (ValueUtility.IsEmptyOrNullString(assemblyName))
            {
                return;
            }
            if (ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Count > 0)
            {
                string assemblyLoggingKey = loggingLevel.ToString() + "-" + assemblyName;
                if (ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Contains(assemblyLoggingKey))
                {
                    ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Remove(assemblyLoggingKey);
                }
            }
        }
        /// <summary>
        /// Emptying the set turns assembly filtering off, so the assembly half of every check
        /// returns true.
        /// </summary>
        public static void EnableAllAssembliesLogging()
        {
            ActiveLoggingConfiguration.LoggingAssembliesFilterCollection.Clear();
        }
        public static bool IsCategoryFilteringEnabled
        {
            get
            {
                if (ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }
        public static int NumberOfCategoriesEnabledToLog
        {
            get
            {
                return ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Count;
            }
        }
        /// <summary>
        /// With filtering on, a null level or category counts as not allowed; with filtering off,
        /// even null arguments are allowed.
        /// </summary>
        public static bool IsCategoryEnabledToLog(LoggingLevel loggingLevel, LoggingCategory category)
        {
            if (IsCategoryFilteringEnabled)
            {
                if (loggingLevel == null || category == null)
                {
                    return false;
                }
                return IsCategoryEnabledToLog(loggingLevel, category.Name);
            }
            return true;
        }
        /// <summary>
        /// A null categoryName still builds a key that ends in the hyphen. EnableCategoryFiltering
        /// rejects null and empty names, so that key is never added through this class, and
        /// uncategorized calls then fail the category half.
        /// </summary>
        public static bool IsCategoryEnabledToLog(LoggingLevel loggingLevel, string categoryName)
        {
            if (IsCategoryFilteringEnabled)
            {
                string categoryLoggingKey = loggingLevel.ToString() + "-" + categoryName;
                return ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Contains(categoryLoggingKey);
            }
            return true;
        }
        /// <summary>
        /// A null level or category is ignored here, and the string overload then ignores empty
        /// names, so a category whose Name is empty adds nothing.
        /// </summary>
        public static void EnableCategoryFiltering(LoggingLevel loggingLevel, LoggingCategory category)
        {
            if (loggingLevel == null || category == null)
            {
                return;
            }
            EnableCategoryFiltering(loggingLevel, category.Name);
        }
        /// <summary>
        /// As with assemblies, the first key switches category filtering on for all levels. After
        /// that, any level and category without its own key is blocked unless an assembly key lets
        /// it through, and trace still needs both.
        /// </summary>
        public static void EnableCategoryFiltering(LoggingLevel loggingLevel, string categoryName)
        {
            if (ValueUtility.IsEmptyOrNullString(categoryName))
            {
                return;
            }
            string categoryLoggingKey = loggingLevel.ToString() + "-" + categoryName;
            if (!ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Contains(categoryLoggingKey))
            {
                ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Add(categoryLoggingKey);
            }
        }
        public static void DisableCategoryFiltering(LoggingLevel loggingLevel, LoggingCategory category)
        {
            if (loggingLevel == null || category == null)
            {
                return;
            }
            DisableCategoryFiltering(loggingLevel, category.Name);
        }
        /// <summary>
        /// Removing the last key turns category filtering off, so every category is allowed again
        /// rather than none.
        /// </summary>
        public static void DisableCategoryFiltering(LoggingLevel loggingLevel, string categoryName)
        {
            if (ValueUtility.IsEmptyOrNullString(categoryName))
            {
                return;
            }
            if (ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Count > 0)
            {
                string categoryLoggingKey = loggingLevel.ToString() + "-" + categoryName;
                if (ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Contains(categoryLoggingKey))
                {
                    ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Remove(categoryLoggingKey);
                }
            }
        }
        /// <summary>
        /// Clearing every category key turns category filtering off entirely.
        /// </summary>
        public static void EnableAllCategoriesLogging()
        {
            ActiveLoggingConfiguration.LoggingCategoriesFilterCollection.Clear();
        }
        public static bool IsEventPublishingEnabled
        {
            get
            {
                return LogManager.IsEventPublishingEnabled;
            }
        }
        public static void EnableEventPublishing(bool enable)
        {
            LogManager.EnableEventPublishing(enable);
        }
        /// <summary>
        /// The event is static, so subscribers stay attached across Initialize calls that replace
        /// the manager.
        /// </summary>
        public static event EventHandler<EventPublisherLoggerEventArgs> LogMessagePublished;
        public static void PublishLogEvent(string message)
        {
            // Copies the delegate first, so a handler removed on another thread between the null
            // test and the call cannot leave a null to invoke. The sender is null because the
            // class is static.
            EventHandler<EventPublisherLoggerEventArgs> handlers = LogMessagePublished;
            if (handlers != null)
            {
                handlers(null, new EventPublisherLoggerEventArgs(message));
            }
        }
        public static bool IsRemotePublishingEnabled
        {
            get
            {
                return LogManager.IsRemotePublishingEnabled;
            }
        }
        public static void RegisterRemoteConsumer(RemoteConsumer remoteConsumer)
        {
            LogManager.RegisterRemoteConsumer(remoteConsumer);
        }
        public static void UnregisterRemoteConsumer(RemoteConsumer remoteConsumer)
        {
            LogManager.UnregisterRemoteConsumer(remoteConsumer);
        }
        public static void EnableRemotePublishing(bool enable)
        {
            LogManager.EnableRemotePublishing(enable);
        }
        /// <summary>
        /// Splits the text using the active configuration's record and level-marker separators. The
        /// result therefore depends on the separators configured now, not on those in force when
        /// the message was written.
        /// </summary>
        public static bool TryParse(string formattedLogMessage, out LogMessage logMessageObject)
        {
            return LogManager.LogMessageFormater.TryParse(formattedLogMessage, LogManager.ActiveLoggingConfiguration.LogRecordSeparator, LogManager.ActiveLoggingConfiguration.LogLevelMarkerSeparator, out logMessageObject);
        }
    }
}
