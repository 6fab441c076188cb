/*
 * Handles one entry's like and dislike controls. Awake builds the reply handler before caching the
 * child texts, and the Has button swaps that panel for the ForAuthor one. Start hooks every
 * toggle, so any change, whether on or off, picks _liketype from the toggle's name and posts it.
 * The post also carries _id and a signed time stamp. The toggles lock while the request runs, and
 * a reply with code 1 writes the new like and dislike counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MsgClassBtnCtrl : MonoBehaviour
{
    [HideInInspector] public GameObject _author;
    [HideInInspector] public GameObject _has;
    [HideInInspector] public Text _authorText;
    [HideInInspector] public Text _disLikeNum;
    [HideInInspector] public Text _likeNum;
    public Toggle[] Toggles;
    [HideInInspector] public int _id;
    [HideInInspector] public List<string> islike;
    [HideInInspector] public List<string> isdislike;
    private Action<bool, string> HttpCallback;
    private int _liketype;
    private float _cd;
    private bool _cdFlag;

    void Awake()
    {
        CallBackFunc();
        _has = transform.Find("Has").gameObject;
        _author = transform.Find("ForAuthor").gameObject;
        _has.transform.Find("Button").GetComponent<Button>().onClick.AddListener(ClickDropDown);

        _authorText = _author.transform.Find("Text").GetComponent<Text>();
        _disLikeNum = _author.transform.Find("Ctrl/Cai/DisLike/Label").GetComponent<Text>();
        _likeNum = _author.transform.Find("Ctrl/Zan/Like/Label").GetComponent<Text>();
    }

    // Start is called before the first frame update
    void Start()
    {
        foreach (var item in Toggles)
        {
            // C# gives each foreach pass its own item, so every listener reports the toggle it was
            // added to.
            item.onValueChanged.AddListener((bool ifselect) => { OnToggleValueChanged(item, ifselect); });
        }
    }


    // Update is called once per frame
    void Update()
    {
        ClickCd();
    }

    // 每个版本的点击下拉列表
    public void ClickDropDown()
    {
        _has.SetActive(false);
        _author.SetActive(true);
    }

    private void OnToggleValueChanged(Toggle item, bool ifselect)
    {
        // Turning a toggle off sends the same liketype as turning it on, e.g. -1 for DisLike
        // either way. A toggle with another name keeps the previous value, 0 at first, and still
        // posts.
        if (item.name == "DisLike" & ifselect)
        {
            Debug.Log("踩了");
            _liketype = -1;
        }
        else if (item.name == "DisLike" && !ifselect)
        {
            Debug.Log("不踩了");
            _liketype = -1;
        }
        else if (item.name == "Like" & ifselect)
        {
            Debug.Log("赞了");
            _liketype = 1;
        }
        else if (item.name == "Like" && !ifselect)
        {
            Debug.Log("不赞了");
            _liketype = 1;
        }
        HttpPost();
    }

    /// <summary>
    /// 不再使用的内容
    /// </summary>
    private void ShowIsLikeOrDisLike()
    {
        if (islike.Count > 0 && islike.Contains(SystemInfo.deviceUniqueIdentifier))
        {
            // Setting isOn raises onValueChanged when the value changes, which would run
            // OnToggleValueChanged and post a request.
            _author.transform.Find("Ctrl/Zan/Like").GetComponent<Toggle>().isOn = true;

        }
        if (isdislike.Count > 0 && isdislike.Contains(SystemInfo.deviceUniqueIdentifier))
        {
            _author.transform.Find("Ctrl/Cai/DisLike").GetComponent<Toggle>().isOn = true;
        }
    }

    /// <summary>
    /// 喜欢or不喜欢
    /// </summary>
    private void HttpPost()
    {
        foreach (var item in Toggles)
        {
            // The toggles stay locked until the reply; a failed request or a non-1 reply unlocks
            // them for another try.
            item.interactable = false;
        }

        HttpDataLike http = new HttpDataLike();
        // _id is not set in this class, so it is 0 unless assigned elsewhere.
        http.id = _id;
        http.deviceId = SystemInfo.deviceUniqueIdentifier;
        http.liketype = _liketype;
        http.time = Tools.Tools.GetTimeStamps();
        http.sign = Tools.Tools.UserMd5(http.time, false);
        HttpRequest.Instance.HttpPost("https://api.example/app/like",http, HttpCallback);
    }

    /// <summary>
    /// POST喜欢or不喜欢回调函数
    /// </summary>
    private void CallBackFunc()
    {
        HttpCallback = delegate (bool isError, string res)
        {
            Debug.Log(res);
            if (!isError)
            {
                // The body is parsed anew for each read; a missing key or a non-numeric code
                // throws inside the callback.
                if (int.Parse(JsonMapper.ToObject(res)["code"].ToString()) == 1)
                {
                    _likeNum.text = JsonMapper.ToObject(res)["data"]["like"].ToString();
                    _disLikeNum.text = JsonMapper.ToObject(res)["data"]["dislike"].ToString();
                    StopAllCoroutines();
                    // After a code-1 reply the toggles stay locked in this class, so the user
                    // cannot vote again from this panel.
                    StartCoroutine(ShowMsg("您只能点击一次"));
                    foreach (var item in Toggles)
                    {
                        item.interactable = false;
                    }
                }
                else
                {
                    StopAllCoroutines();
                    StartCoroutine(ShowMsg(JsonMapper.ToObject(res)["msg"].ToString()));
                    foreach (var item in Toggles)
                    {
                        item.interactable = true;
                    }
                }

            }
            else
            {
                // A failed request only logs the body; no message is shown, unlike a non-1 reply.
                Debug.Log(res);
                foreach (var item in Toggles)
                {
                    item.interactable = true;
                }
            }
        };
    }

    private void ClickCd()
    {
        // _cd grows by the frame time on each Update; after 3 s _cdFlag turns true and stays true,
        // as neither is reset here.
        _cd += Time.deltaTime;
        if (_cd > 3)
        {
            _cdFlag = true;
        }
    }

    private IEnumerator ShowMsg(string str)
    {
        // The message shows for 1.5 s; the callers stop the previous one first, so it cannot clear
        // a newer message.
        UIMgr.Instace.ShowQuitText(str, Color.black, 24, 150, 1f);
        yield return new WaitForSeconds(1.5f);
        UIMgr.Instace.CloseQuitText();

    }
}
