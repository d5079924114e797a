/*
 * Sends a form POST through a Unity WWW object on a coroutine hosted by a shared MonoBehaviour
 * singleton, and passes the response body or a fixed JSON envelope to a string callback. The
 * constructors build headers with GetHeader, which signs deviceid, nonce, timestamp and token with
 * MakeSign, and then start StartQuery. AbortQuery only clears the www field, and the coroutine
 * reads that as an abort. OpenURLWithAuth uses the same signing to open a browser link that
 * carries an encrypted query.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Collections;
using Lanvafen.MelvoVio;

public class HTTPRequest
{
    /// <summary>
    /// Shaped like the server's reply envelope, so callers parse it the same way as a real reply;
    /// status 10000 marks no connectivity or a transport error.
    /// </summary>
    private readonly string CON_ERROR_TEXT_WWW = "{\"status\":\"10000\",\"error\":\"无法连接到互联网！\",\"msg\":null,\"encrypted\":false,\"text\":null}";
    /// <summary>
    /// Status -10000 marks a request whose www field was cleared before it finished; MJAPIHelper
    /// maps it to HTTPStatus.Abort.
    /// </summary>
    private readonly string CON_Abort_TEXT_WWW = "{\"status\":\"-10000\",\"error\":null,\"msg\":null,\"encrypted\":false,\"text\":null}";

    private WWW www = null;

    public HTTPRequest(string url, Action<string> callback, string accessToken, string deviceId,
        Dictionary<string, string> dic = null, WWWForm form = null, Action<float, float> progress = null)
    {
        // When the device is offline, the callback runs synchronously inside the constructor and
        // no coroutine starts.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback(CON_ERROR_TEXT_WWW);
            return;
        }

        if (form == null)
        {
            form = new WWWForm();
        }

        // GetHeader runs before the dic fields are added, so the signature covers only deviceid,
        // nonce, timestamp and token, not the form contents.
        Dictionary<string, string> headers = GetHeader(form, accessToken, deviceId);

        //添加表单数据
        if (dic != null)
        {
            foreach (string key in dic.Keys)
            {
                form.AddField(key, dic[key]);
            }
        }

        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(StartQuery(url, callback, form, headers, progress));
    }

    /// <summary>
    /// This overload takes no dictionary, and form must be non-null because GetHeader reads
    /// form.headers.
    /// </summary>
    public HTTPRequest(string url, Action<string> callback, string accessToken, string deviceId, WWWForm form, Action<float, float> progress)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback(CON_ERROR_TEXT_WWW);
            return;
        }

        Dictionary<string, string> headers = GetHeader(form, accessToken, deviceId);

        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(StartQuery(url, callback, form, headers, progress));
    }

    private IEnumerator StartQuery(string url, Action<string> callback, WWWForm form, Dictionary<string, string> headers, Action<float, float> progress)
    {
        www = CreateWWW(url, form, headers);

        // Polls once per frame and passes upload progress, then download progress, to the progress
        // callback. The null check is what lets AbortQuery end the wait early.
        while (www != null && !www.isDone)
        {
            yield return null;
            if (progress != null && www != null)
            {
                progress(www.uploadProgress, www.progress);
            }
        }

        string result = string.Empty;
        if (www != null)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                result = www.text;
            }
            else
            {
                Debug.Log(www.error);
                Debug.Log(www.url);
                result = CON_ERROR_TEXT_WWW;
            }
            // Clearing www here means a later AbortQuery call on this instance does nothing.
            www.Dispose();
            www = null;
        }
        else
        {
            result = CON_Abort_TEXT_WWW;
        }

        callback(result);
    }

    public void AbortQuery()
    {
        if (www != null)
        {
            www = null;
        }
    }

    private static WWW CreateWWW(string url, WWWForm form, Dictionary<string, string> headers)
    {
        if (form == null)
        {
            return new WWW(url);
        }
        else
        {
            if (headers != null)
            {
                // An empty form is sent as a single zero byte, so the request still carries a body
                // along with the custom headers.
                return new WWW(url, form.data.Length == 0 ? new byte[1] : form.data, headers);
            }
            else
            {
                return new WWW(url, form);
            }
        }
    }

    public static void OpenURLWithAuth(string url)
    {
        string accessToken = APIHelper.AccessToken;
        // Without a token or a configured AuthLink, the plain URL opens unchanged.
        if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(ConfigHelper.WebConfig.AuthLink))
        {
            Application.OpenURL(url);
        }
        else
        {
            string deviceid = ConfigHelper.DeviceId;
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string noncestr = CreateNonce();
            // The sign string lists its fields in alphabetical key order; the token goes only into
            // the signature and not into req.
            string sign = MakeSign("deviceid=" + deviceid + "&noncestr=" + noncestr + "&timestamp=" + timestamp + "&token=" + accessToken);

            string req = "deviceid=" + deviceid + "&noncestr=" + noncestr + "&timestamp=" + timestamp + "&sign=" + sign;

            // req is XXTEA-encrypted with the storage key and URL-escaped, while target is
            // appended as given.
            Application.OpenURL(ConfigHelper.WebConfig.AuthLink + "?clientuin=" + WWW.EscapeURL(XXTEA.NetEncrypt(req, StorageHelper.Key)) + "&target=" + url);
        }
    }

    private static Dictionary<string, string> GetHeader(WWWForm form, string token, string deviceId)
    {
        // Starts from the form's own headers, so they are kept alongside the signing fields before
        // everything is copied into a new dictionary.
        Dictionary<string, string> headers = form.headers;
        if (!string.IsNullOrEmpty(token))
        {
            // Local time formatted as fourteen digits, from year through second.
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string noncestr = CreateNonce();
            headers["timestamp"] = timestamp;
            headers["noncestr"] = noncestr;
            headers["sign"] = MakeSign("deviceid=" + deviceId + "&noncestr=" + noncestr + "&timestamp=" + timestamp + "&token=" + token);
        }
        // deviceid is always set, but timestamp, noncestr and sign are set only when there is a
        // token, so unauthenticated calls carry just deviceid.
        headers["deviceid"] = deviceId;

        Dictionary<string, string> dic = new Dictionary<string, string>();
        foreach (string key in headers.Keys)
        {
            dic.Add(key, headers[key].ToString());
        }

        return dic;
    }

    private static string CreateNonce()
    {
        byte[] bytes = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(bytes);
        }
        // Masking the sign bit gives a value from 0 to 2147483647, so the nonce is a decimal
        // string with no minus sign.
        return (BitConverter.ToInt32(bytes, 0) & int.MaxValue).ToString();
    }

    #region 生成MD5码
    private static string MakeSign(string signstr)
    {
        MD5 md5 = MD5.Create();//实例化一个md5对像
                               // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
        byte[] md5Bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(signstr));
        StringBuilder md5str = new StringBuilder();
        foreach (byte b in md5Bytes)
        {
            md5str.Append(b.ToString("x2"));
        }
        // The result is the 32-character uppercase hex form of the MD5 digest.
        return md5str.ToString().ToUpper();
    }
    #endregion
}
