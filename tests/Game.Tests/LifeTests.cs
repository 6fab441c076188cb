/*
 * Plays lives on screen and directly through ThreadMgr. On screen the tests check the tap gap, the
 * image unlock banner, choice rows, death and author voting; directly they check which event each
 * year's rules pick. The on-screen tests use Play's Tap and TapUntil, and the rule tests set
 * PlayerMod fields and call Play.Live, which runs ThreadMgr step by step and pairs each event with
 * its stats. AJumpTakesTheYearOfTheEventItPicks writes a small event table into the save directory
 * and reloads it, so the game reads AllData.json from there.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// 一生：点击、选项、成就、死亡；事件规则；投票；横幅
/// </summary>
public class LifeTests
{
    /// <summary>
    /// Number of rows in the life log.
    /// </summary>
    static int Count() { return Children(Rows).Count; }

    [Fact]
    public void ALifeTapsChoosesUnlocksAndEnds()
    {
        New();
        ToStats();
        IntoLife();
        // Entering a life shows only the birth row.
        Assert.Equal(1, Count());
        Engine.Click(Page);
        Assert.Equal(2, Count());
        Assert.Equal("你在田埂上追鸡撵狗，渐渐长大。", Content(Last()));
        Assert.Equal("1", Text(Page + "/Title/str/Num"));
        // 不到 0.5 秒的点击不算
        Engine.Wait(0.4f);
        Engine.Click(Page);
        Assert.Equal(2, Count());
        Engine.Wait(0.6f);
        // After the wait, taps are past the 0.5 s gap and each adds a row.
        Tap();
        Tap();
        Assert.Equal("你体弱多病，常年喝药。", Content(Last()));
        Assert.Equal("0", Text(Page + "/Title/str/Num"));

        // 图片 1：一秒后解锁横幅出现，三秒后收起
        Tap();
        // Tap already waited 0.6 s, so the banner appears between 0.6 and 1.1 s after the click.
        Assert.False(On("Canvas/BaiLuoZhu"));
        Engine.Wait(0.5f);
        Assert.True(On("Canvas/BaiLuoZhu"));
        Assert.Equal("5", Text(Page + "/Title/lick/Num"));
        Engine.Wait(3f);
        Assert.False(On("Canvas/BaiLuoZhu"));

        // 选项行：点屏幕不往下走，只等是/否
        Tap();
        string choice = Choice();
        Assert.Equal("青云宗仙师下山收徒，你可愿随他而去？", Content(Go(choice).transform));
        // While the choice is pending, taps add nothing and the count stays at 6.
        Tap();
        Tap();
        Assert.Equal(6, Count());
        Engine.Click(choice + "/Ctrl/No_Btn");
        Assert.False(On(choice + "/Ctrl"));
        Assert.Equal("留下", Text(choice + "/Clicked_Text/Text"));
        Assert.Equal("你留在村中，随父亲学打铁。", Content(Last()));

        // Emptied so the check after death shows the list is filled again with ten distinct
        // talents.
        TalentHttpData.data.Clear();
        TapUntilDeath();
        Assert.Equal("一场瘟疫席卷青石村，你没能熬过去。", Content(Last()));
        Assert.False(On(Page + "/Clcik_bg"));
        Assert.True(On("Canvas/HuManLose"));
        Assert.True(On("Canvas/Modal(Clone)"));
        Assert.Equal("死于瘟疫", Text("Canvas/Modal(Clone)/Bg/Title"));
        // 死后点击不再出事件
        int rows = Count();
        Tap();
        Assert.Equal(rows, Count());
        Assert.Equal(10, TalentHttpData.data.Select(t => t.id).Distinct().Count());
        // The death overlay hides within 2.5 s.
        Engine.Wait(2.5f);
        Assert.False(On("Canvas/HuManLose"));
        Clean();
    }

    /// <summary>
    /// Expands "id*n" into n copies; "2000003*2 2000004" gives 2000003, 2000003, 2000004.
    /// </summary>
    static IEnumerable<int> Ids(string ids)
    {
        foreach (string id in ids.Split(' '))
        {
            string[] times = id.Split('*');
            for (int i = 0; i < (times.Length > 1 ? int.Parse(times[1]) : 1); i++)
                yield return int.Parse(times[0]);
        }
    }

    [Theory]
    // 天赋 1001：霞光出生（魔力 +3）；力量 0：4 岁体弱，力量减到 0 为止；拜师：职业 1、剑心 1014、8 岁大比；18 岁魔力正好 12：飞升
    [InlineData(1001, 0, 0, 4, true, "2000002 2000003*2 2000004 2000006 2000007 2000008 2000010 2000011 2000012*9 2000013", 0, 1)]
    // 同一条路，18 岁魔力 11：不飞升，30 岁死于瘟疫
    [InlineData(1001, 0, 0, 3, true, "2000002 2000003*2 2000004 2000006 2000007 2000008 2000010 2000011 2000012*21 2000014", 0, 1)]
    // 天赋 1002：普通出生；力量 5、智慧 10：4 岁过目不忘；留下：职业 2，8 岁没有大比，30 岁死于瘟疫
    [InlineData(1002, 5, 10, 0, false, "2000001 2000003*2 2000005 2000006 2000007 2000009 2000010 2000012*22 2000014", 10, 2)]
    public void EventRulesPickEachYearsEvent(int talent, int str, int wit, int mag, bool yes, string ids, int endStr, int profession)
    {
        New();
        ToStartScreen();
        // 上一局还留在队列里的一条：重开之后不再和新的一生错位
        ThreadMgr.Instance.ThreadStartFunc();
        // Stats and talent are set directly, since Live drives ThreadMgr without the choice pages.
        PlayerMod.talentId.Add(talent);
        PlayerMod.str = str;
        PlayerMod.wit = wit;
        PlayerMod.mag = mag;
        List<(JsonData e, int[] stats)> life = Live(yes);
        Assert.Equal(Ids(ids), life.Select(e => int.Parse(e.e["id"].ToString())));
        // endStr is compared with strength, index 0 in the last event's stats.
        Assert.Equal(endStr, life.Last().stats[0]);
        Assert.Equal(profession, PlayerMod.isProfession);
        Assert.Equal(yes, PlayerMod.talentId.Contains(1014));
        // 结局之后不再产出
        ThreadMgr.Instance.ThreadStartFunc();
        Assert.Empty(ThreadMgr.Instance.randerList);
        Assert.Empty(ThreadMgr.Instance.attributeQueue);
        Clean();
    }

    [Fact]
    public void AJumpTakesTheYearOfTheEventItPicks()
    {
        New();
        ToStartScreen();
        // 另一张表：出生跳到 3 岁或 7 岁的一条，下一年各有一个结局
        JsonData start = JsonMapper.ToObject(Table)["data"][0], table = JsonMapper.ToObject("{\"data\":[]}");
        // Each array gives id, pid, years and type, where type 1 is an ending; row 1 jumps to row
        // 2 (age 3) or row 3 (age 7), whose endings fall at 4 and 8.
        foreach (int[] e in new[] { new[] { 1, 1, 0, 0 }, new[] { 2, 1, 3, 0 }, new[] { 3, 1, 7, 0 }, new[] { 4, 0, 4, 1 }, new[] { 5, 0, 8, 1 } })
        {
            // Copying the first real row through JSON keeps every other field the rules read.
            JsonData row = JsonMapper.ToObject(start.ToJson());
            row["id"] = e[0];
            row["pid"] = e[1];
            row["years"] = e[2];
            row["type"] = e[3];
            row["jump"] = e[0] == 1 ? "2,3" : "";
            table["data"].Add(row);
        }
        // The file goes into the save directory, and ReadJson reloads the table from it.
        File.WriteAllText(Path.Combine(Persistent, "AllData.json"), table.ToJson());
        ThreadMgr.Instance.ReadJson();
        // The jump target is random, so ten lives make both branches likely; each next event must
        // fall one year after the jumped-to age, 3→4 or 7→8.
        for (int i = 0; i < 10; i++)
        {
            List<(JsonData e, int[] stats)> life = Live(true);
            Assert.Equal((int)life[0].e["years"] + 1, (int)life[1].e["years"]);
        }
        Clean();
    }

    static string AuthorRow()
    {
        // Returns the first row with an active Has or ForAuthor child, or null if there is none.
        Transform row = Children(Rows).FirstOrDefault(r => r.Find("Has").gameObject.activeSelf || r.Find("ForAuthor").gameObject.activeSelf);
        return row == null ? null : PathOf(row);
    }

    [Fact]
    public void AuthorRowTakesOneVotePerDevice()
    {
        New();
        ToStats();
        IntoLife();
        TapUntil(() => AuthorRow() != null);
        string row = AuthorRow(), like = row + "/ForAuthor/Ctrl/Zan/Like";
        Assert.False(On(row + "/ForAuthor"));
        Engine.Click(row + "/Has/Button");
        Assert.True(On(row + "/ForAuthor"));
        Assert.False(On(row + "/Has"));
        Assert.Equal("来自制作者：云游客", Text(row + "/ForAuthor/Text"));
        // The count comes from the test server, which holds 12 likes and 3 dislikes for this row.
        Assert.Equal("12", Text(like + "/Label"));
        Engine.Click(like);
        Assert.Equal("13", Text(like + "/Label"));
        Assert.Equal("3", Text(row + "/ForAuthor/Ctrl/Cai/DisLike/Label"));
        // After a vote both toggles lock.
        Assert.DoesNotContain(Go(row).GetComponent<MsgClassBtnCtrl>().Toggles, t => t.interactable);

        // 下一生的同一条：服务器拒绝第二票，数字不变
        TapUntilDeath();
        Engine.Click(End + "/Btn_2");
        Engine.Click(Login + "Button");
        Choose();
        IntoLife();
        TapUntil(() => AuthorRow() != null);
        row = AuthorRow();
        like = row + "/ForAuthor/Ctrl/Zan/Like";
        Engine.Click(row + "/Has/Button");
        Engine.Click(like);
        // The refusal shows in QuitText; the count stays the same and the toggles unlock again.
        Assert.Equal("您已经投过票了", Text("Canvas/QuitText"));
        Assert.Equal("12", Text(like + "/Label"));
        Assert.All(Go(row).GetComponent<MsgClassBtnCtrl>().Toggles, t => Assert.True(t.interactable));
        Clean();
    }

    [Fact]
    public void ClickedBannerStopsTheBanners()
    {
        New();
        ToStats();
        IntoLife();
        // Seeding after entering the life makes the banner timing repeatable; Until waits up to 60
        // s for it.
        Random.InitState(3);
        Assert.True(Until(() => Go("ExpressBannerAd") != null, 60));
        Engine.Click("ExpressBannerAd");
        Assert.Null(Go("ExpressBannerAd"));
        // After a click, BannerAdShow stays at 1 and no banner appears for the next 60 s, so
        // exactly one "shown" line is printed.
        Assert.Equal(1, GameMgr.Instance.BannerAdShow);
        Engine.Wait(60);
        Assert.Null(Go("ExpressBannerAd"));
        Assert.Single(Engine.Printed, l => l.StartsWith("Ad: banner") && l.EndsWith("shown"));
        Clean();
    }
}
