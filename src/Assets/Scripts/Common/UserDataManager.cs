/*
 * Stores player progress and settings in PlayerPrefs under fixed string keys, mostly as get/set
 * pairs for flags, scores, nickname, coins, skins, ad counters and language. Arena progress works
 * differently: it is held as one JSON-serialized UserArenaData in the arenaData field, methods
 * change that object in memory, and SaveArenaData writes the whole object back. OnStart should run
 * before any method that indexes arenaData.arenaList, because only it or GetArenaData on an empty
 * store sets the field. Booleans are stored as 0/1 ints, and the three best-score setters only
 * ever raise the stored value.
 */
using UnityEngine;
using LitJson;

public class UserDataManager : Singleton<UserDataManager>
{
    /// <summary>
    /// Null until OnStart runs, or until GetArenaData assigns it on an empty store. SaveArenaData
    /// writes nothing while it is null.
    /// </summary>
    public UserArenaData arenaData;
    /// <summary>
    /// Matches the stored coin count only when writes go through SetGoldCoinCount.
    /// </summary>
    public int coinNum;

    /// <summary>
    /// Loads the arena data and coin count into the cached fields, then stores skin 1 as unlocked
    /// on every start, so its flag exists even on a fresh install.
    /// </summary>
    public void OnStart()
    {
        arenaData = GetArenaData();
        coinNum = GetGoldCoinCount();
        Singleton<UserDataManager>.Instance.setUnlockSkinId(1, true);
    }

    public bool getIsFirstGame()
    {
        // A missing key reads as 0, so a fresh install counts as a first game until setIsFirstGame
        // stores 1.
        return PlayerPrefs.GetInt("guide", 0) == 0;
    }
    public void setIsFirstGame()
    {

        PlayerPrefs.SetInt("guide",1);
    }

    public void setNickName(string name)
    {
        PlayerPrefs.SetString("nickname", name);
    }

    public string getNickName()
    {
        return PlayerPrefs.GetString("nickname", string.Empty);
    }

    public int getUserId()
    {
        // Returns -1 when no id has been stored yet.
        return PlayerPrefs.GetInt("userId", -1);
    }


    public void setUserId(int userId)
    {
        PlayerPrefs.SetInt("userId", userId);
    }

    public void setOnline(bool _online)
    {
        PlayerPrefs.SetInt("online", _online ? 1 : 0);
    }

    public bool getOnline()
    {
        return PlayerPrefs.GetInt("online", 0) == 1;
    }

    public void setFistActivateDate(int date)
    {
        PlayerPrefs.SetInt("FistActivateDate", date);
    }

    public int getFistActivateDate()
    {
        return PlayerPrefs.GetInt("FistActivateDate", 0);
    }
    public void setArena20161115(int date)
    {
        // The event is sent and the value stored only while the stored value is still 0 and the
        // input is below the fixed threshold, so once a nonzero value is saved, later calls do
        // nothing.
        if (getArena20161115() == 0 && date < 20161122)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.ARENANEWGAMER, date.ToString());
            PlayerPrefs.SetInt("arenanewgamer", date);
        }
    }
    public int getArena20161115()
    {
        return PlayerPrefs.GetInt("arenanewgamer", 0);
    }
    public void setArena20161115Report(EArenaType type)
    {
        // There is one flag per arena type: the enum's integer is appended to the key prefix.
        PlayerPrefs.SetInt("arenanewgamerReport" + (int)type, 1);
    }
    public bool getArena20161115Report(EArenaType type)
    {
        // Any nonzero stored value counts as reported.
        return PlayerPrefs.GetInt("arenanewgamerReport" + (int)type, 0) == 0 ? false : true;
    }
    public void setIsUploadingFistDayBestScore(bool upload)
    {
        PlayerPrefs.SetInt("isUploadingFistDayBestScore", upload ? 1 : 0);
    }

    public bool getIsUploadingFistDayBestScore()
    {
        // Defaults to true when the key has never been written, unlike the other flags here, which
        // default to false.
        return PlayerPrefs.GetInt("isUploadingFistDayBestScore", 1) == 1;
    }

    public void setAIBestScore(int aiBestScore)
    {
        int score = getAIBestScore();
        // Keeps the maximum. For example, with 120 stored, an input of 90 leaves 120 and an input
        // of 150 stores 150; an equal value is not rewritten.
        if (score < aiBestScore)
        {
            PlayerPrefs.SetInt("AIBestScore", aiBestScore);
        }
    }

    public int getAIBestScore()
    {
        return PlayerPrefs.GetInt("AIBestScore", 0);
    }

    public void setBattleBestScore(int battleBestScore)
    {
        int score = getBattleBestScore();
        if (score < battleBestScore)
        {
            PlayerPrefs.SetInt("BattleBestScore", battleBestScore);
        }
    }

    public void settotalStartUpGame(int num)
    {
        PlayerPrefs.SetInt("totalStartUpgame", num);
    }

    public int getTotalStartUpGame()
    {
        // Defaults to 1 rather than 0 when the key has never been written.
        return PlayerPrefs.GetInt("totalStartUpgame", 1);
    }

    public int getBattleBestScore()
    {
        return PlayerPrefs.GetInt("BattleBestScore", 0);
    }

    public void setBestScore(int score)
    {
        int best = getBestScore();
        if (best < score)
        {
            PlayerPrefs.SetInt("bestScore", score);
        }
    }

    public int getBestScore()
    {
        return PlayerPrefs.GetInt("bestScore", 0);
    }

    public void setFinalScore(int score)
    {
        PlayerPrefs.SetInt("finalScore", score);
    }

    public int getFinalScore()
    {
        return PlayerPrefs.GetInt("finalScore", 0);
    }

    public bool getIsCollect(int index)
    {
        // Each collection flag lives under the prefix plus the index, so index 3 and index 30 get
        // separate keys.
        string key = "pokedex" + index;
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    /// <summary>
    /// 解锁新神奇宝贝
    /// </summary>
    /// <param name="index"></param>
    public void setNewCollect(int index)
    {
        string key = "pokedex" + index;

        bool isCollect = getIsCollect(index);
        // Only the first unlock of an index writes the flag and raises the count, so repeated
        // calls for the same index do not inflate collectNumber.
        if (!isCollect)
        {
            PlayerPrefs.SetInt(key, 1);
            addCollectNumber();
        }
    }

    private void addCollectNumber()
    {
        // Read, add one, write back; the count is kept only in PlayerPrefs.
        int num = getCollectNumber();
        num += 1;
        PlayerPrefs.SetInt("collectNumber", num);
    }

    private int getCollectNumber()
    {
        return PlayerPrefs.GetInt("collectNumber", 0);
    }

    /// <summary>
    /// 搜集图鉴比例
    /// </summary>
    /// <returns></returns>
    public int getCollectPercent()
    {
        // Recounts the stored flags for indices 1 to total instead of reading collectNumber, where
        // total is the entry count of SkillManager's m_skillContent. Integer division rounds down,
        // e.g. 7 of 30 gives 700 / 30 = 23.
        int total = Singleton<SkillManager>.Instance.m_skillContent.Count;
        int unlocked = 0;
        for (int i = 1; i <= total; i++)
        {
            if (getIsCollect(i))
            {
                unlocked++;
            }
        }

        return unlocked * 100 / total;
    }

    public bool getTesting()
    {
        // When the key is unset, the default comes from GameValues.isTestPlayer, so that setting
        // decides the answer until setTesting stores an explicit value.
        return PlayerPrefs.GetInt("test", Singleton<GameValues>.Instance.isTestPlayer ? 1 : 0) == 1;
    }

    public void setTesting(bool test)
    {
        PlayerPrefs.SetInt("test", test ? 1 : 0);
    }

    /// <summary>
    /// 保留当前代码，以便后续扩展
    /// </summary>
    /// <param name="skinId"></param>
    public void setSkinId(int skinId)
    {
        PlayerPrefs.SetInt("skinId", skinId);
    }

    /// <summary>
    /// 保留当前代码，以便后续扩展
    /// </summary>
    /// <returns></returns>
    public int getSkinId()
    {
        // An unset key yields skin 1.
        return PlayerPrefs.GetInt("skinId", 1);
    }


    /// <summary>
    /// 目前都是默认解锁，保留当前代码，以便后续扩展
    /// </summary>
    /// <param name="skinId"></param>
    public void setUnlockSkinId(int skinId, bool isUnlock)
    {
        PlayerPrefs.SetInt("skinIdlock" + skinId, isUnlock ? 1 : 0);
    }

    public bool getIsUnlockSkinId(int skinId)
    {
        return true;
    }

    /// <summary>
    /// 目前都是默认解锁，保留当前代码，以便后续扩展
    /// </summary>
    /// <param name="isNewSkinUnlock"></param>
    public void setIsNewSkinUnlock(bool isNewSkinUnlock)
    {
        PlayerPrefs.SetInt("newSkinUnlock", isNewSkinUnlock ? 1 : 0);
    }

    public bool getIsNewSkinUnlock()
    {
        return true;
    }

    public EArenaType getArenaType()
    {
        // The enum is stored as its integer; an unset key yields the enum value 1.
        return (EArenaType)PlayerPrefs.GetInt("arenatype", 1);
    }

    public void setArenaType(EArenaType type)
    {
        PlayerPrefs.SetInt("arenatype", (int)type);
    }

    public bool getArenaUnlock(EArenaType type)
    {
		return true;
    }

    public void setArenaUnlock(EArenaType type)
    {
        // Indexes arenaList by the enum's integer, so arenaData must be loaded and the value must
        // be below MAXARENANUMBER. heighFirstUnlock becomes 1 only on the locked-to-unlocked
        // change of eHeigh, and the change is saved at once.
        if (type == EArenaType.eHeigh && !arenaData.arenaList[(int)type].unlock)
        {
            arenaData.heighFirstUnlock = 1;
        }
        arenaData.arenaList[(int)type].unlock = true;
        SaveArenaData();
    }

    public bool getArenaHeighFirstUnlock()
    {
        return arenaData.heighFirstUnlock == 1;
    }
    public void setArenaHeighFirstUnlock()
    {
        // Raising the counter from 1 to 2 makes getArenaHeighFirstUnlock false from then on; the
        // new value is saved immediately.
        arenaData.heighFirstUnlock++;

        SaveArenaData();
    }

    public bool getShowHeighGuide()
    {
        return getArenaUnlock(EArenaType.eHeigh) && getArenaHeighFirstUnlock();
    }



    public UserArenaData GetArenaData()
    {
        // With no stored JSON, builds MAXARENANUMBER empty slots, unlocks slot 1, and assigns
        // arenaData before calling SaveArenaData, because that method serializes the field, not
        // the local. With JSON present, it deserializes and returns the result without touching
        // arenaData.
        string json = PlayerPrefs.GetString(ConstData.ARENADATA, string.Empty);
        if (json == string.Empty)
        {
            UserArenaData data = new UserArenaData();
            data.arenaList = new UserArenaOne[ConstData.MAXARENANUMBER];
            for (int i = 0; i < ConstData.MAXARENANUMBER; i++)
            {
                data.arenaList[i] = new UserArenaOne();
            }

            //首选解锁
            data.arenaList[1].unlock = true;
            data.heighFirstUnlock = 0;
            arenaData = data;
            SaveArenaData();
            return data;
        }
        return LitJson.JsonMapper.ToObject<UserArenaData>(json);
    }

    public void SaveArenaData()
    {
        if (arenaData == null)
        {
            return;
        }
       // Serializes the whole object, so every slot and the counter are rewritten together.
       string json = LitJson.JsonMapper.ToJson(arenaData);
        PlayerPrefs.SetString(ConstData.ARENADATA, json);
    }

    public void SetLanguage(SystemLanguage type)
    {
        PlayerPrefs.SetInt(ConstData.LANGUAGE, (int)type);
    }

    public int GetLanguage()
    {
        // Returns 0 when no language has been stored.
        return PlayerPrefs.GetInt(ConstData.LANGUAGE, 0);
    }

    public void SetGoldCoinCount(int count)
    {
        // Updates the cached field and the stored value together, so coinNum stays in step.
        coinNum = count;
        PlayerPrefs.SetInt("goldCoinCount", count);
    }

    public int GetGoldCoinCount()
    {
        return PlayerPrefs.GetInt("goldCoinCount", 0);
    }

    public void SetSkinHaveBuy(int skinId, int buy)
    {
        PlayerPrefs.SetInt("skinHaveBuy" + skinId, buy);
    }

    public int GetSkinHaveBuy(int skinId)
    {
        return PlayerPrefs.GetInt("skinHaveBuy" + skinId, 0);
    }

    public void SetTempNickName(string name)
    {
        PlayerPrefs.SetString("tempNickName", name);
    }

    public string GetTempNickName()
    {
        // No default is given, so an unset key returns an empty string.
        return PlayerPrefs.GetString("tempNickName");
    }

    public void SetSkinResID(int skinResId)
    {
        PlayerPrefs.SetInt("skinResId", skinResId);
    }

    public int GetSkinResID()
    {
        return PlayerPrefs.GetInt("skinResId", 1);
    }

    public void SetLoginVideoCount(int longinVideoCount)
    {
        PlayerPrefs.SetInt("LoginVideoCount", longinVideoCount);
    }

    public int GetLoginVideoCount()
    {
        // Defaults to 5 when never written, as does the insert-screen count below.
        return PlayerPrefs.GetInt("LoginVideoCount", 5);
    }

    public void SetInsertScreenCount(int insertScreenCount)
    {
        PlayerPrefs.SetInt("insertScreenCount", insertScreenCount);
    }

    public int GetInsertScreenCount()
    {
        return PlayerPrefs.GetInt("insertScreenCount", 5);
    }

    public void SetInsertScreenValidNum(int insertScreenValidNum)
    {
        PlayerPrefs.SetInt("insertScreenValidNum", insertScreenValidNum);
    }

    public int GetInsertScreenValidNum()
    {
        return PlayerPrefs.GetInt("insertScreenValidNum", 0);
    }

    public void setNewArenaUnlock(int type)
    {
        PlayerPrefs.SetInt("arenaunlockright_" + type.ToString(), 1);
    }

    public bool getArenaUnlockRight(int type)
    {
        // Returns false once setNewArenaUnlock has stored the flag for this index. Otherwise it
        // returns the slot's unlock state, so it is true only for unlocked arenas not yet flagged.
        // The type indexes arenaList directly.
        bool right = PlayerPrefs.GetInt("arenaunlockright_" + type.ToString(), 0) == 0 ? false : true;
        if (right)
        {
            return false;
        }
        return arenaData.arenaList[type].unlock;
    }
}
