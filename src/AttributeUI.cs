/*
 * Drives the attribute allocation page shown before a life starts. A pool of free points
 * (everyAtt, starting at 20) is moved into four attributes with plus and minus buttons, which also
 * repeat while held, or spread randomly by Distributed. Each attribute has a floor taken from
 * ExperienceMgr properties that the minus buttons cannot go below. OnEnable reloads those floors,
 * shifts the attributes by any change, builds the HTTP callback and fills the talent list from
 * either the full talent data or the random selection, as chosen by GameMgr.AllList. EnterLife
 * copies the values into PlayerMod and moves to world 2, while PostData sends them to the server
 * and the callback picks the world from the reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class AttributeUI : MonoBehaviour
{
    Button watchAbs;
    Button enter;
    Button distributed, back;

    ButtonLongPress powerMin, powerAdd, witMin, witAdd, magicMin, magicAdd, famMin, famAdd;


    float btnInt,interval;

    Text canAttNumber, powerNumber, witNumber, magicNumber, famNumber,addAdvT;

    /// <summary>
    /// everyAtt is the free pool, and power, wit, magic and fam are the current values. judP, judW,
    /// judM and judF keep the floors applied at the previous OnEnable so that a change can be
    /// applied as a difference. intdist holds the pool total computed by memoryAtt.
    /// </summary>
    int everyAtt, power, wit, magic, fam, intdist, judP, judW, judM, judF;




    /// <summary>
    /// Points granted by the next AddDower reward. It grows by 5 each time and is saved to
    /// memoryPath.
    /// </summary>
    int advInc = 5;
    /// <summary>
    /// Floors for the four attributes, read from ExperienceMgr properties 0 to 3 in OnEnable. The
    /// matching minus button stops at these.
    /// </summary>
    int expPower;
    int expWisdom;
    int expPhysique;
    int expFamily;
    public int introduction, startadvInc;
    public GameObject TalentPre, TalentPreAll;
    GameObject _temp;
    Transform _content;

    /// <summary>
    /// HTTP result callback built by Init in OnEnable. PostData passes it to HttpPost, so Init has
    /// to run before a request is sent.
    /// </summary>
    Action<bool, string> actionRes;
    string memoryPath;
    TalentData _talentData;
    private void Awake()
    {
        // File that keeps advInc between sessions, used by MemoryTxt and ReadTxt.
        memoryPath = String.Format("{0}/MemoryTxt.txt", Application.persistentDataPath);
    }
    void Start()
    {
       
        enter = transform.Find("IntoLife/IntoLifeBtn").GetComponent<Button>();
        back = transform.Find("Title/Back").GetComponent<Button>();
        distributed = transform.Find("Attribute/AttributeBg/CanAttribute/Im_right/RandomAttBtn").GetComponent<Button>();


        enter.onClick.AddListener(EnterLife);
        back.onClick.AddListener(BackTo);
        distributed.onClick.AddListener(Distributed); 

        canAttNumber = transform.Find("Attribute/AttributeBg/CanAttribute/Im_lift/CanAttT").GetComponent<Text>();
        powerNumber = transform.Find("Attribute/AttributeBg/Attribute/Icon_power/Im_right/NumBg/Num_Text/Text").GetComponent<Text>();
        witNumber = transform.Find("Attribute/AttributeBg/Attribute/Icon_wit/Im_right/NumBg/Num_Text/Text").GetComponent<Text>();
        magicNumber = transform.Find("Attribute/AttributeBg/Attribute/Icon_magic/Im_right/NumBg/Num_Text/Text").GetComponent<Text>();
        famNumber = transform.Find("Attribute/AttributeBg/Attribute/Icon_fam/Im_right/NumBg/Num_Text/Text").GetComponent<Text>();

        powerMin = transform.Find("Attribute/AttributeBg/Attribute/Icon_power/Im_right/Btn_min/MinBtn").GetComponent<ButtonLongPress>();
        powerAdd = transform.Find("Attribute/AttributeBg/Attribute/Icon_power/Im_right/Btn_add/AddBtn").GetComponent<ButtonLongPress>();
        witMin = transform.Find("Attribute/AttributeBg/Attribute/Icon_wit/Im_right/Btn_min/MinBtn").GetComponent<ButtonLongPress>();
        witAdd = transform.Find("Attribute/AttributeBg/Attribute/Icon_wit/Im_right/Btn_add/AddBtn").GetComponent<ButtonLongPress>();
        magicMin = transform.Find("Attribute/AttributeBg/Attribute/Icon_magic/Im_right/Btn_min/MinBtn").GetComponent<ButtonLongPress>();
        magicAdd = transform.Find("Attribute/AttributeBg/Attribute/Icon_magic/Im_right/Btn_add/AddBtn").GetComponent<ButtonLongPress>();
        famMin = transform.Find("Attribute/AttributeBg/Attribute/Icon_fam/Im_right/Btn_min/MinBtn").GetComponent<ButtonLongPress>();
        famAdd = transform.Find("Attribute/AttributeBg/Attribute/Icon_fam/Im_right/Btn_add/AddBtn").GetComponent<ButtonLongPress>();

        powerMin.onClick.AddListener(PowerMin);
        powerAdd.onClick.AddListener(PowerAdd);
        witMin.onClick.AddListener(WitMin);
        witAdd.onClick.AddListener(WitAdd);
        magicMin.onClick.AddListener(MagicMin);
        magicAdd.onClick.AddListener(MagicAdd);
        famMin.onClick.AddListener(FamMin);
        famAdd.onClick.AddListener(FamAdd);

        btnInt = 0;
        interval = 0.15f;

        // The pool is set to 20 only once in Start, not on each OnEnable, so points already spent
        // stay spent when the page is shown again.
        everyAtt = 20;

    }

    private void OnEnable()
    {
        _content = transform.Find("Mask/TalentList/Viewport/Content");
       
        // A null list, or one with a single entry, means no experience bonus, so all floors become
        // 0. The previous floors in judP, judW, judM and judF are left as they were.
        if (ExperienceMgr.Instance.Properties == null || ExperienceMgr.Instance.Properties.Count == 1)
        {
            expPower = 0;
            expWisdom = 0;
            expPhysique = 0;
            expFamily = 0;
        }
        else
        {
            // The old floors are saved before the new ones are parsed, so the blocks below can
            // move each attribute by the difference.
            judP = expPower;
            judW = expWisdom;
            judM = expPhysique;
            judF = expFamily;
            expPower = int.Parse(ExperienceMgr.Instance.Properties[0]);
            expWisdom = int.Parse(ExperienceMgr.Instance.Properties[1]);
            expPhysique = int.Parse(ExperienceMgr.Instance.Properties[2]);
            expFamily = int.Parse(ExperienceMgr.Instance.Properties[3]);
        }
        // Example: previous expPower 2, new expPower 5 and power 4 give power 4 + 5 - 2 = 7,
        // keeping the same 2 points above the floor. judP then records 5.
        if (judP!=expPower)
        {
            power = power + expPower - judP;
            judP = expPower;
        }

        if (judW != expWisdom)
        {
            wit = wit + expWisdom - judW;
            judW = expWisdom;
        }

        if (judM != expPhysique)
        {
            magic = magic + expPhysique - judM;
            judM = expPhysique;
        }

        if (judF != expFamily)
        {
            fam = fam + expFamily - judF;
            judF = expFamily;
        }

        Init();
        // AllList == 1 lists every talent from TalentHttpData; any other value lists only the
        // selected talents in MsgInfo._talentData.
        if (GameMgr.Instance.AllList ==1)
        {
            RenderAllList();
        }
        else
        {
            RanderList();
        }
      
       
        
       
    }

    //初始化http回调
    void Init() 
    {
        //http返回数据调用，可对返回数据进行处理
        actionRes = (bool isError, string str) =>
        {
            // Only a reply without a transport error is parsed. On error the text is only logged.
            if (!isError)
            {
                if (str == "")
                {
                    // An empty body shows the retry message, then CloseWindow closes the loading
                    // page and the message after delays.
                    UIMgr.Instace.ShowQuitText("请求异常，请重试", Color.red, 46, 800f, 1);

                    StartCoroutine(CloseWindow());
                    return;
                }
                else if (str == null)
                {
                    StartCoroutine(CloseWindow());
                    
                }

                JsonData jsonTemp = JsonMapper.ToObject(str);

                // A code of "1" marks success. The world is picked from the returned id, the
                // transition page is shown, the data is queued in MsgInfo.resetMsg, and both
                // talent UIs are cleared.
                if (jsonTemp["code"].ToString() == "1")
                {
                    MainHttpListData temp = JsonMapper.ToObject<MainHttpListData>(str);
                    
                    WorldIndex(temp.data.id);
                    GameMgr.Instance.CutToPage.SetActive(true);
                    MsgInfo.resetMsg.Add(temp.data);
                    transform.parent.Find("TalentPage").GetComponent<TalentUI>().ClearUI();
                    for (int i = 0; i < _content.childCount; i++)
                    {
                        GameObject.Destroy(_content.GetChild(i).gameObject);
                    }
                    UIMgr.Instace.CloseLoadingPage();
                }
                else
                {
                    UIMgr.Instace.ShowQuitText("请求异常，请重试", Color.red, 32, 500f, 1);

                    StartCoroutine(CloseWindow());
                }
            }
            else
            {
                Debug.Log("请求异常:" + str);
            }
        };
    }


    //开启末世
    void WorldIndex(int id) 
    {
        //id完整版进行取余相当于 id/1000000
        int i = id / 1000000;
        // Example: id 2000001 / 1000000 = 2 with integer division, so CutToUi plays the world 2
        // transition.
        GameMgr.Instance.WorldIndex = i;
    }

    //渲染随机
    void RanderList() 
    {
        for (int i = 0; i < MsgInfo._talentData.Count; i++)
        {
            _temp = Instantiate(TalentPreAll, _content);
            // Each entry gets a fresh TalentData component on an instance of TalentPreAll, the
            // same prefab used in both list modes.
            _talentData = _temp.AddComponent<TalentData>();
            _talentData._rarity = MsgInfo._talentData[i]._rarity;
            _talentData._lable = MsgInfo._talentData[i]._lable;

        }
    }

    //渲染全选
    void RenderAllList() 
    {
        for (int i = 0; i < TalentHttpData.data.Count; i++)
        {
            _temp = Instantiate(TalentPreAll, _content);
            _talentData = _temp.AddComponent<TalentData>();
            _talentData._rarity = TalentHttpData.data[i].weight;
            // The label joins the talent name and its content in full-width parentheses.
            _talentData._lable = $"{TalentHttpData.data[i].name}（{TalentHttpData.data[i].content}）";
            _talentData._isClick = false;
        }
    }

    //封装请求数据接口
    void PostData(int power, int wit, int magic, int fam)
    {
        MainHttpRequestData requestData = new MainHttpRequestData();
        requestData.id = 0;
        requestData.time = Tools.Tools.GetTimeStamps();
        // The signature is derived from the same timestamp that is sent in time.
        requestData.sign = Tools.Tools.UserMd5(requestData.time,false);
        requestData.deviceId = SystemInfo.deviceUniqueIdentifier;
        requestData.years = 0;
        requestData.jump = null;
        requestData.isProfession = 0;
        requestData.profession = 0;

        requestData.str = power;
        requestData.wit = wit;
        requestData.mag = magic;
        requestData.fam = fam;
        requestData.phy = 0;
        requestData.lick = 0;
        requestData.agi = 0;
        requestData.charm = 0;

        requestData.branYears = GameMgr.Instance.BranYearsList.data;
        // Talent ids are appended to the shared TalentListId list from the same source the page
        // rendered, and that list is sent as tanlen.
        if (GameMgr.Instance.AllList ==1)
        {
            for (int i = 0; i < TalentHttpData.data.Count; i++)
            {
                TalentListId._talentListId.Add(TalentHttpData.data[i].id);
            }
        }
        else
        {
            for (int i = 0; i < MsgInfo._talentData.Count; i++)
            {
                TalentListId._talentListId.Add(MsgInfo._talentData[i]._id);
            }
        }
         


        requestData.tanlen = TalentListId._talentListId;
       
       

        //请求http数据
        HttpRequest.Instance.HttpPost("https://api.example/app/main", requestData, actionRes);
        // The loading page opened here is closed by the callback on success, or by CloseWindow on
        // an error reply.
        UIMgr.Instace.OpenLoadingPage();
    }

    void Update() 
    {
        // The labels are rewritten every frame, so any change to the values shows without an
        // explicit refresh.
        canAttNumber.text = String.Format("可用属性：{0}",everyAtt);
        powerNumber.text = String.Format("{0}",power);
        witNumber.text = String.Format("{0}",wit);
        magicNumber.text = String.Format("{0}",magic);
        famNumber.text = String.Format("{0}",fam);
        // btnInt is one timer shared by all buttons. A held button repeats once more than interval
        // (0.15 s) has passed, and any repeat resets the timer for all buttons.
        btnInt += Time.deltaTime;

        if (powerMin.onPress && btnInt > interval)
        {
            PowerMin();
            btnInt = 0;
        }
        if (powerAdd.onPress && btnInt > interval)
        {
            PowerAdd();
            btnInt = 0;
        }
        if (witMin.onPress && btnInt > interval)
        {
            WitMin();
            btnInt = 0;
        }
        if (witAdd.onPress && btnInt > interval)
        {
            WitAdd();
            btnInt = 0;
        }
        if (magicMin.onPress && btnInt > interval)
        {
            MagicMin();
            btnInt = 0;
        }
        if (magicAdd.onPress && btnInt > interval)
        {
            MagicAdd();
            btnInt = 0;

        }
        if (famMin.onPress && btnInt > interval)
        {
            FamMin();
            btnInt = 0;

        }
        if (famAdd.onPress && btnInt > interval)
        {
            FamAdd();
            btnInt = 0;
        }
    }


    void OnDisable()
    {
        // Clears the talent list so the next OnEnable renders it from scratch. Destroy takes
        // effect at frame end, so the index loop still sees all children.
        for (int i = 0; i < _content.childCount; i++)
        {
            GameObject.Destroy(_content.GetChild(i).gameObject);
        }
    }
    void AddDower()
    {
        print("这是获取属性点奖励");
        // Example: with advInc 5 the pool gains 5, advInc becomes 10, and 10 is written to the
        // file, so the next reward gives 10.
        everyAtt += advInc;
        advInc += 5;
        MemoryTxt(advInc);
    }
    void WatchAbs()
    {
        ADMgr.Instance.ShowExpressRewardAd();
        Debug.Log("播放广告");
    }
    void EnterLife()
    {
        PlayerMod.isProfession = 0;

        // The previous ids are cleared, then rebuilt from the same source as the rendered list.
        PlayerMod.talentId.Clear();
        if (GameMgr.Instance.AllList == 1)
        {
            for (int i = 0; i < TalentHttpData.data.Count; i++)
            {
                PlayerMod.talentId.Add(TalentHttpData.data[i].id);
            }
        }
        else
        {
            for (int i = 0; i < MsgInfo._talentData.Count; i++)
            {
                PlayerMod.talentId.Add(MsgInfo._talentData[i]._id);
            }
        }


        PlayerMod.str = power;
        PlayerMod.wit = wit;
        PlayerMod.mag = magic;
        PlayerMod.fam = fam;
        PlayerMod.phy = 0;
        PlayerMod.lick = 0;
        PlayerMod.agi = 0;
        PlayerMod.charm = 0;

        GoToNextPage();
    }
    void GoToNextPage()
    {
        ThreadMgr.Instance.ThreadStartFunc();

        // The fixed id 2000001 selects world 2, the same route a server reply takes through
        // WorldIndex.
        WorldIndex(2000001);
        GameMgr.Instance.CutToPage.SetActive(true);
        transform.parent.Find("TalentPage").GetComponent<TalentUI>().ClearUI();
        for (int i = 0; i < _content.childCount; i++)
        {
            GameObject.Destroy(_content.GetChild(i).gameObject);
        }
    }

    void PowerMin()
    {
        // Minus stops at the experience floor, so points from experience cannot be moved into the
        // pool. Each step returns one point to everyAtt.
        if (power != expPower)
        {
            power--;
            everyAtt++;
        }
        
    }
    void PowerAdd()
    {
        // Plus spends a point only while the pool is non-zero.
        if (everyAtt != 0)
        {
            power++;
            everyAtt--;
        }
    }

    void WitMin()
    {
        // Same floor rule as power, using expWisdom.
        if (wit != expWisdom)
        {
            wit--;
            everyAtt++;
        }
    }
    void WitAdd()
    { 
        if (everyAtt != 0)
        {
            wit++;
            everyAtt--;
        }
    }

    void MagicMin()
    {
        // Same floor rule as power, using expPhysique.
        if (magic != expPhysique)
        {
            magic--;
            everyAtt++;
        }
    }
    void MagicAdd()
    {
        if (everyAtt != 0)
        {
            magic++;
            everyAtt--;
        }
    }

    void FamMin()
    {
        // Same floor rule as power, using expFamily.
        if (fam != expFamily)
        {
            fam--;
            everyAtt++;
        }
    }
    void FamAdd()
    {
        if (everyAtt != 0)
        {
            fam++;
            everyAtt--;
        }
    }
    void memoryAtt()
    {
        // Total points at the player's disposal: the free pool plus every point above each floor.
        // Example: pool 6 and power 7 over a floor of 5, with the others at their floors, gives 8.
        intdist = everyAtt + power-expPower + wit-expWisdom + magic-expPhysique + fam-expFamily;
    }
    void Distributed()
    {
        memoryAtt();
        everyAtt = intdist;

        // Random.Range with ints excludes the maximum, so each draw is between 0 and one less than
        // what remains, and it is 0 when nothing remains.
        int powerDraw = UnityEngine.Random.Range(0, everyAtt);
        power = expPower + powerDraw;
        everyAtt -= powerDraw;

        int witDraw = UnityEngine.Random.Range(0, everyAtt);
        wit = expWisdom + witDraw;
        everyAtt -= witDraw;

        int magicDraw = UnityEngine.Random.Range(0, everyAtt);
        magic = expPhysique + magicDraw;
        everyAtt -= magicDraw;

        // Family takes whatever is left, so the four shares always add up to the pool. Example:
        // pool 20 with draws of 7, 5 and 2 leaves 6 for family.
        fam = expFamily + everyAtt;
        everyAtt = 0;
    }
    public void MemoryTxt(int advInc)
    {
        // Both branches overwrite the file with the current value.
        if (!File.Exists(memoryPath))
        {
            File.WriteAllText(memoryPath, advInc.ToString());
        }
        else
        {
            File.WriteAllText(memoryPath, advInc.ToString());
        }
    }
    public void ReadTxt()
    {
        // With no file yet, the current advInc is saved as the starting value; otherwise the
        // stored value replaces it.
        if (!File.Exists(memoryPath))
        {
            File.WriteAllText(memoryPath, advInc.ToString());
        }
        else
        {
            advInc = Int32.Parse(File.ReadAllText(memoryPath));
        }
        
    }

    void BackTo() 
    {
        // Returns to the talent page by changing the game state.
        GameMgr.Instance._gameStates = Tools.GameStates.Talent;
    }

    IEnumerator CloseWindow() 
    {
        // Closes the loading page after 2 seconds and the message one second later.
        yield return new WaitForSeconds(2.0f);
        UIMgr.Instace.CloseLoadingPage();
        yield return new WaitForSeconds(1f);
        UIMgr.Instace.CloseQuitText();
    }

}
