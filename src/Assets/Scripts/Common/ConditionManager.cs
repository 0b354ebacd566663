/*
 * Holds the per-game beat counters and decides which skins and arenas are unlocked.
 * GameValues.reset calls resetBeatNum at each game's start, so the public counters only cover the
 * current game. checkSkinIsUnlock reads those counters and the login-day total to unlock skins.
 * checkUnlockTheArena reads the saved arena records instead. The skin table loads on first use.
 */
using System.Collections.Generic;
using UnityEngine;

//解锁条件：皮肤（CSV/skin 的解锁条件）、竞技场
public class ConditionManager : Singleton<ConditionManager>
{
    //本局击败数
    public int offLineBeatNum;          //离线击败
    public int offLineAboveMeBeatNum;   //离线击败比自己等级高的
    public int offNSBeatNum;            //离线开局5分钟内击败
    public int onLineBeatNum;           //在线击败（斗数）
    public int onLineAboveMeBeatNum;    //在线击败比自己强的（强斗数）

    private List<SkinItemConfig> m_skinList;

    public void init()
    {
        m_skinList = LoadSkill.getSkinConfigList();
    }

    /// <summary>
    /// Loads the skin table on the first call, so callers need not run init first. If the loader
    /// gives null, the next call tries again.
    /// </summary>
    public List<SkinItemConfig> getSkinConfigItem()
    {
        if (m_skinList == null)
        {
            init();
        }
        return m_skinList;
    }

    /// <summary>
    /// 本局开始，清空本局击败数
    /// </summary>
    public void resetBeatNum()
    {
        offLineBeatNum = 0;
        offLineAboveMeBeatNum = 0;
        offNSBeatNum = 0;
        onLineBeatNum = 0;
        onLineAboveMeBeatNum = 0;
    }

    /// <summary>
    /// 解锁条件达成的皮肤（条件 "days:N" 登录天数，"beat:N" 一局击败数，"overbeat:N" 一局击败比自己强的数）
    /// </summary>
    public void checkSkinIsUnlock()
    {
        foreach (SkinItemConfig item in getSkinConfigItem())
        {
            // Skips skins with no condition, and skins whose PlayerPrefs key "skinIdlock"+id
            // already holds 1.
            if (item.unlockConditions == string.Empty || PlayerPrefs.GetInt("skinIdlock" + item.id, 0) == 1)
            {
                continue;
            }
            // "beat:5" splits into "beat" and "5". An unknown prefix leaves count at 0, which
            // still passes when the number is 0 or below.
            string[] condition = item.unlockConditions.Split(':');
            int count = 0;
            switch (condition[0])
            {
                case "days":
                    count = Singleton<UserDataManager>.Instance.getTotalStartUpGame();
                    break;
                case "beat":
                    // Offline and online beats are summed, so both modes count toward the same
                    // goal.
                    count = offLineBeatNum + onLineBeatNum;
                    break;
                case "overbeat":
                    count = offLineAboveMeBeatNum + onLineAboveMeBeatNum;
                    break;
            }
            // With "overbeat:3", two offline and one online stronger beats give 3 >= 3, so the
            // skin is unlocked and the new-skin flag is set.
            if (count >= int.Parse(condition[1]))
            {
                Singleton<UserDataManager>.Instance.setUnlockSkinId(item.id, true);
                Singleton<UserDataManager>.Instance.setIsNewSkinUnlock(true);
            }
        }
    }

    /// <summary>
    /// 竞技场解锁：高级——初级竞技场最高分，火力全开——高级竞技场击败数，暗黑——火力全开竞技场击败数
    /// </summary>
    public bool checkUnlockTheArena(EArenaType type)
    {
        UserArenaData data = Singleton<UserDataManager>.Instance.arenaData;
        switch (type)
        {
            case EArenaType.eLow:
                return true;
            case EArenaType.eHeigh:
                // arenaList is indexed by the enum's int value, so it needs an entry at each
                // arena's position.
                UserArenaOne low = data.arenaList[(int)EArenaType.eLow];
                // Takes the better of the low arena's best offline and online scores. For example,
                // 9000 offline and 10500 online pass a threshold of 10000.
                return Mathf.Max(low.maxofflineScore, low.maxonlineScore) >= GameConfigs.ArenaHeighScore;
            case EArenaType.eHot:
                UserArenaOne heigh = data.arenaList[(int)EArenaType.eHeigh];
                // Kills in the previous arena, offline plus online, unlock the next arena: 120 +
                // 80 reaches 200.
                return heigh.killoffline + heigh.killonline >= 200;
            case EArenaType.eDark:
                UserArenaOne hot = data.arenaList[(int)EArenaType.eHot];
                return hot.killoffline + hot.killonline >= 300;
        }
        // Any other arena type stays locked.
        return false;
    }
}
