/*
 * A distinct, serializable type for lists of strings, with an empty constructor and one that
 * copies from any sequence.
 */
using System;
using System.Collections.Generic;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Basically, this is a generic List of type string.
    /// Deriving a class (rather than a typedef) because we want the CLR to recognize it as a separate Type
    /// </summary>
    [Serializable]
    public class StringList : System.Collections.Generic.List<string>
    {
        public StringList()
        {
        }

        /// <summary>
        /// Copies the items in order; a null collection throws, as List&lt;string&gt; does.
        /// </summary>
        public StringList(IEnumerable<string> collection)
            :
            base(collection)
        {
        }
    }
}
