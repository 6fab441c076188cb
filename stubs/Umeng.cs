// Stand-in for the Umeng analytics SDK: reports each call through Debug.Log.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        /// <summary>
        /// Only logs the call; unlike the real SDK, it starts no analytics session and sends
        /// nothing.
        /// </summary>
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("Umeng: start appkey=" + appKey + " channel=" + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Debug.Log("Umeng: log enabled=" + value);
        }

        public static void onPause()
        {
            Debug.Log("Umeng: pause");
        }

        public static void onResume()
        {
            Debug.Log("Umeng: resume");
        }

        public static void onKillProcess()
        {
            Debug.Log("Umeng: kill process");
        }
    }

    public static class GA
    {
        public static void ProfileSignIn(string userId)
        {
            Debug.Log("Umeng: profile sign-in " + userId);
        }

        public static void ProfileSignOff()
        {
            Debug.Log("Umeng: profile sign-off");
        }
    }
}
