/*
 * Reads and writes flat key=value text files as a string dictionary. Read splits the text into
 * lines and each line at its first '='. Write emits one key=value line per entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BrariVan.Utility.Common
{
    public static class PropertiesFile
    {
        private const char KeyValueSeparator = '=';

        public static IDictionary<String, String> Read(FileInfo file)
        {
            IDictionary<String, String> dictionary = new Dictionary<String, String>();

            var lines = File.ReadAllText(file.FullName);

            // Splitting on both CRLF and LF handles either line ending. Blank lines yield an empty
            // key and are skipped below.
            var keyValuePairs = lines.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            foreach (var pair in keyValuePairs)
            {
                // The limit of 2 keeps any further '=' in the value: "url=a=b" gives key "url" and
                // value "a=b". No trimming is done, so "k = v" has key "k ".
                var s = pair.Split(new[] { KeyValueSeparator }, 2);
                var key = s[0];

                if (ValueUtility.IsNotEmptyOrNullString(key))
                {
                    string value = string.Empty;

                    if (s.Length > 1)
                    {
                        value = s[1];
                    }

                    // A key given again replaces the earlier value.
                    dictionary[key] = value;
                }
            }

            return dictionary;
        }

        public static void Write(FileInfo file, IDictionary<String, String> properties)
        {
            var builder = new StringBuilder();

            foreach (var key in properties.Keys)
            {
                // Nothing is escaped. Read restores the same pairs only when keys contain no '='
                // and no value contains a line break.
                var line = key + KeyValueSeparator + properties[key];
                builder.AppendLine(line);
            }

            File.WriteAllText(file.FullName, builder.ToString());
        }
    }
}
