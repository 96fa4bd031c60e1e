/*
 * Serializable IOException subtype for stream errors, so IOException handlers also catch it.
 */
using System;


namespace zlib
{

    [Serializable]
    public class ZStreamException : System.IO.IOException
    {
        public ZStreamException()
            : base()
        {
        }
        public ZStreamException(System.String s)
            : base(s)
        {
        }
    }
}
