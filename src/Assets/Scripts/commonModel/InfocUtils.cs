//广告行为上报（infoc）
public class InfocUtils
{
    public static void reportAdsArchive(AdsManager.AD_SENCE scene, int state)
    {
        // For example, the login video scene with state 4 gives scene=2&state=4.
        DeviceHelper.reportInfoc("arrow_ads_archive", "scene=" + (int)scene + "&state=" + state);
    }
}
