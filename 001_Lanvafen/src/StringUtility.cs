/*
 * Measures, cuts and pads strings by display width, all counting characters through CharLength.
 */
using System.Text;

public static class StringUtility
{
    /// <summary>
    /// 字符串显示长度，汉字等双字节字符算2，其它算1
    /// </summary>
    public static int GetStringLength(string str)
    {
        int length = 0;
        // A null string throws here, and so does PadRightWhileDouble, which calls this.
        foreach (char c in str)
        {
            length += CharLength(c);
        }
        return length;
    }

    /// <summary>
    /// 按显示长度截断字符串，双字节字符算2；截断时按需在末尾加省略号
    /// </summary>
    public static string CutString(this string str, int length, bool ellipsis = false)
    {
        if (string.IsNullOrEmpty(str) || GetStringLength(str) <= length)
        {
            return str;
        }
        StringBuilder builder = new StringBuilder();
        int current = 0;
        foreach (char c in str)
        {
            current += CharLength(c);
            // Example: "ab汉字" cut to 4 keeps "ab汉" (1+1+2); cut to 3 it stops at 汉, which would
            // make 4, and keeps "ab".
            if (current > length)
            {
                break;
            }
            builder.Append(c);
        }
        if (ellipsis)
        {
            // The three dots come on top of length, so the result can be three wider than asked.
            builder.Append("...");
        }
        return builder.ToString();
    }

    /// <summary>
    /// 右侧补空格到显示长度totalWidth，双字节字符算2，用于文本对齐
    /// </summary>
    public static string PadRightWhileDouble(string str, int totalWidth)
    {
        int length = GetStringLength(str);
        if (length >= totalWidth)
        {
            return str;
        }
        return str + new string(' ', totalWidth - length);
    }

    private static int CharLength(char c)
    {
        // Every char above 127 counts 2, accented Latin letters too, and a surrogate pair counts
        // 4.
        return c > 127 ? 2 : 1;
    }
}
