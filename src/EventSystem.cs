/*
 * Static hub of game-wide events, each paired with a raise method that checks for subscribers
 * first, so raising an event that nobody listens to does nothing. Because the events are static,
 * they keep every subscriber referenced until it unsubscribes, so components should remove their
 * handlers when destroyed, as ThreadMgr does in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
public static class EventSystem
{
    #region 玩家
    public delegate void PlayerBtnClickHandler(bool isClick); 
    public static event PlayerBtnClickHandler PlayerBtnClick;
    /// <summary>
    /// Carries the player's answer; ThreadMgr takes true as the yes branch and false as the no
    /// branch of the current two-option event.
    /// </summary>
    public static void PlayerBtnClickFunc(bool isClick)
    {
        if(PlayerBtnClick != null)
            PlayerBtnClick(isClick);
    }
    #endregion
    
    
    #region 监听商品购买成功
    public static event UnityAction ScoreChange;
    #endregion

    #region 监听开屏广告关闭事件
    public static event UnityAction SplashOver;
    #endregion

    #region 监听点击自定义广告
    public static event UnityAction BannerClicked;
    #endregion

    #region 监听启动广告关闭
    public static event UnityAction AplashAdClose;
    /// <summary>
    /// Handlers run in subscription order, and an exception thrown by one stops the handlers after
    /// it.
    /// </summary>
    public static void AplashAdCloseFunc()
    {
        if(AplashAdClose!=null)
        {
            AplashAdClose();
        }
    }
    #endregion

    #region
    public static event UnityAction AntiAddictionKit;
    #endregion
    public static event UnityAction PlayingAni;
    //监听视频播放结束
    public static event UnityAction OnAdCloseHandel;
    /// <summary>
    /// 调用分数改变的时候的所有函数
    /// </summary>
    public static void RaiseScoreChange()
    {
        if (ScoreChange != null)
        {
            ScoreChange();
        }
    }

    /// <summary>
    /// 调用启动页关闭时的所有函数
    /// </summary>
    public static void SplashOverFunc()
    {
        if (SplashOver != null)
        {
            SplashOver();
        }
    }

    /// <summary>
    /// 调用点击自定义广告所有函数
    /// </summary>
    public static void BannerClickedFunc()
    {
        if (BannerClicked!=null)
        {
            BannerClicked();
        }
    }


    /// <summary>
    /// 测试游戏防沉迷提示
    /// </summary>
    public static void AntiAddictionKitFunc()
    {
        if(AntiAddictionKit!=null)
        {
            AntiAddictionKit();
        }
    }

    public static void AdvReturnPlayingAni()
    {
        if (PlayingAni != null)
        {
            PlayingAni();
        }
    }
    public static void AdRewardClose()
    {
        if(OnAdCloseHandel!=null)
        {
            OnAdCloseHandel();
        }
    }
}
