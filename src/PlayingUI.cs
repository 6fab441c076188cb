/*
 * Drives the in-game story feed. Each tap or choice pulls the next event and its eight attribute
 * values from ThreadMgr's queues, stamps a plain or two-button message item into a scroll list,
 * updates the attribute readout and scrolls to the bottom. A half-second cooldown gates taps. A
 * type "1" event ends play: taps stop, the end view and modal open, OverGameSc is filled and ten
 * random talents are drawn from a StreamingAssets JSON. Meanwhile, while banner ads are on and
 * none has been clicked, Update rolls a chance every three seconds to show a banner for ten
 * seconds and then reload it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using LitJson;
using System.IO;
using UnityEngine.EventSystems;

public class PlayingUI : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// _msgClass and _msgClass_btn act as stamps: their texts are rewritten before each
    /// Instantiate, so every clone copies the current text. _worldBg and _worldReturn are indexed
    /// by WorldIndex - 1.
    /// </summary>
    public GameObject _msgClass;
    public GameObject _msgClass_btn;
    public GameObject _overGame;
    public Sprite[] _worldBg;
    public Sprite[] _worldReturn;

    private GameObject _titleClass;
    private GameObject _contentClass;
    private GameObject _click_bg;
    private ScrollRect _scrollView;
    private RectTransform _rectTransform;
    private GameObject _endView;
    private GameObject _scrollContent;
    private GameObject _ctrlView;
    private GameObject _clicked_Text;
    private Text _msgClass_title;
    private Text _msgClass_content;
    private Text _msgClass_btn_title;
    private Text _msgClass_btn_content;
    private Text _msgClass_btn_yes_text;
    private Text _msgClass_btn_no_text;
    /// <summary>
    /// Attribute readouts. The _...D fields hold the last values DataComparison animated toward.
    /// </summary>
    private Text _str, _wit, _mag, _fam, _phy, _lick, _agi, _charm;
    private int _strD, _witD, _magD, _famD, _phyD, _luckD, _agiD, _charmD;
    private Transform strPos, curPos;
    private Text _author;
    private GameObject _dropDown;
    private ModlUI _Modal;
    private System.Action<bool, string> actionRes;
    private MainHttpListData _mainHttpListData;
    private MainHttpRequestData _mainHttpRequestData;

    public GameObject[] Bubble;

    /// <summary>
    /// Pool of flying attribute icons. iconFly holds one sprite per attribute, indexed 0 to 7 in
    /// the same order as states.
    /// </summary>
    private AttAniPool popoObj;
    public Sprite[] iconFly = new Sprite[8];

    void Awake()
    {
        // Every path below must match the prefab hierarchy, since a null result from Find makes
        // the following gameObject or GetComponent access throw. StartPoint and CurvePoint are
        // looked up on the parent, so this page must sit under an object that has them.
        _titleClass = transform.Find("Title").gameObject;
        _contentClass = transform.Find("Content").gameObject;
        _scrollView = _contentClass.transform.Find("ScrollView").GetComponent<ScrollRect>();
        _rectTransform = _contentClass.transform.Find("ScrollView").GetComponent<RectTransform>();
        _scrollContent = _contentClass.transform.Find("ScrollView/Viewport/Content").gameObject;
        _msgClass_title = _msgClass.transform.Find("Text/Title").GetComponent<Text>();
        _msgClass_content = _msgClass.transform.Find("Text/Content").GetComponent<Text>();
        _msgClass_btn_title = _msgClass_btn.transform.Find("Text/Title").GetComponent<Text>();
        _msgClass_btn_content = _msgClass_btn.transform.Find("Text/Content").GetComponent<Text>();
        _msgClass_btn_yes_text = _msgClass_btn.transform.Find("Ctrl/Yes_Btn/Text").GetComponent<Text>();
        _msgClass_btn_no_text = _msgClass_btn.transform.Find("Ctrl/No_Btn/Text").GetComponent<Text>();
        _endView = _contentClass.transform.Find("EndView").gameObject;
        // Btn_2 resets the run and destroys this page; Btn_1 opens the game-over screen on top of
        // it.
        _endView.transform.Find("Btn_2").GetComponent<Button>().onClick.AddListener(EndBtn);
        _endView.transform.Find("Btn_1").GetComponent<Button>().onClick.AddListener(AnalyseBtn);
        _str = _titleClass.transform.Find("str/Num").GetComponent<Text>();
        _wit = _titleClass.transform.Find("wit/Num").GetComponent<Text>();
        _mag = _titleClass.transform.Find("mag/Num").GetComponent<Text>();
        _fam = _titleClass.transform.Find("fam/Num").GetComponent<Text>();
        _phy = _titleClass.transform.Find("phy/Num").GetComponent<Text>();
        _lick = _titleClass.transform.Find("lick/Num").GetComponent<Text>();
        _agi = _titleClass.transform.Find("agi/Num").GetComponent<Text>();
        _charm = _titleClass.transform.Find("charm/Num").GetComponent<Text>();
        _click_bg = transform.Find("Clcik_bg").gameObject;
        strPos = transform.parent.Find("StartPoint");
        curPos = transform.parent.Find("CurvePoint");
        popoObj = transform.GetComponent<AttAniPool>();
    }

    void OnEnable()
    {
        // OffCutTo is called by name, so renaming it breaks the call without a compile error. The
        // same holds for OffHuManEnd, OnBaiLuoZhuFunc and OffBaiLuoZhuFunc.
        Invoke("OffCutTo", 2f);
        GameMgr.Instance.comingIndex = 0;
        _isTouch = true;
        // Subscribing here and unsubscribing in OnDisable keeps one BannerClicked handler per
        // enable.
        EventSystem.BannerClicked += BannerClicked;
        ADMgr.Instance.LoadExpressBannerAd();
        _click_bg.transform.Find("Text").GetComponent<Text>().DOFade(0, 4);
        _Modal = UIMgr.Instace.CreateMoeal();
        // Renders the first queued event as soon as the page appears.
        GetData();
    }

    private void OnDisable()
    {
        // Also runs when EndBtn destroys the object, so the modal created in OnEnable goes away
        // with the page.
        EventSystem.BannerClicked -= BannerClicked;
        _Modal.DestroyModal();
    }

    void Update()
    {
        OnPointCdTime();
        // Banner rolls run only while banner ads are on and BannerAdShow is 0. After BannerClicked
        // raises the count, no rolls happen unless it is set back to 0.
        if (GameMgr.Instance.isBanan && GameMgr.Instance.BannerAdShow == 0)
        {
            BannerRange();
        }

    }

    void BannerClicked()
    {
        // Raising the count stops Update from calling BannerRange, and the banner on screen is
        // destroyed through its handle.
        GameMgr.Instance.BannerAdShow++;
        ByteDance.Union.NativeAdManager.Instance().DestoryExpressAd(ADMgr.Instance.mExpressBannerAd.handle);
    }

    /// <summary>
    /// _bannerTime accumulates seconds between rolls. _isShow stays true from showing a banner
    /// until DestroyBannerAD has reloaded it, which prevents overlapping banners.
    /// </summary>
    float _bannerTime;
    bool _isShow;

    private void BannerRange()
    {
        _bannerTime += Time.deltaTime;
        // Checks once every three seconds. Random.Range(0, 10) yields 0 to 9, so each check has a
        // one-in-ten chance to show a banner. The timer resets whether or not one shows.
        if (_bannerTime >= 3)
        {
            if (Random.Range(0, 10) == 5 && !_isShow)
            {
                ADMgr.Instance.ShowExpressBannerAd();
                _isShow = true;
                StartCoroutine(DestroyBannerAD());
            }
            _bannerTime = 0;
        }
    }

    IEnumerator DestroyBannerAD()
    {
        Debug.Log("卸载广告");
        // When a banner object exists, it stays up ten seconds and is destroyed. A new one is
        // loaded a second later, and after another second the flag and timer clear, so rolling
        // resumes three seconds after that at the earliest.
        if (ADMgr.Instance.mExpressBannerAd != null)
        {
            yield return new WaitForSeconds(10);
            ByteDance.Union.NativeAdManager.Instance().DestoryExpressAd(ADMgr.Instance.mExpressBannerAd.handle);
            yield return new WaitForSeconds(1);
            ADMgr.Instance.LoadExpressBannerAd();
            yield return new WaitForSeconds(1);
            _isShow = false;
            _bannerTime = 0;
        }
    }

    IEnumerator UploadCanvas()
    {
        // Waiting for the end of the frame lets the new item be laid out before the tween. A
        // normalized position of 0 is the bottom, where the newest item sits.
        yield return new WaitForEndOfFrame();
        DOTween.To(
            () => _scrollView.verticalNormalizedPosition,
            x => _scrollView.verticalNormalizedPosition = x,
            0, 0.3f);
        yield return new WaitForEndOfFrame();
        // Trims the feed: above 20 items, the ten oldest at the top are removed. Because Destroy
        // is delayed, childCount and child indices do not shift during the loop; 21 items leave
        // 11.
        if (_scrollContent.transform.childCount > 20)
        {
            for (int i = 0; i < 10; i++)
            {
                Destroy(_scrollContent.transform.GetChild(i).gameObject, 0.1f);
            }
        }
    }

    /// <summary>
    /// 如果连续事件的数量比较多，可以让线程在这边再启动一次，让内存中的json塞满数据
    /// </summary>
    void GetData()
    {
        ThreadMgr.Instance.ThreadStartFunc();
        // The event and its attribute array are dequeued together, so the two queues must stay in
        // step. With an empty event queue nothing is rendered and the previous _mainData stays.
        if (ThreadMgr.Instance.randerList.Count > 0)
        {
            // Kept in fields because ClickBtnYes and ClickBtnNo later read the current event's
            // choice text.
            _mainData = ThreadMgr.Instance.randerList.Dequeue();
            states = ThreadMgr.Instance.attributeQueue.Dequeue();
            RanderList(_mainData, states);
        }
    }

    void RanderList(JsonData data, int[] states)
    {
        // "0" is an ordinary event and "1" is the death event. Any other type is dropped without
        // rendering.
        switch (data["type"].ToString())
        {
            case "0":
                RenderToData(data, states);
                break;
            case "1":
                // Raising the scroll view's bottom inset leaves room for the end view shown below.
                _rectTransform.offsetMin = new Vector2(50f, 150f);
                Debug.Log("玩家死亡，游戏结束");
                StartCoroutine(ReadLocalPath());
                RenderToData(data, states);
                //游戏结束时的图片
                GameMgr.Instance.HuManLose.SetActive(true);
                // Clearing _isTouch stops OnPointerClick from fetching further events.
                _isTouch = false;
                _endView.SetActive(true);
                _click_bg.SetActive(false);
                // These static fields carry the death age and tag to the game-over screen. years
                // must parse as an integer.
                OverGameSc.age = int.Parse(data["years"].ToString());
                OverGameSc.overGameContent = data["tag"].ToString();
                OverGameSc.gameOverJudg = true;
                OverGameSc.victoryJudgment = false;
                Invoke("OffHuManEnd", 2.5f);
                StartCoroutine(UploadCanvas());
                // The modal shows the death tag as its title and ThreadMgr's getNumber as its
                // content.
                _Modal._titleValue = data["tag"].ToString();
                _Modal._contentValue = ThreadMgr.Instance.getNumber.ToString();
                _Modal.OpenModal();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Age of the last rendered event. It starts at 0, so a first event at age 0 gets no age
    /// header.
    /// </summary>
    int localYeas = 0;

    /// <summary>
    /// 服务器返回参数的处理
    /// </summary>
    void RenderToData(JsonData data, int[] state)
    {
        if (data == null)
            return;

        #region 显示内容模块
        // An event with both a yes and a no text becomes a two-button choice item. If either text
        // is empty, it becomes a plain message.
        if (data["yes"].ToString().Equals("") || data["no"].ToString().Equals(""))
        {
            // The age header appears only when the age changes. Two events at age 5 give "5岁：" on
            // the first and a blank title on the second.
            if (int.Parse(data["years"].ToString()) == localYeas)
                _msgClass_title.text = "";
            else
                _msgClass_title.text = string.Format("{0}岁：", data["years"].ToString());
            localYeas = int.Parse(data["years"].ToString());
            _msgClass_content.text = data["content"].ToString();
            MsgClassBtnCtrl msgCtrl = Instantiate(_msgClass, _scrollContent.transform).GetComponent<MsgClassBtnCtrl>();
            // Items with an author show the author line, the like and dislike counts and the event
            // id. For an empty author, the block is left as the template has it.
            if (data["author"].ToString() != "")
            {
                msgCtrl._has.gameObject.SetActive(true);
                msgCtrl._authorText.text = string.Format("来自制作者：{0}", data["author"].ToString());
                msgCtrl._disLikeNum.text = data["dislike"].ToString();
                msgCtrl._likeNum.text = data["like"].ToString();
                msgCtrl._id = int.Parse(data["id"].ToString());
            }
        }
        else
        {
            if (int.Parse(data["years"].ToString()) == localYeas)
                _msgClass_btn_title.text = "";
            else
                _msgClass_btn_title.text = string.Format("{0}岁：", data["years"].ToString());
            localYeas = int.Parse(data["years"].ToString());
            _msgClass_btn_content.text = data["content"].ToString();
            // Choice texts are split on '-', and only the first part becomes the button label, so
            // "A-B" reads "A".
            string[] itemYes = data["yes"].ToString().Split('-');
            string[] itemNo = data["no"].ToString().Split('-');
            _msgClass_btn_yes_text.text = itemYes[0];
            _msgClass_btn_no_text.text = itemNo[0];
            GameObject _go = Instantiate(_msgClass_btn, _scrollContent.transform);
            MsgClassBtnCtrl msgCtrl = _go.GetComponent<MsgClassBtnCtrl>();
            if (data["author"].ToString() != "")
            {
                msgCtrl._has.gameObject.SetActive(true);
                msgCtrl._authorText.text = string.Format("来自制作者：{0}", data["author"].ToString());
                msgCtrl._disLikeNum.text = data["dislike"].ToString();
                msgCtrl._likeNum.text = data["like"].ToString();
                msgCtrl._id = int.Parse(data["id"].ToString());
            }
            // Each choice item wires its own buttons. However, _ctrlView and _clicked_Text are
            // overwritten to point at the newest item, and that is the item the click handlers
            // change.
            _go.transform.Find("Ctrl/Yes_Btn").GetComponent<Button>().onClick.AddListener(ClickBtnYes);
            _go.transform.Find("Ctrl/No_Btn").GetComponent<Button>().onClick.AddListener(ClickBtnNo);
            _ctrlView = _go.transform.Find("Ctrl").gameObject;
            _clicked_Text = _go.transform.Find("Clicked_Text").gameObject;
            _ctrlView.SetActive(true);
            _clicked_Text.SetActive(false);
        }

        #endregion

        #region 更新部分模块
        // Readouts take states in this order: 0 str, 1 wit, 2 mag, 3 fam, 4 phy, 5 lick, 6 agi, 7
        // charm. The array needs at least eight entries.
        _str.text = states[0].ToString();
        _wit.text = states[1].ToString();
        _mag.text = states[2].ToString();
        _fam.text = states[3].ToString();
        _phy.text = states[4].ToString();
        _lick.text = states[5].ToString();
        _agi.text = states[6].ToString();
        _charm.text = states[7].ToString();
        StartCoroutine(UploadCanvas());
        #endregion

        #region 解锁成就
        // A missing, "0" or empty picture ends the method here, after the readouts are already
        // updated. Any other value must parse as an integer.
        if (data["picture"] == null || data["picture"].ToString() == "0" || data["picture"].ToString() == "")
            return;
        else
        {
            BaiLuoZhuFunc(int.Parse(data["picture"].ToString()));
        }
        #endregion
    }

    /// <summary>
    /// The current event, its attribute values, and whether taps may fetch the next event. These
    /// are shared by GetData, RanderList and the click handlers.
    /// </summary>
    JsonData _mainData;
    int[] states;
    bool _isTouch;

    void ClickBtnYes()
    {
        // Reports the choice first, then replaces the buttons with the chosen label, so the item
        // shows its answer instead of the buttons.
        EventSystem.PlayerBtnClickFunc(true);
        _ctrlView.SetActive(false);
        _clicked_Text.SetActive(true);
        string[] itemYes = _mainData["yes"].ToString().Split('-');
        _clicked_Text.transform.Find("Text").GetComponent<Text>().text = itemYes[0];
        StartCoroutine(Click());
        _isTouch = true;
    }

    IEnumerator Click()
    {
        // Yielding a plain value resumes on the next frame, so the next event is fetched one frame
        // after the answer is shown.
        yield return 1;
        GetData();//为了显示UI的顺序在这进行
    }

    void ClickBtnNo()
    {
        EventSystem.PlayerBtnClickFunc(false);
        _ctrlView.SetActive(false);
        _clicked_Text.SetActive(true);
        string[] itemNo = _mainData["no"].ToString().Split('-');
        _clicked_Text.transform.Find("Text").GetComponent<Text>().text = itemNo[0];
        StartCoroutine(Click());
        _isTouch = true;
    }

    void EndBtn()
    {
        // Clears the talent and message stores, reinitialises the thread, empties the feed,
        // advances comingIndex and returns the game state to Start. It then destroys this page,
        // which also runs OnDisable.
        GameMgr.Instance.HuManLose.SetActive(false);
        GameMgr.Instance.HuManWin.SetActive(false);
        MsgInfo._talentData.Clear();
        MsgInfo.resetMsg.Clear();
        ThreadMgr.Instance.InitThread();
        TalentListId._talentListId.Clear();
        // Non-delayed Destroy still takes effect at the end of the frame, so childCount stays
        // fixed while the loop visits every item.
        for (int i = 0; i < _scrollContent.transform.childCount; i++)
        {
            Destroy(_scrollContent.transform.GetChild(i).gameObject);
        }
        // The page is destroyed below, so the banner is taken down by ADMgr, which stays.
        ADMgr.Instance.StartCoroutine(DestroyBannerAD());
        GameMgr.Instance.comingIndex++;
        GameMgr.Instance.AllList = 0;
        GameMgr.Instance._gameStates = Tools.GameStates.Start;
        Destroy(gameObject);
    }

    /// <summary>
    /// 死亡时随机天赋
    /// </summary>
    IEnumerator ReadLocalPath()
    {
        // Clears the previous draw. The list is read through UnityWebRequest, which also works
        // where StreamingAssets is not a plain folder, such as inside an Android package.
        TalentHttpData.data.Clear();
        System.Uri uri = new System.Uri(Path.Combine(Application.streamingAssetsPath, "TalenList.json"));
        using UnityWebRequest request = UnityWebRequest.Get(uri);
        yield return request.SendWebRequest();
        JsonData localData = JsonMapper.ToObject(request.downloadHandler.text);
        bool repeat = false;
        // Draws until ten talents are kept. A hidden entry or an already kept id undoes the step
        // with i -= 1 and retries. The int Random.Range excludes its maximum, so 50 entries allow
        // only indices 0 to 47. The loop needs at least ten distinct non-hidden ids among them to
        // finish.
        for (int i = 0; i < 10; i++)
        {
            TalentListData talentListData = new TalentListData();
            int random = Random.Range(0, localData.Count - 2);
            if (localData[random]["hiddent"].ToString() == "1")
            {
                i -= 1;
            }
            else
            {
                if (TalentHttpData.data.Count > 0)
                {
                    for (int j = 0; j < TalentHttpData.data.Count; j++)
                    {
                        if (TalentHttpData.data[j].id == int.Parse(localData[random]["id"].ToString()))
                        {
                            repeat = true;
                            break;
                        }
                    }
                }
                if (repeat)
                {
                    i -= 1;
                    repeat = false;
                }
                else
                {
                    talentListData.id = int.Parse(localData[random]["id"].ToString());
                    talentListData.name = localData[random]["name"].ToString();
                    talentListData.content = localData[random]["content"].ToString();
                    talentListData.weight = int.Parse(localData[random]["weight"].ToString());
                    TalentHttpData.data.Add(talentListData);
                }
            }
        }
    }

    void AnalyseBtn()
    {
        GameMgr.Instance.HuManLose.SetActive(false);
        // The game-over screen becomes a child of this page and is skinned per world. WorldIndex 1
        // to 3 picks sprites 0 to 2, world 2 also turns its text black, and any other value keeps
        // the prefab's look.
        GameObject _overGameGo = Instantiate(_overGame, transform);

        switch (GameMgr.Instance.WorldIndex)
        {
            case 1:
                _overGameGo.transform.Find("OverBg").GetComponent<Image>().sprite = _worldBg[0];
                _overGameGo.transform.Find("OverBg/ReturnBtn").GetComponent<Image>().sprite = _worldReturn[0];
                break;
            case 2:
                _overGameGo.transform.Find("OverBg").GetComponent<Image>().sprite = _worldBg[1];
                _overGameGo.transform.Find("OverBg/OverText").GetComponent<Text>().color = Color.black;
                _overGameGo.transform.Find("OverBg/ReturnBtn").GetComponent<Image>().sprite = _worldReturn[1];
                break;
            case 3:
                _overGameGo.transform.Find("OverBg").GetComponent<Image>().sprite = _worldBg[2];
                _overGameGo.transform.Find("OverBg/ReturnBtn").GetComponent<Image>().sprite = _worldReturn[2];
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// _CdFlag is true when a tap may act, and _CdValue counts seconds since the last accepted tap.
    /// They start as false and 0, so taps in the first half second are ignored.
    /// </summary>
    bool _CdFlag;
    float _CdValue;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (_isTouch)
        {
            // An accepted tap fetches the next event and restarts the cooldown.
            if (_CdFlag)
            {
                GetData();
                _CdFlag = false;
                _CdValue = 0;
            }
        }
    }

    /// <summary>
    /// 点击屏幕间隔时间
    /// </summary>
    void OnPointCdTime()
    {
        // Re-arms taps once more than 0.5 seconds have passed, so at most about two taps a second
        // advance the feed.
        if (!_CdFlag)
        {
            _CdValue += Time.deltaTime;
            if (_CdValue > 0.5f)
                _CdFlag = true;
        }
    }

    /// <summary>
    /// 属性比较20200331（已弃用）
    /// </summary>
    /// <param name="Att"></param>
    void DataComparison(int[] Att)
    {
        // Returns at once when all eight cached values equal states. Otherwise, each changed value
        // is cached and an icon flies to its readout, with InsAni's third argument running 1 to 8
        // in states order.
        if (_strD == states[0] && _witD == states[1] && _magD == states[2] && _famD == states[3] && _phyD == states[4] && _luckD == states[5] && _agiD == states[6] && _charmD == states[7])
            return;
        if (_strD != states[0])
        {
            int _strDValue = states[0] - _strD;
            _strD = states[0];
            Vector3 _endPos = GetEndPos(transform.Find("Title/str/Num").transform.position);
            InsAni(_strDValue, _endPos, 1);
        }
        if (_witD != states[1])
        {
            int _witDValue = states[1] - _witD;
            _witD = states[1];
            Vector3 _endPos = GetEndPos(transform.Find("Title/wit/Num").transform.position);
            InsAni(_witDValue, _endPos, 2);
        }
        if (_magD != states[2])
        {
            int _magDValue = states[2] - _magD;
            _magD = states[2];
            Vector3 _endPos = GetEndPos(transform.Find("Title/mag/Num").transform.position);
            InsAni(_magDValue, _endPos, 3);
        }
        if (_famD != states[3])
        {
            int _famDValue = states[3] - _famD;
            _famD = states[3];
            Vector3 _endPos = GetEndPos(transform.Find("Title/fam/Num").transform.position);
            InsAni(_famDValue, _endPos, 4);
        }
        if (_phyD != states[4])
        {
            int _phyDValue = states[4] - _phyD;
            _phyD = states[4];
            Vector3 _endPos = GetEndPos(transform.Find("Title/phy/Num").transform.position);
            InsAni(_phyDValue, _endPos, 5);
        }
        if (_luckD != states[5])
        {
            int _luckDValue = states[5] - _luckD;
            _luckD = states[5];
            Vector3 _endPos = GetEndPos(transform.Find("Title/lick/Num").transform.position);
            InsAni(_luckDValue, _endPos, 6);
        }
        if (_agiD != states[6])
        {
            int _agiDValue = states[6] - _agiD;
            _agiD = states[6];
            Vector3 _endPos = GetEndPos(transform.Find("Title/agi/Num").transform.position);
            InsAni(_agiDValue, _endPos, 7);
        }
        if (_charmD != states[7])
        {
            int _charmDValue = states[7] - _charmD;
            _charmD = states[7];
            Vector3 _endPos = GetEndPos(transform.Find("Title/charm/Num").transform.position);
            InsAni(_charmDValue, _endPos, 8);
        }

    }

    private void InsAni(int dataC, Vector3 p, int c)
    {
        // Takes a pooled object and starts it at a random point near StartPoint. It then sends the
        // object along a Bezier curve to p, using CurvePoint's local position as the control
        // point. c is 1-based, so iconFly[c - 1] picks the icon. Only worlds 1 to 3 animate.
        Vector3 _posStart;
        switch (GameMgr.Instance.WorldIndex)
        {
            case 1:
                GameObject _att = popoObj.GetAtt();
                _posStart = RandomStrPos();
                _att.transform.position = _posStart;
                SquareBezierObj squareBezierObj = _att.GetComponent<SquareBezierObj>();
                squareBezierObj.startPos = _posStart;
                squareBezierObj.endPos = p;
                squareBezierObj.cuPos = curPos.localPosition;
                squareBezierObj.world = 1;
                squareBezierObj.StarBezier();
                _att.GetComponent<SpriteRenderer>().sprite = iconFly[c - 1];
                break;
            case 2:
                GameObject _att1 = popoObj.GetAtt();
                _posStart = RandomStrPos();
                _att1.transform.position = _posStart;
                SquareBezierObj squareBezierObj1 = _att1.GetComponent<SquareBezierObj>();
                squareBezierObj1.startPos = _posStart;
                squareBezierObj1.endPos = p;
                squareBezierObj1.cuPos = curPos.localPosition;
                squareBezierObj1.world = 2;
                squareBezierObj1.StarBezier();
                _att1.GetComponent<SpriteRenderer>().sprite = iconFly[c - 1];
                break;
            case 3:
                GameObject _att2 = popoObj.GetAtt();
                _posStart = RandomStrPos();
                _att2.transform.position = _posStart;
                SquareBezierObj squareBezierObj2 = _att2.GetComponent<SquareBezierObj>();
                squareBezierObj2.startPos = _posStart;
                squareBezierObj2.endPos = p;
                squareBezierObj2.cuPos = curPos.localPosition;
                squareBezierObj2.world = 3;
                squareBezierObj2.StarBezier();
                _att2.GetComponent<SpriteRenderer>().sprite = iconFly[c - 1];
                break;
            default:
                break;
        }
    }

    private Vector3 RandomStrPos()
    {
        // StartPoint is mapped into this object's local space, and x is spread by Screen.width / 4
        // each way, using integer division. At 1080 pixels that is ±270; y and z stay unchanged.
        return new Vector3(Random.Range(GetStrPos(strPos.position).x - (Screen.width / 4), GetStrPos(strPos.position).x + (Screen.width / 4)), GetStrPos(strPos.position).y, GetStrPos(strPos.position).z);
    }

    public Vector3 GetStrPos(Vector3 worldStrPos)
    {
        return transform.InverseTransformPoint(worldStrPos);
    }
    public Vector3 GetEndPos(Vector3 worldEndPos)
    {
        return transform.InverseTransformPoint(worldEndPos);
    }

    #region 文案气泡
    IEnumerator BubbleAct(int bub)
    {
        // Realtime waits ignore Time.timeScale. The bubble appears after 1.5 seconds and hides 0.9
        // seconds later. bub must be a valid index into Bubble.
        yield return new WaitForSecondsRealtime(1.5f);
        Bubble[bub].SetActive(true);
        yield return new WaitForSecondsRealtime(0.9f);
        Bubble[bub].SetActive(false);
    }
    #endregion

    #region 销毁首次进入玩法页宝箱
    void OffHuMan()
    {
        GameMgr.Instance.HuManWin.SetActive(false);
    }
    void OffHuManEnd()
    {
        // Invoked by name 2.5 seconds after the death event.
        GameMgr.Instance.HuManLose.SetActive(false);
    }
    /// <summary>
    /// 销毁转场图片
    /// </summary>
    void OffCutTo()
    {
        // Invoked by name two seconds after OnEnable. It hides the transition page and destroys
        // its children.
        GameMgr.Instance.CutToPage.SetActive(false);
        for (int i = 0; i < GameMgr.Instance.CutToPage.transform.childCount; i++)
        {
            Destroy(GameMgr.Instance.CutToPage.transform.GetChild(i).gameObject);
        }
    }
    #endregion

    private string GetExp()
    {
        // Each resetMsg entry counts 1, plus 2 more when it has a yes or no value. Three entries
        // with one choice give 3 + 2 = 5.
        int exp = 0;
        for (int i = 0; i < MsgInfo.resetMsg.Count; i++)
        {
            if (MsgInfo.resetMsg[i].yes != null || MsgInfo.resetMsg[i].no != null)
            {
                exp += 2;
            }
        }
        exp += MsgInfo.resetMsg.Count;
        return exp.ToString();
    }

    private void BaiLuoZhuFunc(int bai)
    {
        print(bai);
        // For picture 1, BaiLuoZhu appears after one second and hides three seconds later through
        // the two Invoke targets below. Picture 2 only logs, and other values do nothing.
        switch (bai)
        {
            case 1://获得特殊事件：捡到白落竹的银币

                Invoke("OnBaiLuoZhuFunc", 1f);
                break;
            case 2://豪杰局：白洛竹

                print("2觉醒白洛竹");
                break;
           default:
                break;
        }
    }

    void OffBaiLuoZhuFunc()
    {
        GameMgr.Instance.BaiLuoZhu.SetActive(false);
    }

    private void OnBaiLuoZhuFunc()
    {
        Invoke("OffBaiLuoZhuFunc", 3f);
        GameMgr.Instance.BaiLuoZhu.SetActive(true);
    }
}
