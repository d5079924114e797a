/*
 * Encrypts and decrypts data with the XXTEA block cipher. The public Net methods turn a UTF-8 key
 * into bytes; for strings they also convert the text to UTF-8 and wrap the result in Base64. The
 * private byte methods pack bytes into 32-bit words, run the word cipher and unpack the result.
 * Encryption appends the plaintext length as an extra word, so decryption can trim the padding
 * back off.
 */
using System;
using System.Text;

public class XXTEA {/*{{{*/
    public XXTEA() {
    }

    public static string NetEncrypt (string val, string key) {/*{{{*/
        Encoding encoding = Encoding.UTF8;
        return Convert.ToBase64String (Encrypt (encoding.GetBytes (val), encoding.GetBytes (key)));
    }/*}}}*/

    public static byte[] NetEncrypt (byte[] val, string key) {/*{{{*/
        Encoding encoding = Encoding.UTF8;
        return Encrypt (val, encoding.GetBytes (key));
    }/*}}}*/

    public static string NetDecrypt (string val, string key) {/*{{{*/
        Encoding encoding = Encoding.UTF8;
        string ret = String.Empty;
        try {
            // Bad Base64, a wrong key or damaged data can make the decoded length exceed the
            // buffer; any such exception yields null instead of a string.
            ret = encoding.GetString (Decrypt (Convert.FromBase64String (val), encoding.GetBytes (key)));
        } catch (Exception) {
            return null;
        }
        return ret;
    }/*}}}*/

    public static byte[] NetDecrypt (byte[] val, string key) {/*{{{*/
        Encoding encoding = Encoding.UTF8;
        byte[] ret = null;
        try {
            ret = Decrypt (val, encoding.GetBytes (key));
        } catch (Exception) {
            return null;
        }
        return ret;
    }/*}}}*/

    private static byte[] Encrypt (byte[] Data, byte[] Key) {/*{{{*/
        if (Data.Length == 0) {
            return Data;
        }
        // The data gets a length word but the key does not. For example, 5 bytes become 2 data
        // words plus a length word, so 12 bytes come out.
        return ToByteArray (Encrypt (ToUInt32Array (Data, true), ToUInt32Array (Key, false)), false);
    }/*}}}*/

    private static byte[] Decrypt (byte[] Data, byte[] Key) {/*{{{*/
        if (Data.Length == 0) {
            return Data;
        }
        // The last decrypted word gives the original byte count, which drops the zero padding
        // added during packing.
        return ToByteArray (Decrypt (ToUInt32Array (Data, false), ToUInt32Array (Key, false)), true);
    }/*}}}*/

    private static UInt32[] Encrypt (UInt32[] v, UInt32[] k) {/*{{{*/
        int n = v.Length - 1;

        // Fewer than two words are returned unchanged. Because a length word is always appended,
        // any non-empty input still reaches the rounds.
        if (n < 1) {
            return v;
        }
        // Keys shorter than 16 bytes are padded with zero words. Only k[0] to k[3] are ever
        // indexed, so key bytes past 16 have no effect.
        if (k.Length < 4) {
            UInt32[] Key = new UInt32[4];
            k.CopyTo (Key, 0);
            k = Key;
        }
        UInt32 z = v[n], y = v[0], delta = 0x9E3779B9, sum = 0, e;
        // The round count shrinks as the data grows: 3 words give 6 + 52/3 = 23 rounds, and 2
        // words give 32.
        int p, q = 6 + 52 / (n + 1);
        while (q-- > 0) {
            sum = sum + delta;
            e = sum >> 2 & 3;
            for (p = 0; p < n; p++) {
                y = v[p + 1];
                // Each word is mixed with its already-updated left neighbour z and its right
                // neighbour y. After the loop p equals n, so the last word wraps around to v[0].
                z = v[p] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
            }
            y = v[0];
            z = v[n] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
        }
        return v;
    }/*}}}*/

    private static UInt32[] Decrypt (UInt32[] v, UInt32[] k) {/*{{{*/
        int n = v.Length - 1;

        if (n < 1) {
            return v;
        }
        if (k.Length < 4) {
            UInt32[] Key = new UInt32[4];
            k.CopyTo (Key, 0);
            k = Key;
        }
        UInt32 z = v[n], y = v[0], delta = 0x9E3779B9, e;
        int p, q = 6 + 52 / (n + 1);
        // Decryption starts sum at q rounds' worth of delta, wrapping mod 2^32. Because delta is
        // odd, sum returns to 0 only after exactly q subtractions.
        UInt32 sum = (uint)(q * delta);
        while (sum != 0) {
            e = sum >> 2 & 3;
            // Words are undone from last to first, the reverse of the encryption order.
            for (p = n; p > 0; p--) {
                z = v[p - 1];
                y = v[p] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
            }
            z = v[n];
            y = v[0] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
            sum = sum - delta;
        }
        return v;
    }/*}}}*/

    private static UInt32[] ToUInt32Array (byte[] Data, bool IncludeLength) {/*{{{*/
        int n = (((Data.Length & 3) == 0) ? (Data.Length >> 2) : ((Data.Length >> 2) + 1));
        UInt32[] Result;
        if (IncludeLength) {
            Result = new UInt32[n + 1];
            Result[n] = (UInt32)Data.Length;
        } else {
            Result = new UInt32[n];
        }
        n = Data.Length;
        for (int i = 0; i < n; i++) {
            // Bytes are packed little-endian: byte i lands in word i/4 at bit 8*(i%4), and missing
            // tail bytes stay 0.
            Result[i >> 2] |= (UInt32)Data[i] << ((i & 3) << 3);
        }
        return Result;
    }/*}}}*/

    private static byte[] ToByteArray (UInt32[] Data, bool IncludeLength) {/*{{{*/
        int n;
        if (IncludeLength) {
            n = (int)Data[Data.Length - 1];
        } else {
            n = Data.Length << 2;
        }
        byte[] Result = new byte[n];
        for (int i = 0; i < n; i++) {
            Result[i] = (byte)(Data[i >> 2] >> ((i & 3) << 3));
        }
        return Result;
    }/*}}}*/

}/*}}}*/
