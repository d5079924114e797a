/*
 * Base class for API clients. Subclasses set url, key and deviceId through Bind, set the flags,
 * build forms with ConvertToDic and call Post. Post may raise the waiting lock, and DoQuery keeps
 * one HTTPRequest per URL and parses the reply into QueryResult<T>, decrypting text with key when
 * it is encrypted. Post's callback then turns the numeric status into events and an HTTPStatus.
 * doWaiting, abortPrevious and onProgress are one-shot settings that the next call consumes and
 * resets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MJLitJson;

public class MJAPIHelper
{
    /// <summary>
    /// Keyed by URL, so a new request to the same URL replaces the old entry; otherwise entries
    /// stay in the dictionary after they complete.
    /// </summary>
    private Dictionary<string, HTTPRequest> httpRequests = new Dictionary<string, HTTPRequest>();

    protected string accessToken;
    protected string deviceId;
    protected string key;
    protected string url;
    protected string projectname;
    protected bool doWaiting;
    /// <summary>
    /// Holds the URL whose reply ends the waiting lock; only one URL is tracked at a time.
    /// </summary>
    protected string waitingFor;
    protected bool abortPrevious;
    protected Action<float, float> onProgress;

    public MJAPIHelper() { }

    protected void Bind(string url, string key, string deviceId)
    {
        this.url = url;
        this.key = key;
        this.deviceId = deviceId;
    }

    protected string GetUrl(string controller)
    {
        return url + controller;
    }

    protected string GetUrl(string url, string controller)
    {
        return url + controller;
    }

    protected void Post<T>(string url, Action<T, HTTPStatus> callback, bool verifyPermissions, WWWForm form) where T : new()
    {
        if (doWaiting)
        {
            // A later Post with doWaiting set overwrites waitingFor, so the earlier waited URL
            // then reports its tips through the ordinary path.
            waitingFor = url;
            doWaiting = false;
            HTTPEvents.StartWaitingHandle();
        }

        DoQuery<T>(url, delegate (T wwwResult, int status, string tips)
        {
            // The waited request sends its tips to EndWaitingHandle instead of raising the info or
            // error events.
            if (url == waitingFor)
            {
                HTTPEvents.EndWaitingHandle(status != 0, tips);
                waitingFor = string.Empty;
            }
            else if (!string.IsNullOrEmpty(tips))
            {
                if (status == 0)
                {
                    HTTPEvents.InfoTipsHandle(tips);
                }
                else
                {
                    Debug.Log(url);
                    HTTPEvents.ErrorHandle(status, tips);
                }
            }

            // Codes from 3001 to 3999 also raise UnAuth, in addition to any error already reported
            // above.
            if (status > 3000 && status < 4000)
            {
                HTTPEvents.UnAuthHandle(status, tips);
            }

            // 0 maps to Suc and -10000 to Abort; anything else, including 10000 and 10001, maps to
            // Error.
            callback(wwwResult, status == 0 ? HTTPStatus.Suc : status == -10000 ? HTTPStatus.Abort : HTTPStatus.Error);
        }, verifyPermissions, form);
    }

    private void DoQuery<T>(string url, Action<T, int, string> callback, bool verifyPermissions, WWWForm form)
    {
        if (httpRequests.ContainsKey(url))
        {
            if (abortPrevious)
            {
                httpRequests[url].AbortQuery();
            }
            httpRequests.Remove(url);
        }
        // abortPrevious applies to this call only; it is cleared whether or not a previous request
        // existed.
        abortPrevious = false;

        httpRequests.Add(url, new HTTPRequest(url, delegate (string result)
        {
            if (string.IsNullOrEmpty(result))
            {
                // 10001 is the local code for an empty or unparseable reply.
                callback(default(T), 10001, "请求的数据为空！");
                return;
            }

            QueryResult<T> queryresult;
            try
            {
                queryresult = JsonMapper.ToObject<QueryResult<T>>(result);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                callback(default(T), 10001, "数据解析失败！");
                return;
            }

            // status is a string in the envelope, and "0" means success.
            if (queryresult.status == "0")
            {
                if (queryresult.encrypted)
                {
                    if (string.IsNullOrEmpty(queryresult.text))
                    {
                        // An encrypted success with empty text still reports status 0, with
                        // default(T) as the result.
                        callback(default(T), 0, queryresult.error);//返回值为空
                    }
                    else
                    {
                        // text is XXTEA-decrypted with the bound key and then parsed as T; the try
                        // block above does not cover this step.
                        string decrpytstr = XXTEA.NetDecrypt(queryresult.text, key);
                        callback(JsonMapper.ToObject<T>(decrpytstr), 0, queryresult.error);
                    }
                }
                else
                {
                    callback(queryresult.msg, 0, queryresult.error);//返回值为未加密
                }
            }
            else
            {
                // A nonzero status string becomes the numeric code; for example, "3001" becomes
                // 3001 and then triggers UnAuth in Post.
                callback(default(T), int.Parse(queryresult.status), queryresult.error);
            }
        }, verifyPermissions ? accessToken : null, deviceId, form, onProgress));
        // The request has already been given onProgress, so the field is cleared and the next call
        // starts without it.
        onProgress = null;
    }

    /// <summary>
    /// keyList is comma-separated and values match it by position; for example, ("id,name", 5, "a")
    /// adds id=5 and name=a. projectname is added first whenever it is set.
    /// </summary>
    protected WWWForm ConvertToDic(string keyList = null, params object[] values)
    {
        WWWForm form = new WWWForm();
        if (!string.IsNullOrEmpty(projectname))
        {
            form.AddField("projectname", projectname);
        }

        if (string.IsNullOrEmpty(keyList)) return form;

        string[] keyarray = keyList.Split(',');
        int keylength = keyarray.Length;
        int valuelength = values.Length;
        // A count mismatch is only logged; the loop follows keyList, so extra values are ignored.
        if (keylength != valuelength)
        {
            Debug.Log("键值对数量不一致");
        }
        for (int i = 0; i < keylength; i++)
        {
            if (values[i] is string)
            {
                form.AddField(keyarray[i], (string)values[i]);
            }
            else if (values[i] is int)
            {
                form.AddField(keyarray[i], (int)values[i]);
            }
            else if (values[i] is byte[])
            {
                form.AddBinaryData(keyarray[i], (byte[])values[i]);
            }
            else if (values[i] == null)
            {
                // null becomes an empty field so the key is still sent; values of other types are
                // logged and skipped.
                form.AddField(keyarray[i], string.Empty);
            }
            else
            {
                Debug.Log("不支持的数据类型");
            }
        }
        return form;
    }
}

/// <summary>
/// Mirrors the reply envelope: msg holds the plain payload and text holds the encrypted one.
/// </summary>
public class QueryResult<T>
{
    public string status { get; set; }
    public string error { get; set; }
    public T msg { get; set; }
    public bool encrypted { get; set; }
    public string text { get; set; }
}
