/*
 * Static attribute values, profession flag and talent ids shared for the current life.
 */
using System.Collections.Generic;

/// <summary>
/// 当前人生的玩家属性
/// </summary>
public class PlayerMod
{
    public static int str, wit, mag, fam, phy, lick, agi, charm;
    public static int isProfession;
    public static List<int> talentId = new List<int>();
}
