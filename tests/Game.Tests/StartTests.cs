/*
 * xUnit tests that drive the game through a simulated engine, covering the splash and consent
 * panel, the loading page and server version check, the start screen and real-name login. Each
 * test builds a fresh game with New() and ends with Clean(). Engine.Wait advances game time,
 * Engine.Click presses objects by hierarchy path, and the assertions read back active objects,
 * printed log lines and files saved under Persistent. Server.Version, Server.AllData and
 * CultureInfo.CurrentCulture are shared state that a test changes between Boot() calls.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using RealNameKit;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// 闪屏和协议、加载和版本检查、开始页、实名认证
/// </summary>
public class StartTests
{
    /// <summary>
    /// Path prefix of the consent panel's buttons, joined with each button's name.
    /// </summary>
    const string Tips = "Canvas/AdvicePage/info_2/tips/";

    [Fact]
    public void FirstStartAsksConsentDownloadsTheTableAndShowsTheStartScreen()
    {
        New();
        // The times add up: the panel is still hidden at 2.3 s and shown by 2.6 s, so it appears
        // inside that window.
        Engine.Wait(2.3f);
        Assert.False(On("Canvas/AdvicePage/info_2"));
        Engine.Wait(0.3f);
        Assert.True(On("Canvas/AdvicePage/info_2"));
        Assert.False(On("Canvas/AdvicePage/info_1"));

        Engine.Click(Tips + "btn_1");
        Engine.Click(Tips + "btn_2");
        Assert.True(Printed("UniWebView: show https://legal.example/user-agreement.html"));
        Assert.True(Printed("UniWebView: show https://legal.example/privacy-policy.html"));

        // Accepting the terms moves on to the loading page and starts the ad SDK.
        Engine.Click(Tips + "ctr/sumbit");
        Assert.True(On("Canvas/LoadingPage"));
        Assert.True(Printed("Ad: init appId=YOUR_AD_APP_ID"));
        // 离开闪屏页时，协议网页被收走，只留 WebViewClass 的第一个孩子
        Assert.Single(Children("Canvas/AdvicePage/WebViewClass"));

        // 还没有存过数据表：版本检查之后提示下载
        Assert.True(Until(() => On(Prompt)));
        // Nothing is written before the prompt's button is pressed; after it, the saved table
        // equals Table, the slider reads 1 and HttpError stays false.
        Assert.False(Exists("AllData.json"));
        Engine.Click(Prompt + "/SubBg/Button");
        Assert.True(Until(() => On("Canvas/LoginPage")));
        Assert.Equal(Table, Saved("AllData.json"));
        Assert.Equal(1f, Go("Canvas/LoadingPage/Loding/Slider").GetComponent<Slider>().value);
        Assert.False(GameMgr.Instance.HttpError);

        // 十个不同的、不隐藏的天赋
        int[] ids = TalentHttpData.data.Select(t => t.id).ToArray();
        Assert.Equal(10, ids.Distinct().Count());
        // Id 1007 and every id from 1014 up must never be drawn.
        Assert.DoesNotContain(ids, id => id == 1007 || id >= 1014);

        Assert.Equal("当前版本：v1.3", Text(Login + "TextBox/Version"));
        // After 1.6 s the three start-screen buttons must be fully opaque, with alpha 1.
        Engine.Wait(1.6f);
        foreach (string b in new[] { "Button", "Strengthen", "Cinstell" })
            Assert.Equal(1f, Go(Login + b).GetComponent<Image>().color.a);
        Clean();
    }

    [Fact]
    public void GrantedPermissionsSkipTheConsentPanel()
    {
        // The setup runs before start, so with all three permissions already granted the loading
        // page is reached by 2.6 s and the consent panel is never shown.
        New(setup: () =>
        {
            foreach (string p in new[] { Permission.FineLocation, Permission.ExternalStorageWrite, "android.permission.READ_PHONE_STATE" })
                Permission.Grant(p);
        });
        Engine.Wait(2.6f);
        Assert.True(On("Canvas/LoadingPage"));
        Assert.False(On("Canvas/AdvicePage"));
        Assert.True(Printed("Ad: init appId=YOUR_AD_APP_ID"));
        Clean();
    }

    [Fact]
    public void RefusingTheTermsQuits()
    {
        New();
        Engine.Wait(2.6f);
        // Refusing quits at once and never reaches loading.
        Engine.Click(Tips + "ctr/exit");
        Assert.True(Engine.HasQuit);
        Assert.False(On("Canvas/LoadingPage"));
        Clean();
    }

    [Fact]
    public void UnreachableServerUsesTheBundledTable()
    {
        New(offline: true);
        // ToStartScreen reports whether a download prompt appeared on the way. Offline, there is
        // no prompt and HttpError is set.
        Assert.False(ToStartScreen());
        Assert.True(GameMgr.Instance.HttpError);
        Assert.False(Exists("AllData.json"));
        // ThreadMgr 读随包的表，照样能过日子
        Engine.Click(Login + "Button");
        // A life still plays from the bundled table, and its first event text is checked.
        Choose();
        IntoLife();
        Tap();
        Assert.Equal("你在田埂上追鸡撵狗，渐渐长大。", Content(Last()));
        Clean();
    }

    [Fact]
    public void DownloadPromptFollowsTheServerVersionAndUpdateDownloadsAgain()
    {
        New();
        Assert.True(ToStartScreen());
        // 同一版本、同样大小的存档：不再提示
        Boot();
        Assert.False(ToStartScreen());
        // 服务器的版本更新了：再提示；下载回来是空的也进开始页，新版本不记下，下次再提示
        Server.Version = "1.4";
        Server.AllData = "";
        Boot();
        Assert.True(ToStartScreen());
        Assert.True(GameMgr.Instance.HttpError);
        Assert.Equal("1.3", Saved("LocalVersion.txt"));
        Server.AllData = Table;
        Boot();
        Assert.True(ToStartScreen());
        Assert.Equal("1.4", Saved("LocalVersion.txt"));

        // With the table deleted, Update goes back through the loading page and saves Table again.
        File.Delete(Path.Combine(Persistent, "AllData.json"));
        Engine.Click(Login + "Update");
        Assert.True(On("Canvas/LoadingPage"));
        Assert.True(Until(() => On("Canvas/LoginPage")));
        Assert.Equal(Table, Saved("AllData.json"));

        // 小数点是逗号的设备：服务器的 "1.4" 仍读成 1.4
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        File.Delete(Path.Combine(Persistent, "LocalVersion.txt"));
        Boot();
        Assert.True(ToStartScreen());
        // The server's "1.4" is read as 1.4 but written back in the current culture, so the file
        // holds "1,4".
        Assert.Equal("1,4", Saved("LocalVersion.txt"));
        // The culture is shared by later code on this thread, so it is reset before Clean.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Clean();
    }

    [Fact]
    public void StartScreenOpensSupportTermsAndGrowth()
    {
        New();
        // 开始页第二次出现：按钮仍只响应一次
        ToTalents();
        Engine.Click(Talents + "Title/Back");
        Engine.Wait(1.6f);
        Engine.Click(Login + "Cinstell");
        // Single checks that one click gives exactly one OpenURL line, even though the start
        // screen has been entered twice.
        Assert.Single(Engine.Printed, l => l == "OpenURL: https://support.example/qq");
        Engine.Click(Login + "TextBox/Ctrl/AgrBtn");
        Engine.Click(Login + "TextBox/Ctrl/PriBtn");
        Assert.True(Printed("UniWebView: show https://legal.example/ysjyhxy222.html"));
        Assert.True(Printed("UniWebView: show https://legal.example/ysjyszc222.html"));
        Engine.Click(Login + "Strengthen");
        Assert.True(On("Canvas/ExperPage"));
        Clean();
    }

    [Theory]
    [InlineData(4)]
    [InlineData(1)]
    public void RealNameKitLetsOnlyAdultsIn(int userType)
    {
        New();
        // Set before login. Type 4 reaches the talent page; type 1 quits and signs the profile
        // off.
        RealNameClient.UserType = userType;
        ToTalents();
        bool adult = userType == 4;
        Assert.True(Printed("RealNameKit: login stand-in-device-0001 userType=" + userType));
        Assert.True(Printed("Umeng: profile sign-in stand-in-device-0001"));
        Assert.Equal(adult, On("Canvas/TalentPage"));
        Assert.Equal(!adult, Engine.HasQuit);
        Assert.Equal(!adult, Printed("Umeng: profile sign-off"));
        Clean();
    }
}
