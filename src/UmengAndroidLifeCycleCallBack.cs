/*
 * Keeps one object alive across scene loads and forwards pause, resume and quit to Umeng
 * Analytics.
 */
using Umeng;
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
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
}
