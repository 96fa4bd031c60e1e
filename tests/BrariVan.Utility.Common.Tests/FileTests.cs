/*
 * File-related utility tests: temporary directories, XML editing, directory copy and compare, two
 * tab-separated legacy file adapters, TAR creation checked with the system tar tool, and e-mail
 * argument checks. Each test instance gets its own TemporaryDirectory, which xUnit disposes after
 * the test. PathOf and WriteFile build every path inside it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using BrariVan.Utility.Common.tar;
using Xunit;

namespace BrariVan.Utility.Common.Tests
{
    public class FileTests : IDisposable
    {
        private readonly TemporaryDirectory _temp = TemporaryDirectory.Create();

        public void Dispose()
        {
            _temp.Dispose();
        }

        private string PathOf(string name)
        {
            return Path.Combine(_temp.Directory.FullName, name);
        }

        private FileInfo WriteFile(string name, string contents)
        {
            // Parent folders are created first, so names such as "src/sub/c.txt" can be written in
            // one call.
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(name)));
            File.WriteAllText(PathOf(name), contents);
            return new FileInfo(PathOf(name));
        }

        [Fact]
        public void TemporaryDirectoryIsCreatedAndRemovedOnDispose()
        {
            TemporaryDirectory directory = TemporaryDirectory.Create();
            File.WriteAllText(Path.Combine(directory.Directory.FullName, "a.txt"), "a");
            Directory.CreateDirectory(Path.Combine(directory.Directory.FullName, "sub"));
            Assert.True(directory.Directory.Exists);

            // Disposing twice must not throw, and the directory must be gone afterwards even
            // though it held a file and a subfolder.
            directory.Dispose();
            directory.Dispose();

            Assert.False(Directory.Exists(directory.Directory.FullName));
        }

        [Fact]
        public void XmlUtilityEditsFiles()
        {
            FileInfo file = WriteFile("config.xml", "<config><!-- note --><app name=\"a\" mode=\"x\">hello world</app><item mode=\"x\"/><list/></config>");
            FileInfo other = WriteFile("other.xml", "<other><first/></other>");

            Assert.True(XmlUtility.IsDefined(file, "/config/app"));
            Assert.False(XmlUtility.IsDefined(file, "/config/none"));
            Assert.Equal("hello world", XmlUtility.ReadElementText(file, "/config/app"));
            XmlUtility.UpdateElementText(file, "/config/app", "hello there");
            // The search is case-insensitive, so "THERE" matches "there". The expected text keeps
            // "$1" exactly as written.
            XmlUtility.ReplaceInElementText(file, "/config/app", "THERE", "$1 all", RegexOptions.IgnoreCase);
            Assert.Equal("hello $1 all", XmlUtility.ReadElementText(file, "/config/app"));

            XmlUtility.UpdateAttribute(file, "/config/app/@name", "b");
            // The path selects an element rather than an attribute, and UpdateAttribute is
            // expected to reject it with ArgumentException.
            Assert.Throws<ArgumentException>(() => XmlUtility.UpdateAttribute(file, "/config/app", "c"));
            // "//@mode" matches the attribute on both app and item, and both are updated.
            XmlUtility.UpdateAttributes(file, "//@mode", "y");
            XmlUtility.CreateAttribute(file, "/config/list", "size", "2");
            Assert.Equal("b", XmlUtility.ReadAttribute(file, "/config/app/@name"));
            Assert.Equal("2", XmlUtility.ReadAttribute(file, "/config/list/@size"));

            XmlUtility.AppendChild(file, "/config/list", "<entry id=\"1\"/>");
            XmlUtility.AppendChildElement(file, "/config/list", "entry", "two");
            // entry[1] counts only entry children. "<first/>" goes before it, and the InsertChild
            // call below without a position places "<last/>" after the second entry.
            XmlUtility.InsertChild(file, "/config/list/entry[1]", "<first/>", XmlUtility.InsertPositonType.InsertBefore);
            XmlUtility.InsertChild(file, "/config/list/entry[2]", "<last/>");
            XmlUtility.DeleteNode(file, "/config/item");
            // Deleting a node that does not exist is expected to do nothing rather than throw.
            XmlUtility.DeleteNode(file, "/config/none");

            XmlDocument document = XmlUtility.Load(file);
            XmlComment comment;
            // The comment is matched by " note" with its leading space and not by "other".
            // DeleteComment below is given "note" without the space.
            Assert.True(XmlUtility.TryGetComment(document, "/config", " note", out comment));
            Assert.False(XmlUtility.TryGetComment(document, "/config", "other", out comment));
            XmlUtility.DeleteComment(file, "note");

            // A move to a missing target must fail and leave the source node in place, as the
            // IsDefined check right after confirms.
            Assert.ThrowsAny<Exception>(() => XmlUtility.MoveNode(file, "/config/app", other, "/other/none"));
            Assert.True(XmlUtility.IsDefined(file, "/config/app"));
            XmlUtility.MoveNode(file, "/config/app", other, "/other/first");

            Assert.Equal("<config><list size=\"2\"><first /><entry id=\"1\" /><entry>two</entry><last /></list></config>", XmlUtility.Load(file).OuterXml);
            // The moved node is expected to become a sibling placed after /other/first, not a
            // child of it.
            Assert.Equal("<other><first /><app name=\"b\" mode=\"y\">hello $1 all</app></other>", XmlUtility.Load(other).OuterXml);
        }

        [Fact]
        public void FileSystemUtilityCopiesComparesAndDeletes()
        {
            WriteFile("src/a.txt", "a");
            WriteFile("src/b.log", "b");
            WriteFile("src/sub/c.txt", "c");
            WriteFile("src/skip/d.txt", "d");
            FileInfo existing = WriteFile("dst/a.txt", "old");
            // The read-only destination file must still be overwritten, because the overwrite flag
            // passed below is true.
            existing.IsReadOnly = true;
            DirectoryInfo source = new DirectoryInfo(PathOf("src"));
            DirectoryInfo destination = new DirectoryInfo(PathOf("dst"));

            // Only "*.txt" files are copied, and the exclusion is given as "SRC/skip" in upper
            // case. The skip folder is still created in the destination but stays empty, while
            // b.log is not copied.
            FileSystemUtility.CopyDirectory(source, destination, true, "*.txt", new[] { PathOf("SRC/skip") });

            Assert.Equal("a", File.ReadAllText(PathOf("dst/a.txt")));
            Assert.False(File.Exists(PathOf("dst/b.log")));
            Assert.Equal("c", File.ReadAllText(PathOf("dst/sub/c.txt")));
            Assert.True(FileSystemUtility.IsEmpty(new DirectoryInfo(PathOf("dst/skip"))));
            // Containment is expected to ignore case ("SRC" against "src"). "src2" is not inside
            // "src" even though it starts with the same text.
            Assert.True(FileSystemUtility.DoesDirectoryContainPath(source, new FileInfo(PathOf("SRC/sub/c.txt"))));
            Assert.False(FileSystemUtility.DoesDirectoryContainPath(destination, new FileInfo(PathOf("src/a.txt"))));
            Assert.False(FileSystemUtility.DoesDirectoryContainPath(source, new FileInfo(PathOf("src2/a.txt"))));
            Assert.Equal(Path.Combine("sub", "c.txt"), FileSystemUtility.CreateRelativePath(source, new FileInfo(PathOf("src/sub/c.txt"))));

            FileSystemUtility.CleanDirectory(source);
            Assert.True(FileSystemUtility.IsEmpty(source));
            FileSystemUtility.DeleteDirectory(destination);
            Assert.False(destination.Exists);
            Assert.False(FileSystemUtility.TryDeleteFile(new FileInfo(PathOf("none.txt"))));

            List<string> names = new List<string> { "a.txt", "a - Copy.txt", "a - Copy (2).txt" };
            // "a.txt", "a - Copy.txt" and "a - Copy (2).txt" are all taken, so the next free name
            // is "a - Copy (3).txt". A name not in the list is returned unchanged.
            Assert.Equal("a - Copy (3).txt", FileSystemUtility.GetUniqueFileName("a.txt", names));
            Assert.Equal("b.txt", FileSystemUtility.GetUniqueFileName("b.txt", names));
        }

        [Fact]
        public void LegacyTranslatTXTAdapterLoadsGetsSetsAndSaves()
        {
            Encoding windows1252 = Encoding.GetEncoding(1252);
            string file = PathOf("translat.txt");
            // Each line is a key followed by tab-separated translations. The "short" row holds
            // only one translation, so lookups past its end can be tested. The encoding is passed
            // on both write and read so that the accented character round-trips.
            File.WriteAllText(file, "hello\tHello\tBonjour\tOl\u00e1\tHallo\tHola\r\nshort\tShort\r\n", windows1252);

            LegacyTranslatTXTAdapter adapter;
            using (FileStream stream = File.OpenRead(file))
            {
                adapter = new LegacyTranslatTXTAdapter(stream);
            }

            Assert.Equal("Ol\u00e1", adapter.getTranslation("hello", 3));
            Assert.Equal("Bonjour", adapter.getTranslation("hello", "fr-FR"));
            Assert.Equal("Hello", adapter.getTranslation("hello", 0));
            // A missing key, a row too short for the requested language, or an unknown culture is
            // expected to return the key itself.
            Assert.Equal("missing", adapter.getTranslation("missing", "de-DE"));
            string translation;
            Assert.False(adapter.TryGetTranslation("missing", 1, out translation));
            Assert.Equal("short", adapter.getTranslation("short", "de-DE"));
            Assert.Equal("hello", adapter.getTranslation("hello", "xx-XX"));

            adapter.setTranslation("hello", "it-IT", "Ciao");
            // Setting an empty string at index 2 is not expected to remove Bonjour: the reloaded
            // file still returns it at that index.
            adapter.setTranslation("hello", 2, "");
            adapter.setTranslation("new", "es-ES", "Nuevo");
            using (FileStream stream = File.Create(file))
            {
                adapter.SaveStream(stream);
            }

            Assert.Contains("Ol\u00e1", File.ReadAllText(file, windows1252));
            LegacyTranslatTXTAdapter reloaded = new LegacyTranslatTXTAdapter(file);
            // Opening the file with FileShare.None succeeds only if the constructor that takes a
            // path has closed it.
            File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            Assert.Equal("Ciao", reloaded.getTranslation("hello", "xx-XX"));
            Assert.Equal("Bonjour", reloaded.getTranslation("hello", 2));
            Assert.Equal("Nuevo", reloaded.getTranslation("new", "en-US"));
        }

        [Fact]
        public void LegacyBrarivanDDFAdapterLoadsSetsAndSaves()
        {
            // Each row is tab-separated: table, column, type, required flag, default, then further
            // fields. Entries are looked up as "TABLE.COLUMN". The test expects upper-case "TRUE"
            // to mark an entry as required and lower-case "true" not to.
            MemoryStream input = new MemoryStream(Encoding.ASCII.GetBytes("ORDERS\tTOTAL\tFLOAT\tTRUE\t0\t\t\t\r\nORDERS\tNOTE\tMEMO\ttrue\t\t\t\t\r\n"));
            LegacyBrarivanDDFAdapter adapter = new LegacyBrarivanDDFAdapter(input);

            DDFEntry total = adapter.getDDFEntry("ORDERS.TOTAL");
            Assert.True(total.Required);
            Assert.Equal("FLOAT", total.DDFtype);
            Assert.False(adapter.getDDFEntry("ORDERS.NOTE").Required);
            Assert.Null(adapter.getDDFEntry("ORDERS.NONE"));

            // Table and column are given in lower case and the default as "  n/a ". The saved row
            // is expected in upper case with the default trimmed to "n/a".
            adapter.setDDFEntry(new DDFEntry("orders", "name", DDFType.String, true, "  n/a ", 1, null));
            // Setting an existing key replaces that entry, so NOTE comes back with MaxVal "200".
            adapter.setDDFEntry(new DDFEntry("ORDERS", "NOTE", DDFType.Memo, false, null, null, 200));
            MemoryStream output = new MemoryStream();
            adapter.SaveStream(output);
            output.Position = 0;
            LegacyBrarivanDDFAdapter reloaded = new LegacyBrarivanDDFAdapter(output);

            Assert.Equal("ORDERS\tNAME\tSTRING\tTRUE\tn/a\t1\t\t", reloaded.getDDFEntry("ORDERS.NAME").ToString());
            Assert.Equal("200", reloaded.getDDFEntry("ORDERS.NOTE").MaxVal);
            Assert.Equal("0", reloaded.getDDFEntry("ORDERS.TOTAL").Defaultvalue);

            // The constructors are expected to reject a tab inside a value, the Unknown type, a
            // blank table name, and a row with too few fields, each with its own exception type.
            Assert.Throws<InvalidOperationException>(() => new DDFEntry("T", "C", DDFType.String, false, "a\tb", null, null));
            Assert.Throws<ArgumentException>(() => new DDFEntry("T", "C", DDFType.Unknown, false, null, null, null));
            Assert.Throws<ArgumentNullException>(() => new DDFEntry(" ", "C", DDFType.String, false, null, null, null));
            Assert.Throws<IndexOutOfRangeException>(() => new DDFEntry("T\tC\tSTRING"));
        }

        [Fact]
        public void TARArchiveIsReadByTheSystemTar()
        {
            WriteFile("site/a.txt", "alpha");
            WriteFile("site/sub/b.bin", new string('b', 1000));
            // Together with the prefix, the deep path is longer than 100 characters, which is the
            // size of the name field in a TAR header. The system tar must still list and extract
            // it intact.
            string deep = "site/sub/" + new string('d', 60) + "/" + new string('e', 60);
            WriteFile(deep + "/c.txt", "c");
            string archive = PathOf("site.tar");

            TARArchive.createArchive(PathOf("site"), archive);

            string listing = RunTar("-tf \"" + archive + "\"");
            // Every directory is expected as its own entry with a trailing slash, listed before
            // its contents.
            Assert.Equal(new[] { "site/", "site/a.txt", "site/sub/", "site/sub/b.bin", "site/sub/" + new string('d', 60) + "/", deep + "/", deep + "/c.txt" }, listing.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            Directory.CreateDirectory(PathOf("out"));
            RunTar("-xf \"" + archive + "\" -C \"" + PathOf("out") + "\"");
            Assert.Equal("alpha", File.ReadAllText(PathOf("out/site/a.txt")));
            // 1000 bytes take more than one 512-byte TAR block, so the extracted size checks that
            // the data runs across blocks correctly.
            Assert.Equal(1000, new FileInfo(PathOf("out/site/sub/b.bin")).Length);
            Assert.Equal("c", File.ReadAllText(PathOf("out/" + deep + "/c.txt")));

            Assert.Throws<DirectoryNotFoundException>(() => TARArchive.createArchive(PathOf("none"), archive));
            // The archive from the earlier call sits at this same path. After the failed call no
            // file may remain there.
            Assert.False(File.Exists(archive));
        }

        private static string RunTar(string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("tar", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process tar = Process.Start(startInfo))
            {
                string output = tar.StandardOutput.ReadToEnd();
                string error = tar.StandardError.ReadToEnd();
                tar.WaitForExit();
                // A non-zero exit fails the test and shows tar's error output as the message.
                Assert.True(tar.ExitCode == 0, error);
                return output;
            }
        }

        [Fact]
        public void EmailUtilityChecksAddressesAndArguments()
        {
            // A list split by ";" or ",", even with a trailing separator, is valid only if every
            // address in it is valid. Long top-level domains are accepted, and whitespace alone is
            // not.
            Assert.True(EmailUtility.IsValidEmailAddress("a.b@example.com; c@example.org,"));
            Assert.True(EmailUtility.IsValidEmailAddress("a@example.museum"));
            Assert.False(EmailUtility.IsValidEmailAddress("a@b.com, nope"));
            Assert.False(EmailUtility.IsValidEmailAddress(" "));

            // The test reads the message text from ParamName, so any change to that string must be
            // made in both places.
            Assert.Equal("Null value specified for string 'Email 'To''", Assert.Throws<ArgumentNullException>(() => EmailUtility.SendEmail("a@b.com", "", "s", "m", "localhost", null)).ParamName);
            Assert.Throws<ArgumentNullException>(() => EmailUtility.SendEmail("a@b.com", "c@d.com", null, "m", "localhost", null));
            Assert.Throws<ArgumentNullException>(() => EmailUtility.SendEmail("a@b.com", "c@d.com", "s", "m", " ", null));
            Assert.Throws<FormatException>(() => EmailUtility.SendEmail("not an address", "c@d.com", "s", "m", "localhost", null));
            Assert.Throws<FileNotFoundException>(() => EmailUtility.SendEmail("a@b.com", "c@d.com", "s", "m", "localhost", PathOf("none.txt")));
            FileInfo attachment = WriteFile("attachment.txt", "a");
            // Sending to a local server is expected to fail. The exclusive open on the next line
            // then shows that the attachment file was released despite the failure.
            Assert.ThrowsAny<Exception>(() => EmailUtility.SendEmail("a@b.com", "c@d.com", "s", "m", "localhost", attachment.FullName));
            File.Open(attachment.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
    }
}
