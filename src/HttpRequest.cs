/*
 * Sends web requests as coroutines started on this component, so the object must stay active until
 * the callbacks arrive. HttpPost serialises an object with LitJson and posts it. HttpGet appends
 * escaped query pairs to a url and sends it with the given method while updating progress. Both
 * route through ToServer when Server is set. The callbacks use opposite flags: POST passes true on
 * error, GET passes true on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 网络请求：POST 发送 JSON（回调 isError），GET 拼接参数（回调 isOk）。
/// </summary>
public class HttpRequest : MonoBehaviour
{
    private static HttpRequest Inst;
    public static HttpRequest Instance { get { return Inst; } }

    /// <summary>
    /// 服务器地址，如 "http://127.0.0.1:5123"；设置后请求发到这里，路径和参数不变
    /// </summary>
    public static string Server;

    /// <summary>
    /// 当前下载进度 0-1
    /// </summary>
    public float progress;

    void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// POST JSON，成功 callback(false, body)，失败 callback(true, error)
    /// </summary>
    public void HttpPost(string url, object data, Action<bool, string> callback)
    {
        StartCoroutine(Post(ToServer(url), JsonMapper.ToJson(data), callback));
    }

    IEnumerator Post(string url, string json, Action<bool, string> callback)
    {
        using UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        yield return request.SendWebRequest();
        if (request.error == null)
            callback(false, request.downloadHandler.text);
        else
            callback(true, request.error);
    }

    /// <summary>
    /// 参数拼到 url 后（url 以 ? 结尾），成功 callback(true, body)，失败 callback(false, error)
    /// </summary>
    public void HttpGet(Dictionary<string, string> query, Action<bool, string> callback, string url, string method)
    {
        List<string> pairs = new List<string>();
        foreach (var item in query)
        {
            pairs.Add(UnityWebRequest.EscapeURL(item.Key) + "=" + UnityWebRequest.EscapeURL(item.Value));
        }
        // Pairs are appended as they are, so url must already end in '?' or '&'; with an empty
        // dictionary the url is used unchanged.
        StartCoroutine(Get(ToServer(url + string.Join("&", pairs)), method, callback));
    }

    IEnumerator Get(string url, string method, Action<bool, string> callback)
    {
        using UnityWebRequest request = new UnityWebRequest(url, method);
        request.downloadHandler = new DownloadHandlerBuffer();
        // Not yielded directly: the loop below polls isDone each frame so progress follows
        // downloadProgress.
        request.SendWebRequest();
        while (!request.isDone)
        {
            progress = request.downloadProgress;
            yield return null;
        }
        // Set to 1 after any completion, failure included.
        progress = 1;
        if (request.error == null)
            callback(true, request.downloadHandler.text);
        else
            callback(false, request.error);
    }

    // 换成 Server 的地址，保留路径和参数
    string ToServer(string url)
    {
        if (string.IsNullOrEmpty(Server))
            return url;
        return Server + url.Substring(url.IndexOf('/', url.IndexOf("://") + 3));
    }
}
