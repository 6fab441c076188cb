/*
 * Plain field classes written as JSON request bodies or read from responses. HttpData is one event
 * with an id and two strings, MainHttpListData wraps one under data, and the request classes carry
 * deviceId, time and sign with their payload. Field names become the JSON keys, so renaming one
 * changes what is sent.
 */
using System.Collections.Generic;

/// <summary>
/// 主接口返回的一条事件
/// </summary>
public class HttpData
{
    public int id;
    public string yes;
    public string no;
}

public class MainHttpListData
{
    public HttpData data;
}

/// <summary>
/// 主接口请求
/// </summary>
public class MainHttpRequestData
{
    public int id;
    public string time;
    public string sign;
    public string deviceId;
    public int years;
    public string jump;
    public int isProfession;
    public int profession;
    public int str;
    public int wit;
    public int mag;
    public int fam;
    public int phy;
    public int lick;
    public int agi;
    public int charm;
    public List<int> branYears;
    public List<int> tanlen;
}

public class HttpDataYears
{
    public string deviceId;
    public string time;
    public string sign;
}

/// <summary>
/// 点赞/点踩请求，liketype 1 喜欢，-1 不喜欢
/// </summary>
public class HttpDataLike
{
    public int id;
    public string deviceId;
    public int liketype;
    public string sign;
    public string time;
}
