/*
 * Hashes a string's UTF-8 bytes with MD5 into 32 lowercase hex characters, two per byte; the short
 * form cuts its 16 characters from that same string, and a null input throws in GetBytes.
 */
using System.Security.Cryptography;
using System.Text;

public class Md5Hash
{
    /// <summary>
    /// 字符串(UTF8)的MD5码，32位小写十六进制
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder builder = new StringBuilder();
            foreach (byte b in data)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// 16位MD5码，取32位MD5码的中间16位
    /// </summary>
    public static string ShortMd5Hash(string input)
    {
        // Characters 8 to 23 of the hex string, which are digest bytes 4 to 11.
        return GetMd5Hash(input).Substring(8, 16);
    }
}
