/*
 * Holds monster templates grouped by strength and spawns pooled monsters on numbered spawn points
 * under the object tagged "Monster". updateMonsterList must fill the templates before
 * initMonsterData collects the points and places the first wave. Later, createNewMonster respawns
 * one monster of a given strength after two seconds. A point counts as free only while it has no
 * children, because each monster is parented to its point. monsterDead awards experience, may drop
 * a skill sphere and removes the monster from the live list; clear() empties the points and the
 * live list but keeps the templates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One monster template. MonsterController.setMonsterData reads the behaviour and combat fields,
/// and the manager uses skinId and HP when spawning.
/// </summary>
public class MonsterData
{
    public int id;                                        //ID
    public EMonsterType type;                            //怪物行为类型
    public int strength;                                //怪物强弱
    public int shootType;                                //1:一颗2:三颗 3 四颗
    public float shootTime;                                //射击速度
    public int skillType; //0:default 1:毒药 2:中毒酒 3:三元追踪 4:四元追踪 5:单体爆炸 6:动态三元 7:静态三元 8:单元大爆炸 9:动态五元 10:静态五元 11:动态包围 12:静态包围
    public float hit;                                    //伤害值
    public float arrowspeed;                            //子弹移动速度
    public float range;                                    //怪物活动范围
    public int skinId;                                    //怪物皮肤ID
    public float HP;                                    //怪物血量
    public float exp;                                    //怪物击杀后掉落的经验值
    public float normalPoint;
    public float unusualPoint;                            //概率 
    public float scale;                                //缩放比例
}
/**
 * 怪物管理类
 **/
public class MonsterManager : Singleton<MonsterManager>
{

    private List<MonsterData> m_monsterList = new List<MonsterData>();
    /// <summary>
    /// Templates keyed by strength, so spawns and respawns pick a random template of one level.
    /// </summary>
    private Dictionary<int, List<MonsterData>> m_monsterDic = new Dictionary<int, List<MonsterData>>();

    private List<Transform> monsterList = new List<Transform>();
    private Transform monsterNode;

    /** 普通 精英 boss 三种普通boss数量**/
    private int[] monsterNumList = {
		2,2,1,1,
	};

    private List<GameObject> m_monsterObjList = new List<GameObject>();

    /**
     * 怪物管理初始化
     **/
    public void MonsterInit()
    {
    }

    /**
     * 更新怪物列表
     **/
    public void updateMonsterList(List<MonsterData> _list)
    {
        // Each record is appended to its strength bucket; existing buckets are added to, not
        // replaced.
        m_monsterList = _list;
        for (var i = 0; i < m_monsterList.Count; i++)
        {
            if (!m_monsterDic.ContainsKey(m_monsterList[i].strength))
            {
                m_monsterDic.Add(m_monsterList[i].strength, new List<MonsterData>());
            }
            m_monsterDic[m_monsterList[i].strength].Add(m_monsterList[i]);
        }
    }



    public void initMonsterData()
    {
        // Without the tagged root nothing is spawned and an error is logged.
        GameObject monsterObj = GameObject.FindWithTag("Monster");
        if (monsterObj == null)
        {
            Debugger.LogError("==========monsterNode not found !!!");
            return;
        }
        monsterNode = monsterObj.transform;
        initMosterPosList();

        initMonster();
    }

    /**
     * 初始化怪物
     **/
    private void initMonster()
    {
        //-- 默认1-4级怪物
        if (monsterList.Count > 1)
        {
            // Runs only when more than one spawn point was found. Entry i of monsterNumList is the
            // count for strength i + 1: two of strength 1, two of strength 2 and one each of 3 and
            // 4, six in all if enough points are free. m_monsterDic needs keys 1 to 4, or the
            // lookup throws.
            for (int i = 0; i < monsterNumList.Length; i++)
            {
                int monsterNum = monsterNumList[i];
                for (var j = 0; j < monsterNum; j++)
                {
                    var monsterPos = getRandomMonsterNode();
                    if (monsterPos != null)
                    {
                        // Each template is picked uniformly within its bucket; once no point is
                        // free, the remaining spawns are skipped.
                        int ran = UnityEngine.Random.Range(0, m_monsterDic[i + 1].Count);
                        createMonsterByType(m_monsterDic[i + 1][ran], monsterPos);
                    }
                }
            }
        }
    }

    public void createNewMonster(int strength)
    {
        StartCoroutine(createNew(strength));
    }

    /**
     * 创建新怪物
     * 独享某个点
     * 默认等级1-4级怪物类型配置
     **/
    IEnumerator createNew(int strength)
    {
        // After the two-second delay, a full map drops the respawn instead of retrying.
        yield return new WaitForSeconds(2);
        var monsterPos = getRandomMonsterNode();
        if (monsterPos == null)
            yield break;
        var ran = UnityEngine.Random.Range(0, m_monsterDic[strength].Count);
        createMonsterByType(m_monsterDic[strength][ran], monsterPos);
    }

    /**
           * 获取地图上任意一个空点
           **/
    private Transform getRandomMonsterNode()
    {
        // Collects childless points and picks one uniformly, returning null when all are taken.
        List<Transform> tempList = new List<Transform>();
        for (var i = 0; i < monsterList.Count; i++)
        {
            if (monsterList[i].childCount == 0)
            {
                tempList.Add(monsterList[i]);
            }
        }
        if (tempList.Count == 0)
            return null;
        int listPos = UnityEngine.Random.Range(0, tempList.Count);
        return tempList[listPos];
    }
    /**
     * 初始化点列表
     **/
    private void initMosterPosList()
    {
        // Points are children named "1", "2" and so on, and collection stops at the first missing
        // number; with 1, 2, 3 and 5 only the first three are used.
        int idx = 1;
        Transform parentNode = monsterNode.Find(idx.ToString());
        while (parentNode != null)
        {
            monsterList.Add(parentNode);
            idx++;
            parentNode = monsterNode.Find(idx.ToString());
        }
    }
    /**
     * 根据怪物类型创建怪物
     **/
    private void createMonsterByType(MonsterData data, Transform parent)
    {
        //玩家[克隆]
        GameObject player = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");

        // skinId picks the model prefab under monster/mm.
        int monsterId = data.skinId;

        string path = "monster/mm" + monsterId;
        //3D模型资源[克隆]
        GameObject monster = Singleton<ObjectPool>.Instance.GetObjectByName(path);
        monster.transform.parent = player.transform;
        // Named "pp" because MonsterController finds its model by that child name.
        monster.transform.name = "pp";

        //设置玩家事件的怪物类型和皮肤编号
        PlayerEvent pe = player.GetComponent<PlayerEvent>();
        pe.initBody();
        pe.playerType = EPlayerType.eMonster;
        pe.skinId = monsterId;

        //--初始化角色技能事件
        var curMc = player.AddComponent<MonsterController>();

        //--初始化角色状态检测器
        player.GetComponent<CheckController>().check();

        pe.defence = 0;
        pe.setHP(data.HP);
        pe.setName(Singleton<GameValues>.Instance.getRandomName());

        // Parenting to the point marks it as taken for getRandomMonsterNode.
        player.transform.parent = parent;

        // setMonsterData runs before positioning and updateStartPosition after it, so the home
        // point is the spawn point at height 1.
        curMc.setMonsterData(data);

        Vector2 pos = Singleton<GameValues>.Instance.randomPosition();

        player.transform.position = new Vector3(parent.position.x, 1, parent.position.z);

        curMc.updateStartPosition();

        m_monsterObjList.Add(player);
    }

    public void monsterDead(MonsterController mc)
    {
        if (Singleton<GameValues>.Instance.OnNet)
        {
            // Online, the full exp is stored in TempNetData; offline, half is added, so 30 exp
            // gives 15.
            Singleton<TempNetData>.Instance.incExp = mc.getExp();
        }
        else
        {
            Singleton<LevelManager>.Instance.addExp(mc.getExp() / 2.0f);
        }
        if (Singleton<GameValues>.Instance.m_skillController == null)
            return;
        // The rare roll comes first, and the normal roll happens only when it misses. With
        // unusualPoint 0.1 and normalPoint 0.5, the chances are 10% rare and 45% normal.
        float stone = UnityEngine.Random.Range(0.0f, 1.0f);
        if (stone < mc.getUnusualPoint())
        {
            UnityEngine.Debug.Log("爆出了稀有技能");
            int skillid = Singleton<GameValues>.Instance.m_skillController.getMonsterV2();
            createSkill(skillid, mc.transform.position);
        }
        else
        {
            float ston = UnityEngine.Random.Range(0.0f, 1.0f);
            if (ston < mc.getNormalPoint())
            {
                Debugger.Log("爆出了普通技能");
                int skillid = Singleton<GameValues>.Instance.m_skillController.getMonsterV1();
                createSkill(skillid, mc.transform.position);
            }
        }
        if (m_monsterObjList.Contains(mc.gameObject))
        {
            m_monsterObjList.Remove(mc.gameObject);
        }
    }

    /**
     * 创建技能球
     **/
    private void createSkill(int skillid, Vector3 position)
    {
        // The pooled sphere is put on the ground at y 0 under BabyObjects, with scale and rotation
        // reset, and then given its skill ID.
        GameObject skillSphere = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/monsterSkill");
        skillSphere.transform.parent = Singleton<GameValues>.Instance.BabyObjects.transform;
        skillSphere.transform.position = new Vector3(position.x, 0, position.z);
        skillSphere.transform.localScale = Vector3.one;
        skillSphere.transform.localRotation = Quaternion.identity;
        skillSphere.GetComponent<MonsterSkillController>().setSkillID(skillid);

    }

    public List<GameObject> getMonsterObjects()
    {
        // Returns the live list itself, so changes made by callers affect this manager.
        return m_monsterObjList;
    }

    /**
     * 一局结束：清掉怪物点和怪物列表
     **/
    public void clear()
    {
        // m_monsterDic keeps its templates.
        monsterList.Clear();
        m_monsterObjList.Clear();
    }
}
