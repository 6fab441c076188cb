/*
 * Tests services outside the main game flow: the UI manager's message text, loading page and debug
 * console, the analytics calls that follow the app's start, pause, resume and quit, and the web
 * view samples scene with its navigator back to the game. Each test builds its own scene through
 * New, and checks what the services print through Engine.Printed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// 界面管理、统计、网页示例场景
/// </summary>
public class ServiceTests
{
    [Fact]
    public void UiManagerShowsMessagesOverlayAndDebugConsole()
    {
        New();
        UIMgr ui = UIMgr.Instace;
        Text quit = Go("Canvas/QuitText").GetComponent<Text>();
        float home = quit.transform.localPosition.y;
        // After 1.1 s the text shows at size 30, raised 100 above its resting height.
        ui.ShowQuitText("网络异常", Color.red, 30, 100, 1);
        Engine.Wait(1.1f);
        Assert.Equal("网络异常", quit.text);
        Assert.Equal(30, quit.fontSize);
        Assert.Equal(home + 100, quit.transform.localPosition.y);
        ui.CloseQuitText();
        Engine.Wait(1.1f);
        // Closing brings it back to its resting height.
        Assert.Equal(home, quit.transform.localPosition.y);

        string loading = "Canvas/WriteingPage(Clone)";
        ui.OpenLoadingPage();
        ui.ShowLoadingText("网络请求异常，请重新开始");
        Assert.Equal("网络请求异常，请重新开始", Text(loading + "/Text"));
        Assert.True(On(loading + "/Text"));
        ui.CloseLoadingPage();
        // Closing hides the loading page; opening again reuses it, so only one copy is ever under
        // the Canvas.
        Assert.False(On(loading));
        ui.OpenLoadingPage();
        Assert.True(On(loading));
        Assert.Single(Children("Canvas"), c => c.name == "WriteingPage(Clone)");

        string debug = "Canvas/DebugConsole(Clone)", lines = debug + "/Scroll View/Viewport/Content";
        Assert.False(On(debug));
        ui.OpenDebugWindow("第一行");
        Assert.True(On(debug));
        Assert.Equal("第一行", Text(lines + "/LogText(Clone)"));
        Engine.Click(debug + "/Button");
        // "Button" clears the log lines and "Button (1)" closes the console.
        Assert.Empty(Children(lines));
        Engine.Click(debug + "/Button (1)");
        Assert.False(On(debug));
        Clean();
    }

    [Fact]
    public void AnalyticsStartWithTheChannelAndFollowTheApp()
    {
        New();
        // Analytics starts during the first scene load with the configured key and channel.
        Assert.True(Printed("Umeng: start appkey=YOUR_UMENG_APP_KEY channel=TapTap"));
        Engine.Pause();
        Assert.True(Printed("Umeng: pause"));
        Engine.Resume();
        Assert.True(Printed("Umeng: resume"));
        Application.Quit();
        Assert.True(Printed("Umeng: kill process"));
        Clean();
    }

    [Fact]
    public void WebViewSamplesCountDownLoadAndNavigate()
    {
        // Scene 1 is the web view samples scene.
        New(scene: 1);
        string count = "Canvas/CountDown";
        Assert.Equal("Show web view in 10s", Text(count));
        Engine.Wait(1.05f);
        Assert.Equal("Show web view in 9s", Text(count));
        Engine.Wait(8.5f);
        // At 9.55 s the ten-second countdown has not finished; by 10.15 s it reaches 0 and the
        // view is shown.
        Assert.False(On("Canvas/UniWebView"));
        Engine.Wait(0.6f);
        Assert.Equal("Show web view in 0s", Text(count));
        Assert.True(On("Canvas/UniWebView"));
        Assert.True(Printed("UniWebView: show https://uniwebview.example/"));

        Engine.Click("Canvas/LoadFromFile");
        // The sample page is a file URL under StreamingAssets, and the file must exist there.
        string page = "file://" + Streaming + "/sample.html";
        Assert.True(Printed("UniWebView: load " + page));
        Assert.True(File.Exists(new System.Uri(page).LocalPath));
        Engine.Click("Canvas/LoadFromText");
        // An HTML string is loaded with an empty base URL.
        Assert.True(Printed("UniWebView: load html <h1>UniWebView</h1><p>Hello from a local HTML string.</p> base="));

        Engine.Click("Canvas/Navigator/ToGame");
        // The navigator switches between the game scene and the samples scene in both directions.
        Assert.True(On("Canvas/AdvicePage"));
        Engine.Click("Canvas/Navigator/ToSamples");
        Assert.True(On(count));
        Clean();
    }
}
