/*
 * Keeps one EnemyMove per remote hero, keyed by entityId, and drives the local player's
 * PlayerMove. createPlayer and createHttpEnemys build the initial scene from room data.
 * onEnemyUpdate then compares each packet's hero list with the previous one: it updates known
 * entities, creates new ones, and hides or drops those that vanished. Player queries return fixed
 * fallback values when no player object exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : Singleton<EnemyManager>
{
    /// <summary>
    /// Hero list from the previous packet, or the initial room list; it is used only to find which
    /// entityIds disappeared.
    /// </summary>
    private List<SocketHeroData> _LastHeros;

    /// <summary>
    /// Remote heroes by entityId, never including the local user's hero. Entries may point at
    /// destroyed objects, so readers test the component before use.
    /// </summary>
    private Dictionary<long, EnemyMove> enemyDic = new Dictionary<long, EnemyMove>();

    private Vector3 tempVec = new Vector3(0f, 1f, 0f);

    public GameObject _player;
    private PlayerMove _PlayerMove;

    /// <summary>
    /// Set when a slot-machine offer is granted. While it is set, getIsShowSlotMachine returns
    /// false and BattleManager pauses its countdown.
    /// </summary>
    public bool isShowingMachine = false;

    //create player by net http
    public GameObject createPlayer(SocketHeroData hero)
    {
        // The server's point y maps to world z; tempVec keeps y at 1.
        tempVec.x = hero.point.x;
        tempVec.z = hero.point.y;
        Singleton<SkillManager>.Instance.reset();
        _player = Singleton<GameValues>.Instance.createPlayerFromNet(tempVec, hero.nickName, hero.skinId);
        // PlayerMove is added and checked only when the object lacks one, while init runs on every
        // call.
        if (_player.GetComponent<PlayerMove>() == null)
        {
            _PlayerMove = _player.AddComponent<PlayerMove>();
            _PlayerMove.check();
        }
        _PlayerMove.init(hero);
        Debugger.Log("================================_PlayerMove init");
        return _player;
    }

    /// <summary>
    /// Returns false while an offer is already showing or when the player or its mover is missing.
    /// A true answer from PlayerMove sets isShowingMachine, so the next call returns false.
    /// </summary>
    public bool getIsShowSlotMachine() {
        if (isShowingMachine)
        {
            return false;
        }
        if (_PlayerMove == null)
        {
            Debugger.Log("getIsShowSlotMachine ----- _PlayerMove === null");
            return false;
        }
        if (Singleton<GameValues>.Instance.player == null) {
            return false;
        }
        bool temp = _PlayerMove.getIsShowSlotMachine();
        if (temp)
        {
            isShowingMachine = true;
        }
        return temp;
    }

    //create enemys by http
    public void createHttpEnemys(List<SocketHeroData> heros) {
    	// Stored as the baseline for the first onEnemyUpdate comparison.
    	_LastHeros = heros;
    	
    	int len = heros.Count;
    	for (int i = 0; i < len; i++)
    	{
    		createEnemy(heros[i]);
    	}
	}

    //create enmey
    public void createEnemy(SocketHeroData enemyData)
    {
        //if not self
        if(Singleton<TempNetData>.Instance.userId == enemyData.userId)
        {
            return;
        }
 
        //create enemy player
        GameObject playerObj = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");
        int skinId = enemyData.skinId;
        // Skin ids outside 1..16, such as 0 or 17, fall back to 1, and the corrected id is also
        // stored on PlayerEvent.
        if (skinId <= 0 || skinId > 16)
        {
            skinId = 1;
        }
        string path = "player/skin/pp" + skinId;

        GameObject ppObj = Singleton<ObjectPool>.Instance.GetObjectByName(path);
        // The skin child sits one unit below the body root and is renamed "pp".
        ppObj.transform.parent = playerObj.transform;
        ppObj.transform.localPosition = new Vector3(0f, -1f, 0f);
        ppObj.transform.name = "pp";

        PlayerEvent playerEvent = playerObj.GetComponent<PlayerEvent>();
        playerEvent.initBody();
        playerEvent.playerType = EPlayerType.eEnemy;
        playerEvent.skinId = skinId;
        playerObj.GetComponent<CheckController>().check();
        playerEvent.defence = 0f;
        playerEvent.setName(enemyData.nickName);
        playerEvent.initHP(enemyData.hp, enemyData.hpMax);

        // Parented under AIObjects and placed with the server's point y as world z.
        playerObj.transform.parent = Singleton<GameValues>.Instance.AIObjects.transform;
        tempVec.x = enemyData.point.x;
        tempVec.z = enemyData.point.y;
        playerObj.transform.position = tempVec;
        
        EnemyMove enemy = playerObj.transform.GetComponent<EnemyMove>();
        // A pooled object may already carry EnemyMove; check runs only on a newly added one.
        if (enemy == null)
        {
            enemy = playerObj.AddComponent<EnemyMove>();
            enemy.check();
        }

        enemy.entityId = enemyData.entityId;
 

        if (enemyData.skill != null) {
            enemy.lastSkillTime = enemyData.skill.skillTime;
        }

        // Dictionary.Add throws on a repeated key, so an entityId must not already be registered.
        // onEnemyUpdate calls this only for unknown ids, but createHttpEnemys passes every entry.
        enemyDic.Add(enemyData.entityId, enemy);

        //add skill buff
        if (enemyData.newSkilLDic != null && enemyData.newSkilLDic.Count > 0)
        {
            // Skills, buffs and babies are applied only when their collections are non-null and
            // non-empty.
            enemy.onCheckSkill(enemyData.newSkilLDic);
        }

        //add skill buff
        if (enemyData.buffs != null && enemyData.buffs.Count > 0)
        {
            enemy.updateBuffs(enemyData.buffs);
        }
        //add babys
        if (enemyData.babys != null && enemyData.babys.Count > 0)
        {
            enemy.updateBabys(enemyData.babys);
        }
    }

    //Update enemy by socket
    public void onEnemyUpdate(List<SocketHeroData> heros)
    {
        // A null list is ignored and leaves _LastHeros unchanged.
        if (heros == null)
        {
            return;
        }
        // Ids from the previous list that are missing from this one are collected before
        // _LastHeros is replaced. Example: last [1,2,3] and now [2,3,4] yields [1].
        List<long> deleteEnemyId = new List<long>();
        int nowLen = heros.Count;
        int lastLen = 0;
        if (_LastHeros != null) {
            lastLen = _LastHeros.Count;
            //查找消失的对象
            for (int i = 0; i < lastLen; i++)
            {
                bool isFindNowData = false;
                for (int j = 0; j < nowLen; j++)
                {
                    if (_LastHeros[i].entityId == heros[j].entityId)
                    {
                        isFindNowData = true;
                    }
                }
                if (!isFindNowData)
                {
                    deleteEnemyId.Add(_LastHeros[i].entityId);
                }
            }
        }
        _LastHeros = heros;

        // Known ids are reactivated and updated even if they were hidden earlier. Unknown ids are
        // created, and the local user's entry is dropped inside createEnemy.
        for (int i = 0; i < nowLen; i++)
        {
            SocketHeroData d = heros[i];

            if (enemyDic.ContainsKey(d.entityId))
            {
                EnemyMove enemy = enemyDic[d.entityId];
                if (enemy)
                {
                    enemy.gameObject.SetActive(true);
                    enemy.playerEvent.babyShow(true);
                    enemy.onNetUpdate(d);
                }
            }
            else {
                createEnemy(d);
            }
        }

        //删除无用对象
        lastLen = deleteEnemyId.Count;
        // Vanished heroes that are still alive are hidden with their babies and kept for reuse.
        // Dead ones and destroyed objects are removed from the dictionary.
        for (int i = 0; i < lastLen; i++)
        {
            long key = deleteEnemyId[i];
            if (enemyDic.ContainsKey(key))
            {
                EnemyMove enemy = enemyDic[key];
                if (enemy)
                {
                    if (enemy.playerEvent.getIsDead() == false)
                    {
                        enemy.playerEvent.babyShow(false);
                        enemy.gameObject.SetActive(false);
                    }
                    else {
                        enemyDic.Remove(key);
                    }
                }
                else {
                    enemyDic.Remove(key);
                }
            }
        }
    }

    //update by entityId
    public void onEnemyUpdateByEntityId(long entityId, SocketHeroData moveData)
    {
        // Single-entity variant: updates a known enemy, or creates one when the id is unknown.
        if (enemyDic.ContainsKey(entityId))
        {
            EnemyMove enemy = enemyDic[entityId];
            enemy.onNetUpdate(moveData);
        }
        else
        {
            createEnemy(moveData);
        }
    }

    public void onPlayerUpdate(SocketHeroData enemyMoveData)
    {
        // Applies only data whose userId is this user's.
        if (_player && Singleton<TempNetData>.Instance.userId == enemyMoveData.userId)
        {
            _PlayerMove.onPlayerUpdate(enemyMoveData);
        }
    }

    public void playPlayerDead() {
        if(_player)
        {
             _PlayerMove.playDead();
        }
    }

    /// <summary>
    /// With no player object this reports dead, which stops position sending in BattleManager.
    /// </summary>
    public bool getPlayerIsDead() {
        if (_player)
        {
            return _PlayerMove._playerEvent.getIsDead();
        }
        return true;
    }

    public float getPlayerMaxHP() {
        if (_player) {
            return _PlayerMove.getPlayerMaxHP();
        }
        // Fallback when no player object exists.
        return 100f;
    }

    public bool getIsMoving() {
        if (_player)
        {
            return _PlayerMove.getIsMoving();
        }
        return false;
    }

    public void Clear()
    {
        // Empties the dictionary without touching the GameObjects, and zeroes the shared
        // skillTime.
        enemyDic.Clear();
        Singleton<TempNetData>.Instance.skillTime = 0;
    }

    public List<GameObject> getAllEnemys() {
        List<GameObject> enemys = new List<GameObject>();
        foreach (KeyValuePair<long, EnemyMove> de in enemyDic)
        {
            // Skips entries whose object has been destroyed; hidden enemies are still included.
            if (de.Value) {
                enemys.Add(de.Value.gameObject);
            }
        }
        return enemys;
    }

    public GameObject getEnemyByEntityId(long entityID) {
        if (enemyDic.ContainsKey(entityID) && enemyDic[entityID]) {
            return enemyDic[entityID].gameObject;
        }
        return null;
    }
}
