/*
 * Sends text to a remote translation endpoint and returns the translation through a callback. Both
 * Get overloads reject blank input and hide spaces, line breaks and plus signs behind placeholder
 * tokens. They then run the StartQuery coroutine on the MiniMonoBehaviour singleton, so static
 * callers need no component of their own. StartQuery posts a signed form and passes the parsed
 * trans_result list, or null on any failure, to a callback that restores the placeholders.
 */
using MJLitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class BaiduTranslator : MonoBehaviour
{
    public string query;
    public string[] querys;
    /// <summary>
    /// Runs both overloads from "zh" to "cht" and logs each pair; on failure the log shows the
    /// untouched input on both sides.
    /// </summary>
    void Start()
    {
        Get(query, "zh", "cht", (success, result) =>
        {
            Debug.Log($"{query}->{result}");
        });
        Get(querys, "zh", "cht", (success, results) =>
        {
            for (int i = 0; i < querys.Length; i++)
            {
                Debug.Log($"{querys[i]}->{results[i]}");
            }
        });
    }

    /// <summary>
    /// 百度翻译接口
    /// <para>个人版</para>
    /// <para>QPS（每秒进行翻译的字符总数必须小于10，并且每秒的请求次数必须小于10）</para>
    /// <para>每月翻译总字符数不超过2百万个字符（免费）</para>
    /// </summary>
    /// <param name="query">要翻译的字符</param>
    /// <param name="from">原文语种（一般为"zh"）<para>目前支持的语言见https://api.fanyi.baidu.com/doc/21</para></param>
    /// <param name="to">要翻译的语种<para>目前支持的语言见https://api.fanyi.baidu.com/doc/21</para></param>
    /// <param name="result">翻译结果</param>
    public static void Get(string query, string from, string to, Action<bool, string/*result*/> result)
    {
        // A blank or whitespace-only query fails at once: the callback runs synchronously with
        // false and the original text, and no request is sent.
        if (string.IsNullOrEmpty(query.Trim()))
        {
            Debug.LogError($"待翻译内容不允许为空！");
            result(false, query);
            return;
        }
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(StartQuery(WWW.UnEscapeURL(ReplaceWhitespace(query)), from, to, (resultItems) =>
        {
            if (resultItems == null)
            {
                result(false, query);
                return;
            }
            // Only the first returned item is read; any further items are ignored.
            result(true, RestoreWhitespace(resultItems.First().dst));
        }));
    }

    /// <summary>
    /// 百度翻译接口
    /// <para>个人版</para>
    /// <para>QPS（每秒进行翻译的字符总数必须小于10，并且每秒的请求次数必须小于10）</para>
    /// <para>每月翻译总字符数不超过2百万个字符（免费）</para>
    /// </summary>
    /// <param name="querys">要翻译的字符</param>
    /// <param name="from">原文语种（一般为"zh"）<para>目前支持的语言见https://api.fanyi.baidu.com/doc/21</para></param>
    /// <param name="to">要翻译的语种<para>目前支持的语言见https://api.fanyi.baidu.com/doc/21</para></param>
    /// <param name="results">翻译结果</param>
    public static void Get(string[] querys, string from, string to, Action<bool, string[]/*result*/> results)
    {
        string q = string.Empty;
        foreach (var query in querys)
        {
            // One blank entry fails the whole batch, and the callback receives the input array
            // unchanged.
            if (string.IsNullOrEmpty(query.Trim()))
            {
                Debug.LogError($"待翻译内容存在空白项！");
                results(false, querys);
                return;
            }
            // Entries are joined with "\n" and results are read back by index, so line breaks
            // inside an entry must already be placeholders; e.g. {"a b", "c"} becomes "a#WS#b\nc".
            q = q + WWW.UnEscapeURL(ReplaceWhitespace(query)) + "\n";
        }
        q = q.TrimEnd('\n');

        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(StartQuery(q, from, to, (resultItems) =>
        {
            if (resultItems == null)
            {
                results(false, querys);
                return;
            }

            // The output is sized by the returned item count, not by querys.Length, and keeps the
            // response order.
            string[] re = new string[resultItems.Count];
            for (int i = 0; i < re.Length; i++)
            {
                re[i] = RestoreWhitespace(resultItems[i].dst);
            }

            results(true, re);
        }));
    }

    private static string ReplaceWhitespace(string source)
    {
        // "\r\n" is replaced before "\n", so a CRLF becomes one #RN# token rather than "\r#NL#";
        // RestoreWhitespace maps each token back.
        return source.Replace(" ", "#WS#").Replace("\r\n", "#RN#").Replace("\n", "#NL#").Replace("+", "#ADD#");
    }

    private static string RestoreWhitespace(string source)
    {
        return source.Replace("#WS#", " ").Replace("#RN#", "\r\n").Replace("#NL#", "\n").Replace("#ADD#", "+");
    }

    private static IEnumerator StartQuery(string query, string from, string to, Action<List<TransResultItem>> callback)
    {
        var appid = "YOUR_BAIDU_APP_ID";
        var form = new WWWForm();
        form.AddField("q", query);
        form.AddField("from", from);
        form.AddField("to", to);
        form.AddField("appid", appid);
        // The salt also goes into the signature below, so both fields must use this same value.
        var salt = new System.Random().Next().ToString();
        form.AddField("salt", salt);
        // The sign field is the Md5Hash.GetMd5Hash hash of appid, the exact q value, the salt and
        // the key, concatenated in that order.
        var src = appid + query + salt + "YOUR_BAIDU_SECRET_KEY";
        form.AddField("sign", Md5Hash.GetMd5Hash(src));
        var www = UnityWebRequest.Post("https://fanyi-api.baidu.com/api/trans/vip/translate", form);
        yield return www.SendWebRequest();
        if (string.IsNullOrEmpty(www.error))
        {
            var re = MJLitJson.JsonMapper.ToObject<TransResult>(www.downloadHandler.text);
            // A response that parses but holds no items is handled like a network error: the
            // callback gets null and the body is logged.
            if (re != null && re.trans_result != null && re.trans_result.Count > 0)
            {
                callback(re.trans_result);
            }
            else
            {
                callback(null);
                Debug.LogError(www.downloadHandler.text);
            }
        }
        else
        {
            callback(null);
            Debug.LogError(www.error);
        }
    }
}

/// <summary>
/// Properties are filled by name from the response JSON, so they must keep the response's key
/// names.
/// </summary>
public class TransResultItem
{
    public string src { get; set; }
    public string dst { get; set; }
}

public class TransResult
{
    public string from { get; set; }
    public string to { get; set; }
    public List<TransResultItem> trans_result { get; set; }
}
