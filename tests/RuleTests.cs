/*
 * Checks the rules kept by ConditionManager and the stored settings: arena unlocks from scores and
 * defeats, skin unlocks written to PlayerPrefs, sound switches kept over a restart and honoured by
 * AudioManager, and the video reward panel. Most tests start from Run.Fresh, so prefs and counters
 * begin empty.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void ArenasUnlockByBestScoreAndDefeats()
    {
        Run.Fresh();
        Singleton<UserDataManager>.Instance.OnStart();
        UserArenaData arenas = Singleton<UserDataManager>.Instance.arenaData;
        ConditionManager conditions = Singleton<ConditionManager>.Instance;

        // 9999 offline in the low arena is not enough for eHeigh; 10000 online is, so the online
        // best counts toward it.
        arenas.arenaList[(int)EArenaType.eLow].maxofflineScore = 9999;
        Assert.False(conditions.checkUnlockTheArena(EArenaType.eHeigh));
        arenas.arenaList[(int)EArenaType.eLow].maxonlineScore = 10000;
        Assert.True(conditions.checkUnlockTheArena(EArenaType.eHeigh));

        // Defeats in eHeigh open eHot: 150 offline with 49 online fails, 50 online passes.
        arenas.arenaList[(int)EArenaType.eHeigh].killoffline = 150;
        arenas.arenaList[(int)EArenaType.eHeigh].killonline = 49;
        Assert.False(conditions.checkUnlockTheArena(EArenaType.eHot));
        arenas.arenaList[(int)EArenaType.eHeigh].killonline = 50;
        Assert.True(conditions.checkUnlockTheArena(EArenaType.eHot));

        // 299 offline defeats in eHot do not open eDark.
        arenas.arenaList[(int)EArenaType.eHot].killoffline = 299;
        Assert.False(conditions.checkUnlockTheArena(EArenaType.eDark));
    }

    [Fact]
    public void SkinsUnlockWhenTheirConditionIsMet()
    {
        Run.Fresh();
        ConditionManager conditions = Singleton<ConditionManager>.Instance;
        conditions.init();
        conditions.offLineBeatNum = 6;
        conditions.onLineBeatNum = 3;
        // With 6 offline and 3 online beats nothing unlocks and the new-skin flag stays 0.
        conditions.checkSkinIsUnlock();
        Assert.Equal(0, PlayerPrefs.GetInt("skinIdlock3", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("newSkinUnlock", 0));

        conditions.onLineBeatNum = 4;
        // 4 online beats and 2 start-ups unlock skins 3 and 2 but not 4, and set newSkinUnlock.
        Singleton<UserDataManager>.Instance.settotalStartUpGame(2);
        conditions.checkSkinIsUnlock();
        Assert.Equal(1, PlayerPrefs.GetInt("skinIdlock3", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("skinIdlock2", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("skinIdlock4", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("newSkinUnlock", 0));
    }

    [Fact]
    public void SoundSwitchesAreKeptAcrossARestartAndSilenceTheSounds()
    {
        string data = Run.Fresh();
        Singleton<SoundManager>.Instance.OnStart();
        Assert.True(Singleton<SoundManager>.Instance.getSound());
        // Sound is switched off; music is switched twice, so it ends where it began.
        Singleton<SoundManager>.Instance.changeSound();
        Singleton<SoundManager>.Instance.changeMusic();
        Singleton<SoundManager>.Instance.changeMusic();

        // The reset reopens the same folder, and OnStart brings back the stored switches.
        Engine.Reset(data);
        Singleton<SoundManager>.Instance.OnStart();
        Assert.False(Singleton<SoundManager>.Instance.getSound());
        Assert.True(Singleton<SoundManager>.Instance.getMusic());

        StringWriter log = new StringWriter();
        Engine.Log = log;
        try
        {
            // playButton with sound off writes no log line; after changeSound turns sound back on,
            // playSound logs its name and volume.
            Singleton<AudioManager>.Instance.playButton();
            Singleton<SoundManager>.Instance.changeSound();
            Singleton<AudioManager>.Instance.playSound("lagong", Singleton<AudioManager>.Instance.transform, 0.2f);
        }
        finally { Engine.Log = System.Console.Error; }
        Assert.DoesNotContain("sound button", log.ToString());
        Assert.Contains("sound lagong volume 0.2", log.ToString());
    }

    [Fact]
    public void WatchedVideosPayTheRewardAndCountDownUntilNoneCanBeShown()
    {
        Player game = Run.Game();
        // CreateUI opens the video panel; one frame later 5 videos remain.
        UIManager.CreateUI(UIType.UI_FreeAd);
        game.Do("frames 1");
        Assert.Equal(5, Singleton<AdsManager>.Instance.curVideoNum);

        // Each watched video pays 400 gold and lowers the count, which is stored under
        // LoginVideoCount.
        game.Do("click UIRoot/AdPanel/playBtn");
        game.Do("frames 2");
        Assert.Equal(400, Singleton<UserDataManager>.Instance.GetGoldCoinCount());
        Assert.Equal(4, Singleton<AdsManager>.Instance.curVideoNum);
        Assert.Equal(4, PlayerPrefs.GetInt("LoginVideoCount", 5));

        game.Do("click UIRoot/AdPanel/playBtn");
        game.Do("frames 2");
        game.Do("click UIRoot/AdPanel/playBtn");
        game.Do("frames 2");
        Assert.Equal(1200, Singleton<UserDataManager>.Instance.GetGoldCoinCount());
        // After three plays a further click is refused and the panel shows its disabled sprite.
        Assert.Contains("cannot be clicked", game.Do("click UIRoot/AdPanel/playBtn"));
        Assert.Contains("disableSp", game.Do("show UIRoot/AdPanel"));
    }
}
