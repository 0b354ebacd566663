/*
 * Moves a networked battle from room data into live play and relays state on each tick. initData
 * parses the pairing JSON into TempNetData: the hero list, the room id, the own entity id and the
 * map. onCreateHeros then spawns the player, enemies and food from that stored list, so initData
 * must succeed first or onCreateHeros only switches state without spawning anything. After that,
 * onUpdate sends the player's position while the session is live. onEnemysMove drains cached
 * socket packets and dispatches each one by result code to player, enemy and food updates, folding
 * kill counts into the saved arena data.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class BattleManager : Singleton<BattleManager>
{
    private GameObject _player;

	private Vector3 tempVector = new Vector3(0f, 0f, 0f);

    private List<SocketHeroData> lastHerosList = new List<SocketHeroData>();
    private List<SocketHeroData> nowHerosList = new List<SocketHeroData>();

    /// <summary>
    /// Countdown for the periodic slot-machine check in onUpdateHerosNew. currentReduce starts at
    /// 100, so the first check waits 100 packets; after that it is refilled from reduce, giving a
    /// check every 10 packets.
    /// </summary>
    private int reduce = 10;//---reduce
    private int currentReduce = 100;//---currentReduce
	
	/// <summary>
	/// Once gameState is E_Game_In_Game, repeat calls return early, so the world is built only once
	/// per entry into play.
	/// </summary>
	public void onCreateHeros ()
	{
        Debugger.Log("onCreateHeros");
        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            Debugger.Log("isalready in");
            return;
        }
        UIManager.showLoading(false);
		Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Game;
        Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_None;
        Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
        UIManager.PopAll();
		JsonData data = Singleton<TempNetData>.Instance.pairJsonData;
        if (Singleton<TempNetData>.Instance.herosList != null) {

            Debugger.Log("gggggggggggggggggggggg");
			HerosList socketData = Singleton<TempNetData>.Instance.herosList;

            // Local time of entering the room. Companions subtract it from the current time and
            // add the server's herosList.enterRoomTime to stamp their shots in room time.
            Singleton<TempNetData>.Instance.enterRoomTime = NetUtil.GetTimeStamp();

            int len = socketData.heros.Count;
            // The first hero carrying this user's id with hp above zero becomes the local player.
            // Dead entries for the same user are skipped, and if none matches, no player is
            // created here.
            for (int i = 0; i < len; i++)
            {
                SocketHeroData d = socketData.heros[i];
                if (Singleton<TempNetData>.Instance.userId == d.userId && d.hp > 0)
                {
                    Singleton<TempNetData>.Instance.entityId = d.entityId;
                    _player = Singleton<EnemyManager>.Instance.createPlayer(d);
                    break;
                }
            }

            // The full list goes to EnemyManager, whose createEnemy skips the entry owned by this
            // user, so the player is not spawned a second time as an enemy.
            List<SocketHeroData> heros = socketData.heros;

            //  create object
            Singleton<EnemyManager>.Instance.createHttpEnemys(heros);
            Singleton<FoodsManager>.Instance.createObjects(socketData.objs);

            Singleton<BattleNet>.Instance.setRoomId(socketData.room.roomId);
            Singleton<GameValues>.Instance.reset();
            Singleton<GameValues>.Instance.playAgain();
            // This offer is made once at start; afterwards onUpdateHerosNew rechecks on its
            // countdown. A true answer latches isShowingMachine, which blocks further offers.
            if (Singleton<EnemyManager>.Instance.getIsShowSlotMachine()) {
                Singleton<SkillManager>.Instance.showSkill();
            }

			Singleton<BattleNet>.Instance.startRankingList ();
		}
	}

    /// <summary>
    /// Returns true only when the stored JSON is non-null and has a "data" key. Otherwise herosList
    /// is set to null, which makes onCreateHeros skip all spawning.
    /// </summary>
    public bool initData()
    {
        bool isInData = false;
        JsonData data = Singleton<TempNetData>.Instance.pairJsonData;
        if (data != null && ((IDictionary)data).Contains("data"))
        {
            JsonData jdata = data["data"];
            HerosList socketData = NetClassData.getHerosList(jdata);
            Singleton<TempNetData>.Instance.herosList = socketData;
            Singleton<TempNetData>.Instance.roomId = socketData.room.roomId;

            int len = socketData.heros.Count;
            for (int i = 0; i < len; i++)
            {
                SocketHeroData d = socketData.heros[i];
                // Uses the same rule as onCreateHeros: the first live hero of this user sets
                // entityId, which onUpdateHerosNew later matches against each packet.
                if (Singleton<TempNetData>.Instance.userId == d.userId && d.hp > 0)
                {
                    Singleton<TempNetData>.Instance.entityId = d.entityId;
                    break;
                }
            }

            Singleton<MapRandomer>.Instance.initMap(socketData.room.roomMap);

            Singleton<MonsterManager>.Instance.MonsterInit();
            if(Singleton<GameValues>.Instance.TeamBattle)
            {
                Singleton<UserDataManager>.Instance.setIsFirstGame();
            }
            
            isInData = true;
        }
        else
        {
            Singleton<TempNetData>.Instance.herosList = null;
        }
        return isInData;
    }

    /// <summary>
    /// True only when online play is on, a player object exists, the game is in play, the player is
    /// alive and the socket reports E_Connent_Success. Because getPlayerIsDead reports dead when
    /// there is no player, a missing player also blocks sending.
    /// </summary>
    public bool isSendSocketData()
    {
    	return Singleton<GameValues>.Instance.OnNet && _player && Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game && Singleton<EnemyManager>.Instance.getPlayerIsDead() == false && Singleton<NetManager>.Instance.netState == NetState.E_Connent_Success;
    }

	public void onUpdate()
	{
		if (isSendSocketData ()) {
			// Sends only x and z with the entity id; height is not part of the move message.
			Singleton<BattleNet>.Instance.requestUpMove(Singleton<TempNetData>.Instance.entityId, _player.transform.position.x, _player.transform.position.z);
		}
	}

	public void onEnemysMove()
	{
        // Handles every cached packet in list order, so within one call a later packet's state
        // overwrites an earlier one's.
        List<HerosList> nowList = Singleton<NetDataCache>.Instance.GetNetData();
        for (int i = 0; i < nowList.Count; i++) {
            handleSocketData(nowList[i]);
        }
	}

    private void handleSocketData(HerosList herosList) {

        // One-shot report: the flag is cleared on the first packet, so the event goes out once
        // each time the flag is set.
        if (Singleton<TempNetData>.Instance.isSendCheckProcess)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "收到socket数据");
            Debugger.Log("ChHECKPROCESS----------  收到socket数据");
            Singleton<TempNetData>.Instance.isSendCheckProcess = false;
        }
        int code = herosList.codeData.code;
        // Code 0 carries state, and 11 means this player died. Any other code is reported, logged
        // and ends in outPlayer; for example, code 5 with content "x" produces "Error_Socket_5
        // content == x".
        if (code == 0)
        {
            onUpdateHerosNew(herosList.heros);
            if (Singleton<GameValues>.Instance.isUpdateNetFood) {
                Singleton<FoodsManager>.Instance.onUpdateObjs(herosList.objs);
            }
        }
        else if (code == 11)
        {
            Singleton<EnemyManager>.Instance.playPlayerDead();
        }
        else {
            StringBuilder str = new StringBuilder();
            str.Append("Error_Socket_");
            str.Append(code.ToString());
            str.Append("     content == ");
            str.Append(herosList.codeData.content);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, str.ToString());
            Debugger.Log(str.ToString());
            Singleton<TestManager>.Instance.showLog(str.ToString());
            Singleton<NetManager>.Instance.outPlayer();
        }
    }

    /// <summary>
    /// Applies one packet's hero list. It finds this player's entry by entityId, updates it and
    /// folds kill counters into arena data, plays death when the entry is absent, runs the
    /// slot-machine countdown, then updates all enemies.
    /// </summary>
    private void onUpdateHerosNew(List<SocketHeroData> nowHerosList)
    {
        int nowLen = nowHerosList.Count;
        bool isPlayerFound = false;
        for (int i = 0; i < nowLen; i++)
        {
            SocketHeroData nowHeroData = nowHerosList[i];
            long entityId = nowHeroData.entityId;
            if (Singleton<TempNetData>.Instance.entityId == entityId)
            {
                Singleton<EnemyManager>.Instance.onPlayerUpdate(nowHeroData);
                isPlayerFound = true;
                Singleton<TempNetData>.Instance.myHero = nowHeroData;
                //记录当前
                if (Singleton<TempNetData>.Instance.topFightStartNum == -1)
                {
                    // -1 marks an unset baseline. The first packet stores topFightNum as both
                    // start and current value, so kills made before this session are never
                    // counted.
                    Debugger.Log("&&&&test%%%%   online kill top init ~~~ ");
                    Singleton<TempNetData>.Instance.topFightStartNum = nowHeroData.topFightNum;
                    Singleton<TempNetData>.Instance.topFightNum = nowHeroData.topFightNum;
                }
                else if (Singleton<TempNetData>.Instance.topFightNum > Singleton<TempNetData>.Instance.topFightStartNum)
                {
                    // When topFightNum rises above the baseline, the difference is added to both
                    // killonlineover and killonline of the current arena type and saved, and
                    // topFightNum is reset to the baseline. Example: start 4 and current 7 adds 3
                    // to each counter.
                    int addedKills = Singleton<TempNetData>.Instance.topFightNum - Singleton<TempNetData>.Instance.topFightStartNum;
                    Debugger.Log("&&&&test%%%%   online kill top add kill add ~~~ " + Singleton<TempNetData>.Instance.topFightNum + " - " + Singleton<TempNetData>.Instance.topFightStartNum + " = " + addedKills);
                    Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killonlineover = Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killonlineover + addedKills;
                    Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killonline = Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killonline + addedKills;
                    Singleton<UserDataManager>.Instance.SaveArenaData();
                    Singleton<TempNetData>.Instance.topFightNum = Singleton<TempNetData>.Instance.topFightStartNum;
                }
                if (Singleton<TempNetData>.Instance.fightStartNum == -1) {
                    Debugger.Log("&&&&test%%%%   online kill init ~~~ " + nowHeroData.fightNum);
                    // Same -1 baseline rule, applied to the plain kill count.
                    Singleton<TempNetData>.Instance.fightStartNum = nowHeroData.fightNum;
                    Singleton<TempNetData>.Instance.fightNum = nowHeroData.fightNum;
                }
                else if (Singleton<TempNetData>.Instance.fightNum > Singleton<TempNetData>.Instance.fightStartNum)
                {
                    // Here the baseline moves up instead of the current value moving down. With
                    // start 3 and current 5, killonline gains 2 and the start becomes 5, so later
                    // packets add only newer kills.
                    Debugger.Log("&&&&test%%%%   online kill add ~~~ " + Singleton<TempNetData>.Instance.fightNum + " - " + Singleton<TempNetData>.Instance.fightStartNum + " = " + (Singleton<TempNetData>.Instance.fightNum - Singleton<TempNetData>.Instance.fightStartNum));
                    Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killonline = Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killonline + Singleton<TempNetData>.Instance.fightNum - Singleton<TempNetData>.Instance.fightStartNum;
                    Singleton<UserDataManager>.Instance.SaveArenaData();
                    Singleton<TempNetData>.Instance.fightStartNum = Singleton<TempNetData>.Instance.fightNum;
                }
                break;
            }
        }
        // A packet with no entry for this entityId is treated as the local player's death.
        if (!isPlayerFound) {
            Singleton<EnemyManager>.Instance.playPlayerDead();
        }
        // The countdown runs only while no slot machine is showing. Example: with currentReduce at
        // 1, this packet brings it to 0, it is refilled to 10 and the offer is checked.
        if (!Singleton<EnemyManager>.Instance.isShowingMachine) {
            currentReduce--;
            if (currentReduce == 0) {
                currentReduce = reduce;
                if (Singleton<EnemyManager>.Instance.getIsShowSlotMachine()) {
                    Singleton<SkillManager>.Instance.showSkill();
                }
            }
        }
        // The whole list is passed on, including this player's own entry, which createEnemy
        // ignores by userId.
        Singleton<EnemyManager>.Instance.onEnemyUpdate(nowHerosList);
    }
}
