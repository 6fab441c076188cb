/*
 * Switches pages through the _gameStates setter. A new value hides the old state's page and then
 * shows the new one, except Playing, which instantiates a fresh PlayingPage copy under the login
 * page's parent. Page indexes a fixed array by the state's numeric value, and a null entry means
 * nothing is hidden when leaving that state. Assigning the current state again does nothing.
 */
using Data;
using Tools;
using UnityEngine;

/// <summary>
/// 游戏状态机：状态改变时隐藏旧状态的页面，显示新状态的页面；Playing时在Canvas下实例化玩法页
/// </summary>
public class GameMgr : MonoBehaviour
{
    private static GameMgr Inst;
    public static GameMgr Instance { get { return Inst; } }

    public GameObject AdvicePage, LoadingPage, LoginPage, TalentPage, AttributePage, PlayingPage;
    public GameObject CutToPage, LoadingIcon, HuManLose, HuManWin, BaiLuoZhu;
    public bool isBanan;
    public int WorldIndex, AllList, comingIndex, BannerAdShow;
    public bool HttpError, IsDownLoad, skipRealName;
    public BranYearsList BranYearsList = new BranYearsList();

    private GameStates _state;//初始为闪屏页

    public GameStates _gameStates
    {
        get { return _state; }
        set
        {
            if (_state == value)
            {
                return;
            }
            // 玩法页由PlayingUI在人生结束时自行销毁
            if (Page(_state) != null)
            {
                Page(_state).SetActive(false);
            }
            _state = value;
            if (value == GameStates.Playing)
            {
                Instantiate(PlayingPage, LoginPage.transform.parent);
            }
            else
            {
                Page(value).SetActive(true);
            }
        }
    }

    void Awake()
    {
        Inst = this;
    }

    GameObject Page(GameStates state)
    {
        GameObject[] pages = { AdvicePage, LoadingPage, LoginPage, TalentPage, AttributePage, null };
        // Array order must follow the GameStates numbering; a state value above 5 indexes past the
        // end and throws.
        return pages[(int)state];
    }
}
