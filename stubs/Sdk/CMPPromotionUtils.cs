// Stand-in for the Android ad/promotion SDK's Java class com.privifen.internalpush.CMPPromotionUtils, reached
// through AndroidJavaObject: a plain ad stand-in. A rewarded video can be shown a few times a run and, when
// shown, reports onVideoClosed("true") on the next frame; interstitials, open screens and cards have nothing to
// show; reports are logged.
using com.unity3d.player;
using UnityEngine;

namespace com.privifen.internalpush
{
    public static class CMPPromotionUtils
    {
        /// <summary>The object that carries AndroidNativeUtils, which takes the SDK's callbacks.</summary>
        const string Receiver = "(singleton) AndroidNativeUtils";
        static int s_VideosLeft = 3;

        public static void setDebugModel(bool isDebug) { }
        public static void changeLanguage(string currentLanguage, string defaultLanguage) { Debug.Log("ads language " + currentLanguage + " " + defaultLanguage); }
        public static void reportData(string tableName, string data) { Debug.Log("infoc " + tableName + " " + data); }
        public static int getNetworkState() { return 1; }

        public static bool canShowRewardedVideo() { return s_VideosLeft > 0; }
        public static bool showRewardedVideo()
        {
            if (s_VideosLeft <= 0) return false;
            s_VideosLeft--;
            UnityPlayer.UnitySendMessage(Receiver, "onVideoShow", "");
            UnityPlayer.UnitySendMessage(Receiver, "onVideoClosed", "true");
            return true;
        }

        public static bool canShowInsertScreen() { return false; }
        public static void showInsertScreen() { }
        public static bool canShowOpenScreen(int scenes, bool isNewPlayer) { return false; }
        public static void showOpenScreen() { }
        public static bool canShowResultCard() { return false; }
        public static string getResultCardData() { return ""; }
        public static void clickResultCard(string jsonData) { }
        public static bool canShowSettingCardRedDot() { return false; }
        public static bool canShowSettingCard() { return false; }
        public static string getSettingCardData() { return ""; }
        public static void clickSettingCard(string jsonData) { }
    }
}
