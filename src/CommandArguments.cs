using System;
using System.Diagnostics;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Parses command line arguments based on options specified. Supports options
    /// with syntax: 
    ///      
    ///     -option1=value1
    /// 
    /// as well as values in argument order:
    /// 
    ///     value1
    ///     value2
    ///     etc...
    /// </summary>
    [DebuggerNonUserCode]    
    public static class CommandArguments
    {
        private const string DefaultOptionMarker = "-";
        private static readonly char[] OptionsSeparator = new[] { '=' };


        /// <summary>
        /// Parses the specified command line argument array using the provided option marker
        /// and returns a StringDictionary containing the name/value pairs.
        /// 
        /// Option names are stored in the dictionary with the option marker.
        /// 
        /// Values can be specified as indvidual command line arguments in the form:
        /// 
        ///     -option=value
        ///     
        /// or as values without names in order:
        /// 
        /// Command line of form
        /// 
        ///     value1
        ///     value2
        ///     
        /// Results in StringDictionary entries of:
        /// 
        ///     1=value1
        ///     2=value2
        ///     
        /// and values can be accessed by either index number (e.g. args["1"]) or 
        /// by a specific option (args[optionMarker + option])
        /// 
        /// </summary>
        /// <param name="arguments"></param>
        /// <param name="optionMarker"></param>
        /// <returns></returns>
        public static CommandArgumentsDictionary Parse(string[] arguments, string optionMarker, StringComparer stringComparer)
        {
            CommandArgumentsDictionary options = null;
            if (stringComparer == null)
            {
                options = new CommandArgumentsDictionary();
            }
            else
            {
                options = new CommandArgumentsDictionary(stringComparer);
            }

            // An empty or null argument array yields an empty dictionary rather than null.
            if (arguments == null || arguments.Length == 0)
                return options;

            // Positional keys start at "1" and count only arguments that are neither options nor
            // name=value pairs.
            int numNonOptionArgs = 1;

            for (int i = 0; i < arguments.Length; i++)
            {
                string currentArg = arguments[i];
                string value = "";

                //The argument marker may be null or empty, in which case 
                //the input is not considered an option.
                if (!ValueUtility.IsNotEmptyOrNullString(optionMarker) || !currentArg.StartsWith(optionMarker))
                {
                    // A '=' at position 0 does not count as a separator, so "=x" is stored as a
                    // positional value.
                    if (currentArg.IndexOf(OptionsSeparator[0]) > 0)
                    {
                        // arg syntax: arg=value
                        string[] argParts = currentArg.Split(OptionsSeparator, 2);
                        currentArg = argParts[0];
                        value = argParts[1];
                    }
                    else
                    {

                        // arg syntax: value (without arg= part)
                        currentArg = numNonOptionArgs.ToString();
                        value = arguments[i];
                        numNonOptionArgs++;
                    }
                }
                else if (currentArg.IndexOf(OptionsSeparator[0]) > 0)
                {
                    // arg syntax: -option=value
                    string[] argParts = currentArg.Split(OptionsSeparator, 2);
                    currentArg = argParts[0];
                    value = argParts[1];
                }

                // This throws on a duplicate key if CommandArgumentsDictionary.Add does.
                options.Add(currentArg, value);
            }

            return options;
        }

        public static CommandArgumentsDictionary Parse(string[] arguments)
        {
            return Parse(arguments, DefaultOptionMarker, (StringComparer)null);
        }

        public static CommandArgumentsDictionary Parse(string[] arguments, StringComparer comparer)
        {
            return Parse(arguments, DefaultOptionMarker, comparer);
        }
    }
}
