/*
 * Builds scene 0, the game, or scene 1, the web samples, entirely in code. Ui walks or creates a
 * slash path and, given a null parent, makes an inactive root; Label, Btn and Tog add Text, Button
 * and Toggle parts on top of it. BuildGame first creates inactive manager roots, the Canvas and an
 * inactive Templates root. It then builds template objects under Templates, the Canvas tree and
 * every script field. It activates the managers before the Canvas and never activates Templates,
 * whose objects are only copied or handed to scripts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用代码搭场景，代替 Unity 的场景和预制体：0 是游戏，1 是网页示例。
/// 物体名和路径与脚本里 Find 的一致；Inspector 里的引用、数组和开关在这里设置。
/// 根物体先不激活，全部搭好、字段设好之后再按顺序激活，这样 Awake 看到的是完整的场景。
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Set by BuildGame before any template is made; Row and TalentItem parent under it, so calling
    /// them earlier would pass a null parent and create separate inactive roots.
    /// </summary>
    static Transform T; // 预制体模板的根（不激活）

    /// <summary>
    /// Any index other than 1, including unknown ones, builds the game.
    /// </summary>
    public static void Build(int index)
    {
        if (index == 1)
            BuildSamples();
        else
            BuildGame();
    }

    #region 小工具
    /// <summary>
    /// 按路径建物体：中间层没有就建空物体，最后一层总是新建。parent 为 null 时建一个不激活的根物体。
    /// </summary>
    static GameObject Ui(string path, Transform parent, params Type[] components)
    {
        // Example: 'Mask/TalentList/Viewport/Content' splits at the last slash; Mask, TalentList
        // and Viewport are each found or created in turn, and a new Content is made under
        // Viewport. A path containing a slash needs a non-null parent.
        int i = path.LastIndexOf('/');
        if (i >= 0)
        {
            foreach (string seg in path.Substring(0, i).Split('/'))
            {
                Transform child = parent.Find(seg);
                // A missing segment is created by a recursive call with one name and no slash, so
                // exactly one object is added per missing level.
                parent = child != null ? child : Ui(seg, parent).transform;
            }
            path = path.Substring(i + 1);
        }
        GameObject go = new GameObject(path);
        // A root stays inactive so nothing under it awakes before its fields are wired; a child is
        // parented with worldPositionStays false, which keeps its default local transform.
        if (parent == null)
            go.SetActive(false);
        else
            go.transform.SetParent(parent, false);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    static Text Label(string path, Transform parent, string text)
    {
        // Returns the Text so callers can chain to its transform or gameObject.
        Text t = Ui(path, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Image + Button（+ extra），子物体 Text 是按钮上的字
    /// </summary>
    static GameObject Btn(string path, Transform parent, string caption, params Type[] extra)
    {
        // Extra components go on after Image and Button, so a ButtonLongPress sits on the same
        // object as its Button.
        GameObject go = Ui(path, parent, typeof(Image), typeof(Button));
        foreach (Type t in extra)
            go.AddComponent(t);
        // The caption is always a direct child named Text; TalentData.Start finds it by that name.
        Label("Text", go.transform, caption);
        return go;
    }

    static Toggle Tog(string path, Transform parent)
    {
        Toggle t = Ui(path, parent, typeof(Toggle)).GetComponent<Toggle>();
        // Each toggle gets a Label child that starts at 0.
        Label("Label", t.transform, "0");
        return t;
    }

    /// <summary>
    /// Returns its argument so a creation call can be deactivated inline.
    /// </summary>
    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // 透明（等着淡入）
    static GameObject Clear(GameObject go)
    {
        // Alpha 0 keeps the Image but makes it invisible; the object must already have an Image.
        go.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        return go;
    }

    // 空白占位图
    static List<Sprite> Art(string name)
    {
        // Three empty sprites named name_0 to name_2; for example, Art("City") gives City_0,
        // City_1 and City_2.
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < 3; i++)
            list.Add(new Sprite { name = name + "_" + i });
        return list;
    }
    #endregion

    static void BuildGame()
    {
        // 管理器：建在 Canvas 前面，也先于 Canvas 激活
        GameObject thread = Ui("ThreadMgr", null, typeof(ThreadMgr));
        // Order matters: managers[0] is read back as GameMgr and managers[6] as UmengMgr, and the
        // managers are activated in this order.
        List<GameObject> managers = new List<GameObject>
        {
            Ui("GameMgr", null, typeof(GameMgr)),
            Ui("ExperienceMgr", null, typeof(ExperienceMgr)),
            Ui("ReadPathFile", null, typeof(ReadPathFile)),
            Ui("HttpRequest", null, typeof(HttpRequest)),
            Ui("ADMgr", null, typeof(ADMgr)),
            Ui("AAkitMgr", null, typeof(AAkitMgr)),
            Ui("UmengMgr", null, typeof(UmengMgr), typeof(UmengAndroidLifeCycleCallBack)),
        };
        // Set while the object is still inactive, like every field in this method.
        managers[6].GetComponent<UmengMgr>().PlatformId = 4; // TapTap 渠道
        GameObject canvas = Ui("Canvas", null, typeof(UIMgr));
        // Every object parented under T stays inactive because this root is never activated, so
        // those objects serve as prefabs.
        T = Ui("Templates", null).transform;

        #region 预制体
        // Row and TalentItem need T, which is why they come after the Templates line.
        GameObject msg = Row("MsgClass", false), msgBtn = Row("MsgClassBtn", true);
        GameObject talentItem = TalentItem("TalentItem"), talentAll = TalentItem("TalentItemAll");

        // 奖励弹窗
        GameObject modal = Ui("Modal", T, typeof(ModlUI));
        Transform bg = Ui("Bg", modal.transform, typeof(Image)).transform;
        Label("Title", bg, "").gameObject.AddComponent<Outline>();
        // The Image under Content starts at zero scale, so it shows nothing until a script scales
        // it.
        Ui("Image", Label("Content", bg, "").transform, typeof(Image)).transform.localScale = new Vector3(0, 0, 0);
        Btn("LeftBtn", bg, "领取");
        Btn("RightBtn", bg, "三倍领取");
        ModlUI modl = modal.GetComponent<ModlUI>();
        // Each theme gets three blank sprites.
        modl._citySprites = Art("City");
        modl._fantasySprites = Art("Fantasy");
        modl._xiuXianSprites = Art("XiuXian");
        modl._mulSprites = Art("Mul");

        // 调试窗口和日志行
        GameObject debug = Ui("DebugConsole", T, typeof(Image), typeof(DebugUI));
        Btn("Button", debug.transform, "清空");
        Btn("Button (1)", debug.transform, "关闭");
        // Scroll View and Viewport are created as plain objects on the way to Content.
        Ui("Scroll View/Viewport/Content", debug.transform);
        // A single Text template, handed to UIMgr as _logText.
        GameObject logLine = Label("LogText", T, "").gameObject;

        // 加载遮罩
        GameObject writing = Ui("WriteingPage", T, typeof(Image));
        // The overlay's Text child starts hidden.
        Off(Label("Text", writing.transform, "").gameObject);

        // One WebView template, given to both AdvicePageUI and LoginUI.
        GameObject web = Ui("WebView", T, typeof(UniWebView));

        // 结局分析页和分享页
        GameObject share = Ui("SharePage", T, typeof(Image));
        Label("Text", share.transform, "截图分享给好友吧");
        GameObject over = Ui("OverGame", T, typeof(OverGameSc), typeof(EndingBtnCtrl));
        // OverGameSc.Awake finds OverBg/OverText and OverBg/ReturnBtn by path, so these names must
        // match.
        Transform overBg = Ui("OverBg", over.transform, typeof(Image)).transform;
        Label("OverText", overBg, "");
        Btn("ReturnBtn", overBg, "返回");
        Btn("fenx", over.transform, "分享");
        Btn("chongl", over.transform, "重新开始");
        over.GetComponent<EndingBtnCtrl>()._endingPage = share;

        // 转场：0 都市，1 奇幻，2 修仙（CutToUi 的顺序）
        GameObject[] cuts = { Ui("CutTo_City", T), Ui("CutTo_Fantasy", T), Ui("CutTo_XiuXian", T) };
        // cuts and cutNames line up by index (0 City, 1 Fantasy, 2 XiuXian), so iteration i = 1
        // labels CutTo_Fantasy with the fantasy caption.
        string[] cutNames = { "都市", "奇幻", "修仙" };
        for (int i = 0; i < 3; i++)
        {
            cuts[i].AddComponent<Image>();
            cuts[i].AddComponent<Animator>();
            Label("Text", cuts[i].transform, "进入" + cutNames[i] + "世界");
        }
        // 世界背景：WorldIndex 1 奇幻，2 修仙，3 都市
        GameObject[] worlds =
        {
            Ui("World_Fantasy", T, typeof(Image)),
            Ui("World_XiuXian", T, typeof(Image)),
            Ui("World_City", T, typeof(Image)),
        };

        // 飞行图标（子物体 0 带拖尾）
        GameObject lingYuan = Ui("LingYuanIcon", T, typeof(Image), typeof(ExperienceBezierObj));
        Ui("Trail", lingYuan.transform, typeof(TrailRenderer));
        GameObject prop = Ui("PropIcon", T, typeof(Image), typeof(ExperienceBezierObj));
        Ui("Trail", prop.transform, typeof(TrailRenderer));
        // PopoIcon flies with SquareBezierObj and becomes the playing page's pool template below.
        GameObject popo = Ui("PopoIcon", T, typeof(SpriteRenderer), typeof(SquareBezierObj));
        GameObject absorb = Ui("Absorb", T, typeof(Image), typeof(Animator));

        // 下载新数据的提示框
        GameObject download = Ui("DownloadMode", T, typeof(Image));
        Transform sub = Ui("SubBg", download.transform, typeof(Image)).transform;
        Label("Text", sub, "发现新版本数据，点击下载");
        Btn("Button", sub, "下载");

        // Registered under these paths so lookups by path return these template objects.
        Resources.Register("Prefabs/LingYuan/AbsorbsAnim/Absorb", absorb);
        Resources.Register("Prefabs/LingYuan/Icon/LingYuanIcon", lingYuan);
        Resources.Register("Prefabs/Prop/PropIcon", prop);
        Resources.Register("Prefabs/DownloadMode/DownloadMode", download);

        // 游戏页：GameMgr 在 Playing 时把它实例化到 Canvas 下
        GameObject play = Ui("PlayingPage", T, typeof(Image), typeof(PlayingUI), typeof(AttAniPool), typeof(WorkdPageUI));
        Transform title = Ui("Title", play.transform).transform;
        // Key and caption pairs: each even index names a Label under Title, the next index is its
        // caption, and each label gets a Num child showing 0. For example, i = 0 builds Title/str
        // with Title/str/Num.
        string[] stats = { "str", "力量", "wit", "智慧", "mag", "魔力", "fam", "家境", "phy", "体质", "lick", "运气", "agi", "敏捷", "charm", "魅力" };
        for (int i = 0; i < stats.Length; i += 2)
            Label("Num", Label(stats[i], title, stats[i + 1]).transform, "0");
        Transform content = Ui("Content", play.transform).transform;
        Ui("ScrollView", content, typeof(ScrollRect));
        // ScrollView already exists under Content, so Ui finds it and only adds Viewport and
        // Content beneath it.
        Ui("ScrollView/Viewport/Content", content);
        GameObject endView = Ui("EndView", content);
        Btn("Btn_1", endView.transform, "人生分析");
        Btn("Btn_2", endView.transform, "结束");
        // The ending buttons start hidden.
        Off(endView);
        Label("Text", Ui("Clcik_bg", play.transform, typeof(Image)).transform, "点击屏幕继续");
        // GameMgr copies this template under the Canvas when entering Playing, so the copy carries
        // its own PlayingUI, AttAniPool and WorkdPageUI.
        PlayingUI playing = play.GetComponent<PlayingUI>();
        playing._msgClass = msg;
        playing._msgClass_btn = msgBtn;
        playing._overGame = over;
        // Background and return sprites as three-entry arrays.
        playing._worldBg = Art("OverBg").ToArray();
        playing._worldReturn = Art("OverReturn").ToArray();
        // The playing page's pool flies PopoIcon copies.
        play.GetComponent<AttAniPool>()._iconPrefab = popo;
        // worlds is ordered Fantasy, XiuXian, City, unlike cuts, and this is the order
        // WorkdPageUI.World receives.
        play.GetComponent<WorkdPageUI>().World = worlds;
        #endregion

        #region Canvas
        Transform c = canvas.transform;
        Label("QuitText", c, "");
        Ui("StartPoint", c);
        Ui("CurvePoint", c);
        // Pages that start hidden are wrapped in Off when created.
        GameObject cutTo = Off(Ui("CutToPage", c, typeof(CutToUi)));
        cutTo.GetComponent<CutToUi>().CutToObj = cuts;
        GameObject loadingIcon = Off(Ui("LoadingIcon", c, typeof(Image)));
        Label("Text", loadingIcon.transform, "加载中……");
        GameObject lose = Off(Ui("HuManLose", c, typeof(Image)));
        GameObject win = Off(Ui("HuManWin", c, typeof(Image)));
        GameObject bai = Off(Ui("BaiLuoZhu", c, typeof(TextEffectsPageUI)));
        Ui("Light_nei", bai.transform, typeof(Image));
        Ui("Light_wai", bai.transform, typeof(Image));
        Label("Content", bai.transform, "");
        bai.GetComponent<TextEffectsPageUI>()._contentValue = "解锁成就：捡到白落竹的银币";
        // TalentTips stays active but transparent; TalentData calls UIMgr.OpenTalentTips when a
        // fourth talent is tapped.
        GameObject tips = Clear(Ui("TalentTips", c, typeof(Image)));
        Label("Text", tips.transform, "最多只能选择三个天赋");

        // 健康游戏忠告闪屏和用户协议
        GameObject advice = Ui("AdvicePage", c, typeof(Image), typeof(AdvicePageUI));
        // AdvicePage is the only page left active, matching GameMgr's default state 0, which its
        // Page array maps to AdvicePage.
        Transform ad = advice.transform;
        Label("Text", Ui("info_1", ad, typeof(Image)).transform, "健康游戏忠告：抵制不良游戏，拒绝盗版游戏。注意自我保护，谨防受骗上当。适度游戏益脑，沉迷游戏伤身。合理安排时间，享受健康生活。");
        GameObject info2 = Ui("info_2", ad, typeof(Image));
        // The first call creates tips; later calls under info_2 find it and add ctr as needed.
        Label("tips/Text", info2.transform, "欢迎来到这里。开始之前，请阅读并同意《用户协议》和《隐私政策》。");
        Btn("tips/btn_1", info2.transform, "《用户协议》");
        Btn("tips/btn_2", info2.transform, "《隐私政策》");
        Btn("tips/ctr/exit", info2.transform, "拒绝并退出");
        Btn("tips/ctr/sumbit", info2.transform, "同意");
        // info_2 is built fully and then hidden, leaving info_1 visible first.
        Off(info2);
        Ui("WebViewClass/Bg", ad);
        advice.GetComponent<AdvicePageUI>()._webViewPrefab = web;

        GameObject loading = Off(Ui("LoadingPage", c, typeof(Image), typeof(LoadingUI)));
        Label("Loding/Text", loading.transform, "加载中……");
        Ui("Loding/Slider", loading.transform, typeof(Slider));

        // 开始页
        GameObject login = Off(Ui("LoginPage", c, typeof(Image), typeof(LoginUI)));
        Transform lt = login.transform;
        Ui("Start/left", lt, typeof(Image));
        Ui("Start/right", lt, typeof(Image));
        // The three start buttons begin transparent.
        Clear(Btn("Button", lt, "开始新人生"));
        Clear(Btn("Strengthen", lt, "修炼"));
        Clear(Btn("Cinstell", lt, "联系客服"));
        Label("TextBox/Version", lt, "");
        Btn("TextBox/Ctrl/AgrBtn", lt, "用户协议");
        Btn("TextBox/Ctrl/PriBtn", lt, "隐私政策");
        Btn("Update", lt, "更新数据");
        Ui("webClass", lt);
        login.GetComponent<LoginUI>()._webViewPrefeb = web;

        // 天赋页（AttributeUI 按这个名字找它）
        GameObject talent = Off(Ui("TalentPage", c, typeof(Image), typeof(TalentUI)));
        Transform tt = talent.transform;
        Label("Title/Text", tt, "选择三个天赋");
        Btn("Title/Back", tt, "返回");
        // Ui creates Mask, TalentList and Viewport on the way to the list Content.
        Ui("Mask/TalentList/Viewport/Content", tt);
        Btn("Bottom/AD", tt, "看广告获得全部天赋");
        Btn("Bottom/Submit", tt, "确定");
        talent.GetComponent<TalentUI>()._talentPre = talentItem;

        // 属性页
        GameObject attr = Off(Ui("AttributePage", c, typeof(Image), typeof(AttributeUI), typeof(Stochastic)));
        Transform at = attr.transform;
        Label("Title/Text", at, "分配属性");
        Btn("Title/Back", at, "返回");
        Label("Mask/Text", at, "已选天赋");
        Ui("Mask/TalentList/Viewport/Content", at);
        Btn("IntoLife/IntoLifeBtn", at, "开始新人生");
        // Shared path prefix for the attribute controls below.
        string a = "Attribute/AttributeBg/";
        Label(a + "CanAttribute/Im_lift/CanAttT", at, "");
        GameObject random = Btn(a + "CanAttribute/Im_right/RandomAttBtn", at, "随机分配");
        // These keys use power and magic where PlayingPage uses str and mag. Each pair builds a
        // label, a number Text starting at 0, and minus and plus buttons.
        string[] icons = { "power", "力量", "wit", "智慧", "magic", "魔力", "fam", "家境" };
        for (int i = 0; i < icons.Length; i += 2)
        {
            string p = a + "Attribute/Icon_" + icons[i];
            Label(p, at, icons[i + 1]);
            Label(p + "/Im_right/NumBg/Num_Text/Text", at, "0");
            // Both buttons also carry ButtonLongPress, which tells taps from holds on the same
            // Button object.
            Btn(p + "/Im_right/Btn_min/MinBtn", at, "-", typeof(ButtonLongPress));
            Btn(p + "/Im_right/Btn_add/AddBtn", at, "+", typeof(ButtonLongPress));
        }
        AttributeUI attributeUI = attr.GetComponent<AttributeUI>();
        attributeUI.TalentPre = talentItem;
        attributeUI.TalentPreAll = talentAll;
        // Stochastic gets the random button's Button component.
        attr.GetComponent<Stochastic>().distributed = random.GetComponent<Button>();

        // 成长页（灵元）
        GameObject exper = Off(Ui("ExperPage", c, typeof(Image), typeof(ExperienceUI), typeof(AttAniPool)));
        Transform et = exper.transform;
        Btn("Title/ReturnUpBtn", et, "返回");
        Label("Title/UnusedExperience", et, "");
        Label("Title/UsedAttribute/Text", et, "");
        Label("BodyAndAttribute/BodyImAndAni/Garde/Text", et, "");
        Ui("BodyAndAttribute/BodyImAndAni/InstantiateAni", et);
        // Builds PowerButton, WisdomButton, PhysiqueButton and FamilyButton, each captioned 0.
        foreach (string s in new[] { "Power", "Wisdom", "Physique", "Family" })
            Btn("BodyAndAttribute/" + s + "Button", et, "0");
        // ShowText is a child of the Slider object.
        Label("ShowText", Ui("ProgressBarAndText/ProgressBar", et, typeof(Slider)).transform, "");
        Label("ProgressBarAndText/ResetText/Image/Text", et, "");
        Label("ProgressBarAndText/ResetText/Text", et, "");
        Btn("UnderButton/ResetExperience", et, "重置属性点");
        Btn("UnderButton/SoulAttBtn", et, "灵魂天赋");
        // This is the only ExperPage button that carries ButtonLongPress.
        Btn("UnderButton/UpgradeExpBtn", et, "吸收灵元", typeof(ButtonLongPress));
        // ExperPage has its own AttAniPool, which copies LingYuanIcon.
        exper.GetComponent<AttAniPool>()._iconPrefab = lingYuan;

        // 去网页示例场景
        Navigator nav = Ui("Navigator", c, typeof(Navigator)).GetComponent<Navigator>();
        // Loads scene 1; the ToGame button built in BuildSamples loads scene 0 back.
        Btn("ToSamples", nav.transform, "网页示例").GetComponent<Button>().onClick.AddListener(() => nav.NavigateTo(1));
        #endregion

        // UIMgr and GameMgr fields are filled before anything activates, so the references are in
        // place when their scripts awake.
        UIMgr ui = canvas.GetComponent<UIMgr>();
        ui._logText = logLine;
        ui._debugConsole = debug;
        ui._modal = modal;
        ui._writeingPage = writing;
        ui._talentTips = tips;
        ui._ExperPage = exper;
        // ThreadMgr is not in managers, so the activation loop below skips it and it stays
        // inactive here.
        ui._threadObj = thread;

        GameMgr gm = managers[0].GetComponent<GameMgr>();
        gm.AdvicePage = advice;
        gm.LoadingPage = loading;
        gm.LoginPage = login;
        gm.TalentPage = talent;
        gm.AttributePage = attr;
        gm.PlayingPage = play;
        gm.CutToPage = cutTo;
        gm.LoadingIcon = loadingIcon;
        gm.HuManLose = lose;
        gm.HuManWin = win;
        gm.BaiLuoZhu = bai;
        gm.isBanan = true;

        // Managers activate first, in list order, and then the Canvas. GameMgr, HttpRequest, ADMgr
        // and AAkitMgr have therefore set Inst before any Canvas script awakes. Templates stays
        // inactive.
        foreach (GameObject m in managers)
            m.SetActive(true);
        canvas.SetActive(true);
    }

    /// <summary>
    /// 消息行；choice 为 true 时是带“是/否”的选项行
    /// </summary>
    static GameObject Row(string name, bool choice)
    {
        // Every row gets Title and Content texts, a hidden Has/Button and a hidden ForAuthor block
        // with two toggles; choice rows also get Yes and No buttons and a Clicked_Text label.
        GameObject row = Ui(name, T, typeof(MsgClassBtnCtrl));
        Label("Text/Title", row.transform, "");
        Label("Text/Content", row.transform, "");
        Btn("Has/Button", row.transform, "制作者的话");
        // Has was just created by the Btn path above, so Find returns it.
        Off(row.transform.Find("Has").gameObject);
        GameObject author = Ui("ForAuthor", row.transform);
        Label("Text", author.transform, "");
        // In Toggles, index 0 is DisLike and index 1 is Like, both under ForAuthor/Ctrl.
        row.GetComponent<MsgClassBtnCtrl>().Toggles = new[] { Tog("Ctrl/Cai/DisLike", author.transform), Tog("Ctrl/Zan/Like", author.transform) };
        Off(author);
        if (choice)
        {
            Btn("Ctrl/Yes_Btn", row.transform, "");
            Btn("Ctrl/No_Btn", row.transform, "");
            Label("Clicked_Text/Text", row.transform, "");
        }
        return row;
    }

    /// <summary>
    /// 天赋条目：根上 Image + Button，子物体 Text 和不激活的 Selected（已选）
    /// </summary>
    static GameObject TalentItem(string name)
    {
        // Btn supplies the Text child that TalentData.Start fills, and Selected is the child that
        // TalentData.OnPointerClick shows or hides.
        GameObject item = Btn(name, T, "");
        Off(Label("Selected", item.transform, "已选").gameObject);
        return item;
    }

    static void BuildSamples()
    {
        // Both sample managers live on the Canvas root and are wired before it activates.
        GameObject canvas = Ui("Canvas", null, typeof(TopSceneManager), typeof(LocalHTMLSceneManager));
        Transform c = canvas.transform;
        TopSceneManager top = canvas.GetComponent<TopSceneManager>();
        top.countDownText = Label("CountDown", c, "Show web view in 10s");
        // The web view starts hidden.
        top.webview = Off(Ui("UniWebView", c, typeof(UniWebView)));
        top.webview.GetComponent<UniWebView>().url = "https://uniwebview.example/";
        LocalHTMLSceneManager local = canvas.GetComponent<LocalHTMLSceneManager>();
        local.fileName = "sample.html";
        local.htmlText = "<h1>UniWebView</h1><p>Hello from a local HTML string.</p>";
        // Inspector 里的持久监听，这里用运行时监听代替
        Btn("LoadFromFile", c, "Load From File").GetComponent<Button>().onClick.AddListener(local.LoadFromFile);
        Btn("LoadFromText", c, "Load From Text").GetComponent<Button>().onClick.AddListener(local.LoadFromText);
        Navigator nav = Ui("Navigator", c, typeof(Navigator)).GetComponent<Navigator>();
        Btn("ToGame", nav.transform, "返回游戏").GetComponent<Button>().onClick.AddListener(() => nav.NavigateTo(0));
        // Every sample object is under the Canvas, so activating it alone brings the scene up.
        canvas.SetActive(true);
    }
}
