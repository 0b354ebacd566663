/*
 * Passes the current and fallback languages to the ad SDK through DeviceHelper as short codes. Any
 * language not listed below falls back to "en".
 */
using UnityEngine;

//广告SDK的语言切换
public class AdsUtils
{
    public static void changeLanguage(SystemLanguage curLanguage, SystemLanguage defaultLanguage)
    {
        DeviceHelper.changeInnerpushAdsLanguage(getLanguageCode(curLanguage), getLanguageCode(defaultLanguage));
    }

    static string getLanguageCode(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Portuguese: return "pt";
            case SystemLanguage.Spanish: return "es";
            case SystemLanguage.Russian: return "ru";
            case SystemLanguage.Chinese:
            // Plain Chinese is sent as the simplified code.
            case SystemLanguage.ChineseSimplified: return "zh_CN";
            case SystemLanguage.ChineseTraditional: return "zh_TW";
            default: return "en";
        }
    }
}
