/*
 * Drives the talent selection page. On enable it looks up its buttons, wires their clicks and
 * builds one TalentData row per entry in TalentHttpData.data. The submit button stays enabled only
 * while exactly three talents sit in MsgInfo._talentData. Submitting moves the game to the
 * Property state. The ad button, or a ScoreChange event, grants all talents and moves there as
 * well. Back returns to Start and clears the list and the selection. A separate request path posts
 * a signed request and stores the reply in GameMgr; on failure it shows a message and falls back
 * to the Loading state.
 */
using System;
using System.Collections;
using Data;
using DG.Tweening;
using LitJson;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Device.Application;

public class TalentUI : MonoBehaviour
{
    public GameObject _talentPre;
    private GameObject _adBtn, _submit, _back;
    private Transform _content;


    private GameObject _temp;
    private TalentData _talentData;

    /// <summary>
    /// Response handler for HttpGetBranchLineData; it stays null until HttpCallbackFunc assigns it.
    /// </summary>
    private Action<bool, string> Callback;

    private void Awake()
    {
        // The list container is cached once in Awake, because RenderList and ClearUI both depend
        // on it on every enable.
        _content = transform.Find("Mask/TalentList/Viewport/Content");
    }

    private void OnEnable()
    {
        _adBtn = transform.Find("Bottom/AD").gameObject;
        _submit = transform.Find("Bottom/Submit").gameObject;
        _back = transform.Find("Title/Back").gameObject;

        _adBtn.GetComponent<Button>().onClick.AddListener(AdBtn);
        _submit.GetComponent<Button>().onClick.AddListener(SubmitBtn);
        _back.GetComponent<Button>().onClick.AddListener(BackTo);
        // Runs on every enable, but RenderList skips building when rows from an earlier visit are
        // still present.
        RenderList();

        EventSystem.ScoreChange += AllTalentFunc;
    }

    private void Update()
    {
        // Checked every frame, so the submit button follows the selection count. Two or four picks
        // leave it disabled.
        if (MsgInfo._talentData.Count == 3) //判断是否选择了三种天赋
        {
            _submit.GetComponent<Button>().interactable = true;
        }
        else
        {
            _submit.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Unsubscribing here keeps a hidden page from changing the game state on a later ScoreChange,
    /// and removing the click handlers keeps OnEnable from stacking them.
    /// </summary>
    private void OnDisable()
    {
        EventSystem.ScoreChange -= AllTalentFunc;
        _adBtn.GetComponent<Button>().onClick.RemoveListener(AdBtn);
        _submit.GetComponent<Button>().onClick.RemoveListener(SubmitBtn);
        _back.GetComponent<Button>().onClick.RemoveListener(BackTo);
        UIMgr.Instace.CloseQuitText();
    }

    //天赋数据列表生成
    private void RenderList()
    {
        // Rows survive a disable, so returning here keeps a second enable from duplicating them.
        // After BackTo has cleared the list, the next enable rebuilds it.
        if (_content.childCount > 0)
        {
            return;
        }

        //设置list数量，看一共返回多少数据
        for (var i = 0; i < TalentHttpData.data.Count; i++)
        {
            _temp = Instantiate(_talentPre, _content.transform);
            _talentData = _temp.AddComponent<TalentData>();
            _talentData._rarity = TalentHttpData.data[i].weight; //稀有度
            // Each row label is the talent name followed by its content in parentheses, for
            // example "Name(content)".
            _talentData._lable = TalentHttpData.data[i].name + "(" + TalentHttpData.data[i].content + ")";
            _talentData._id = TalentHttpData.data[i].id;
            _talentData._isOn = false;
            _talentData._isClick = true;
        }
    }

    /// <summary>
    /// With a loaded ad, the reward is left to the ad flow. Without one, the full talent set is
    /// granted at once.
    /// </summary>
    void AdBtn()
    {
        if (ADMgr.Instance.isLoad)
        {
            ADMgr.Instance.ShowExpressRewardAd();
        }
        else //没有广告直接送所有天赋
        {
            AllTalentFunc();
        }
    }

    void SubmitBtn()
    {
        GameMgr.Instance._gameStates = GameStates.Property;
    }

    void AllTalentFunc()
    {
        // AllList = 1 marks that every talent was granted, not just the three picked ones.
        GameMgr.Instance.AllList = 1;
        GameMgr.Instance._gameStates = GameStates.Property;
    }


    private void HttpGetBranchLineData()
    {
        HttpDataYears data = new HttpDataYears();
        // The signature is derived from the same timestamp that is sent, so the server can check
        // the pair.
        data.deviceId = SystemInfo.deviceUniqueIdentifier;
        data.time = Tools.Tools.GetTimeStamps();
        data.sign = Tools.Tools.UserMd5(data.time, false);


        // The response goes to Callback, so HttpCallbackFunc has to have run before this for the
        // reply to be handled.
        HttpRequest.Instance.HttpPost("https://game-api.example/app/years", data, Callback);
        UIMgr.Instace.OpenLoadingPage();
    }


    private void HttpCallbackFunc()
    {
        Callback = (bool isError, string res) =>
        {
            Debug.Log(res);
            if (!isError)
            {
                try
                {
                    // A reply counts as success only when its code field reads "1". Any other code
                    // clears the stored data instead of keeping stale entries.
                    if (JsonMapper.ToObject(res)["code"].ToString() == "1")
                    {
                        GameMgr.Instance.BranYearsList = JsonMapper.ToObject<BranYearsList>(res);
                        //成功
                        UIMgr.Instace.CloseLoadingPage();
                    }
                    else
                    {
                        //异常
                        GameMgr.Instance.BranYearsList.data = null;
                        UIMgr.Instace.CloseLoadingPage();
                    }
                }
                catch (Exception e)
                {
                    // A malformed body or a missing code field throws here and is treated like a
                    // network failure.
                    Debug.Log("error: " + e);
                    StartCoroutine(ErrorBackHome());
                }
            }
            else
            {
                Debug.Log(res);
                StartCoroutine(ErrorBackHome());
            }
        };
    }

    void BackTo()
    {
        GameMgr.Instance._gameStates = GameStates.Start;
        ClearUI();
        // The selection is cleared as well, so the next visit starts with zero picks and a
        // disabled submit button.
        MsgInfo._talentData.Clear();
    }

    public void ClearUI()
    {
        for (var i = 0; i < _content.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed while the
            // loop runs and every child is reached.
            Destroy(_content.GetChild(i).gameObject);
        }
    }

    private IEnumerator ErrorBackHome()
    {
        // The message stays up for 3 seconds. The page then closes, and 0.1 seconds later the game
        // returns to the Loading state.
        UIMgr.Instace.ShowLoadingText("网络请求异常，请重新开始");
        yield return new WaitForSeconds(3f);
        UIMgr.Instace.CloseLoadingPage();
        yield return new WaitForSeconds(0.1f);
        GameMgr.Instance._gameStates = GameStates.Loading;
    }
}
