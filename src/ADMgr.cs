/*
 * Loads and shows reward and banner ads through NativeAdManager. InitAdMgr initialises the manager
 * with appId and preloads one reward ad. isLoad then gates ShowExpressRewardAd so a loaded ad is
 * shown once, and the ad's close callback loads the next one. Banner loading clears the previous
 * banner first, so ShowExpressBannerAd does nothing until the new load returns.
 */
using ByteDance.Union;
using UnityEngine;

/// <summary>
/// 广告管理：激励视频和横幅
/// </summary>
public class ADMgr : MonoBehaviour
{
    private static ADMgr Inst;
    public static ADMgr Instance { get { return Inst; } }

    // 广告位（占位）
    const string appId = "YOUR_AD_APP_ID";
    const string rewardCodeId = "YOUR_REWARD_CODE_ID";
    const string bannerCodeId = "YOUR_BANNER_CODE_ID";

    /// <summary>
    /// 激励视频是否已加载
    /// </summary>
    [HideInInspector] public bool isLoad;
    [HideInInspector] public ExpressAd mExpressBannerAd;
    private ExpressAd mExpressRewardAd;

    void Awake()
    {
        Inst = this;
    }

    public void InitAdMgr()
    {
        NativeAdManager.Instance().Init(appId);
        LoadExpressRewardAd();
    }

    public void LoadExpressRewardAd()
    {
        NativeAdManager.Instance().LoadExpressAd(rewardCodeId, ad =>
        {
            mExpressRewardAd = ad;
            isLoad = true;
        }, Debug.Log);
    }

    /// <summary>
    /// 看完发奖励，关闭后加载下一个
    /// </summary>
    public void ShowExpressRewardAd()
    {
        if (!isLoad)
            return;
        // Cleared before showing, so another call while this ad is open returns early instead of
        // showing the same ad twice.
        isLoad = false;
        NativeAdManager.Instance().ShowRewardAd(mExpressRewardAd, () =>
        {
            EventSystem.RaiseScoreChange();
            EventSystem.AdvReturnPlayingAni();
        }, () =>
        {
            EventSystem.AdRewardClose();
            LoadExpressRewardAd();
        });
    }

    public void LoadExpressBannerAd()
    {
        mExpressBannerAd = null;
        NativeAdManager.Instance().LoadExpressAd(bannerCodeId, ad => mExpressBannerAd = ad, Debug.Log);
    }

    public void ShowExpressBannerAd()
    {
        if (mExpressBannerAd != null)
            NativeAdManager.Instance().ShowBannerAd(mExpressBannerAd, EventSystem.BannerClickedFunc);
    }
}
