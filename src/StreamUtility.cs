using System.Diagnostics;
using System.IO;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Stream helpers.
    /// </summary>
    [DebuggerNonUserCode]
    public static class StreamUtility
    {
        /// <summary>
        /// Copies the rest of the input stream to the output stream; neither is closed.
        /// </summary>
        public static void CopyStream(Stream input, Stream output)
        {
            input.CopyTo(output);
        }
    }
}
