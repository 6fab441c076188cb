/*
 * Runs the loading screen: it checks the server version, downloads and stores the full data file
 * when needed, picks a random set of talents, and then hands over to the start state. Awake sets
 * the file paths and builds both callbacks before Start sends the version request. The version
 * callback either opens a download dialog or sets GameMgr.HttpError and schedules GoToNextPage.
 * The download callback stores the body through WriteAll, which may request the data again. While
 * GameMgr.IsDownLoad is set the slider follows HttpRequest progress; otherwise it creeps toward
 * 0.9.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class LoadingUI : MonoBehaviour
{
    Action<bool, string> actionRes;
    TalentHttpData _talentHttpData = new TalentHttpData();

    Action<bool, string> callback;
    Action<bool, string> UpdataCallback;
    HttpData httpData = new HttpData();

    Slider slider;
    /// <summary>
    /// Default version; WriteNowVersion stores it on first run or replaces it with the stored
    /// value, and the update callback compares it with the server's.
    /// </summary>
    float version = 1.3f;
    /// <summary>
    /// Last downloaded body, kept for WriteAll to write to disk.
    /// </summary>
    string res = "";

    private string _memoryEventData;
    private string savePath;
    private string _time;
    private string OnlineData;
    private double localByte;
    private double onlineByte;

    private void Awake()
    {
        // Both files live in persistentDataPath: the downloaded data and the version last saved
        // with it.
        savePath = Application.persistentDataPath + "/AllData.json";
        _memoryEventData = Application.persistentDataPath + "/LocalVersion.txt";
        UpDataFunc();
        CallbackFunc();
    }

    public class Datacc
    {
        public int id;
    }

    void Start()
    {
        // Readings from the bundled copy in streamingAssets and the downloaded copy;
        // JudgeFileLenth compares them for equality.
        localByte = ReadPathFile.Instance.ReadLocalJson(Path.Combine(Application.streamingAssetsPath, "AllData"
        + ".json"));
        onlineByte = ReadPathFile.Instance.ReadLocalJson(Path.Combine(Application.persistentDataPath, "AllData.json")
        , "Online");
        GetNewEventData();
        StartCoroutine(ReadLocalPath());
        WriteNowVersion();
    }

    private void OnEnable()
    {
        // When a download is already flagged, it starts as soon as the page is enabled.
        if (GameMgr.Instance.IsDownLoad)
        {
            GetAllData();
        }
        slider = transform.Find("Loding/Slider").GetComponent<Slider>();
        slider.value = 0;
        _time = Tools.Tools.GetTimeStamps();
    }

    private void Update()
    {
        if (GameMgr.Instance.IsDownLoad)
        {
            slider.value = HttpRequest.Instance.progress;
            // Near-complete progress is snapped to 1 so the bar ends full.
            if (slider.value >= 0.99f)
            {
                slider.value = 1;
            }
        }
        else
        {
            // Without a download the bar fills at 0.3 per second and stops at 0.9, reaching it in
            // about 3 s.
            if (slider.value < 0.9f)
            {
                slider.value += Time.deltaTime * 0.3f;
            }
        }
    }

    /// <summary>
    /// 写入当前版本
    /// </summary>
    void WriteNowVersion()
    {
        Debug.Log(_memoryEventData);
        // The first run stores the default version; later runs adopt the stored one instead.
        if (!File.Exists(_memoryEventData))
        {
            File.WriteAllText(_memoryEventData, version.ToString());
        }
        else
        {
            version = ReadNowVersion();
        }
    }

    float ReadNowVersion()
    {
        if (!File.Exists(_memoryEventData))
        {
            return 1f;
        }
        else
        {
            // Parsed with the current culture, matching version.ToString() in WriteNowVersion and
            // WriteAll.
            return float.Parse(File.ReadAllText(_memoryEventData));
        }
    }


    void GetNewEventData()
    {
        string id = 8.ToString();
        HttpRequest.Instance.HttpGet(new Dictionary<string, string>()
        {
            {"id", id},
        }, UpdataCallback, "https://api.example/app/appvresult?", "POST");
    }

    /// <summary>
    /// 升级回调
    /// </summary>
    private void UpDataFunc()
    {
        UpdataCallback = (isOk, res) =>
        {
            Debug.Log(isOk);
            Debug.Log("updata :" + res);
            if (isOk)
            {
                if (res != "")
                {
                    // Reads data[0].nowresions from the response and parses it with the invariant
                    // culture.
                    var nowVersion = float.Parse(JsonMapper.ToObject(res)["data"][0]["nowresions"].ToString(), CultureInfo.InvariantCulture);
                    // The download dialog opens when the server version is higher or the two file
                    // readings differ.
                    if (version < nowVersion || !JudgeFileLenth())
                    {
                        GameObject mod = Object.Instantiate(Resources.Load("Prefabs/DownloadMode/DownloadMode")
                    as GameObject, transform);
                        // Pauses time-scaled updates while the dialog is open; GetAllData sets the
                        // scale back to 1.
                        Time.timeScale = 0;
                        // The new version is saved with the data, once the download has finished.
                        version = nowVersion;
                        // The dialog button hides the dialog and starts the full download.
                        mod.transform.Find("SubBg/Button").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            mod.SetActive(false);
                            GetAllData();
                        });
                    }
                    else
                    {
                        GameMgr.Instance.HttpError = false;
                        UIMgr.Instace._threadObj.SetActive(true);
                        // Invoked by name after 1 s, so GoToNextPage must keep that exact name.
                        Invoke("GoToNextPage", 1);
                    }
                }
                else
                {
                    // An empty body counts as an error, just like a failed request.
                    GameMgr.Instance.HttpError = true;
                    UIMgr.Instace._threadObj.SetActive(true);
                    Invoke("GoToNextPage", 1);
                }
            }
            else
            {
                GameMgr.Instance.HttpError = true;
                UIMgr.Instace._threadObj.SetActive(true);
                Invoke("GoToNextPage", 1);
            }
        };
    }

    /// <summary>
    /// 协程读取流数据
    /// </summary>
    /// <returns></returns>
    IEnumerator ReadLocalPath()
    {
        // The shared static list is cleared first so a rerun does not add to the earlier picks.
        TalentHttpData.data.Clear();

        Uri uri = new Uri(Path.Combine(Application.streamingAssetsPath, "TalenList.json"));
        using UnityWebRequest request = UnityWebRequest.Get(uri);
        yield return request.SendWebRequest();
        JsonData _jsonData = JsonMapper.ToObject(request.downloadHandler.text);
        bool repeat = false;

        // Collects 10 distinct, non-hidden talents; a hidden or already-chosen pick undoes i and
        // tries again. Range excludes its upper bound, so with 30 entries only indices 0 to 27 can
        // be picked.
        for (int i = 0; i < 10; i++)
        {
            var listData = new TalentListData();
            int index = UnityEngine.Random.Range(0, _jsonData.Count-2);
            if (_jsonData[index]["hiddent"].ToString()=="1")
            {
                i--;
                continue;
            }
            if (TalentHttpData.data.Count > 0)
            {
                for (int j = 0; j < TalentHttpData.data.Count; j++)
                {
                    // Entries count as duplicates when their id matches one already in the list.
                    if (TalentHttpData.data[j].id == int.Parse(_jsonData[index]["id"].ToString()))
                    {
                        repeat = true;
                        break;
                    }
                }
            }

            if (repeat)
            {
                i--;
                repeat = false;
                continue;
            }

            listData.id = int.Parse(_jsonData[index]["id"].ToString());
            listData.name = _jsonData[index]["name"].ToString();
            listData.content = _jsonData[index]["content"].ToString();
            listData.weight = int.Parse(_jsonData[index]["weight"].ToString());
            TalentHttpData.data.Add(listData);
        }
    }

    /// <summary>
    /// 前往开始场景
    /// </summary>
    void GoToNextPage()
    {
        GameMgr.Instance._gameStates = Tools.GameStates.Start;
    }

    /// <summary>
    /// 网络请求回调
    /// </summary>
    void Init()
    {
        actionRes = ((isError, str) =>
        {
            if (isError)
            {
                Debug.Log(str);
                if (str == "")
                {
                    StartCoroutine(ReadLocalPath());
                }
                else
                {
                    try
                    {
                        _talentHttpData = JsonMapper.ToObject<TalentHttpData>(str);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e + "---error");
                        throw;
                    }
                }
            }
            else
            {
                StartCoroutine(ReadLocalPath());
            }
        });
    }

    /// <summary>
    /// post天赋列表
    /// </summary>
    void PostTalentList()
    {
        var data = Tools.Tools.UserMd5GET();

        HttpRequest.Instance.HttpGet(new Dictionary<string, string>()
        {
            {"data", data},
        }, actionRes, "https://api.example/app/gtalent?", "GET");
    }

    /// <summary>
    /// 获取所有数据
    /// </summary>
    void GetAllData()
    {
        // Undoes the pause set when the download dialog opened.
        Time.timeScale = 1;
        HttpRequest.Instance.HttpGet(new Dictionary<string, string>
        {
            {"pid", 2000001.ToString()},
        }, callback, "https://api.example/app/alldata?", "GET");

    }

    /// <summary>
    /// 回调方法
    /// </summary>
    void CallbackFunc()
    {
        callback = ((isOk, res) =>
        {
            Debug.Log(isOk);
            Debug.Log("data:" + res);
            if (isOk)
            {
                Debug.Log(res);
                if (res != "")
                {
                    // A non-empty body clears the error flag and is written to disk.
                    GameMgr.Instance.HttpError = false;
                    this.res = res;
                    WriteAll();
                }
                else if (res == "")
                {
                    GameMgr.Instance.HttpError = true;
                    UIMgr.Instace._threadObj.SetActive(true);
                    Invoke("GoToNextPage", 1);
                }
            }
            else
            {
                GameMgr.Instance.HttpError = true;
                UIMgr.Instace._threadObj.SetActive(true);
                Invoke("GoToNextPage", 1);
            }
        });
    }

    void WriteAll()
    {
        // The data and the version are written together, so the stored version only advances once
        // the data has been saved.
        File.WriteAllText(savePath, res);
        File.WriteAllText(_memoryEventData, version.ToString());
        var online = ReadPathFile.Instance.ReadLocalJson(savePath, "online");
        // Response size in KB, rounded up: a 2500-character body gives 2500/1024 = 2.44, which
        // becomes 3. Length counts characters, not bytes.
        var responseKb = Math.Ceiling(res.Length / 1024.0);
        // If the "online" value read from the saved file is below that size, the data is requested
        // again; otherwise loading finishes and the next page follows after 1 s.
        if (online < responseKb)
        {
            GetAllData();
        }
        else
        {
            slider.value = 1;
            UIMgr.Instace._threadObj.SetActive(true);
            Invoke("GoToNextPage", 1);
        }
    }

    bool JudgeFileLenth()
    {
        // True only when the bundled and downloaded readings are exactly equal.
        if (localByte == onlineByte) return true;

        return false;
    }
}
