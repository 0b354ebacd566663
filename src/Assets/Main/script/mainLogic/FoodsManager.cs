/**
 * 食物管理
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rectangle given as minimum and maximum x and y bounds.
/// </summary>
public class BlankData
{
    public float minx;
    public float maxx;
    public float miny;
    public float maxy;
}

public class FoodsManager : Singleton<FoodsManager>
{
    /// <summary>
    /// Object list from the previous network update. onUpdateObjs compares the new list against it
    /// to find ids that have gone.
    /// </summary>
    private List<Obj> _LastObjs;

    private int ExpNumber = 140;        //经验食物初始数量
    private int HPNumber = 30;          //血瓶食物初始数量
    /// <summary>
    /// Network foods keyed by server object id. Offline foods are tracked in m_pExpList and
    /// m_pHPList instead.
    /// </summary>
    private Dictionary<int, GameObject> m_FoodList = new Dictionary<int, GameObject>();          //存储食物列表
    private List<GameObject> m_pExpList = new List<GameObject>();           //存储经验列表            
    private List<GameObject> m_pHPList = new List<GameObject>();            //存储生命列表
    public float bgSize;              //地图大小

    private float crevice = 0.5f;           //食物边缘间隙
    /// <summary>
    /// Set by onStart. For example, with bgSize 40 and crevice 0.5 the range is -19.5 to 19.5.
    /// </summary>
    private float randomMin;                //食物块随机区域最小
    private float randomMax;                //食物块随机区域最大

    private float currentTime;              //当前时间
    private bool isInitFoods = false;


    //临时存储生成对象需要的实体
    private Vector3 tempVec = new Vector3(0f, 0.51f, 0f);
    /// <summary>
    /// Zero Euler angles, so every spawned food gets the identity local rotation.
    /// </summary>
    private Vector3 rotateVec = new Vector3(0f, 0, 0f);


    /// <summary>
    /// Seconds between offline top-ups in Update.
    /// </summary>
    private float updateTime = 10f;

    /// <summary>
    /// 初始化
    /// </summary>
    public void onStart()
    {
        //随机最大值。
        randomMin = -bgSize / 2 + crevice;
        // bgSize must be set before this runs, and this must run before getRandomAI, or the range
        // stays at zero.
        randomMax = bgSize / 2 - crevice;
    }

    /// <summary>
    /// 生成网络食物
    /// </summary>
    public void createObjects(List<Obj> objs)
    {
        // Keeps the list reference so the next onUpdateObjs treats it as the previous state.
        _LastObjs = objs;
        for (int i = 0, j = objs.Count; i < j; i++)
        {
            createObjects(objs[i]);
        }
    }
    public void createObjects(Obj obj)
    {
        // Server y maps to world z, while y stays at tempVec's fixed height. Types other than 1
        // and 2 create nothing and are not recorded.
        var type = obj.type;
        tempVec.x = obj.x;
        tempVec.z = obj.y;
        if (type == 1) //食物
        {
            var go = createExp(obj.id);
            go.transform.position = tempVec;
            // Indexer assignment adds the id or replaces the object already stored under it.
            m_FoodList[obj.id] = go;
        }
        else if (type == 2) //血瓶
        {
            var go = createHP(obj.id);
            go.transform.position = tempVec;
            m_FoodList[obj.id] = go;
        }
    }

    /// <summary>
    /// 随机经验值出生点
    /// </summary>
    public Vector3 getRandomAI()
    {
        // Float Random.Range includes both ends, and the height is fixed at 1.
        float x = Random.Range(randomMin, randomMax);
        float z = Random.Range(randomMin, randomMax);
        Vector3 pos = new Vector3(x, 1, z);
        return pos;
    }

    /// <summary>
    /// 逻辑线程更新对象
    /// </summary>
    public void onUpdateObjs(List<Obj> objs)
    {
        // Three passes run in turn: collect ids that were in the previous list but not in the new
        // one, update or create every current object, then destroy the collected ones. Example:
        // previous ids {1,2,3} and new ids {2,3,4} give 2 and 3 moved, 4 created and 1 destroyed.
        var needRemove = new List<int>();
        var newLen = objs.Count;
        if (_LastObjs != null)
        {
            for (int i = 0, j = _LastObjs.Count; i < j; i++)
            {
                var hasIt = false;
                for (int n = 0; n < newLen; n++)
                {
                    if (_LastObjs[i].id == objs[n].id)
                    {
                        hasIt = true;
                    }
                }
                if (!hasIt)
                {
                    needRemove.Add(_LastObjs[i].id);
                }
            }
        }

        _LastObjs = objs;
        for (int i = 0; i < newLen; i++)
        {
            var obj = objs[i];
            var name = obj.id;
            if (m_FoodList.ContainsKey(name))
            {
                var go = m_FoodList[name];
                // Unity's bool check is false for a destroyed object. The stale entry is dropped,
                // and since its key is gone the next update recreates the object.
                if (go)
                {
                    go.SetActive(true);
                    tempVec.x = obj.x;
                    tempVec.z = obj.y;
                    go.transform.position = tempVec;
                }
                else
                {
                    m_FoodList.Remove(name);
                }

            }
            else
            {
                createObjects(obj);
            }
        }

        // Removal runs last. The ContainsKey guard covers ids already dropped elsewhere, for
        // example by removeFood(GameObject).
        for (int i = 0, j = needRemove.Count; i < j; i++)
        {
            var name = needRemove[i];
            if (m_FoodList.ContainsKey(name))
            {
                GameObject.Destroy(m_FoodList[name]);
                m_FoodList.Remove(name);
            }
        }

    }

    private GameObject createExp(int name)
    {
        GameObject ob = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.Exp);
        ob.transform.parent = Singleton<GameValues>.Instance.ExpObjects.transform;
        // Naming the object with its numeric id lets removeFood(GameObject) parse the id back.
        ob.name = name.ToString();
        ob.transform.localRotation = Quaternion.Euler(rotateVec);
        return ob;
    }
    //创建血瓶食物
    private GameObject createHP(int name)
    {
        GameObject ob = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.HP);
        ob.transform.parent = Singleton<GameValues>.Instance.HPObjects.transform;
        ob.name = name.ToString();
        ob.transform.localRotation = Quaternion.Euler(rotateVec);
        return ob;
    }
    //创建经验食物
    private void createExp()
    {
        // Offline only. In network mode the server's object lists drive creation.
        if (Singleton<GameValues>.Instance.OnNet)////是联网模式，现在由联网模式下创建食物
            return;

        Vector2 block = new Vector2();
        // randomXY fills block with tile coordinates through ref and returns the world x and z.
        // The tile coordinates become the name "x,y".
        var returnv2 = Singleton<TileMapManager>.Instance.randomXY(ref block);
        Vector3 pos = new Vector3(returnv2.x, 0.5f, returnv2.y);

        GameObject ob = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.Exp);
        ob.transform.parent = Singleton<GameValues>.Instance.ExpObjects.transform;
        ob.transform.name = block.x + "," + block.y;
        ob.transform.position = pos;
        ob.transform.localRotation = Quaternion.Euler(rotateVec);
        // The count of this list is what doUpdate tops up toward ExpNumber.
        m_pExpList.Add(ob);
    }
    //创建血瓶食物
    private void createHP()
    {
        if (Singleton<GameValues>.Instance.OnNet)////是联网模式，现在由联网模式下创建食物
            return;

        Vector2 block = new Vector2();
        var returnv2 = Singleton<TileMapManager>.Instance.randomXY(ref block);
        Vector3 pos = new Vector3(returnv2.x, 0.5f, returnv2.y);

        GameObject ob = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.HP);
        ob.transform.parent = Singleton<GameValues>.Instance.HPObjects.transform;
        ob.transform.name = block.x + "," + block.y;
        ob.transform.position = pos;
        ob.transform.localRotation = Quaternion.Euler(rotateVec);
        // The count of this list is what doUpdate tops up toward HPNumber.
        m_pHPList.Add(ob);
    }

    public void removeFood(GameObject obj)
    {
        // Unity defers Destroy to the end of the frame, so obj.name can still be read below.
        GameObject.Destroy(obj);
        // Expects the numeric name set by createExp(int) or createHP(int). The offline "x,y" names
        // make int.Parse throw a FormatException.
        int id = int.Parse(obj.name);
        if (m_FoodList.ContainsKey(id))
        {
            m_FoodList.Remove(id);
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void reset()
    {
        NGUITools.DestroyChildren(Singleton<GameValues>.Instance.ExpObjects.transform);
        NGUITools.DestroyChildren(Singleton<GameValues>.Instance.HPObjects.transform);
        // Children are destroyed through the two parent transforms, so the lists only need
        // clearing, not per-item destruction.
        m_FoodList.Clear();
        m_pExpList.Clear();
        m_pHPList.Clear();
    }

    /// <summary>
    /// 移除食物，
    /// 碰撞墙体会调用
    /// </summary>
    /// <param name="type"></param>
    /// <param name="obj"></param>
    public void removeFood(EFoodType type, GameObject obj)
    {
        // Despite the name, the object is reused: its old tile record is erased, it moves to a new
        // random tile at its current height, it is renamed to that tile, and its BoxCollider is
        // enabled again.
        if (!obj) return;
        //把障碍记录擦除。
        Singleton<TileMapManager>.Instance.removeXY(obj.transform.position.x, obj.transform.position.z);

        //重生位置
        Vector2 block = new Vector2();
        var returnv2 = Singleton<TileMapManager>.Instance.randomXY(ref block);
        obj.transform.position = new Vector3(returnv2.x, obj.transform.position.y, returnv2.y);
        obj.transform.name = block.x + "," + block.y;

        var collider = obj.GetComponent<BoxCollider>();
        if (collider)
        {
            collider.enabled = true;
        }
    }
    public void initFoods()
    {
        // Existing offline foods are destroyed first, then ExpNumber (140) experience foods and
        // HPNumber (30) health foods are created. In network mode the creators return early, so
        // both lists stay empty.
        isInitFoods = true;

        for (int i = 0; i < m_pExpList.Count; i++)
        {
            if (m_pExpList[i] != null)
                Destroy(m_pExpList[i]);
        }

        for (int i = 0; i < m_pHPList.Count; i++)
        {
            if (m_pHPList[i] != null)
                Destroy(m_pHPList[i]);
        }

        m_pExpList.Clear();
        m_pHPList.Clear();

        for (int i = 0; i < ExpNumber; i++)
        {
            createExp();//创建经验食物
        }

        for (int i = 0; i < HPNumber; i++)
        {
            createHP();//创建血瓶食物
        }
    }

    public void Update()
    {
        if (Singleton<GameValues>.Instance.OnNet && Singleton<GameValues>.Instance.isUpdateNetFood)
            return;
        if (Singleton<GuideManager>.Instance.isInGuide)
        {
            //新手引导不播放
            return;
        }
        // currentTime starts at 0, so the first top-up happens once Time.time passes 10 seconds
        // and every 10 seconds after that.
        if (Time.time - currentTime > updateTime)
        {
            currentTime = Time.time;
            doUpdate();
        }
    }

    /// <summary>
    /// 帧更新
    /// </summary>
    private void doUpdate()
    {
        if (Singleton<GameValues>.Instance.OnNet && Singleton<GameValues>.Instance.isUpdateNetFood)
            return;

        if (Singleton<GuideManager>.Instance.isInGuide)
        {
            //新手引导不播放
            return;
        }
        // Besides repeating Update's network and guide checks, top-ups also require the player to
        // be in a game.
        if (!Singleton<TempNetData>.Instance.isInGame)
        {
            return;
        }

        //经验食物
        var expNewLen = m_pExpList.Count;
        // Creates only the shortfall. For example, 135 entries against a target of 140 creates 5.
        for (int i = expNewLen; i < ExpNumber; i++)
        {
            createExp();//创建经验食物
        }

        //血瓶食物
        var hpNewLen = m_pHPList.Count;
        for (int i = hpNewLen; i < HPNumber; i++)
        {
            createHP();//创建血瓶食物
        }
    }
}
