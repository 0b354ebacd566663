/*
 * Static shortcuts that route network state, data reporting, ad language and ad display requests
 * to the AndroidNativeUtils singleton, choosing the native ad call by scene type.
 */
using UnityEngine;

public class DeviceHelper
{
    public static int getNetWorkState()
    {
        return Singleton<AndroidNativeUtils>.Instance.getNetWorkState();
    }

    //调用android上报信息接口
    public static void reportInfoc(string table, string info)
    {
        Singleton<AndroidNativeUtils>.Instance.reportData(table, info);
    }

    //广告语言切换
    public static void changeInnerpushAdsLanguage(string curLanguage, string changeLanguage)
    {
        Singleton<AndroidNativeUtils>.Instance.changeLanguage(curLanguage, changeLanguage);
    }

    //广告显示接口
    public static bool showInnerpushAds(AdsManager.AD_SENCE sceneType)
    {
        // Starts true, so the image scene always reports success because showInsertScreen returns
        // nothing. Any scene not listed also returns true without showing anything.
        bool result = true;
        switch (sceneType)
        {
            case AdsManager.AD_SENCE.SENCE_IMAGE:
                {
                    Singleton<AndroidNativeUtils>.Instance.showInsertScreen();
                    break;
                }
            case AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO:
                {
                    result = Singleton<AndroidNativeUtils>.Instance.showRewardedVideo();
                    break;
                }
        }

        return result;
    }

    //广告是否ok接口
    public static bool innerpushAdsCanShow(AdsManager.AD_SENCE sceneType)
    {
        // Starts false, so a scene not listed is reported as unable to show.
        bool result = false;
        switch (sceneType)
        {
            case AdsManager.AD_SENCE.SENCE_IMAGE:
                {
                     result = Singleton<AndroidNativeUtils>.Instance.canShowInsertScreen();
                    break;
                }
            case AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO:
                {
                     result = Singleton<AndroidNativeUtils>.Instance.canShowRewardedVideo();
                    break;
                }
        }
        return result;
    }
}
