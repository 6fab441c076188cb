/*
 * Drives a page where an unspent point pool feeds a level progress bar and earned attribute points
 * are spread over four stats. Awake finds child components by path, Start wires the buttons, and
 * OnEnable copies the saved list from ExperienceMgr into _list and then into fields. Update
 * redraws all text and the slider every frame and repeats the upgrade step while the upgrade
 * button is held. All state goes back out as a fixed 12-string list through DepositNumber on
 * disable, quit, pause, reset and level-up. ReceiveNumber must run before Initialization, which
 * reads _list by index.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ExperienceUI : MonoBehaviour
{
    #region 组件和变量
    Button returnUp;//返回
    Text unusedExperienceText;//灵元
    Text usedAttText;//属性点
    Text bodyCenterTxt;

    /// <summary>
    /// Spendable pool; UpgradeBtn moves it into useProgressExp step by step, and nothing in this
    /// class raises it after loading.
    /// </summary>
    int unExperience;//未使用灵元
    int attribute;//属性
    int nowLevel;//当前境界
    /// <summary>
    /// 四个简洁按钮
    /// </summary>
    Button powerBtn, wisdomBtn, physiqueBtn, familyBtn;
    /// <summary>
    /// 四个对象
    /// </summary>
    GameObject powerObj, wisdomObj, physiqueObj, familyObj;
    /// <summary>
    /// 移动动画文件
    /// </summary>
    Tween powerTween, wisdomTween, physiqueTween, familyTween;
    Text powerTxt, wisdomTxt, physiqueTxt, familyTxt;
    /// <summary>
    /// Points placed on each stat; they only rise through the plus buttons, which take them from
    /// attribute, and ResetBtn hands them all back.
    /// </summary>
    int powerAtt, wisdomAtt, physiqueAtt, familyAtt;
    Slider progressBar;//下一阶段灵元值
    Text progressText;
    /// <summary>
    /// Progress toward upgradeProgressExp within the current level; the excess carries over into
    /// the next level.
    /// </summary>
    int useProgressExp;//当前已使用灵元值 
    int upgradeProgressExp;
    /// <summary>
    /// Daily reset count shown as "n/1"; the code here only ever sets it to 0 or 1.
    /// </summary>
    int resetUnmber;//重置次数
    Text resetUnmberTxt, resetText;
    Button soulAttBtn, resetBtn;
    ButtonLongPress upgradeBtn;//升级按钮
    /// <summary>
    /// btnTime grows every frame; while the button is held, one upgrade step fires each time it
    /// passes btnInterval. At 60 fps (about 0.0167 s a frame) that is every second frame, so about
    /// 30 steps a second.
    /// </summary>
    float btnTime;
    float btnInterval = 0.03f;
    GameObject absorb, lingYuanIcon;//吸收动画，灵元图标
    Vector3 startPos, curvePos, endPos, staPos;
    /// <summary>
    /// _unUsedTime is stamped on first run and on each reset; _upDateTime is the moment the reset
    /// count is restored.
    /// </summary>
    DateTime _unUsedTime, _upDateTime;
    /// <summary>
    /// Holds the 12 saved values as strings, in the order written by DepositNumber.
    /// </summary>
    List<string> _list = new List<string>();//读取灵元值存储为string
    float AniTime;//动画时间
    AttAniPool attPool;//属性池
    GameObject absorbClone, absorbCloneTwo, lingFlyClone;//克隆物

    #endregion
    private void Awake()
    {
        BindLoad();
    }
    void Start()
    {
        ButtonClick();
    }
    private void OnEnable()
    {
        // Subscribed on enable and removed on disable, so each time the page opens it adds exactly
        // one handler.
        EventSystem.ScoreChange += WatchAdv;
        // Fills _list first, because Initialization reads the saved values from it.
        ReceiveNumber();
        Initialization();
        MovePoPo();
    }
    private void Update()
    {
        AniTime += Time.deltaTime;

        UpgradeBtnLongTime();

        TextRender();

        SliderRender();

        // The flag from ButtonLongPress decides how long the click clone from BodyBling lives: 3 s
        // when it is 1, and it is removed at once when it is 2.
        if (ButtonLongPress.Instence.isOnlyOnClick == 1)
        {
            Destroy(absorbClone, 3f);
        }
        if (ButtonLongPress.Instence.isOnlyOnClick == 2)
        {
            Destroy(absorbClone);
        }
        // The clone made by the long-press handler is removed 3 s after the button is released.
        if (upgradeBtn.onUp)
        {
            Destroy(absorbCloneTwo, 3f);
        }

    }

    private void OnDisable()
    {
        EventSystem.ScoreChange -= WatchAdv;
        // Saving on disable means closing the page keeps the current allocation and progress.
        DepositNumber();
    }

    private void OnApplicationQuit()
    {
        DepositNumber();
    }
    private void OnApplicationPause(bool pause)
    {
        // Saves only when the app is paused, not when it resumes.
        if (pause)
            DepositNumber();
    }

    /// <summary>
    /// 绑定物体
    /// </summary>
    private void BindLoad()
    {
        returnUp = transform.Find("Title/ReturnUpBtn").GetComponent<Button>();
        unusedExperienceText = transform.Find("Title/UnusedExperience").GetComponent<Text>();

        usedAttText = transform.Find("Title/UsedAttribute/Text").GetComponent<Text>();
        bodyCenterTxt = transform.Find("BodyAndAttribute/BodyImAndAni/Garde/Text").GetComponent<Text>();

        powerBtn = transform.Find("BodyAndAttribute/PowerButton").GetComponent<Button>();
        wisdomBtn = transform.Find("BodyAndAttribute/WisdomButton").GetComponent<Button>();
        physiqueBtn = transform.Find("BodyAndAttribute/PhysiqueButton").GetComponent<Button>();
        familyBtn = transform.Find("BodyAndAttribute/FamilyButton").GetComponent<Button>();

        powerObj = transform.Find("BodyAndAttribute/PowerButton").gameObject;
        wisdomObj = transform.Find("BodyAndAttribute/WisdomButton").gameObject;
        physiqueObj = transform.Find("BodyAndAttribute/PhysiqueButton").gameObject;
        familyObj = transform.Find("BodyAndAttribute/FamilyButton").gameObject;

        powerTxt = transform.Find("BodyAndAttribute/PowerButton/Text").GetComponent<Text>();
        wisdomTxt = transform.Find("BodyAndAttribute/WisdomButton/Text").GetComponent<Text>();
        physiqueTxt = transform.Find("BodyAndAttribute/PhysiqueButton/Text").GetComponent<Text>();
        familyTxt = transform.Find("BodyAndAttribute/FamilyButton/Text").GetComponent<Text>();

        progressBar = transform.Find("ProgressBarAndText/ProgressBar").GetComponent<Slider>();
        progressText = transform.Find("ProgressBarAndText/ProgressBar/ShowText").GetComponent<Text>();

        resetUnmberTxt = transform.Find("ProgressBarAndText/ResetText/Image/Text").GetComponent<Text>();
        resetText = transform.Find("ProgressBarAndText/ResetText/Text").GetComponent<Text>();

        resetBtn = transform.Find("UnderButton/ResetExperience").GetComponent<Button>();
        soulAttBtn = transform.Find("UnderButton/SoulAttBtn").GetComponent<Button>();
        // This is a ButtonLongPress rather than a Button; it supplies onClick, onLongPress and the
        // onPress/onUp flags that the code here polls.
        upgradeBtn = transform.Find("UnderButton/UpgradeExpBtn").GetComponent<ButtonLongPress>();

        // Prefab assets loaded from Resources; absorb is cloned for the body effect and
        // lingYuanIcon is only loaded here.
        absorb = Resources.Load<GameObject>("Prefabs/LingYuan/AbsorbsAnim/Absorb");
        lingYuanIcon = Resources.Load<GameObject>("Prefabs/LingYuan/Icon/LingYuanIcon");

        // Pool that supplies the flying icon objects used by ExperienceFly.
        attPool = transform.GetComponent<AttAniPool>();
    }

    /// <summary>
    /// 绑定按钮点击方式
    /// </summary>
    private void ButtonClick()
    {
        returnUp.onClick.AddListener(ReturnUp);
        powerBtn.onClick.AddListener(PowerBtn);
        wisdomBtn.onClick.AddListener(WisdomBtn);
        physiqueBtn.onClick.AddListener(PhySiqueBtn);
        familyBtn.onClick.AddListener(FamilyBtn);
        resetBtn.onClick.AddListener(ResetBtn);
        soulAttBtn.onClick.AddListener(SoulAttribute);
        upgradeBtn.onClick.AddListener(UpgradeBtn);
        upgradeBtn.onLongPress.AddListener(BodyBlingTwo);
    }

    /// <summary>
    /// 返回
    /// </summary>
    private void ReturnUp()
    {
        UIMgr.Instace.CloseExperPage();
    }
    /// <summary>
    /// 力量加号
    /// </summary>
    private void PowerBtn()
    {
        // Each plus button moves one point from attribute to its stat; with attribute at 0 a click
        // changes nothing.
        if (attribute > 0)
        {
            attribute--;
            powerAtt++;
        }
    }
    /// <summary>
    ///智慧加号 
    /// </summary>
    private void WisdomBtn()
    {
        if (attribute > 0)
        {
            attribute--;
            wisdomAtt++;
        }
    }
    /// <summary>
    /// 体魄加号
    /// </summary>
    private void PhySiqueBtn()
    {
        if (attribute > 0)
        {
            attribute--;
            physiqueAtt++;
        }
    }
    /// <summary>
    /// 家族加号
    /// </summary>
    private void FamilyBtn()
    {
        if (attribute > 0)
        {
            attribute--;
            familyAtt++;
        }
    }
    /// <summary>
    /// 重置
    /// </summary>
    private void ResetBtn()
    {
        // A reset returns every placed point to attribute. Example: power 2, wisdom 1, attribute 0
        // gives attribute 3, all four stats 0, resetUnmber 0.
        if (resetUnmber > 0)
        {
            resetUnmber--;
            attribute += powerAtt + wisdomAtt + physiqueAtt + familyAtt;
            powerAtt = 0;
            wisdomAtt = 0;
            physiqueAtt = 0;
            familyAtt = 0;
            _unUsedTime = DateTime.Now;
        }
        else if (ADMgr.Instance.isLoad)
        {
            ADMgr.Instance.ShowExpressRewardAd();
        }
        else
        {
            // With no ad loaded, the count is restored to 1 directly, so the next press performs a
            // reset.
            resetUnmber = 1;
        }
        // Saves in every branch, so the reset count and stats are stored right away.
        DepositNumber();
    }
    /// <summary>
    /// 灵魂天赋
    /// </summary>
    private void SoulAttribute()
    {
        Debug.Log("灵魂天赋按钮方法");
    }
    /// <summary>
    /// 升级按钮
    /// </summary>
    private void UpgradeBtn()
    {
        // The click effect is skipped while the button is held, because onLongPress already spawns
        // BodyBlingTwo.
        if (!upgradeBtn.onPress)
        {
            BodyBling();
        }

        if (unExperience > 0)
        {

            // Each step moves one hundredth of the level requirement (integer division), or
            // whatever is left if the pool is smaller. Example: requirement 500 gives a step of 5;
            // with 3 left, all 3 move and the pool becomes 0.
            if (unExperience < upgradeProgressExp / 100)
            {
                useProgressExp += unExperience;
                unExperience = 0;
            }
            else
            {
                unExperience -= upgradeProgressExp / 100;
                useProgressExp += upgradeProgressExp / 100;
            }


            // The excess is carried over. Example: requirement 500, progress 498, step 5 gives
            // 503, so the level goes up and progress starts at 3.
            if (useProgressExp >= upgradeProgressExp)
            {
                var overUseExp = useProgressExp - upgradeProgressExp;
                UpdateProgressExp(overUseExp);
                DepositNumber();
            }
        }
        else
        {
            // With an empty pool the method returns before ExperienceFly, so no icon flies.
            return;
        }

        // One flying icon is spawned for each step that actually moved points.
        ExperienceFly();

    }

    /// <summary>
    /// 升级按钮长按时间
    /// </summary>
    private void UpgradeBtnLongTime()
    {
        btnTime += Time.deltaTime;

        if (upgradeBtn.onPress)
        {
            if (btnTime > btnInterval)
            {
                UpgradeBtn();
                btnTime = 0;
            }
        }

    }

    /// <summary>
    /// 文本渲染
    /// </summary>
    private void TextRender()
    {
        unusedExperienceText.text = string.Format("灵元：{0}", unExperience);
        usedAttText.text = string.Format("可用属性点：{0}", attribute);
        bodyCenterTxt.text = string.Format("{0}", nowLevel);
        powerTxt.text = string.Format("{0}", powerAtt);
        wisdomTxt.text = string.Format("{0}", wisdomAtt);
        physiqueTxt.text = string.Format("{0}", physiqueAtt);
        familyTxt.text = string.Format("{0}", familyAtt);
        progressText.text = string.Format("{0}/{1}", useProgressExp, upgradeProgressExp);
        resetUnmberTxt.text = string.Format("重置次数：{0}/1", resetUnmber);
        resetText.text = "每天只有一次";
    }
    /// <summary>
    /// 滑动条渲染
    /// </summary>
    void SliderRender()
    {
        // maxValue is set before value because the Slider clamps value to its current range;
        // setting it the other way round would cut progress to the old maximum after a level-up.
        progressBar.maxValue = upgradeProgressExp;
        progressBar.value = useProgressExp;
    }

    /// <summary>
    /// 方法
    /// </summary>
    /// <param name="overUseExp"></param>
    private void UpdateProgressExp(int overUseExp)
    {
        // A level-up grants one attribute point and fetches the next requirement from
        // ExperienceMgr for the new level.
        nowLevel++;
        attribute++;
        upgradeProgressExp = ExperienceMgr.Instance.GetAllExperience(nowLevel);
        useProgressExp = overUseExp;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Initialization()
    {
        // A null list or at most one entry means a first run; anything else is taken as the full
        // 12-field save.
        if (ExperienceMgr.Instance.Properties == null || ExperienceMgr.Instance.Properties.Count <= 1)
        {
            // First-run defaults: one reset, level 1, one attribute point, next refresh at the
            // coming midnight, and the starting pool parsed from ExperienceMgr.Instance.temp, or 0
            // when it is null.
            resetUnmber = 1;
            nowLevel = 1;
            attribute = 1;
            _upDateTime = DateTime.Today.AddHours(24);
            upgradeProgressExp = ExperienceMgr.Instance.GetAllExperience(nowLevel);
            _unUsedTime = DateTime.Now;
            unExperience = ExperienceMgr.Instance.temp == null ? 0 : int.Parse(ExperienceMgr.Instance.temp);

        }
        else
        {
            // Indices must match the order in DepositNumber; a wrong order or a non-numeric entry
            // makes int.Parse throw.
            powerAtt = int.Parse(_list[0]);
            wisdomAtt = int.Parse(_list[1]);
            physiqueAtt = int.Parse(_list[2]);
            familyAtt = int.Parse(_list[3]);
            nowLevel = int.Parse(_list[4]);
            unExperience = int.Parse(_list[5]);
            useProgressExp = int.Parse(_list[6]);
            upgradeProgressExp = int.Parse(_list[7]);
            attribute = int.Parse(_list[8]);
            resetUnmber = int.Parse(_list[9]);
            // Dates are written with DateTime.ToString and read back with Convert.ToDateTime, so
            // both use the current culture's format.
            _unUsedTime = Convert.ToDateTime(_list[10]);
            _upDateTime = Convert.ToDateTime(_list[11]);

            // Once the refresh time has passed, the reset comes back and the next refresh is the
            // coming midnight, whether or not the last reset was used.
            if (DateTime.Now > _upDateTime)
            {
                _upDateTime = DateTime.Today.AddHours(24);
                resetUnmber = 1;
            }

        }

    }

    /// <summary>
    /// 作为接收数据中介
    /// </summary>
    private void ReceiveNumber()
    {
        // When ExperienceMgr has no saved list, _list keeps its previous contents and
        // Initialization takes the first-run branch.
        if (ExperienceMgr.Instance.Properties == null) return;
        _list = ExperienceMgr.Instance.Properties;
    }

    /// <summary>
    /// 作为存储数据中介
    /// </summary>
    private void DepositNumber()
    {
        // Rebuilds all 12 entries in a fixed order before handing them to ExperienceMgr;
        // Initialization reads them back by the same positions.
        _list.Clear();
        _list.Add(powerAtt.ToString());
        _list.Add(wisdomAtt.ToString());
        _list.Add(physiqueAtt.ToString());
        _list.Add(familyAtt.ToString());
        _list.Add(nowLevel.ToString());
        _list.Add(unExperience.ToString());
        _list.Add(useProgressExp.ToString());
        _list.Add(upgradeProgressExp.ToString());
        _list.Add(attribute.ToString());
        _list.Add(resetUnmber.ToString());
        _list.Add(_unUsedTime.ToString());
        _list.Add(_upDateTime.ToString());
        ExperienceMgr.Instance.WriteConfig(_list);
    }

    /// <summary>
    /// 看广告方法
    /// </summary>
    private void WatchAdv()
    {
        // Handler for EventSystem.ScoreChange while the page is enabled; it restores the daily
        // reset without saving.
        resetUnmber = 1;
    }
    #region 粒子特效
    /// <summary>
    ///身体的粒子特效方法
    /// </summary>
    void BodyBling()
    {
        // Spawns the absorb effect under the InstantiateAni node, using that node's world position
        // converted into this page's local space.
        if (ButtonLongPress.Instence.isOnlyOnClick == 0 || (!absorb.activeInHierarchy && unExperience != 0))
        {
            absorbClone = Instantiate(absorb, transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni"));
            absorbClone.transform.localPosition = ChangePosition(transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").position);
        }
    }
    /// <summary>
    /// 身体的粒子特效方法二
    /// </summary>
    void BodyBlingTwo()
    {
        if (unExperience != 0)
        {
            absorbCloneTwo = Instantiate(absorb, transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni"));
            absorbCloneTwo.transform.localPosition = ChangePosition(transform.Find("BodyAndAttribute/BodyImAndAni/InstantiateAni").position);
        }
    }
    /// <summary>
    /// 灵元飞信方法
    /// </summary>
    void ExperienceFly()
    {
        // Takes an icon from attPool and gives it a random start near the pool label, this page's
        // centre as the curve point and the progress text as the end, all in this page's local
        // space, for ExperienceBezierObj.
        lingFlyClone = attPool.GetAtt();
        PosLoad();
        lingFlyClone.transform.localPosition = staPos;
        var exObject = lingFlyClone.GetComponent<ExperienceBezierObj>();
        exObject.starPos = staPos;
        exObject.curvPos = curvePos;
        exObject.enPos = endPos;
    }


    /// <summary>
    /// 粒子位置方法
    /// </summary>
    void PosLoad()
    {
        startPos = ChangePosition(transform.Find("Title/UnusedExperience").transform.position);
        curvePos = ChangePosition(transform.position);
        endPos = ChangePosition(transform.Find("ProgressBarAndText/ProgressBar/ShowText").transform.position);
        staPos = InsStrPos(startPos);
    }

    /// <summary>
    /// 实例化起始位置
    /// </summary>
    /// <param name="startPos"></param>
    /// <returns></returns>

    Vector3 InsStrPos(Vector3 startPos)
    {
        // Picks a random start to the right of and below the label: x up to Screen.width/6 further
        // and y up to Screen.height/20 lower (integer division). On a 1080x1920 screen that is up
        // to 180 right and 96 down.
        return new Vector3(UnityEngine.Random.Range(startPos.x, (startPos.x + Screen.width / 6)), UnityEngine.Random.Range(startPos.y - Screen.height / 20, startPos.y), startPos.z);
    }

    /// <summary>
    /// 图标移动
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <returns></returns>
    Vector3 ChangePosition(Vector3 worldPosition)
    {
        return transform.InverseTransformPoint(worldPosition);
    }
    #endregion

    private void MovePoPo()
    {
        // The four attribute buttons bob between start and target forever at different speeds. The
        // tweens are created on the first enable and keep running while the page is hidden.
        if (powerTween != null) return;
        // Each button tweens from its current local position to these targets, with a different
        // duration each, so the four drift out of step.
        powerTween = powerObj.transform.DOLocalMove(new Vector3(-260, 140, 0), 1.4f);
        wisdomTween = wisdomObj.transform.DOLocalMove(new Vector3(-125, 340, 0), 1.6f);
        physiqueTween = physiqueObj.transform.DOLocalMove(new Vector3(125, 300, 0), 1.2f);
        familyTween = familyObj.transform.DOLocalMove(new Vector3(260, 120, 0), 1.3f);
        powerTween.SetLoops(-1, LoopType.Yoyo);
        wisdomTween.SetLoops(-1, LoopType.Yoyo);
        physiqueTween.SetLoops(-1, LoopType.Yoyo);
        familyTween.SetLoops(-1, LoopType.Yoyo);
    }

}
