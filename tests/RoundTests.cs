/*
 * Plays offline rounds in a single game through the Player harness: the first-game guide, a
 * round's set-up, levelling and skills, movement under the restless skill, online orbit timing,
 * ranking, and the end of a round. Offline sets the guide flag and skin before pressing Play
 * Offline, so a test starts inside a running round; tests then drive joysticks and clicks with
 * game.Do and read state from GameValues, AIManager and the other singletons.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Run.Game gives a fresh game; guide 1 skips the first-game guide, the skin is set before the
    /// round is made, and 10 frames let the round come up.
    /// </summary>
    internal static Player Offline(int skinId)
    {
        Player game = Run.Game();
        PlayerPrefs.SetInt("guide", 1);
        Singleton<UserDataManager>.Instance.setSkinId(skinId);
        game.Do("type UIRoot/LoginPanel/Container/nameInput Tester");
        game.Do("click UIRoot/LoginPanel/unlockobj/offlineButton");
        game.Do("frames 10");
        return game;
    }

    [Fact]
    public void FirstGameGuideTeachesEatingThenShootingAndEndsTheFirstGame()
    {
        // No guide flag here, so the offline click starts the guide, which has no AIs.
        Player game = Run.Game();
        game.Do("type UIRoot/LoginPanel/Container/nameInput Tester");
        game.Do("click UIRoot/LoginPanel/unlockobj/offlineButton");
        game.Do("frames 10");
        Assert.True(Singleton<GuideManager>.Instance.isInGuide);
        Assert.Contains("eat the exp orbs", game.Do("show UIRoot/GuideUI"));
        Assert.Empty(Singleton<AIManager>.Instance.m_AIList);

        // walk up to the middle orb, then left and right along the row
        foreach (string step in new[] { "0 1:12", "-1 0:9", "1 0:18" })
        {
            game.Do("joy MoveJoy " + step.Split(':')[0]);
            game.Do("frames " + step.Split(':')[1]);
            game.Do("joyend MoveJoy");
        }
        game.Do("frames 2");
        // With all exp orbs eaten the guide moves on to shooting.
        Assert.Equal(0, Singleton<GameValues>.Instance.ExpObjects.transform.childCount);
        Assert.Contains("let go to shoot", game.Do("show UIRoot/GuideUI"));

        Vector3 me = Singleton<GameValues>.Instance.player.transform.position;
        Vector3 dummy = Player.Find("DataManager/AIObjects/Dummy").transform.position;
        // The aim is the normalised direction from the player to Dummy; its x and z go to the
        // stick, formatted with the invariant culture so the decimals use a point.
        Vector3 aim = (dummy - me) / Vector3.Distance(dummy, me);
        game.Do(string.Format(CultureInfo.InvariantCulture, "joy ArrowJoy {0} {1}", aim.x, aim.z));
        game.Do("frames 5");
        // Releasing the arrow stick after 5 frames fires.
        game.Do("joyend ArrowJoy");
        game.Do("frames 30");
        Assert.False(Singleton<GuideManager>.Instance.isInGuide);
        Assert.False(Singleton<UserDataManager>.Instance.getIsFirstGame());

        // After the guide the round closes by itself and returns to the start screen, with no
        // player left.
        game.Do("frames 60");
        Assert.Contains("Play Offline", game.Do("show UIRoot/LoginPanel"));
        Assert.Null(Singleton<GameValues>.Instance.player);
    }

    [Fact]
    public void OfflineRoundHasThePlayerWithItsSkinsHPAndSkillAmongAIsAndFood()
    {
        Player game = Offline(3);
        GameObject player = Singleton<GameValues>.Instance.player;
        Assert.Equal("Tester", player.name);
        // Skin 3 gives 150 max HP and starts with skill 29 learned.
        Assert.Equal(6 * 25f, player.GetComponent<HPController>().MaxHP);
        Assert.True(player.GetComponent<SkillController>().m_currentSkillList.ContainsKey(29));
        // Count(ai => ai) uses Unity's bool check, so destroyed AIs are left out; 8 are alive.
        Assert.Equal(8, Singleton<AIManager>.Instance.m_AIList.Count(ai => ai));
        Assert.Equal(140, Singleton<GameValues>.Instance.ExpObjects.transform.childCount);
        Assert.Equal(30, Singleton<GameValues>.Instance.HPObjects.transform.childCount);
        Assert.True(Singleton<TempNetData>.Instance.isInGame);
        // The start screen is no longer in the scene printout.
        Assert.DoesNotContain("Play Offline", game.Do("show"));
    }

    [Fact]
    public void LevellingUpOffersSkillsAndLearningOneGoesToThePlayer()
    {
        Player game = Offline(1);
        SkillController skills = Singleton<GameValues>.Instance.m_skillController;
        // 100 exp lifts the level past 1, and one frame later the skill board shows 9 buttons.
        Singleton<LevelManager>.Instance.addExp(100f);
        game.Do("frames 1");
        Assert.True(Singleton<LevelManager>.Instance.getLevel() > 1);
        string board = game.Do("show UIRoot/SkillObject");
        Assert.Equal(9, board.Split('\n').Count(l => l.Contains("[button]")));

        // The skill that random(3) returns is expected to be the one the skill4 button teaches.
        int offered = skills.random(3);
        game.Do("click UIRoot/SkillObject/skill4");
        Assert.Contains((ESkillType)offered, skills.m_learnSkillList);

        skills.switchSkillType((int)ESkillType.Special_Hawkeye1); // the camera draws back: the view sent to the server widens with it
        // Hawkeye1 sets the view size sent to the server to 1600 × 900.
        Assert.Equal((1600, 900), (Singleton<TempNetData>.Instance.width, Singleton<TempNetData>.Instance.height));
    }

    [Fact]
    public void RestlessKeepsThePlayerGoingTheWayItLastMovedAndStillAtAWall()
    {
        Player game = Offline(1);
        Singleton<GameValues>.Instance.m_skillController.switchSkillType((int)ESkillType.Special_ADHD, ELearnSkillType.eMonster);
        Transform me = Singleton<GameValues>.Instance.player.transform;
        // Up for 6 frames, right for 3, then release: over the next 6 frames x must grow by more
        // than 0.5 while z holds to 3 decimals, so the player keeps going right, its last
        // direction.
        game.Do("joy MoveJoy 0 1");
        game.Do("frames 6");
        game.Do("joy MoveJoy 1 0");
        game.Do("frames 3");
        game.Do("joyend MoveJoy");
        Vector3 let = me.localPosition;
        game.Do("frames 6");
        Assert.True(me.localPosition.x - let.x > 0.5f);
        Assert.Equal(let.z, me.localPosition.z, 3);

        // pressed against the map's edge, it stays there when let go
        me.localPosition = new Vector3(me.localPosition.x, me.localPosition.y, 19f);
        game.Do("joy MoveJoy 0 1");
        game.Do("frames 6");
        game.Do("joyend MoveJoy");
        let = me.localPosition;
        game.Do("frames 3");
        // At z = 19, pushed up against the edge, the position does not change in the 3 frames
        // after release.
        Assert.Equal(let, me.localPosition);
    }

    [Fact]
    public void OnlineShieldsAndShurikensStartTheirOrbitAtTheBuffsTime()
    {
        Offline(1);
        PlayerEvent me = Singleton<GameValues>.Instance.m_playerEvent;
        SkillController skills = Singleton<GameValues>.Instance.m_skillController;
        // online the skills come with no guards, then the buffs bring them with their start time
        Singleton<GameValues>.Instance.OnNet = true;
        skills.switchSkillType((int)ESkillType.Get_Shield, ELearnSkillType.eMonster);
        skills.switchSkillType((int)ESkillType.Get_Bodyguard, ELearnSkillType.eMonster);
        me.getShield(1000);
        me.getShuriken(1000);
        // with no room entered the time is 0: a start at 1000 is (-1000 % 3600) / 10 = -100 degrees of the turn
        Assert.Equal(260f, me.rotateDun.localEulerAngles.y, 2);
        Assert.Equal(100f, me.rotateSh.localEulerAngles.y, 2);
    }

    [Fact]
    public void OfflineRankingListsThePlayerAndAIsByScore()
    {
        Player game = Offline(1);
        Singleton<LevelManager>.Instance.addExp(5f);
        int i = 0;
        // Scores cycle 0, 1000, 2000 along the AI list, so the top one must be 2000.
        foreach (GameObject ai in Singleton<AIManager>.Instance.m_AIList) ai.GetComponent<SkillController>().totalCount = 1000 * (i++ % 3);
        game.Do("frames 1");
        string[] ranks = Enumerable.Range(1, 5).Select(n => Player.Find("UIRoot/GameUI/rankObject/rank" + n).GetComponent<UILabel>().text).ToArray();
        // The score is the last space-separated word of each rank label.
        int[] scores = ranks.Select(r => int.Parse(r.Split(' ').Last())).ToArray();
        Assert.Equal(scores.OrderByDescending(s => s), scores);
        Assert.Equal(2000, scores[0]);
        Assert.StartsWith("1. ", ranks[0]);
        // The player's own row is read from the separate mine label, ending in score 50 for 5 exp.
        string mine = Player.Find("UIRoot/GameUI/rankObject/mine").GetComponent<UILabel>().text;
        Assert.EndsWith("Tester  50", mine);
    }

    [Fact]
    public void DeathPaysTheRoundsGoldAndPlayAgainStartsANewRound()
    {
        Player game = Offline(1);
        Singleton<LevelManager>.Instance.addExp(50f);
        Singleton<GameValues>.Instance.m_skillController.switchSkillType((int)ESkillType.Special_Hawkeye1); // the camera draws back for this round only
        game.Do("frames 10");
        // HP 0 kills the player; 60 frames bring up the game-over panel.
        Singleton<GameValues>.Instance.player.GetComponent<HPController>().setHP(0);
        game.Do("frames 60");
        string panel = game.Do("show UIRoot/GameOverPanel");
        // 50 exp gives a final score of 500, the same tenfold as 5 exp giving 50 in the ranking
        // test, and the round pays 50 gold and counts one game in the low arena.
        Assert.Contains("finalscore (150, 50, 0) label=\"500\"", panel);
        Assert.Contains("reward (60, -90, 0) label=\"+50\"", panel);
        Assert.Equal(50, Singleton<UserDataManager>.Instance.GetGoldCoinCount());
        Assert.Equal(1, Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)EArenaType.eLow].gameNumber);

        // Play again hides the panel, revives the player, brings back 8 AIs and resets the camera
        // size to 5, since Hawkeye lasted one round.
        game.Do("click UIRoot/GameOverPanel/button_again");
        game.Do("frames 5");
        Assert.DoesNotContain("GameOverPanel", game.Do("show UIRoot"));
        Assert.False(Singleton<GameValues>.Instance.m_playerEvent.getIsDead());
        Assert.Equal(8, Singleton<AIManager>.Instance.m_AIList.Count(ai => ai));
        Assert.Equal(5f, Singleton<GameValues>.Instance.camera.GetComponent<Camera>().orthographicSize);

        Singleton<GameValues>.Instance.player.GetComponent<HPController>().setHP(0);
        game.Do("frames 60");
        // Return leads to the start screen, whose gold label shows the 50 paid.
        game.Do("click UIRoot/GameOverPanel/button_return");
        game.Do("frames 2");
        Assert.Contains("goldLabel (-490, 304, 1) label=\"50\"", game.Do("show UIRoot/LoginPanel"));
    }
}
