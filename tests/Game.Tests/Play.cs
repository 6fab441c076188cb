/*
 * Test fixture shared by all game tests, which are kept from running in parallel because it and
 * the game keep static state. New wipes the previous save directory, resets game statics and ad
 * and real-name switches, reseeds the random generator, starts a local GameServer and then calls
 * Boot, which resets the engine and loads a scene. Navigation helpers (ToStartScreen, ToTalents,
 * Choose, ToStats, IntoLife) have to be called in that order, since each assumes the screen the
 * one before it left. Paths address scene objects by name, with "[i]" choosing the i-th sibling
 * that has the same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ByteDance.Union;
using LitJson;
using RealNameKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 测试夹具：每个测试从新的存档目录、新的服务器和新建的场景开始，像控制台里的玩家一样按路径点击。
/// </summary>
public static class Play
{
    /// <summary>
    /// Page prefixes end with "/" so relative paths can be appended; Page and the paths built from
    /// it don't.
    /// </summary>
    public const string Login = "Canvas/LoginPage/", Talents = "Canvas/TalentPage/", Stats = "Canvas/AttributePage/";
    public const string Page = "Canvas/PlayingPage(Clone)", Rows = Page + "/Content/ScrollView/Viewport/Content";
    public const string Stat = Stats + "Attribute/AttributeBg/Attribute/Icon_", Prompt = "Canvas/LoadingPage/DownloadMode(Clone)";
    public const string End = Page + "/Content/EndView";
    public static readonly string Streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    /// <summary>
    /// The event table is read once and given to each new server.
    /// </summary>
    public static readonly string Table = File.ReadAllText(Path.Combine(Streaming, "AllData.json"));
    /// <summary>
    /// Current save directory; the next New deletes it.
    /// </summary>
    public static string Persistent;
    public static GameServer Server;

    /// <summary>
    /// 新目录、复位的开关、新服务器（offline 时指向关闭的本机端口），然后建场景；setup 在建场景之前运行
    /// </summary>
    public static void New(bool offline = false, Action setup = null, int scene = 0)
    {
        // The old server is stopped before a new one takes its place.
        Server?.Stop();
        Server = null;
        if (Persistent != null)
            Directory.Delete(Persistent, true);
        Persistent = Directory.CreateTempSubdirectory("game-tests").FullName;
        // These statics outlive a test, so every switch, stat and list is reset here.
        NativeAdManager.Fill = true;
        RealNameClient.UserType = 4;
        MsgInfo._talentData.Clear();
        MsgInfo.resetMsg.Clear();
        PlayerMod.str = PlayerMod.wit = PlayerMod.mag = PlayerMod.fam = 0;
        PlayerMod.phy = PlayerMod.lick = PlayerMod.agi = PlayerMod.charm = PlayerMod.isProfession = 0;
        PlayerMod.talentId.Clear();
        TalentListId._talentListId.Clear();
        // A fixed seed makes random splits and event picks repeatable.
        UnityEngine.Random.InitState(7);
        if (offline)
        {
            HttpRequest.Server = "http://127.0.0.1:9";
        }
        else
        {
            Server = new GameServer(Table, "https://support.example/qq");
            // The game's requests go to the port the new server chose.
            HttpRequest.Server = Server.Start();
        }
        Boot(setup, scene);
    }

    /// <summary>
    /// 再启动一次：同一个存档目录，场景重新搭建
    /// </summary>
    public static void Boot(Action setup = null, int scene = 0)
    {
        Engine.Reset(Persistent, Streaming);
        // setup runs after the engine reset but before the scene loads, so files it writes are
        // there when the game first reads them.
        setup?.Invoke();
        SceneManager.SetBuilder(SceneBuilder.Build);
        SceneManager.LoadScene(scene);
        // One frame lets the new scene start up before the test looks at it.
        Engine.Frame();
    }

    public static GameObject Go(string path) { return Engine.Find(path); }
    /// <summary>
    /// Hidden parents count, so an object under an inactive parent is off.
    /// </summary>
    public static bool On(string path) { return Go(path) != null && Go(path).activeInHierarchy; }
    public static string Text(string path) { return Go(path).GetComponent<Text>().text; }
    public static bool Enabled(string path) { return Go(path).GetComponent<Button>().interactable; }
    public static string Saved(string file) { return File.ReadAllText(Path.Combine(Persistent, file)); }
    public static bool Exists(string file) { return File.Exists(Path.Combine(Persistent, file)); }

    /// <summary>
    /// 写一份成长存档：四项属性、等级、灵元、进度、所需、可用点、重置次数，再加两个日期
    /// </summary>
    public static Action Config(string fields, DateTime refresh)
    {
        // Appends two dates to the ten fields: the current time and refresh, which decides whether
        // the reset count is restored.
        return () => File.WriteAllText(Path.Combine(Persistent, "Config.txt"), fields + "," + DateTime.Now + "," + refresh);
    }
    /// <summary>
    /// Fails the test if the engine logged any error.
    /// </summary>
    public static void Clean() { Assert.Empty(Engine.Errors); }
    public static bool Printed(string line) { return Engine.Printed.Contains(line); }

    /// <summary>
    /// 一帧一帧地等，直到条件成立（最多 seconds 秒）
    /// </summary>
    public static bool Until(Func<bool> done, float seconds = 5)
    {
        // Assumes 30 frames a second, so the default 5 s is 150 frames; the final check returns
        // true even if the last frame met the condition.
        for (int i = 0; i < seconds * 30 && !done(); i++)
            Engine.Frame();
        return done();
    }

    public static List<Transform> Children(string path)
    {
        Transform t = Go(path).transform;
        // Takes a snapshot of the direct children in index order.
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();
    }

    /// <summary>
    /// 闪屏 2.5 秒，同意协议，有下载提示就下载（返回是否提示过），等开始页的按钮淡入
    /// </summary>
    public static bool ToStartScreen()
    {
        // 2.6 s is just over the 2.5 s splash.
        Engine.Wait(2.6f);
        Engine.Click("Canvas/AdvicePage/info_2/tips/ctr/sumbit");
        Assert.True(Until(() => On(Prompt) || On("Canvas/LoginPage")));
        // The download prompt shows only when the game decides to download, so the result tells
        // callers which path was taken.
        bool prompted = On(Prompt);
        if (prompted)
            Engine.Click(Prompt + "/SubBg/Button");
        Assert.True(Until(() => On("Canvas/LoginPage")));
        Engine.Wait(1.6f);
        return prompted;
    }

    public static void ToTalents()
    {
        ToStartScreen();
        Engine.Click(Login + "Button");
    }

    /// <summary>
    /// "[i]" picks the i-th item among siblings named TalentItem(Clone).
    /// </summary>
    public static string Item(int i) { return Talents + "Mask/TalentList/Viewport/Content/TalentItem(Clone)[" + i + "]"; }

    /// <summary>
    /// 选前三个天赋并确定
    /// </summary>
    public static void Choose()
    {
        foreach (int i in new[] { 0, 1, 2 })
            Engine.Click(Item(i));
        Engine.Click(Talents + "Bottom/Submit");
    }

    public static void ToStats()
    {
        ToTalents();
        Choose();
    }

    /// <summary>
    /// 属性页的 +/- 按钮，单击 times 次（stat: power wit magic fam）
    /// </summary>
    public static void Add(string stat, int times, string button = "add/AddBtn")
    {
        for (int i = 0; i < times; i++)
            Engine.Click(Stat + stat + "/Im_right/Btn_" + button);
    }

    /// <summary>
    /// 进入人生，等转场结束、游戏页出现，再等过点击间隔
    /// </summary>
    public static void IntoLife()
    {
        Engine.Click(Stats + "IntoLife/IntoLifeBtn");
        Assert.True(Until(() => On(Page)));
        // 0.6 s passes the 0.5 s gap between counted taps.
        Engine.Wait(0.6f);
    }

    public static void Tap()
    {
        Engine.Click(Page);
        Engine.Wait(0.6f);
    }

    /// <summary>
    /// 行的路径：同名兄弟用 [i] 区分
    /// </summary>
    public static string PathOf(Transform row)
    {
        // The index counts only siblings with the same name, matching how Find reads "[i]".
        return Rows + "/" + row.name + "[" + Children(Rows).Where(r => r.name == row.name).ToList().IndexOf(row) + "]";
    }

    public static Transform Last() { return Children(Rows).Last(); }
    public static string Content(Transform row) { return row.Find("Text/Content").GetComponent<Text>().text; }

    /// <summary>
    /// 正在等“是/否”的选项行，没有就是 null
    /// </summary>
    public static string Choice()
    {
        // Only rows with an active Ctrl count, so rows whose choice was already answered are
        // skipped.
        Transform row = Children(Rows).LastOrDefault(r => r.Find("Ctrl") != null && r.Find("Ctrl").gameObject.activeSelf);
        return row == null ? null : PathOf(row);
    }

    /// <summary>
    /// 一直点，遇到选项行回答“是”，直到 stop 成立
    /// </summary>
    public static void TapUntil(Func<bool> stop)
    {
        // After at most 80 steps, the assert fails the test if stop never became true.
        for (int i = 0; i < 80 && !stop(); i++)
        {
            if (Choice() != null)
                Engine.Click(Choice() + "/Ctrl/Yes_Btn");
            else
                Tap();
        }
        Assert.True(stop());
    }

    public static void TapUntilDeath() { TapUntil(() => On(End)); }

    /// <summary>
    /// 直接驱动 ThreadMgr 过一生（PlayerMod 由调用方设好）：每步产出一条事件及其属性，选项行回答 yes，到结局为止
    /// </summary>
    public static List<(JsonData e, int[] stats)> Live(bool yes)
    {
        ThreadMgr t = ThreadMgr.Instance;
        // InitThread starts a new life in ThreadMgr before stepping.
        t.InitThread();
        List<(JsonData, int[])> life = new List<(JsonData, int[])>();
        for (int i = 0; i < 60; i++)
        {
            // Each step either queues one event together with its stats, or queues nothing when a
            // choice waits or the life has ended; an ending, type 1, stops the loop.
            t.ThreadStartFunc();
            if (t.randerList.Count > 0)
                life.Add((t.randerList.Dequeue(), t.attributeQueue.Dequeue()));
            else if (life.Last().Item1["type"].ToString() == "1")
                break;
            else
                EventSystem.PlayerBtnClickFunc(yes);
        }
        return life;
    }
}
