// Stand-in for the game's server: answers /app/... on 127.0.0.1 from the event table it is given.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
    public string Version = "1.3";
    public string AllData;
    private string _qqUrl;
    private HttpListener _listener;
    // 每条的赞、踩数，从事件表读起
    private Dictionary<string, int[]> _counts = new Dictionary<string, int[]>();
    // 已投票的 设备/条目
    private HashSet<string> _votes = new HashSet<string>();

    public GameServer(string allDataJson, string qqUrl)
    {
        AllData = allDataJson;
        _qqUrl = qqUrl;
        foreach (JsonNode item in JsonNode.Parse(allDataJson)["data"].AsArray())
        {
            _counts[item["id"].ToString()] = new int[] { Num(item["like"]), Num(item["dislike"]) };
        }
    }

    /// <summary>
    /// 在空闲端口监听，返回 "http://127.0.0.1:PORT"
    /// </summary>
    public string Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string address = "http://127.0.0.1:" + port;
        _listener = new HttpListener();
        _listener.Prefixes.Add(address + "/");
        _listener.Start();
        new Thread(Loop) { IsBackground = true }.Start();
        return address;
    }

    public void Stop()
    {
        _listener.Close();
    }

    void Loop()
    {
        try
        {
            while (true)
            {
                Answer(_listener.GetContext());
            }
        }
        catch (Exception)
        {
            // 停止监听
        }
    }

    void Answer(HttpListenerContext context)
    {
        string body = null;
        switch (context.Request.Url.AbsolutePath)
        {
            case "/app/appvresult":
                body = "{\"code\":1,\"data\":[{\"nowresions\":\"" + Version + "\"}]}";
                break;
            case "/app/alldata":
                body = AllData;
                break;
            case "/app/qqurl":
                body = JsonSerializer.Serialize(new { code = "1", data = new { url = _qqUrl } });
                break;
            case "/app/like":
                body = Like(JsonNode.Parse(context.Request.InputStream));
                break;
            default:
                context.Response.StatusCode = 404;
                break;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    string Like(JsonNode vote)
    {
        string id = vote["id"].ToString();
        lock (_votes)
        {
            if (!_votes.Add(vote["deviceId"] + "/" + id))
                return JsonSerializer.Serialize(new { code = 0, msg = "您已经投过票了" });
            int[] count;
            if (!_counts.TryGetValue(id, out count))
                _counts[id] = count = new int[2];
            count[Num(vote["liketype"]) == 1 ? 0 : 1]++;
            return JsonSerializer.Serialize(new { code = 1, data = new { like = count[0], dislike = count[1] } });
        }
    }

    // 数字或字符串都读成 int
    static int Num(JsonNode node)
    {
        int value;
        int.TryParse(node == null ? "" : node.ToString(), out value);
        return value;
    }
}
