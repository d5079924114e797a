/*
 * Builds a searchable friend entry whose name is reduced to uppercase initial letters. Each
 * character is encoded as GB2312, and its two-byte code is matched against ascending range starts;
 * the range index picks a letter from A to Z. Single-byte characters pass through unchanged.
 */
using System.Text;
using UnityEngine;

public class ChatViewFriendSearch
{
    public ChatViewFriendSearch(string userName, string id)
    {
        string spell = GetChineseSpell(userName);
        // Takes the first letter of the converted name, so "abc" gives HeadSpell "A" and FullSpell
        // "ABC"; an empty name gives empty strings, and a null name throws on Length.
        this.HeadSpell = spell.Length > 0 ? spell[0].ToString().ToUpper() : string.Empty;
        this.FullSpell = GetChineseSpell(userName).ToString().ToUpper();
        this.UserID = id;
        this.UserName = userName;
    }

    public string HeadSpell { get; set; }
    public string FullSpell { get; set; }
    public string UserID { get; set; }
    public string UserName { get; set; }

    /// <summary>
    /// 获取汉字拼音首字母 比如， 西安   XA
    /// </summary>
    public static string GetChineseSpell(string strText)
    {
        int len = strText.Length;
        string myStr = string.Empty;
        for (int i = 0; i < len; i++)
        {
            // Each UTF-16 unit is converted on its own, and characters that fall in no range add
            // nothing, so the result can be shorter than the input.
            myStr += getSpell(strText.Substring(i, 1));
        }
        return myStr;
    }

    /// <summary>
    /// 获取单个汉字的拼音首字母
    /// </summary>
    public static string getSpell(string cnChar)
    {
        byte[] arrCN = Encoding.GetEncoding("GB2312").GetBytes(cnChar);
        if (arrCN.Length > 1)
        {
            int area = (short)arrCN[0];
            int pos = (short)arrCN[1];
            // The first byte is the high part, e.g. bytes 0xB1 and 0x20 give 45344, which lies
            // between 45253 and 45761, so i is 1 and "B" is returned.
            int code = (area << 8) + pos;
            int[] areacode = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481 };
            for (int i = 0; i < 26; i++)
            {
                int max = 55290;
                // The last range ends at 55290. Equal neighbouring entries at indexes 8, 20 and 21
                // make those ranges empty, so "I", "U" and "V" are never returned.
                if (i != 25) max = areacode[i + 1];
                if (areacode[i] <= code && code < max)
                {
                    return Encoding.UTF8.GetString(new byte[] { (byte)(65 + i) });
                }
            }
            // A double-byte code below 45217 or at least 55290 is dropped as an empty string.
            return string.Empty;
        }
        else return cnChar;
    }
}
