/*
 * Keeps a match's scene references and the local player's object and components, and runs the
 * steps that start and end a game. playAgain drives a start. Offline, or on the first game, it
 * calls clear, then reset, and builds the player. It then marks the game running, shows the play
 * UI, and either starts the guide or, offline, sets up AIs, food and monsters. Online, playAgain
 * skips player creation; createPlayerFromNet does that with a server spawn point. resetAndPause
 * ends a game without destroying objects, and both updateScores methods feed one leaderboard
 * renderer.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 游戏全局数据：场景物体的登记（DataManager.Start 填入）、本地玩家、每局的开始与结束、排行榜
/// </summary>
public class GameValues : Singleton<GameValues>
{
    public static float g_FindTime = 1f;//AI、宝宝找目标的间隔

    // 场景物体
    public GameObject ArrowObjects;
    public GameObject Background;
    public GameObject ObstacleObjects;
    public GameObject ExpObjects;
    public GameObject HPObjects;
    public GameObject AIObjects;
    public GameObject BabyObjects;
    public GameObject ExpObj;
    public GameObject HPObj;
    public GameObject ExpArticle;
    public GameObject moveJoy;
    public GameObject arrowJoy;
    public GameObject joyparent;
    public GameObject GuideUI;
    public GameObject GameUI;
    public GameObject StartUI;
    public GameObject UIRoot;
    public GameObject camera;
    public GameObject rankObject;
    public GameObject UITipsPanel;
    public Animation cameraShakeAni;
    public GameObject wall;
    public GameObject BG;
    public Transform screenshadow1;

    public bool OnNet;
    public bool TeamBattle;
    public bool isTestPlayer;
    public bool isTesting;
    public bool isUpdateNetFood = true;//联网时食物由服务器同步
    public float coinRatio = 1;//结算金币倍率
    public float enterGameTime;
    public List<BeatData> m_beatList;

    // 本地玩家
    public GameObject player;
    public PlayerEvent m_playerEvent;
    public SkillController m_skillController;

    private List<string> m_nameList;

    public void onStart()
    {
        m_nameList = LoadSkill.getNameList();
        Singleton<MonsterManager>.Instance.updateMonsterList(LoadSkill.getMonstersDictionary());
        showGameUI(false);
        if (GuideUI) GuideUI.SetActive(false);
    }

    /// <summary>
    /// 开始一局：离线时清掉上一局，创建玩家、AI、食物、怪物；第一次游戏进入引导
    /// </summary>
    public void playAgain()
    {
        bool firstGame = Singleton<UserDataManager>.Instance.getIsFirstGame();
        // Online games build the player from the server reply. The exception is the first game,
        // which always runs the guide locally.
        if (!OnNet || firstGame)
        {
            clear();
            reset();
            // The first game spawns at the origin; otherwise randomPosition gives a tile. Its y
            // becomes the world z, with height 1.
            Vector2 p = firstGame ? Vector2.zero : randomPosition();
            createPlayer(new Vector3(p.x, 1, p.y), Singleton<TempNetData>.Instance.nickName, Singleton<UserDataManager>.Instance.getSkinId());
        }
        // isInGame is set here, and SkillManager.showSkill ignores level-ups while it is false.
        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Game;
        Singleton<TempNetData>.Instance.isInGame = true;
        showGameUI(true);
        if (firstGame)
        {
            Singleton<GuideManager>.Instance.startGuide();
            // Returns before AIs, food, monsters and startNewGame, so the guide runs without them.
            return;
        }
        if (!OnNet)
        {
            Singleton<AIManager>.Instance.reset();
            Singleton<FoodsManager>.Instance.initFoods();
            Singleton<MonsterManager>.Instance.initMonsterData();
        }
        Singleton<UmengDataManager>.Instance.startNewGame();
    }

    /// <summary>
    /// 每局的数值清零
    /// </summary>
    public void reset()
    {
        enterGameTime = Time.time;
        Singleton<LevelManager>.Instance.reset();
        // Clearing the beat counters here makes skin unlock conditions count within one game.
        Singleton<ConditionManager>.Instance.resetBeatNum();
        // Expects the camera's parent to hold a CameraManager; without one, GetComponent gives
        // null and this call throws.
        camera.transform.parent.GetComponent<CameraManager>().resetCamera();
    }

    /// <summary>
    /// 清掉上一局的物体
    /// </summary>
    public void clear()
    {
        // Unity's Destroy takes effect at the end of the frame. The fields are nulled now so that
        // code running later this frame does not use the old player.
        if (player) Destroy(player);
        player = null;
        m_playerEvent = null;
        m_skillController = null;
        Singleton<AIManager>.Instance.clear();
        Singleton<FoodsManager>.Instance.reset();
        Singleton<BabyManager>.Instance.clear();
        Singleton<EnemyManager>.Instance.Clear();
        NGUITools.DestroyChildren(ArrowObjects.transform);
        NGUITools.DestroyChildren(BabyObjects.transform);
        // FindWithTag gives one active object tagged Monster. The objects under each of its
        // children are destroyed, while the children themselves stay as group nodes.
        GameObject monsters = GameObject.FindWithTag("Monster");
        if (monsters)
        {
            foreach (Transform node in monsters.transform) NGUITools.DestroyChildren(node);
        }
        Singleton<MonsterManager>.Instance.clear();
        Singleton<SkillManager>.Instance.reset();
        Singleton<TempNetData>.Instance.isInGame = false;
        showGameUI(false);
    }

    /// <summary>
    /// 一局结束：停止操作，保留结果给结算界面
    /// </summary>
    public void resetAndPause()
    {
        // Unlike clear, the player and scene objects stay. SkillManager.reset hides the skill
        // board and drops any pending picks.
        Singleton<TempNetData>.Instance.isInGame = false;
        Singleton<SkillManager>.Instance.reset();
        showGameUI(false);
    }

    private void showGameUI(bool show)
    {
        if (moveJoy)
        {
            moveJoy.SetActive(show);
            moveJoy.GetComponent<EasyJoystick>().enabled = show;
        }
        if (arrowJoy)
        {
            arrowJoy.SetActive(show);
            arrowJoy.GetComponent<EasyJoystick>().enabled = show;
        }
        if (GameUI) GameUI.SetActive(show);
        if (rankObject) rankObject.SetActive(show);
    }

    /// <summary>
    /// 组装一个角色：player/player0 加上皮肤 pp
    /// </summary>
    public GameObject createCharacter(int skinResId, EPlayerType type)
    {
        // Body and skin both come from the object pool. The skin is hung one unit below the body
        // and renamed "pp", so its name no longer carries the skin number.
        GameObject character = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");
        GameObject pp = Singleton<ObjectPool>.Instance.GetObjectByName("player/skin/pp" + skinResId);
        pp.transform.parent = character.transform;
        pp.transform.localPosition = new Vector3(0, -1, 0);
        pp.name = "pp";
        PlayerEvent playerEvent = character.GetComponent<PlayerEvent>();
        playerEvent.initBody();
        playerEvent.playerType = type;
        return character;
    }

    private GameObject createPlayer(Vector3 pos, string nickName, int skinId)
    {
        // Maps the saved skin id to the resource number in SkinItemConfig.skinId. For example, id
        // 3 with skinId "7" loads player/skin/pp7. An id not in the table falls back to pp1, and
        // if ids repeat, the last match wins.
        int skinResId = 1;
        foreach (SkinItemConfig item in Singleton<ConditionManager>.Instance.getSkinConfigItem())
        {
            if (item.id == skinId) skinResId = int.Parse(item.skinId);
        }
        player = createCharacter(skinResId, EPlayerType.eSelf);
        // Keeps the player across scene loads; clear destroys it at the next start.
        DontDestroyOnLoad(player);
        m_playerEvent = player.GetComponent<PlayerEvent>();
        m_skillController = player.GetComponent<SkillController>();
        m_playerEvent.skinId = skinId;
        player.transform.position = pos;
        player.GetComponent<CheckController>().check();
        m_playerEvent.setHP(HPController.MAXHPINIT);
        m_playerEvent.setName(nickName);
        m_skillController.m_unsualList = LoadSkill.getUnusualSkill();
        m_skillController.m_bestList = LoadSkill.getBestSkill();
        return player;
    }

    /// <summary>
    /// 联网：服务器给的出生点创建本地玩家
    /// </summary>
    public GameObject createPlayerFromNet(Vector3 pos, string nickName, int skinId)
    {
        // Runs clear and reset itself because playAgain skips them online. The server's z is kept,
        // and the height is fixed at 1.
        clear();
        reset();
        return createPlayer(new Vector3(pos.x, 1, pos.z), nickName, skinId);
    }

    public string getRandomName()
    {
        // Loads lazily in case this runs before onStart. An empty list makes Random.Range(0, 0)
        // return 0, and the index then throws.
        if (m_nameList == null) m_nameList = LoadSkill.getNameList();
        return m_nameList[Random.Range(0, m_nameList.Count)];
    }

    /// <summary>
    /// 地图上一个空的点
    /// </summary>
    public Vector2 randomPosition()
    {
        Vector2 block = new Vector2();
        Vector2 p = Singleton<TileMapManager>.Instance.randomXY(ref block);
        Singleton<TileMapManager>.Instance.removeXY(p.x, p.y);
        return p;
    }

    /// <summary>
    /// 离线排行：玩家和AI按分数
    /// </summary>
    public void updateScoresOffline(object data)
    {
        List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>();
        if (player) scores.Add(new KeyValuePair<string, int>(player.name, m_skillController.totalCount));
        foreach (GameObject ai in Singleton<AIManager>.Instance.m_AIList)
        {
            if (ai) scores.Add(new KeyValuePair<string, int>(ai.name, ai.GetComponent<SkillController>().totalCount));
        }
        // With no player, an empty name is passed, so the mine label is blank unless an entry's
        // name is empty.
        showScores(scores, player ? player.name : string.Empty);
    }

    /// <summary>
    /// 联网排行：服务器返回的 [{uid, nick, score}]
    /// </summary>
    public void updateScoresOnline(JsonData data)
    {
        List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>();
        string myName = string.Empty;
        for (int i = 0; i < data.Count; i++)
        {
            JsonData item = data[i];
            // LitJson's int casts throw if nick, score or uid does not hold an int.
            scores.Add(new KeyValuePair<string, int>(item["nick"].ToString(), (int)item["score"]));
            // The entry with the local user's uid gives the name to highlight and updates the
            // stored score. If two entries share that nick, mine shows the first in sorted order.
            if ((int)item["uid"] == Singleton<TempNetData>.Instance.userId)
            {
                myName = item["nick"].ToString();
                Singleton<TempNetData>.Instance.score = (int)item["score"];
            }
        }
        showScores(scores, myName);
    }

    /// <summary>
    /// 排行榜：rank1..rank5 前五名，mine 自己的名次
    /// </summary>
    private void showScores(List<KeyValuePair<string, int>> scores, string myName)
    {
        if (!rankObject) return;
        // Sorts highest first. List.Sort is not stable, so equal scores can come out in any order.
        scores.Sort((a, b) => b.Value.CompareTo(a.Value));
        for (int i = 0; i < 5; i++)
        {
            Transform label = rankObject.transform.Find("rank" + (i + 1));
            // Each row reads like "1. name  120". Rows past the number of entries are blanked:
            // with 3 scores, rank4 and rank5 are empty. A missing label is skipped.
            if (label) label.GetComponent<UILabel>().text = i < scores.Count ? (i + 1) + ". " + scores[i].Key + "  " + scores[i].Value : string.Empty;
        }
        Transform mine = rankObject.transform.Find("mine");
        int index = scores.FindIndex(s => s.Key == myName);
        // If the player is sixth of eight with 40, mine shows "6. name  40", even though that is
        // outside the top five.
        if (mine) mine.GetComponent<UILabel>().text = index < 0 ? string.Empty : (index + 1) + ". " + myName + "  " + scores[index].Value;
    }
}
