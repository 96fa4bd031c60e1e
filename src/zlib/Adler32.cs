/*
 * Computes the Adler-32 checksum used by zlib: s1 sums the bytes and s2 sums each running s1, both
 * reduced modulo 65521 and packed as s2 in the high 16 bits and s1 in the low 16 bits.
 */
namespace zlib {
    sealed class Adler32 {
        /// <summary>
        /// The largest prime below 65536.
        /// </summary>
        const int BASE = 65521;
        /// <summary>
        /// zlib's bound on how many bytes can be summed before s2 must be reduced.
        /// </summary>
        const int NMAX = 5552;

        internal long adler32(long adler, byte[] buf, int index, int len) {
            // 1 is the Adler-32 starting value, so a null buffer gives the same result as hashing
            // no bytes.
            if (buf == null)
                return 1L;

            // Splits a previous checksum so hashing can resume across buffers.
            long s1 = adler & 0xffff;
            long s2 = (adler >> 16) & 0xffff;
            int k;

            while (len > 0) {
                k = len < NMAX ? len : NMAX;
                len -= k;
                // Unrolled by 16 bytes, and the leftover bytes are handled below.
                while (k >= 16) {
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    s1 += (buf[index++] & 0xff); s2 += s1;
                    k -= 16;
                }

                if (k != 0) {
                    do {
                        s1 += (buf[index++] & 0xff); s2 += s1;
                    }
                    while (--k != 0);
                }
                s1 %= BASE;
                s2 %= BASE;
            }
            // For "a" (97) from adler 1: s1 = 98, s2 = 98, result 0x00620062.
            return (s2 << 16) | s1;
        }
    }
}
