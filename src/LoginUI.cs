/*
 * Drives the login screen: Awake builds the HTTP reply handler, finds child objects by path and
 * wires the agreement, privacy and update buttons. OnEnable then requests the support link, writes
 * the version text, loads a reward ad, subscribes to the anti-addiction event and fades in three
 * buttons. Unity runs Awake before OnEnable, so actionRes and _versionObj exist before OnEnable
 * uses them. The reply handler and the support button share _qqUrl, which stays null until a reply
 * with code "1" sets it.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LoginUI : MonoBehaviour
{
    private Transform _left_start;
    private Transform _right_start;
    private Transform _webClass;
    private Tween _left_tween_scale;
    private Tween _left_tween_move;
    private Tween _right_tween_scale;
    private Tween _right_tween_move;
    private Button _agrBtn;
    private Button _priBtn;
    private GameObject _button;
    private GameObject _strengthen;
    private GameObject _cinstell;
    private Action<bool, string> actionRes;
    private string _qqUrl;
    private string _version;
    [HideInInspector] public GameObject _webViewPrefeb;
    private GameObject _versionObj;


    private void Awake()
    {
        Init();
        _version = Application.version;


        // The device identifier doubles as the account; PostQQUrl sends the same identifier as
        // deviceId.
        AAkitMgr.Instance._userAccount = SystemInfo.deviceUniqueIdentifier;

        _left_start = transform.Find("Start/left");
        _right_start = transform.Find("Start/right");

        _button = transform.Find("Button").gameObject;
        _strengthen = transform.Find("Strengthen").gameObject;
        _cinstell = transform.Find("Cinstell").gameObject;
        _versionObj = transform.Find("TextBox/Version").gameObject;

        _agrBtn = transform.Find("TextBox/Ctrl/AgrBtn").GetComponent<Button>();
        _priBtn = transform.Find("TextBox/Ctrl/PriBtn").GetComponent<Button>();
        _agrBtn.onClick.AddListener(AgrBtnFunc);
        _priBtn.onClick.AddListener(PriBtnFunc);


        _webClass = transform.Find("webClass");

        transform.Find("Update").GetComponent<Button>().onClick.AddListener(UpDataList);
    }

    void OnEnable()
    {
        PostQQUrl();

        _versionObj.GetComponent<Text>().text = string.Format("当前版本：v{0}", _version);

        // Loading starts on every enable; ModlUI's triple reward checks ADMgr.isLoad.
        ADMgr.Instance.LoadExpressRewardAd();

        // When the event fires, IsAuthentication quits the app for any user type other than 4.
        EventSystem.AntiAddictionKit += IsAuthentication;

        
        ShowBtn();
    }

    void Start()
    {
      

    }

    private void UpDataList()
    {
        // Only sets the download flag and switches GameMgr to Loading; no download starts here.
        GameMgr.Instance.IsDownLoad = true;
        GameMgr.Instance._gameStates = Tools.GameStates.Loading;
    }

    private void OnDisable()
    {
    }

    //防沉迷部分
    private IEnumerator ShowTipsQueit(string msg, Color color, int fontSize, float Ypos)
    {
        // Shows the message for 3 s, clears it, then quits the app half a second later.
        UIMgr.Instace.ShowQuitText(msg, color, fontSize, Ypos, 1f);
        yield return new WaitForSeconds(3);
        UIMgr.Instace.CloseQuitText();
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }


    void ShowBtn()
    {
        // Click handlers are attached only after the first fade ends, so taps during it do nothing;
        // each later fade replaces the handler instead of adding another.
        _button.GetComponent<Image>().DOFade(1, 1.5f).OnComplete(delegate 
        { 
            _button.GetComponent<Button>().onClick.RemoveAllListeners();
            _button.GetComponent<Button>().onClick.AddListener(delegate 
            { 
                // User type 4 or the skipRealName flag skips login and goes straight to Talent;
                // any other case hands off to AAkitLogin.
                if(AAkitMgr.Instance.GetAAkitUserType() == 4 || GameMgr.Instance.skipRealName)
                {
                    GameMgr.Instance._gameStates = Tools.GameStates.Talent;
                    return;
                }
                AAkitMgr.Instance.AAkitLogin();
            });
        });
        _strengthen.GetComponent<Image>().DOFade(1, 1.5f).OnComplete(delegate
        {
            _strengthen.GetComponent<Button>().onClick.RemoveAllListeners();
            _strengthen.GetComponent<Button>().onClick.AddListener(delegate { UIMgr.Instace.OpenExperPage(); });
        });

        // 客服QQ按钮，跳转到QQ
        _cinstell.GetComponent<Image>().DOFade(1f, 1.5f).OnComplete(delegate
        {
            _cinstell.GetComponent<Button>().onClick.RemoveAllListeners();
            // _qqUrl is read at click time, so the link reflects the latest reply with code 1, or
            // stays null if none has arrived.
            _cinstell.GetComponent<Button>().onClick.AddListener(delegate { Application.OpenURL(_qqUrl); });
        });
    }

    private IEnumerator ShowTips(string str,Color color)
    {
        UIMgr.Instace.ShowQuitText(str, color, 28, 600, 0.6f);
        
        yield return new WaitForSeconds(2);
       
        UIMgr.Instace.CloseQuitText();

    }


    private void IsAuthentication()
    {
        // Only user type 4 keeps the app running; any other value quits at once, with no message.
        if (AAkitMgr.Instance.GetAAkitUserType() != 4)
        {
            Application.Quit();
        }
    }

    private void AgrBtnFunc()
    {
        Debug.Log("用户协议");
        // Each tap creates a new web view as a child of webClass, with its url assigned right
        // after instantiation.
        var instance =  Instantiate(_webViewPrefeb, _webClass);
        instance.GetComponent<UniWebView>().url = "https://legal.example/ysjyhxy222.html";
    }

    private void PriBtnFunc()
    {
        Debug.Log("隐私");
        var instance = Instantiate(_webViewPrefeb, _webClass);
        instance.GetComponent<UniWebView>().url = "https://legal.example/ysjyszc222.html";
    }

    private void Init()
    {
        // isError is true on a failed request, as in MsgClassBtnCtrl. The body is parsed twice and
        // an absent "code" key throws.
        actionRes = delegate (bool isError, string str)
        {
            if (!isError)
            {
                Debug.Log(str);
                if (JsonMapper.ToObject(str)["code"].ToString() == "1")
                {
                    // With any code other than "1", _qqUrl keeps its earlier value.
                    _qqUrl = JsonMapper.ToObject(str)["data"]["url"].ToString();
                }
            }
            else
            {
                Debug.Log("请求异常:" + str);
            }
        };
    }

    private void PostQQUrl()
    {
        HttpDataYears http = new HttpDataYears();
        http.deviceId = SystemInfo.deviceUniqueIdentifier;
        http.time = Tools.Tools.GetTimeStamps();
        // The sign is derived from the same time value sent in the request, so both come from one
        // GetTimeStamps call.
        http.sign = Tools.Tools.UserMd5(http.time, false);

        // The reply arrives later through actionRes, which Init must have built first.
        HttpRequest.Instance.HttpPost("https://api.example/app/qqurl", http, actionRes);
    }
}
