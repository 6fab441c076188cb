// Stand-in for the ad SDK (ByteDance.Union): fills each request unless Fill is false, a reward ad is
// watched to its end at once, a banner is a clickable button at the scene's root.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ByteDance.Union
{
    /// <summary>
    /// 一条已加载的广告
    /// </summary>
    public class ExpressAd
    {
        public int handle;
        public string codeId;
    }

    public class NativeAdManager
    {
        /// <summary>
        /// 测试开关：false 时请求都没有广告
        /// </summary>
        public static bool Fill = true;
        private static NativeAdManager Inst = new NativeAdManager();
        private int _nextHandle;
        private Dictionary<int, GameObject> _shown = new Dictionary<int, GameObject>();

        public static NativeAdManager Instance()
        {
            return Inst;
        }

        public void Init(string appId)
        {
            Debug.Log("Ad: init appId=" + appId);
        }

        public void LoadExpressAd(string codeId, Action<ExpressAd> onLoad, Action<string> onError)
        {
            if (!Fill)
            {
                onError("no ad for " + codeId);
                return;
            }
            ExpressAd ad = new ExpressAd();
            ad.handle = ++_nextHandle;
            ad.codeId = codeId;
            onLoad(ad);
        }

        /// <summary>
        /// 激励视频：立即看完，先奖励再关闭
        /// </summary>
        public void ShowRewardAd(ExpressAd ad, Action onReward, Action onClose)
        {
            Debug.Log("Ad: reward video " + ad.codeId + " watched");
            onReward();
            onClose();
        }

        /// <summary>
        /// 横幅：场景根下一个带 Button 的 ExpressBannerAd
        /// </summary>
        public void ShowBannerAd(ExpressAd ad, Action onClick)
        {
            Debug.Log("Ad: banner " + ad.codeId + " shown");
            GameObject banner = new GameObject("ExpressBannerAd");
            banner.AddComponent<Button>().onClick.AddListener(() => onClick());
            _shown[ad.handle] = banner;
        }

        public void DestoryExpressAd(int handle)
        {
            GameObject banner;
            if (_shown.TryGetValue(handle, out banner))
            {
                Debug.Log("Ad: banner removed");
                Object.Destroy(banner);
                _shown.Remove(handle);
            }
        }
    }
}
