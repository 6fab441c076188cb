/*
 * Lists the game's screen states as enum values, numbered from Advice at 0 to Playing at 5.
 */
namespace Tools
{
    /// <summary>
    /// 游戏状态：Advice 是闪屏页，最先显示
    /// </summary>
    public enum GameStates
    {
        Advice,
        Loading,
        Start,
        Talent,
        Property,
        Playing
    }
}
