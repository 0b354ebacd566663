/*
 * Plays offline rounds and checks the monster population, the respawn of a killed monster, the
 * skill drop pool, and that each handled skill has text and a place on the arena boards. Monsters
 * counts only living monsters under DataManager/Monster, so dead ones still in the hierarchy are
 * left out.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    static MonsterController[] Monsters()
    {
        return Player.Find("DataManager/Monster").GetComponentsInChildren<MonsterController>().Where(m => !m.GetComponent<PlayerEvent>().getIsDead()).ToArray();
    }

    [Fact]
    public void AKilledMonsterComesBackTwoSecondsLaterWithTheSameStrength()
    {
        Player game = RoundTests.Offline(1);
        MonsterController boss = Monsters().First(m => m.getStrength() == 4);
        // With HP at 1, any hit kills the boss.
        boss.GetComponent<HPController>().HP = 1;
        GameObject me = Singleton<GameValues>.Instance.player;
        // The player stands 3 units behind the boss on z, in line with the stick direction (0, 1)
        // given next.
        me.transform.position = boss.transform.position - new Vector3(0, 0, 3);
        game.Do("joy ArrowJoy 0 1");
        game.Do("frames 5");
        game.Do("joyend ArrowJoy");
        game.Do("frames 20");
        Assert.True(boss.GetComponent<PlayerEvent>().getIsDead());
        // The round holds six monsters with strengths 1, 1, 2, 2, 3 and 4. After the kill five
        // live, and 60 frames later there are six again. Because the sorted strengths still match,
        // the respawned monster has strength 4.
        Assert.Equal(5, Monsters().Length);
        game.Do("frames 60");
        Assert.Equal(6, Monsters().Length);
        Assert.Equal(new[] { 1, 1, 2, 2, 3, 4 }, Monsters().Select(m => m.getStrength()).OrderBy(s => s));

        SkillController skills = Singleton<GameValues>.Instance.m_skillController; // a monster's drop may be any skill left in the pool
        // 3000 draws of getMonsterV1 must together yield every distinct skill in m_currentSkill
        // and nothing outside it.
        Assert.Equal(skills.m_currentSkill.Distinct().OrderBy(s => s), Enumerable.Range(0, 3000).Select(i => skills.getMonsterV1()).Distinct().OrderBy(s => s));
    }

    [Fact]
    public void ARoundAfterHomeAndOfflineHasAsManyMonstersAsTheFirst()
    {
        Player game = RoundTests.Offline(1);
        Assert.Equal(6, Singleton<MonsterManager>.Instance.getMonsterObjects().Count);
        UIManager.PopAll();
        UIManager.CreateUI(UIType.UI_Start);
        game.Do("click UIRoot/LoginPanel/unlockobj/offlineButton");
        game.Do("frames 10");
        Assert.Equal(6, Monsters().Length);
        // Count(m => m) uses Unity's bool conversion to skip destroyed objects. Together with the
        // plain Count below, this shows the list holds six live monsters and no stale entries from
        // the earlier round.
        Assert.Equal(6, Singleton<MonsterManager>.Instance.getMonsterObjects().Count(m => m));
        Assert.Equal(6, Singleton<MonsterManager>.Instance.getMonsterObjects().Count);
    }

    [Fact]
    public void EverySkillTheCodeHandlesHasARowATitleAndAPlaceOnTheBoards()
    {
        Run.Game();
        int[] unhandled = { 8, 12, 54, 69, 70, 122, 124, 125, 126, 127, 128, 501 };
        // Collects the second row of each arena path's skillweight table into one list.
        var offered = Singleton<AgeManager>.Instance.arenaPath.SelectMany(p => LoadSkill.getSkillWeight(p + "skillweight")[1]).ToList();
        // Id 0, SKILLMAX and the ids in unhandled are skipped.
        foreach (int id in Enum.GetValues(typeof(ESkillType)).Cast<int>().Where(i => i > 0 && i < (int)ESkillType.SKILLMAX && !unhandled.Contains(i)))
        {
            // The text keys are built from the skill's ContentID, not from its enum id.
            int content = Singleton<SkillManager>.Instance.m_SkillList[id].ContentID;
            foreach (string key in new[] { "title_", "des_" })
                Assert.DoesNotContain("无", Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_" + key + content));
            if (id != (int)ESkillType.Special_NailShoes) Assert.Contains(id, offered); // the high AIs' own skill
        }
    }
}
