/*
 * Tests for the static Log facade: configuration from app settings, per-level and separate error
 * and fatal files, category and assembly filters, rollover, asynchronous writes, console, trace
 * and event-log sinks, in-process and remoting listeners, and parsing written lines back. Log is
 * process-wide state, so the assembly turns off test parallelism. Each test calls Log.Initialize
 * with its own configuration and leaves a console-free default in Dispose. Most tests write into a
 * per-test temporary folder and read lines back with Log.TryParse.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Runtime.Remoting.Channels;
using BrariVan.Utility.Common.Logging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrariVan.Utility.Common.Tests
{
    public class LoggingTests : IDisposable
    {
        private static readonly string EventLogFolder = Path.Combine(Path.GetTempPath(), "BrariVanEventLog-" + Guid.NewGuid());
        private readonly TemporaryDirectory _temp = TemporaryDirectory.Create();

        static LoggingTests()
        {
            // The event-log variable is set only when it is not already defined, so a value from
            // the environment wins. Otherwise event-log writes go to a fresh temporary folder for
            // this run.
            if (Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE") == null)
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + EventLogFolder);
            }
        }

        public void Dispose()
        {
            // Re-initialising before the folder is deleted lets the logger close the files it has
            // open there. It also leaves the next test a logger that writes nothing to the
            // console.
            Log.Initialize(new LoggingConfiguration { EnableConsoleOutput = false });
            _temp.Dispose();
        }

        private LoggingConfiguration NewConfiguration()
        {
            LoggingConfiguration configuration = new LoggingConfiguration();
            configuration.EnableConsoleOutput = false;
            configuration.EnableFileLogging = true;
            configuration.LogFilesFolderPath = _temp.Directory.FullName;
            configuration.LogFileRootName = "Test";
            configuration.EnableInfoLogging = true;
            configuration.EnableDebugLogging = true;
            configuration.EnableWarnLogging = true;
            configuration.EnableTimingLogging = true;
            return configuration;
        }

        private string[] LogLines(string fileName)
        {
            string path = Path.Combine(_temp.Directory.FullName, fileName);
            // A missing file returns an empty array, so a test can assert that nothing was
            // written.
            return File.Exists(path) ? File.ReadAllLines(path).Where(line => line.StartsWith("20")).ToArray() : new string[0];
        }

        private static LogMessage Parse(string line)
        {
            LogMessage message;
            Assert.True(Log.TryParse(line, out message), line);
            return message;
        }

        [Fact]
        public void InitializeFromAppSettingsWritesEveryLevelToTheConfiguredFiles()
        {
            string rootPath = "/tmp/BrariVanUtilityCommonTests/AppSettings-" + Process.GetCurrentProcess().ProcessName;
            // The fixed paths come from the test's app settings. The old files are deleted first
            // so that line positions count from this run only.
            File.Delete(rootPath + ".log");
            File.Delete(rootPath + "-FATAL.log");

            Log.Initialize();
            LoggingConfiguration configuration = Log.ActiveLoggingConfiguration;
            Assert.Equal(rootPath + ".log", configuration.LogFileFullPath);
            Assert.Equal(2000000, configuration.LogFileRolloverBytes);
            Assert.Equal(3, configuration.NumberOfRolloverFiles);
            Assert.False(configuration.IsConsoleOutputEnabled);
            Assert.True(Log.IsTraceLoggingEnabled && Log.IsDebugLoggingEnabled && Log.IsTimingLoggingEnabled);

            LoggingCategory category = new LoggingCategory("Db");
            LoggingMarker marker = new LoggingMarker("Step");
            Stopwatch trace = Log.TraceIn(category, "trace {0}", "in");
            Log.Info(marker, category, "info {0}", 1);
            Log.InfoForce("info forced");
            Log.Debug(category, "debug");
            Log.Warn(new InvalidOperationException("warned"), "warn");
            Log.WarnForce(marker, "warn forced");
            Log.Timing(Log.TimingWatch(), "timing");
            // "{0" is a malformed format string. The expected message is the raw text followed by
            // the arguments in brackets, so logging does not throw.
            Log.Error("error {0", 1);
            Log.Fatal(category, new ArgumentException("fatal exception"));
            Log.TraceOut(category, trace);
            // A LogErrorMessage is written as its fields joined by " || " without the usual
            // prefix, and it is expected as line index 9.
            Log.LogManager.Log(new LogErrorMessage("source", "activity", "serial", "en-US", "user", DateTime.Now, "E1", "summary", "description", "stack"));

            string[] lines = File.ReadAllLines(rootPath + ".log").Where(line => line.Contains(" || ")).ToArray();
            LogMessage[] messages = lines.Take(9).Select(Parse).ToArray();
            Assert.Equal(new[] { "TRACE", "INFO", "INFO", "DEBUG", "WARN", "WARN", "TIME", "ERROR", "TRACE" }, messages.Select(message => message.Level.ToString()));
            Assert.Equal("In", messages[0].LevelMarker);
            Assert.Equal("trace in", messages[0].Message);
            Assert.Equal("Step", messages[1].LevelMarker);
            Assert.Equal("Db", messages[1].Category);
            Assert.Equal("info 1", messages[1].Message);
            Assert.Equal(GetType().FullName + ".InitializeFromAppSettingsWritesEveryLevelToTheConfiguredFiles", messages[1].Originator);
            Assert.Equal("warned", messages[4].ExceptionMessage);
            Assert.StartsWith("System.InvalidOperationException: warned", messages[4].ExceptionDetails);
            Assert.NotEmpty(messages[6].Timing);
            Assert.Equal("error {0 [1, ]", messages[7].Message);
            Assert.Equal("Out", messages[8].LevelMarker);
            Assert.True(TimeSpan.Parse(messages[8].Timing) >= TimeSpan.Zero);
            Assert.Equal("source || activity || serial || en-US || user || E1 || summary || description || stack", lines[9]);

            // Fatal messages go to their own "-FATAL" file, which is expected to hold exactly one
            // record.
            string fatal = File.ReadAllLines(rootPath + "-FATAL.log").Single(line => line.Contains(" || "));
            Assert.Equal("fatal exception", Parse(fatal).ExceptionMessage);
        }

        [Fact]
        public void AppSettingsEmailValuesReachTheNotificationOfTheirLevel()
        {
            Log.Initialize();
            LoggingConfiguration configuration = Log.ActiveLoggingConfiguration;
            Assert.Equal("operations@example.com", configuration.EmailOnFatalToAddress);
            Assert.Equal("fatal@example.com", configuration.EmailOnFatalFromAddress);
            Assert.Equal("Fatal", configuration.EmailOnFatalSubject);
            Assert.Equal("errors@example.com", configuration.EmailOnErrorFromAddress);
            Assert.Null(configuration.EmailOnErrorToAddress);

            // Error has no recipient, so nothing is sent; Fatal reaches the SMTP client, which
            // Mono refuses for default credentials.
            Log.LogManager.Log(new LogMessage(LoggingLevel.Error, null, null, "error", null, null, null, null));
            Assert.NotNull(Record.Exception(() => Log.LogManager.Log(new LogMessage(LoggingLevel.Fatal, null, null, "fatal", null, null, null, null))));
        }

        [Fact]
        public void EmailSettingsAreReadForTheirOwnLevelOnly()
        {
            LoggingConfiguration configuration = NewConfiguration();
            configuration.EnableEmailOnErrorLevel = true;
            configuration.EnableEmailOnFatalLevel = true;
            configuration.EmailOnErrorFromAddress = "errors@example.com";
            configuration.EmailOnErrorToAddress = "operations@example.com";
            Log.Initialize(configuration);

            // Only the Error notification has both addresses, so it is the one that reaches the
            // mail client and throws. Fatal, enabled but without addresses, sends nothing.
            Assert.NotNull(Record.Exception(() => Log.LogManager.Log(new LogMessage(LoggingLevel.Error, null, null, "error", null, null, null, null))));
            Log.LogManager.Log(new LogMessage(LoggingLevel.Fatal, null, null, "fatal", null, null, null, null));

            Log.ActiveLoggingConfiguration.EnableEmailOnErrorLevel = false;
            Log.LogManager.Log(new LogMessage(LoggingLevel.Error, null, null, "error", null, null, null, null));
            // The count of 3 covers both Error messages and the Fatal one. Each record still
            // reaches the file, even when its e-mail attempt throws.
            Assert.Equal(3, LogLines("Test.log").Length);
        }

        [Fact]
        public void CategoryAndAssemblyFiltersEachRestrictWhenTheOtherIsOff()
        {
            LoggingConfiguration configuration = NewConfiguration();
            // "INFO-Db" is expected to enable Info only for the Db category, and "ERROR" adds a
            // separate error-level file. The Single check after Initialize shows that Initialize
            // did not add to the filter list.
            configuration.LoggingCategoriesFilterCollection.Add("INFO-Db");
            configuration.LoggingFilesPerLevelsFilerCollection.Add("ERROR");
            Log.Initialize(configuration);
            Assert.Single(configuration.LoggingCategoriesFilterCollection);

            Assert.True(Log.IsInfoLoggingEnabledForCategory("Db"));
            Assert.False(Log.IsInfoLoggingEnabledForCategory("Net"));
            Assert.False(Log.IsInfoLoggingEnabledForCategory((string)null));
            Assert.False(Log.IsDebugLoggingEnabledForCategory("Net"));
            Assert.False(Log.IsWarnLoggingEnabledForCategory("Net"));
            Assert.False(Log.IsTimingLoggingEnabledForCategory("Net"));
            Log.Info(new LoggingCategory("Db"), "written");
            Log.Info(new LoggingCategory("Net"), "not written");
            // Both this message and the Net one are filtered out, because an uncategorised message
            // fails the category filter.
            Log.Info("not written");

            // With an assembly filter that names another assembly, the category filter still
            // decides. Once all categories are enabled, Info from this assembly is expected to
            // stop.
            Log.EnableAssemblyFiltering(LoggingLevel.Info, "Other.Assembly");
            Assert.True(Log.IsInfoLoggingEnabledForCategory("Db"));
            Assert.False(Log.IsInfoLoggingEnabledForCategory("Net"));

            Log.EnableAllCategoriesLogging();
            Assert.False(Log.IsInfoLoggingEnabled);
            Assert.False(Log.IsInfoLoggingEnabledForCategory("Db"));

            // The assembly filter for this assembly lets Net through but applies only to Info, and
            // the test expects Warn to read as off meanwhile. Removing the last assembly from the
            // filter turns Info off until EnableAllAssembliesLogging.
            Log.EnableAssemblyFiltering(LoggingLevel.Info, GetType().Assembly.GetName().Name);
            Assert.True(Log.IsInfoLoggingEnabledForCategory("Net"));
            Assert.False(Log.IsWarnLoggingEnabled);
            Log.DisableAssemblyFiltering(LoggingLevel.Info, GetType().Assembly.GetName().Name);
            Assert.False(Log.IsInfoLoggingEnabled);
            Log.EnableAllAssembliesLogging();
            Assert.True(Log.IsInfoLoggingEnabledForCategory("Net"));

            Log.EnableTraceLogging = true;
            Log.EnableCategoryFiltering(LoggingLevel.Trace, "Db");
            Assert.True(Log.IsTraceLoggingEnabledForCategory("Db"));
            Assert.False(Log.IsTraceLoggingEnabledForCategory("Net"));
            Log.DisableCategoryFiltering(LoggingLevel.Trace, "Db");
            Assert.Equal(0, Log.NumberOfCategoriesEnabledToLog);

            // Of everything logged above, only the first Db message is expected in the file.
            Assert.Equal(new[] { "written" }, LogLines("Test.log").Select(line => Parse(line).Message));
        }

        [Fact]
        public void ResetRestoresTheOriginalConfigurationEachTime()
        {
            Log.Initialize(NewConfiguration());

            // Two passes show that reset restores the values captured at Initialize each time, not
            // just once. The Original* values reflect the configuration, which has Trace off.
            for (int i = 0; i < 2; i++)
            {
                Log.EnableLevel(LoggingLevel.Info, false);
                Log.EnableWarnLogging = false;
                Assert.False(Log.IsLevelEnabled(LoggingLevel.Info));
                Assert.True(Log.OriginalInfoLevelEnabledValue);
                Assert.True(Log.OriginalWarnLevelEnabledValue);
                Assert.False(Log.OriginalTraceLevelEnabledValue);

                Log.ResetLoggingConfiguration();
                Assert.True(Log.IsInfoLoggingEnabled);
                Assert.True(Log.IsWarnLoggingEnabled);
            }
        }

        [Fact]
        public void FileRollsOverKeepingTheConfiguredNumberOfFilesInOrder()
        {
            LoggingConfiguration configuration = NewConfiguration();
            configuration.LogFileRolloverBytes = 1000;
            configuration.NumberOfRolloverFiles = 2;
            Log.Initialize(configuration);

            string text = new string('x', 1000);
            for (int i = 0; i < 3500; i++)
            {
                Log.Info("{0} {1}", i, text);
            }

            string[] names = Directory.GetFiles(_temp.Directory.FullName).Select(Path.GetFileName).OrderBy(name => name).ToArray();
            Assert.Equal(new[] { "Test.01", "Test.02", "Test.log" }, names);
            int[] firstNumbers = new[] { "Test.02", "Test.01", "Test.log" }.Select(name => int.Parse(Parse(LogLines(name)[0]).Message.Split(' ')[0])).ToArray();
            Assert.True(firstNumbers[0] < firstNumbers[1] && firstNumbers[1] < firstNumbers[2]);
            Assert.Equal(3499, int.Parse(Parse(LogLines("Test.log").Last()).Message.Split(' ')[0]));
            Assert.True(new FileInfo(Path.Combine(_temp.Directory.FullName, "Test.01")).Length >= 1000000);
        }

        [Fact]
        public void AsynchronousFileWritesAreCompleteAfterDispose()
        {
            LoggingConfiguration configuration = NewConfiguration();
            configuration.EnableAsynchronousFileWrites = true;
            configuration.LoggingFilesPerLevelsFilerCollection.Add("ERROR");
            Log.Initialize(configuration);

            for (int i = 0; i < 3000; i++)
            {
                Log.Info("line {0}", i);
            }
            Log.Error("last");
            // Disposing the log manager is expected to flush every queued asynchronous write.
            // Initialize with a default configuration then switches away from the test's files
            // before they are read.
            Log.LogManager.Dispose();
            Log.Initialize(new LoggingConfiguration());

            // All 3000 lines must be present and in the order they were logged, and the separate
            // error file must hold only "last".
            Assert.Equal(Enumerable.Range(0, 3000).Select(i => "line " + i), LogLines("Test.log").Select(line => Parse(line).Message));
            Assert.Equal("last", Parse(LogLines("Test-ERROR.log").Single()).Message);
        }

        [Fact]
        public void ConsoleAndTraceSinksWriteEachMessage()
        {
            StringWriter console = new StringWriter();
            StringWriter trace = new StringWriter();
            TextWriter originalOut = System.Console.Out;
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            System.Console.SetOut(console);
            try
            {
                LoggingConfiguration configuration = NewConfiguration();
                configuration.EnableFileLogging = false;
                configuration.EnableConsoleOutput = true;
                configuration.EnableTraceOutput = true;
                Log.Initialize(configuration);
                Log.Info("to the sinks");
                Log.ConsoleWrite("console {0}", 1);
                Log.TraceWrite("trace {0}", 2);
                // Disposing flushes both sinks before the captured text is checked. The finally
                // block restores Console.Out and removes the listener so that other tests are
                // unaffected.
                Log.LogManager.Dispose();
            }
            finally
            {
                System.Console.SetOut(originalOut);
                Trace.Listeners.Remove(listener);
            }

            Assert.Contains("| INFO  |  |  | to the sinks |", console.ToString());
            Assert.Contains("console 1", console.ToString());
            Assert.Contains("| INFO  |  |  | to the sinks |", trace.ToString());
            Assert.Contains("trace 2", trace.ToString());
        }

        [Fact]
        public void WindowsEventIsWrittenUnderTheLastPartOfTheSourceName()
        {
            LoggingConfiguration configuration = NewConfiguration();
            Log.Initialize(configuration);
            // A fresh GUID keeps entries from earlier runs from matching. Because EndsWith would
            // also match the "disabled" message, Single proves that message was never written
            // while event logging was off.
            string message = "event " + Guid.NewGuid();
            Log.LogWindowsEvent(EventLogEntryType.Warning, "disabled " + message, "My.Tool.Source");
            Log.ActiveLoggingConfiguration.EnableWindowsEventsLogging = true;
            Log.LogWindowsEvent(EventLogEntryType.Warning, message, "My.Tool.Source");

            EventLogEntry[] entries = new EventLog(LoggingConstants.DefaultWindowsEventLogCategory).Entries.Cast<EventLogEntry>().Where(entry => entry.Message.EndsWith(message)).ToArray();
            Assert.Equal(message, entries.Single().Message);
            // The source name is expected to be cut to its last dot-separated part, "Source".
            Assert.Equal("Source", entries[0].Source);
            Assert.Equal(EventLogEntryType.Warning, entries[0].EntryType);
        }

        [Fact]
        public void EventLoggingListenerCollectsByLevelWithItsFilter()
        {
            Log.Initialize(NewConfiguration());
            // The "keep" filter and the 5000 ms timeout are passed to Create. "drop" is not
            // collected, and nothing logged after StopListening is collected either.
            EventLoggingListener listener = EventLoggingListener.Create(new StringList { "keep" }, 5000);
            Log.Info("keep 1");
            Log.Warn("keep {0}", 2);
            Log.Info("drop");
            Log.Error(new Exception("keep exception"));
            listener.StopListening();
            Log.Info("keep after");

            Assert.Equal(new[] { "keep 1" }, listener.MessagesByLevelClone[LoggingLevel.Info].Select(message => message.Message));
            Assert.Equal(1, listener.MessagesForLevelCount(LoggingLevel.Warn));
            Assert.Equal("keep exception", listener.MessagesByLevelClone[LoggingLevel.Error][0].ExceptionMessage);
            Assert.False(listener.HasMessagesForLevel(LoggingLevel.Debug));
            listener.Dispose();
            // Dispose is expected to clear the collected messages.
            Assert.False(listener.HasMessages);

            EventLoggingListener silent = EventLoggingListener.Create(null, 200);
            Log.EnableEventPublishing(false);
            // With event publishing switched off, StopListening is expected to time out, here
            // after 200 ms.
            Assert.Throws<TimeoutException>(() => silent.StopListening());

            EventHandler<EventPublisherLoggerEventArgs> failing = (sender, args) => { throw new InvalidOperationException(); };
            Log.LogMessagePublished += failing;
            DateTime start = DateTime.Now;
            Assert.Throws<TimeoutException>(() => EventLoggingListener.Create(null, 300));
            Log.LogMessagePublished -= failing;
            // The elapsed-time bound checks that Create with a throwing handler gives up within
            // its 300 ms timeout rather than hanging.
            Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(5));
            Assert.False(Log.IsEventPublishingEnabled);
        }

        private class ChannelConsumer : RemoteConsumer
        {
            public override void ReceiveMessage(string message)
            {
                throw new InvalidOperationException();
            }
        }

        [Fact]
        public void RemoteLoggingListenerReceivesOverEachChannelType()
        {
            Log.Initialize(NewConfiguration());
            int port = 39011;
            // Each channel type listens on its own port, and the channel is unregistered at the
            // end of each pass so the next pass can register under the same name.
            foreach (RemoteConsumerChannelType channelType in new[] { RemoteConsumerChannelType.IPC, RemoteConsumerChannelType.TCP, RemoteConsumerChannelType.HTTP })
            {
                RemoteLoggingListener listener = RemoteLoggingListener.Create(null, port++, channelType, 5000);
                Assert.NotEmpty(((IChannelReceiver)ChannelServices.GetChannel(RemoteLoggingListener.LoggingChannelName)).GetUrlsForUri("Log"));
                Log.Warn("remote {0}", channelType);
                listener.StopListening();
                Log.Warn("after {0}", channelType);

                Assert.Equal("remote " + channelType, listener.MessagesByLevelClone[LoggingLevel.Warn].Single().Message);
                ChannelServices.UnregisterChannel(ChannelServices.GetChannel(RemoteLoggingListener.LoggingChannelName));
            }

            ChannelConsumer consumer = new ChannelConsumer();
            Log.RegisterRemoteConsumer(consumer);
            DateTime start = DateTime.Now;
            // The registered consumer throws for every message, so creating the listener is
            // expected to time out within the bound. Remote publishing is expected to be off
            // afterwards.
            Assert.Throws<TimeoutException>(() => RemoteLoggingListener.Create(null, port, RemoteConsumerChannelType.IPC, 300));
            Log.UnregisterRemoteConsumer(consumer);
            Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(5));
            Assert.False(Log.IsRemotePublishingEnabled);
            ChannelServices.UnregisterChannel(ChannelServices.GetChannel(RemoteLoggingListener.LoggingChannelName));

            consumer.RegisterChannel(RemoteConsumerChannelType.TCP, "TestChannel", port);
            int channelCount = ChannelServices.RegisteredChannels.Length;
            // A second registration under the name "TestChannel" is expected to add no channel.
            consumer.RegisterChannel(RemoteConsumerChannelType.HTTP, "TestChannel", port + 1);
            Assert.Equal(channelCount, ChannelServices.RegisteredChannels.Length);
            ChannelServices.UnregisterChannel(ChannelServices.GetChannel("TestChannel"));
            // The TCP registration on port 0 under the name "Other" is expected to throw exactly
            // Exception, and a negative port is expected to be rejected with ArgumentException.
            Assert.Throws<Exception>(() => consumer.RegisterChannel(RemoteConsumerChannelType.TCP, "Other", 0));
            Assert.Throws<ArgumentException>(() => RemoteLoggingListener.Create(null, -1));
        }

        [Fact]
        public void TryParseReadsLinesWrittenWithDefaultAndCustomSeparators()
        {
            LoggingConfiguration configuration = NewConfiguration();
            Log.Initialize(configuration);
            Log.Warn(new LoggingMarker("Mark"), new LoggingCategory("Net"), "default");
            LogMessage message = Parse(LogLines("Test.log").Single());
            Assert.Equal(LoggingLevel.Warn, message.Level);
            Assert.Equal("Mark", message.LevelMarker);
            Assert.Equal("Net", message.Category);
            Assert.Equal("default", message.Message);
            Assert.Equal(SystemUtility.CurrentThreadId, message.ThreadId);

            configuration = NewConfiguration();
            configuration.LogFileRootName = "Custom";
            // Custom separators must round-trip through TryParse, including a message that itself
            // contains "|".
            configuration.LogRecordSeparator = " || ";
            configuration.LogLevelMarkerSeparator = " :: ";
            Log.Initialize(configuration);
            Log.Info(new LoggingMarker("Mark"), "a | b");
            message = Parse(LogLines("Custom.log").Single());
            Assert.Equal(LoggingLevel.Info, message.Level);
            Assert.Equal("Mark", message.LevelMarker);
            Assert.Equal("a | b", message.Message);

            LogMessage failed;
            // A line with too few fields makes TryParse return false and set its output to null.
            Assert.False(Log.TryParse("too || short", out failed));
            Assert.Null(failed);

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under the tr-TR culture, upper-casing "info" yields a dotted capital I. Parsing is
            // expected to ignore culture and surrounding spaces.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                Assert.Equal(LoggingLevel.Info, LoggingLevel.Parse(" info "));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
