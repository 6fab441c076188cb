/*
 * Tests the talent page and the attribute page. On the talent page they cover choosing exactly
 * three talents, the tip shown when a fourth is tried, the back button clearing the choice and the
 * ad button that grants every talent. On the attribute page they cover hold-to-repeat, the floors
 * taken from the growth save, the random split and entering a life. Expected labels are built from
 * TalentHttpData.data in list order, so the screen must list talents in that order. Labels reads a
 * list on either page through the same relative path.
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
/// 天赋页和属性页
/// </summary>
public class ChoiceTests
{
    /// <summary>
    /// List is relative and joined to a page prefix; Submit is a full path.
    /// </summary>
    const string List = "Mask/TalentList/Viewport/Content", Submit = Talents + "Bottom/Submit";

    static List<string> Labels(string page)
    {
        // Each row's label is the Text component under its "Text" child.
        return Children(page + List).Select(i => i.Find("Text").GetComponent<Text>().text).ToList();
    }

    [Fact]
    public void TalentsNeedExactlyThreeAndBackClearsThem()
    {
        New();
        ToTalents();
        // This page wraps the content in ASCII parentheses, while the attribute page uses
        // full-width ones.
        Assert.Equal(TalentHttpData.data.Select(t => t.name + "(" + t.content + ")"), Labels(Talents));
        Assert.False(Enabled(Submit));
        Engine.Click(Item(0));
        Engine.Click(Item(1));
        Assert.False(Enabled(Submit));
        Engine.Click(Item(2));
        Assert.True(On(Item(2) + "/Selected"));
        Assert.True(Enabled(Submit));

        // 第四个不给选，提示淡入再淡出
        Engine.Click(Item(3));
        Assert.False(On(Item(3) + "/Selected"));
        // The rejected fourth click leaves the selection at three.
        Assert.Equal(3, MsgInfo._talentData.Count);
        Engine.Wait(0.6f);
        Image tip = Go("Canvas/TalentTips").GetComponent<Image>();
        // The tip is fully shown 0.6 s after the click and gone by 1.8 s.
        Assert.Equal(1f, tip.color.a);
        Engine.Wait(1.2f);
        Assert.Equal(0f, tip.color.a);

        Engine.Click(Item(2));
        Assert.False(On(Item(2) + "/Selected"));
        Assert.False(Enabled(Submit));

        Engine.Click(Talents + "Title/Back");
        Assert.True(On("Canvas/LoginPage"));
        Assert.Empty(MsgInfo._talentData);
        Engine.Click(Login + "Button");
        // Reopening rebuilds all ten items with none selected.
        Assert.Equal(10, Children(Talents + List).Count);
        Assert.DoesNotContain(Children(Talents + List), i => i.Find("Selected").gameObject.activeSelf);

        foreach (int i in new[] { 3, 5, 7 })
            Engine.Click(Item(i));
        // Labels are read after selecting; the attribute page must list these in the same order.
        List<string> chosen = new[] { 3, 5, 7 }.Select(i => Labels(Talents)[i]).ToList();
        Engine.Click(Submit);
        Assert.True(On("Canvas/AttributePage"));
        Assert.Equal(chosen, Labels(Stats));
        Clean();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AdButtonGivesEveryTalent(bool fill)
    {
        New();
        NativeAdManager.Fill = fill;
        ToTalents();
        // 回开始页再进来：一次点击只放一次广告
        Engine.Click(Talents + "Title/Back");
        // 1.6 s lets the start-page button fade in again before the next click.
        Engine.Wait(1.6f);
        Engine.Click(Login + "Button");
        Engine.Click(Talents + "Bottom/AD");
        // Without fill no video is printed, but the reward still goes through.
        Assert.Equal(fill ? 1 : 0, Engine.Printed.Count(l => l.StartsWith("Ad: reward video")));
        Assert.True(On("Canvas/AttributePage"));
        // AllList 1 records that every talent was granted.
        Assert.Equal(1, GameMgr.Instance.AllList);
        Assert.Equal(TalentHttpData.data.Select(t => t.name + "（" + t.content + "）"), Labels(Stats));
        Engine.Click(Stats + "IntoLife/IntoLifeBtn");
        // Entering the life copies every talent id, in order, into PlayerMod.talentId.
        Assert.Equal(TalentHttpData.data.Select(t => t.id), PlayerMod.talentId);
        Clean();
    }

    [Fact]
    public void StatsRepeatOnHoldKeepFloorsSplitAndEnterTheLife()
    {
        // 成长存档给的下限：力量 0、智慧 3、魔力 1、家境 2（等级 6 = 各项之和）
        New(setup: Config("0,3,1,2,6,0,0,150,0,1", DateTime.Today.AddDays(1)));
        ToStats();
        string[] names = { "power", "wit", "magic", "fam" };
        Func<int[]> values = () => names.Select(n => int.Parse(Text(Stat + n + "/Im_right/NumBg/Num_Text/Text"))).ToArray();
        string pool = Stats + "Attribute/AttributeBg/CanAttribute/Im_lift/CanAttT";
        Assert.Equal(new[] { 0, 3, 1, 2 }, values());
        // The pool is 20 whatever the floors are.
        Assert.Equal("可用属性：20", Text(pool));

        // 按住半秒后每 0.15 秒加一，点数用完为止；按住 - 连减，到下限为止
        string add = Stat + "power/Im_right/Btn_add/AddBtn", min = Stat + "power/Im_right/Btn_min/MinBtn";
        // The first press adds one, then roughly (1.5 − 0.5) / 0.15 ≈ 6 repeats follow, so power
        // lands between 5 and 8.
        Engine.Hold(add, 1.5f);
        int power = values()[0];
        Assert.InRange(power, 5, 8);
        Assert.Equal("可用属性：" + (20 - power), Text(pool));
        // Three more seconds use up the pool, leaving power at 20.
        Engine.Hold(add, 3f);
        Assert.Equal(20, values()[0]);
        Assert.Equal("可用属性：0", Text(pool));
        Engine.Hold(min, 4f);
        Assert.Equal(0, values()[0]);
        // One minus click on wit at its floor of 3 has no effect.
        Add("wit", 1, "min/MinBtn");
        Assert.Equal(new[] { 0, 3, 1, 2 }, values());
        Assert.Equal("可用属性：20", Text(pool));

        // 随机分配：20 点全分完，不低于下限
        Engine.Click(Stats + "Attribute/AttributeBg/CanAttribute/Im_right/RandomAttBtn");
        int[] split = values();
        // Floors 0 + 3 + 1 + 2 = 6, plus the 20 split points, make 26.
        Assert.Equal(26, split.Sum());
        Assert.True(split[1] >= 3 && split[2] >= 1 && split[3] >= 2);
        Assert.Equal("可用属性：0", Text(pool));

        Engine.Click(Stats + "Title/Back");
        Assert.True(On("Canvas/TalentPage"));
        Engine.Click(Submit);
        // Going back and submitting again keeps the split.
        Assert.Equal(split, values());

        Engine.Click(Stats + "IntoLife/IntoLifeBtn");
        Assert.Equal(split, new[] { PlayerMod.str, PlayerMod.wit, PlayerMod.mag, PlayerMod.fam });
        // Entering sets world 2 and plays its transition before the playing page loads.
        Assert.Equal(2, GameMgr.Instance.WorldIndex);
        Assert.True(On("Canvas/CutToPage/CutTo_XiuXian(Clone)"));
        Engine.Wait(1f);
        // After one second the loading icon shows until the playing page appears.
        Assert.True(On("Canvas/LoadingIcon"));
        Assert.True(Until(() => On(Page)));
        Assert.False(On("Canvas/LoadingIcon"));
        Assert.False(On("Canvas/AttributePage"));
        Assert.True(On(Page + "/World_XiuXian(Clone)"));
        Engine.Wait(2.1f);
        Assert.False(On("Canvas/CutToPage"));
        Clean();
    }
}
