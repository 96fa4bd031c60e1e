using System;
using System.Collections.Generic;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// The name/value pairs that CommandArguments.Parse returns; Add throws on a duplicate name.
    /// </summary>
    public class CommandArgumentsDictionary : Dictionary<string, string>
    {
        public CommandArgumentsDictionary()
        {
        }

        public CommandArgumentsDictionary(StringComparer comparer)
            :
            base(comparer)
        {
        }
    }
}
