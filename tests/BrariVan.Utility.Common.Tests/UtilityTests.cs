/*
 * Runs each common utility helper through a self-contained xUnit fact: argument parsing, value
 * checks and CSV, date and time-span text, unit-aware number formatting and parsing, in-place list
 * edits, a stopwatch, per-thread storage, a wildcard index, edit rollback, and INI and properties
 * file round trips. The facts share no fields. Several expected strings are built from the current
 * culture's decimal separator, so the asserts hold under any locale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace BrariVan.Utility.Common.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void CommandArgumentsParsePositionalNamedAndFlagArguments()
        {
            // The input covers each rule. A token with a name before '=' splits at its first '=',
            // so the value keeps the second '='. A token starting with '-' becomes a key, dash
            // included, with an empty value. "=x" has no name, so it is positional. Positional
            // keys count from "1" in order of appearance, so "out.tar" gets "3". Lookup with
            // "-FORCE" works only because of the case-insensitive comparer.
            CommandArgumentsDictionary arguments = CommandArguments.Parse(new[] { "archive", "Folder=/tmp/a=b", "-force", "=x", "out.tar" }, StringComparer.OrdinalIgnoreCase);

            Assert.Equal("archive", arguments["1"]);
            Assert.Equal("/tmp/a=b", arguments["folder"]);
            Assert.Equal("", arguments["-FORCE"]);
            Assert.Equal("=x", arguments["2"]);
            Assert.Equal("out.tar", arguments["3"]);
            // Null input yields an empty dictionary instead of an exception.
            Assert.Empty(CommandArguments.Parse(null));
            // Without a comparer the keys are case-sensitive, so "Folder" is not found as
            // "folder".
            Assert.False(CommandArguments.Parse(new[] { "Folder=a" }).ContainsKey("folder"));
            // Names that are equal under the comparer make Parse throw rather than letting the
            // later value win.
            Assert.Throws<ArgumentException>(() => CommandArguments.Parse(new[] { "a=1", "A=2" }, StringComparer.OrdinalIgnoreCase));
        }

        [Fact]
        public void ValueUtilityRulesAssertionsAndCsv()
        {
            Assert.True(ValueUtility.IsEmptyOrNullString("   "));
            Assert.True(ValueUtility.IsEmptyOrNullString(null));
            Assert.True(ValueUtility.IsNotEmptyOrNullString(" a "));
            Assert.True(ValueUtility.AreValuesEqual(null, null));
            Assert.False(ValueUtility.AreValuesEqual(null, 1));
            // Null is reported as undefined rather than throwing.
            Assert.False(ValueUtility.IsEnumValueDefined(typeof(DDFType), null));

            // The descriptive text is carried in ParamName, and that is the property this assert
            // checks.
            ArgumentNullException nullException = Assert.Throws<ArgumentNullException>(() => ValueUtility.AssertNotEmptyOrNullString("host", " "));
            Assert.Equal("Null value specified for string 'host'", nullException.ParamName);
            // Two nulls count as equal, so asserting inequality throws, and the null renders as
            // empty text in the message.
            Assert.Equal("Invalid argument value ''", Assert.Throws<ArgumentException>(() => ValueUtility.AssertValuesNotEqual(null, null)).Message);
            Assert.Equal("Value '9' not defined in enum 'BrariVan.Utility.Common.DDFType'", Assert.Throws<ArgumentException>(() => ValueUtility.AssertEnumValueDefined(typeof(DDFType), 9)).Message);
            Assert.Equal("Value '5' not in range [1-4]", Assert.Throws<ArgumentException>(() => ValueUtility.AssertValueIsInRange(5, 1, 4)).Message);
            // Reversed bounds (low 4, high 1) are rejected with their own message.
            Assert.StartsWith("Low end of range", Assert.Throws<ArgumentException>(() => ValueUtility.AssertValueIsInRange(5, 4, 1)).Message);
            ValueUtility.AssertValueIsInRange(4, 1, 4);

            // Each value is quoted, null becomes the [null] placeholder, and values are joined by
            // commas with no spaces.
            Assert.Equal("\"1\",\"[null]\",\"a\"", ValueUtility.GetValuesAsCSVString(1, null, "a"));
        }

        [Fact]
        public void DateUtilityFormatsAndParses()
        {
            DateTime time = new DateTime(2026, 3, 5, 14, 7, 9, 45);
            // Milliseconds are padded to three digits, so 45 ms prints as ".045".
            Assert.Equal("2026-03-05T14:07:09.045", DateUtility.GetTimeStamp(time));
            Assert.Equal(string.Empty, DateUtility.GetTimeStamp((DateTime?)null));

            DateTime parsed;
            // The default string drops milliseconds, so the round trip gives 14:07:09 without the
            // 45 ms.
            Assert.True(DateUtility.TryGetFromDefaultString(DateUtility.ToDefaultString(time), out parsed));
            Assert.Equal(new DateTime(2026, 3, 5, 14, 7, 9), parsed);
            Assert.False(DateUtility.TryGetFromDefaultString("not a date", out parsed));
            // A failed parse still assigns the out value, setting it to DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, parsed);

            // The day count is always shown. The fraction appears only when nonzero: 50 ms gives
            // ".050", and 90 s gives "0.00:01:30" with no fraction.
            Assert.Equal("1.02:03:04.050", DateUtility.FormatTimeSpan(new TimeSpan(1, 2, 3, 4, 50)));
            Assert.Equal("0.00:01:30", DateUtility.FormatTimeSpan(TimeSpan.FromSeconds(90)));

            Assert.Equal("14:07", DateUtility.ToShortTimeString(time));
            // A '.' separator between hour and minute is accepted, so "14.30" gives 14:30.
            Assert.Equal(new TimeSpan(14, 30, 0), DateUtility.FromShortTimeString("14.30").TimeOfDay);
            // DBNull yields today's date at midnight.
            Assert.Equal(DateTime.Now.Date, DateUtility.FromShortTimeString(DBNull.Value));
        }

        [Fact]
        public void NumericValueFormatterBothWays()
        {
            NumericValueFormatter formatter = new NumericValueFormatter();
            string decimalPoint = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Values under 1024 stay in Bytes. 1572864 is 1.5 × 1048576, which gives "1.5 MB" with
            // one decimal.
            Assert.Equal("512 Bytes", NumericValueFormatter.SizeWithUnits(512));
            Assert.Equal("1" + decimalPoint + "5 MB", NumericValueFormatter.SizeWithUnits(1572864));
            Assert.Equal(string.Empty, NumericValueFormatter.SizeWithUnits(""));
            // Speed input is in MHz: 2400 scales to 2.4 GHz, while 800 stays in MHz.
            Assert.Equal("2" + decimalPoint + "4 GHz", NumericValueFormatter.SpeedWithUnits(2400));
            Assert.Equal("800 MHz", NumericValueFormatter.SpeedWithUnits(800));
            Assert.Equal("100 Kbps", NumericValueFormatter.NetworkSpeedWithUnits(100));
            // Non-numeric text passes through unchanged instead of throwing.
            Assert.Equal("abc", NumericValueFormatter.NetworkSpeedWithUnits("abc"));

            Assert.Equal(3L * 1048576, formatter.Parse(NumericValueFormatter.SizeFormatString, "3 MB"));
            Assert.Equal(1572864L, formatter.Parse(NumericValueFormatter.SizeFormatString, NumericValueFormatter.SizeWithUnits(1572864)));
            Assert.Equal(2400L, formatter.Parse(NumericValueFormatter.SpeedFormatString, NumericValueFormatter.SpeedWithUnits(2400)));
            Assert.Equal(2L * 1099511627776, formatter.Parse(NumericValueFormatter.SizeFormatString, "2 tb"));
            // Speed units scale by 1000: 3 GHz parses to 3000 MHz, and 5 Mbps to 5000 Kbps.
            Assert.Equal(3000L, formatter.Parse(NumericValueFormatter.SpeedFormatString, "3 GHz"));
            Assert.Equal(5000L, formatter.Parse(NumericValueFormatter.NetworkSpeedFormatString, "5 Mbps"));
            Assert.Equal(40L, formatter.Parse(NumericValueFormatter.PrinterSpeedFormatString, "40 ppm"));
            Assert.Equal(600L, formatter.Parse(NumericValueFormatter.PrinterResolutionFormatString, "600 DPI"));
            // A format name the formatter does not know falls back to parsing a plain number.
            Assert.Equal(7L, formatter.Parse("other", "7"));

            // string.Format hands the ppm, dpi and size format names to the formatter. 2049 bytes
            // is about 2.001 KB, printed as "2.0 KB", and Replace strips the culture-dependent
            // ".0".
            Assert.Equal("40 ppm at 600 dpi, 2 KB", string.Format(formatter, "{0:ppm} at {1:dpi}, {2:size}", 40, 600, 2049).Replace(decimalPoint + "0 KB", " KB"));
            // Network speed keeps one decimal even for whole values, so 5000 prints as "5.0 Mbps".
            Assert.Equal("5" + decimalPoint + "0 Mbps", string.Format(formatter, "{0:networkspeed}", 5000));
        }

        [Fact]
        public void ListUtilityChangesTheFirstList()
        {
            IList list = new ArrayList { "a", "b", "a" };
            // SubtractLists edits and returns the first list itself. It removes only the first "a"
            // and ignores "z", which is absent.
            Assert.Same(list, ListUtility.SubtractLists(list, new ArrayList { "a", "z" }));
            Assert.Equal(new object[] { "b", "a" }, list);
            // Concatenation appends in place, taking the list from two items to three.
            ListUtility.ConcatenateLists(list, new ArrayList { 1 });
            Assert.Equal(3, list.Count);
            // The result is true only when the value was added; it is false when the value is
            // already present or the list is null.
            Assert.True(ListUtility.EnsureValueIsInList(list, "c"));
            Assert.False(ListUtility.EnsureValueIsInList(list, "c"));
            Assert.False(ListUtility.EnsureValueIsInList(null, "c"));
            Assert.Equal(new object[] { "b", "a", "c" }, ListUtility.SubtractLists(list, new ArrayList { 1 }));
        }

        [Fact]
        public void StopwatchMeasuresAndFreezesWhenStopped()
        {
            // The watch starts timing on construction.
            Stopwatch watch = new Stopwatch();
            Thread.Sleep(30);
            Assert.False(watch.IsStopped);
            // The 25 ms threshold under a 30 ms sleep leaves room for timer granularity.
            Assert.True(watch.ElapsedMillis() >= 25);

            // Passing true stops the watch and returns the reading at that moment, which stays
            // frozen while stopped.
            double stoppedAt = watch.ElapsedMillis(true);
            Assert.True(watch.IsStopped);
            Thread.Sleep(20);
            Assert.Equal(stoppedAt, watch.ElapsedMillis());
            // Elapsed() is the text of ElapsedTimeSpan(false).
            Assert.Equal(watch.ElapsedTimeSpan(false).ToString(), watch.Elapsed());

            // Continue resumes from the frozen reading instead of resetting it.
            watch.Continue();
            Thread.Sleep(20);
            Assert.True(watch.ElapsedMillis() > stoppedAt);
            // Restart returns the same watch, with its count reset near zero.
            Assert.True(watch.Restart().ElapsedSeconds() < 1);
        }

        [Fact]
        public void ThreadStorageKeepsEachThreadsValueUntilFreed()
        {
            ThreadStorage.SetData("key", "main");
            object other = "unset";
            // Values are per thread, so a new thread reads null for a key set only on the main
            // thread.
            Thread thread = new Thread(() => other = ThreadStorage.GetData("key"));
            thread.Start();
            thread.Join();

            Assert.Null(other);
            Assert.Equal("main", ThreadStorage.GetData("key"));
            // FreeData removes the calling thread's value, after which GetData returns null.
            ThreadStorage.FreeData("key");
            Assert.Null(ThreadStorage.GetData("key"));
        }

        [Fact]
        public void IndexElementExactWildcardAndFallbackLookups()
        {
            // "*" is the wildcard key. Add takes the value first and then the key path, and an
            // empty path sets the root value.
            IndexElement<string, string> index = new IndexElement<string, string>("test", "*");
            index.Add("root");
            index.Add("a", "A");
            index.Add("a-any", "A", "*");
            index.Add("a-b", "A", "B");
            index.Add("any-c", "*", "C");

            Assert.Equal("a-b", index.Get("A", "B"));
            // "X" has no exact child under "A", so the lookup uses A's wildcard child.
            Assert.Equal("a-any", index.Get("A", "X"));
            // A key beyond the deepest stored level is ignored, so the result stays "a-any".
            Assert.Equal("a-any", index.Get("A", "X", "Y"));
            Assert.Equal("a", index.Get("A"));
            Assert.Equal("any-c", index.Get("Z", "C"));
            Assert.Equal("any-c", index.Get(null, "C"));
            // The wildcard branch has no "D" and the wildcard node holds no value of its own, so
            // the lookup falls back to the root value.
            Assert.Equal("root", index.Get("Z", "D"));
            Assert.Equal("root", index.Get());
            // Adding to a path that already holds a value throws.
            Assert.Throws<ArgumentException>(() => index.Add("again", "A", "B"));
        }

        private class Person
        {
            private string _name = "Ann";
            private int _age = 30;

            public string Name { get { return _name; } set { _name = value; } }
            public int Age { get { return _age; } set { _age = value; } }
        }

        [Fact]
        public void EditableObjectHelperCachesChangesAndResets()
        {
            Person person = new Person();
            using (EditableObjectHelper helper = new EditableObjectHelper(person))
            {
                // The snapshot must be taken before the edits, because the reset restores both
                // properties from it.
                helper.CacheObjectStateBeforeEdit();
                person.Name = "Bob";
                person.Age = 41;
                helper.ResetToCachedObjectState();
            }

            Assert.Equal("Ann", person.Name);
            Assert.Equal(30, person.Age);
        }

        [Fact]
        public void INIHandlerWritesReadsAndDeletesTheTemporaryFile()
        {
            byte[] contents = Encoding.ASCII.GetBytes("[main]\r\nkey=value\r\n");
            // One call writes a temporary file and the other writes the given name. The unique
            // name keeps repeated runs from clashing.
            INIWrapper first = INIHandler.ConvertByteArrayToTemporaryFile("settings.ini", contents);
            INIWrapper second = INIHandler.ConvertByteArrayToFile("settings-" + Guid.NewGuid() + ".ini", contents);

            Assert.True(File.Exists(first.filename));
            // Reading back returns the exact bytes, CRLF line endings included.
            Assert.Equal(contents, INIHandler.ConvertINIFileToByteArray(first));
            Assert.Equal(contents, INIHandler.ConvertINIFileToByteArray(second));

            INIHandler.DeleteINIFile(first.filename);
            INIHandler.DeleteINIFile(second.filename);
            // Deleting an already deleted file does not throw.
            INIHandler.DeleteINIFile(second.filename);
            Assert.False(File.Exists(first.filename));
            Assert.False(File.Exists(second.filename));
        }

        [Fact]
        public void PropertiesFileWriteThenRead()
        {
            FileInfo file = new FileInfo(Path.GetTempFileName());
            // One value holds '=', ':', '/' and '?', and another is empty, so the test checks that
            // such text survives a write and read unchanged.
            Dictionary<string, string> properties = new Dictionary<string, string> { { "url", "http://h/?a=b" }, { "empty", "" } };

            PropertiesFile.Write(file, properties);
            IDictionary<string, string> read = PropertiesFile.Read(file);
            file.Delete();

            // Read returns exactly the written pairs, with no keys added or lost.
            Assert.Equal(properties, read);
        }
    }
}
