/*
 * Starts Umeng Analytics when the object wakes, using a channel name chosen by PlatformId. It sets
 * itself as the shared instance, forwards pause, resume and quit events, and offers sign in and
 * sign off tied to the device identifier.
 */
using Umeng;
using UnityEngine;

public class UmengMgr : MonoBehaviour
{
    // 当前友盟APP KEY
    static string appkey = "YOUR_UMENG_APP_KEY";
    private static UmengMgr Inst;
    private string PlatformName;
    public int PlatformId;

    public static UmengMgr Instance
    {
        get { return Inst; }
    }

    void Awake()
    {
        Inst = this;
        // Init runs in Awake, so PlatformId has to be set in the inspector, not by code that runs
        // later.
        Init();
    }


    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Analytics.onPause();
        }
        else
        {
            Analytics.onResume();
        }
    }

    void OnApplicationQuit()
    {
        Analytics.onKillProcess();
    }

    public void Init()
    {
        // Ids 1 to 13 each map to one channel name. Any other id leaves PlatformName null, and
        // that null is passed straight to the analytics start call.
        switch (PlatformId)
        {
            case 1:
                PlatformName = "哔哔内测";
                break;
            case 2:
                PlatformName = "好游快爆";
                break;
            case 3:
                PlatformName = "应用汇";
                break;
            case 4:
                PlatformName = "TapTap";
                break;
            case 5:
                PlatformName = "3DM站群";
                break;
            case 6:
                PlatformName = "摸摸鱼";
                break;
            case 7:
                PlatformName = "7723游戏盒";
                break;
            case 8:
                PlatformName = "虫虫助手";
                break;
            case 9:
                PlatformName = "分享包";
                break;
            case 10:
                PlatformName = "酷酷跑";
                break;
            case 11:
                PlatformName = "4399游戏盒";
                break;
            case 12:
                PlatformName = "闪玩";
                break;
            case 13:
                PlatformName = "更新";
                break;
        }


        Analytics.StartWithAppKeyAndChannelId(appkey, PlatformName);
        // Analytics logging is switched on for every build.
        Analytics.SetLogEnabled(true);
    }

    public void ProfileSignIn()
    {
        // The device identifier serves as the profile id, so a user is tracked per device, not per
        // account.
        GA.ProfileSignIn(SystemInfo.deviceUniqueIdentifier);
    }

    public void ProfileSignOff()
    {
        GA.ProfileSignOff();
    }
}
