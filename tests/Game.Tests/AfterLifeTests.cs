/*
 * Drives the game from a fresh save through a short life, then checks the reward modal, the over
 * page with its analysis, restart and end buttons, and the growth page. Each test starts with New,
 * which gives a new save directory, server and scene, and ends with Clean, which fails if the
 * engine logged errors. Saves are checked by splitting Config.txt on commas and reading fixed
 * positions, so the field order written by Play.Config must match what the game saves.
 * NativeAdManager.Fill is set per case to cover both the ad and the no-ad path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ByteDance.Union;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// 死后：奖励、人生分析、重新开始和结束；成长页
/// </summary>
public class AfterLifeTests
{
    /// <summary>
    /// Modal has no trailing slash, so callers append "/Bg/..."; Exper ends with one and takes
    /// relative paths directly.
    /// </summary>
    const string Modal = "Canvas/Modal(Clone)", Exper = "Canvas/ExperPage/";

    /// <summary>
    /// 魔力 7、拜师：18 岁飞升
    /// </summary>
    static void ShortLife()
    {
        Add("magic", 7);
        IntoLife();
        // TapUntilDeath answers yes to every choice row, which is how the life takes the
        // apprenticeship branch it needs.
        TapUntilDeath();
    }

    /// <summary>
    /// Cases: ad filled with the single reward gives 1 time, ad filled with triple gives 3 and a
    /// video print, and no fill with triple still gives 3 but prints no video.
    /// </summary>
    [Theory]
    [InlineData(true, false, 1)]
    [InlineData(true, true, 3)]
    [InlineData(false, true, 3)]
    public void RewardFliesCountsUpAndSaves(bool fill, bool triple, int times)
    {
        New();
        // Set after New, because New puts Fill back to true.
        NativeAdManager.Fill = fill;
        ToStartScreen();
        // 先看过成长页：隐藏的成长页不能在暂停时用旧值盖掉奖励
        Engine.Click(Login + "Strengthen");
        Engine.Click("Canvas/ExperPage/Title/ReturnUpBtn");
        Engine.Click(Login + "Button");
        Choose();
        ShortLife();
        Engine.Frame();
        string content = Modal + "/Bg/Content";
        // The content reads as a number followed by 点, so the suffix is stripped before parsing.
        int n = int.Parse(Text(content).TrimEnd('点'));
        Assert.True(n > 0);
        // RightBtn claims the triple reward and LeftBtn the single one.
        Engine.Click(Modal + (triple ? "/Bg/RightBtn" : "/Bg/LeftBtn"));
        Engine.Frame();
        // Once a button is used, LeftBtn stops being interactable, so the reward can't be claimed
        // twice.
        Assert.False(Enabled(Modal + "/Bg/LeftBtn"));
        Assert.Equal(fill && triple, Engine.Printed.Any(l => l.StartsWith("Ad: reward video")));
        List<Transform> props = Children(Modal).Where(c => c.name == "PropIcon(Clone)").ToList();
        // Each multiple shows five prop icons, so the triple case has 15 active.
        Assert.Equal(5 * times, props.Count(p => p.gameObject.activeSelf));
        // Pausing saves; field 5 holds the total, e.g. n = 40 with triple saves "120".
        Engine.Pause();
        Assert.Equal((n * times).ToString(), Saved("Config.txt").Split(',')[5]);

        // Distinct texts collected over 60 frames show that the number counts up rather than
        // jumping; the triple case must show more than three values.
        HashSet<string> shown = new HashSet<string>();
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame();
            shown.Add(Text(content));
        }
        Assert.DoesNotContain(props, p => p.gameObject.activeSelf);
        Assert.Equal(n * times + "点", Text(content));
        if (triple)
            Assert.True(shown.Count > 3);
        // The modal closes by itself within Until's default five seconds.
        Assert.True(Until(() => !On(Modal)));
        Clean();
    }

    [Fact]
    public void AnalysisShareRestartAndEnd()
    {
        New();
        ToStats();
        ShortLife();
        string over = Page + "/OverGame(Clone)";
        // Btn_1 opens the analysis page, and the death overlay must already be gone.
        Engine.Click(End + "/Btn_1");
        Assert.False(On("Canvas/HuManLose"));
        Text text = Go(over + "/OverBg/OverText").GetComponent<Text>();
        Assert.Equal("享年18岁\n结局：渡劫飞升", text.text);
        Assert.Equal(Color.black, text.color);
        Engine.Click(over + "/OverBg/ReturnBtn");
        // ReturnBtn destroys the analysis page instead of hiding it, so Go finds nothing.
        Assert.Null(Go(over));

        Engine.Click(End + "/Btn_1");
        Engine.Click(over + "/fenx");
        Assert.True(On(Page + "/SharePage(Clone)"));
        // Restart clears the talent choice and, after 0.6 s, removes the playing page and shows
        // the AdvicePage again.
        Engine.Click(over + "/chongl");
        Engine.Wait(0.6f);
        Assert.Null(Go(Page));
        Assert.True(On("Canvas/AdvicePage"));
        Assert.Empty(MsgInfo._talentData);

        // 重新开始之后再过一生，这次点“结束”回开始页
        Assert.False(ToStartScreen());
        Engine.Click(Login + "Button");
        Choose();
        ShortLife();
        // Btn_2 goes back to the login page and resets both the chosen talents and AllList.
        Engine.Click(End + "/Btn_2");
        Assert.Null(Go(Page));
        Assert.True(On("Canvas/LoginPage"));
        Assert.False(On("Canvas/HuManLose"));
        Assert.Empty(MsgInfo._talentData);
        Assert.Equal(0, GameMgr.Instance.AllList);
        Clean();
    }

    /// <summary>
    /// Reads the file on each call, so it always shows the latest save.
    /// </summary>
    static string[] Fields() { return Saved("Config.txt").Split(','); }

    [Fact]
    public void ClearedSaveStartsOverAtTheNextReward()
    {
        New();
        ToStartScreen();
        Engine.Click(Login + "Strengthen");
        Engine.Click(Exper + "Title/ReturnUpBtn");
        // ClearConfig deletes the save file, so the next SetExp starts from defaults.
        ExperienceMgr.Instance.ClearConfig();
        Assert.False(Exists("Config.txt"));
        ExperienceMgr.Instance.SetExp("40");
        // Default fields with 40 added: four stats at 0, level 1, 40 灵元, progress 0, required 108.
        Assert.Equal(new[] { "0", "0", "0", "0", "1", "40", "0", "108" }, Fields().Take(8));
        Clean();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GrowthSpendsLevelsResetsAndSaves(bool fill)
    {
        // 改过的存档：等级 5 不等于四项属性加可用点（1），读入时改回 1 级，所需改回 108；昨天的重置已用完，今天恢复
        New(setup: Config("0,0,0,0,5,300,100,999,1,0", DateTime.Today.AddDays(-1)));
        NativeAdManager.Fill = fill;
        ToStartScreen();
        Engine.Click(Login + "Strengthen");
        string level = Exper + "BodyAndAttribute/BodyImAndAni/Garde/Text", progress = Exper + "ProgressBarAndText/ProgressBar/ShowText";
        string points = Exper + "Title/UsedAttribute/Text", resets = Exper + "ProgressBarAndText/ResetText/Image/Text";
        string upgrade = Exper + "UnderButton/UpgradeExpBtn", reset = Exper + "UnderButton/ResetExperience";
        Func<string, string> att = a => Text(Exper + "BodyAndAttribute/" + a + "Button/Text");
        Assert.Equal("1", Text(level));
        // 100 of the corrected 108 comes straight from the saved progress.
        Assert.Equal("100/108", Text(progress));
        Assert.Equal("重置次数：1/1", Text(resets));

        // 点一下花 1，按住连花，满 108 升级并得一点
        Engine.Click(upgrade);
        // One click spends one: 300 becomes 299 and progress goes from 100 to 101.
        Assert.Equal("灵元：299", Text(Exper + "Title/UnusedExperience"));
        Assert.Equal("101/108", Text(progress));
        // Seven more spends reach 108, giving level 2 and a second point; the range allows for
        // however many repeats land after the level-up.
        Engine.Hold(upgrade, 1f);
        Assert.Equal("2", Text(level));
        Assert.Equal("可用属性点：2", Text(points));
        Assert.InRange(int.Parse(Text(Exper + "Title/UnusedExperience").Substring(3)), 280, 292);
        // The new level is saved at once in field 4.
        Assert.Equal("2", Fields()[4]);

        // Only two points exist, so the third click on Family leaves it at 0.
        Engine.Click(Exper + "BodyAndAttribute/PowerButton");
        Engine.Click(Exper + "BodyAndAttribute/WisdomButton");
        Engine.Click(Exper + "BodyAndAttribute/FamilyButton");
        Assert.Equal(new[] { "1", "1", "0", "0" }, new[] { att("Power"), att("Wisdom"), att("Physique"), att("Family") });
        Assert.Equal("可用属性点：0", Text(points));

        // 今天的一次重置；再按：看广告（没有广告就白送）恢复一次
        Engine.Click(reset);
        // The reset refunds both points, zeroes the stats and uses up today's count.
        Assert.Equal("可用属性点：2", Text(points));
        Assert.Equal("0", att("Power"));
        Assert.Equal("重置次数：0/1", Text(resets));
        Engine.Click(reset);
        Assert.Equal("重置次数：1/1", Text(resets));
        Assert.Equal(fill, Engine.Printed.Any(l => l.StartsWith("Ad: reward video")));

        // 关页时存，切到后台时存
        Engine.Click(Exper + "BodyAndAttribute/PhysiqueButton");
        Engine.Click(Exper + "Title/ReturnUpBtn");
        Assert.False(On("Canvas/ExperPage"));
        // Closing saves Physique 1 and level 2; field 9 holds the restored reset count.
        Assert.Equal(new[] { "0", "0", "1", "0", "2" }, Fields().Take(5));
        Assert.Equal("1", Fields()[9]);
        Engine.Click(Login + "Strengthen");
        // 重开的页面上，按钮仍在原处和终点之间来回，没有叠上第二个动画
        Transform power = Go(Exper + "BodyAndAttribute/PowerButton").transform;
        // Tracks the button's closest approach to its origin over 90 frames; under 10 means it
        // still swings back home.
        float nearest = float.MaxValue;
        for (int i = 0; i < 90; i++, Engine.Frame())
            nearest = Math.Min(nearest, power.localPosition.magnitude);
        Assert.True(nearest < 10);
        Engine.Click(Exper + "BodyAndAttribute/FamilyButton");
        // Pausing saves again, now with Family 1.
        Engine.Pause();
        Assert.Equal(new[] { "0", "0", "1", "1", "2" }, Fields().Take(5));

        // 再启动：读回存档
        Boot();
        ToStartScreen();
        Engine.Click(Login + "Strengthen");
        // Boot keeps the same save directory, so the level and stats are read back from the file.
        Assert.Equal("2", Text(level));
        Assert.Equal(new[] { "0", "0", "1", "1" }, new[] { att("Power"), att("Wisdom"), att("Physique"), att("Family") });
        Clean();
    }
}
