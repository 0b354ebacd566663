/*
 * Keeps the daily ad quotas in UserDataManager. initData refills the login-video and interstitial
 * counts when today's yyyyMMdd number is past the stored date, then caches the video count in
 * curVideoNum. showLoginVideo checks that cached count and DeviceHelper before it plays anything.
 * showLoginVideoComplete spends one view and pays VIDEO_REWARD coins. endGameAndCheckInsert counts
 * finished games and shows an interstitial once INSERT_GAMES are reached, as long as daily
 * interstitials remain.
 */
using System;

//广告：登录界面的激励视频（每天次数有限，看完奖励金币），游戏结束后的插屏
public class AdsManager : Singleton<AdsManager>
{
    public enum AD_SENCE
    {
        SENCE_IMAGE = 1,        //插屏
        SENCE_LOGIN_VIDEO = 2,  //登录界面激励视频
    }

    public enum AD_VIDEO_STATE
    {
        AD_VIDEO_STATE_SHOW = 1,
        AD_VIDEO_STATE_AVAIBLE = 2,
        AD_VIDEO_STATE_START = 3,
        AD_VIDEO_STATE_COMPLETE = 4,
    }

    public const int VIDEO_COUNT = 5;       //每天可看视频次数
    public const int INSERT_COUNT = 5;      //每天插屏次数
    public const int INSERT_GAMES = 3;      //每几局结束弹一次插屏
    public const int VIDEO_REWARD = 400;    //看完视频奖励金币

    public int curVideoNum;

    public void initData()
    {
        //新的一天恢复次数
        int today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
        // yyyyMMdd read as an integer grows with the date, so any later day gives a difference of
        // at least 1, even across a month boundary.
        if (today - Singleton<UserDataManager>.Instance.getFistActivateDate() >= 1)
        {
            Singleton<UserDataManager>.Instance.SetLoginVideoCount(VIDEO_COUNT);
            Singleton<UserDataManager>.Instance.SetInsertScreenCount(INSERT_COUNT);
        }
        curVideoNum = Singleton<UserDataManager>.Instance.GetLoginVideoCount();
    }

    public bool loginVideoIsCanShow()
    {
        return DeviceHelper.innerpushAdsCanShow(AD_SENCE.SENCE_LOGIN_VIDEO);
    }

    public bool showLoginVideo()
    {
        if (curVideoNum <= 0 || !loginVideoIsCanShow())
        {
            return false;
        }
        return DeviceHelper.showInnerpushAds(AD_SENCE.SENCE_LOGIN_VIDEO);
    }

    //视频看完：奖励金币，次数减一
    public void showLoginVideoComplete()
    {
        // The count has no floor here; the zero check is in showLoginVideo.
        curVideoNum--;
        Singleton<UserDataManager>.Instance.SetLoginVideoCount(curVideoNum);
        Singleton<UserDataManager>.Instance.SetGoldCoinCount(Singleton<UserDataManager>.Instance.GetGoldCoinCount() + VIDEO_REWARD);
    }

    public void endGameAndCheckInsert()
    {
        // With INSERT_GAMES 3, the stored value goes 0→1, 1→2, and then reaches 3 and shows an ad.
        // If the ad can't show or no daily count is left, the number keeps growing, so the next
        // game end tries again.
        int games = Singleton<UserDataManager>.Instance.GetInsertScreenValidNum() + 1;
        int count = Singleton<UserDataManager>.Instance.GetInsertScreenCount();
        if (games >= INSERT_GAMES && count > 0 && DeviceHelper.innerpushAdsCanShow(AD_SENCE.SENCE_IMAGE))
        {
            DeviceHelper.showInnerpushAds(AD_SENCE.SENCE_IMAGE);
            Singleton<UserDataManager>.Instance.SetInsertScreenCount(count - 1);
            games = 0;
        }
        Singleton<UserDataManager>.Instance.SetInsertScreenValidNum(games);
    }
}
