/*
 * Handles experience and HP food pickups for a player or monster through a trigger BoxCollider on
 * a child of that unit. check caches the parent's PlayerEvent, HPController and SkillController
 * plus this object's collider, and must run first, since OnTriggerEnter ignores every collider
 * while PlayerEvent is unset. Each pickup goes through eatExp or eatHP, which play the effect and
 * then either record the food for the network or apply the reward locally. In magnet mode
 * eatAnimation also flies a pooled copy of the food toward the unit.
 */
using UnityEngine;
using System.Collections;

//吃的判断，玩家和怪物都要吃
public class EatController : MonoBehaviour
{

    private PlayerEvent m_playerEvent;
    private HPController m_hpController;
    private BoxCollider m_boxCollider;

    /// <summary>
    /// Offline experience per pickup before the unit's replyExp multiplier; with replyExp 1.5 the
    /// player gains 1.5.
    /// </summary>
    private float eatexp = 1.0f;

    /// <summary>
    /// When true, pickups also play the fly-to-unit animation; setScale turns it on, and nothing
    /// here turns it off.
    /// </summary>
    public bool isMagnet;

    private Vector3 m_scaleInit = Vector3.zero;

    SkillController m_skillCtrl;

    public void check ()
    {
        checkTarget();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!m_playerEvent)
        {
            return;
        }
        if (!other.transform)
        {
            return;
        }
        // In the first game an exp pickup only destroys the food and advances the guide, giving no
        // experience; HP pickups are not covered by this branch.
        if (other.transform.tag == "Exp")
        {
            if (Singleton<UserDataManager>.Instance.getIsFirstGame())
            {
                Destroy(other.gameObject);
                Singleton<GuideManager>.Instance.eatExp();
                return;
            }
            if (!isMagnet)
            {
                eatExp(other.gameObject);
            }
            else
            {
                eatAnimation(other.gameObject, EEatType.EXP);
            }
        }
        if (other.transform.tag == "HP")
        {
            if (!isMagnet)
            {
                eatHP(other.gameObject);
            }
            else
            {
                eatAnimation(other.gameObject, EEatType.HP);
            }
        }
    }

    /// <summary>
    /// Multiplies the pickup box by the factor and switches on magnet mode. Needs checkTarget to
    /// have run, since that assigns m_boxCollider. Calls compound, so two calls with 2 give four
    /// times the size on each side.
    /// </summary>
    public void setScale(float scale)
    {
        isMagnet = true;
        m_boxCollider.size = m_boxCollider.size * scale;
    }

    private void eatAnimation(GameObject other,EEatType type)
    {
        Vector3 p = other.transform.position;

        string path = string.Empty;
        // The reward is applied at once here; the pooled copy fetched below is only visual.
        if (type == EEatType.EXP)
        {
            path = "prefab/Foods/Exp";
            eatExp(other);
        }
        else
        {
            path = "prefab/Foods/HP";
            eatHP(other);
        }

        GameObject eating =  Singleton<ObjectPool>.Instance.GetObjectByName(path);
        // The copy's collider is turned off so it cannot set off another pickup while it moves.
        eating.GetComponent<BoxCollider>().enabled = false;

        eating.transform.position = new Vector3(p.x, 0.6f, p.z);
        eating.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));

        TweenPosition tp = eating.AddComponent<TweenPosition>();

        // Eases along this curve over 0.15 s from the food's spot to the parent's position at
        // height 0.6, fading out over the same time; onEatFinish destroys it at 0.2 s, after both
        // tweens end.
        tp.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.3f), new Keyframe(1, 1));
        tp.from = new Vector3(p.x, 0.6f, p.z);
        tp.to = new Vector3(transform.parent.position.x, 0.6f, transform.parent.position.z);
        tp.duration = 0.15f;
        tp.style = UITweener.Style.Once;
        tp.PlayForward();

        TweenAlpha ta = eating.AddComponent<TweenAlpha>();
        ta.from = 1f;
        ta.to = 0f;
        ta.duration = 0.15f;
        ta.PlayForward();

        StartCoroutine(onEatFinish(eating));
    }

    IEnumerator onEatFinish(GameObject obj)
    {
        yield return new WaitForSeconds(0.2f);
        Destroy(obj);
    }

    private void eatExp(GameObject other)
    {
        // The effect and sound play on every pickup, including online pickups by non-player units,
        // which get no other handling.
        Singleton<PlayerEffect>.Instance.EatExp(transform.parent);

        if (Singleton<GameValues>.Instance.OnNet)
        {
            if (m_playerEvent.playerType == EPlayerType.Player)
            {
                if (Singleton<GameValues>.Instance.isUpdateNetFood)
                {
                    // The food id comes from the object name: a name such as "37" gives id 37,
                    // while a non-numeric name logs an error and the food stays in place.
                    string foodName = other.gameObject.name;
                    int foodId = 0;
                    bool isIdOk = int.TryParse(foodName, out foodId);
                    if (!isIdOk)
                    {
                        Singleton<TestManager>.Instance.showLog("error-----eatExp ====name ==="+foodName);
                        return;
                    }
                    // An exact x/z match with the last recorded pickup means this food was already
                    // reported, so it is skipped rather than overwriting the pending data.
                    if (Singleton<TempNetData>.Instance.eatObjX == other.transform.position.x && Singleton<TempNetData>.Instance.eatObjY == other.transform.position.z)
                    {
                        return;
                    }
                    Singleton<TempNetData>.Instance.eatObjId = foodId;
                    Singleton<TempNetData>.Instance.eatObjType = (int)EFoodType.Exp;
                    Singleton<TempNetData>.Instance.eatObjX = other.transform.position.x;
                    Singleton<TempNetData>.Instance.eatObjY = other.transform.position.z;
                    Singleton<FoodsManager>.Instance.removeFood(other.gameObject);
                }
                else
                {
                    // Without per-food ids, id 1 is stored and the food is removed by type.
                    Singleton<TempNetData>.Instance.eatObjId = 1;
                    Singleton<TempNetData>.Instance.eatObjType = (int)EFoodType.Exp;
                    Singleton<FoodsManager>.Instance.removeFood(EFoodType.Exp, other.gameObject);
                }
                
            }
        }
        else
        {
            Singleton<FoodsManager>.Instance.removeFood(EFoodType.Exp, other.gameObject);
            // Offline, the player gains experience through LevelManager, while any other unit adds
            // 10 to its SkillController totalCount instead.
            if (m_playerEvent.playerType == EPlayerType.Player)
            {
                Singleton<LevelManager>.Instance.addExp(eatexp * m_playerEvent.replyExp);
            }
            else
            {
                m_skillCtrl.totalCount += 10;
            }
        }
    }
    private void eatHP(GameObject other)
    {
        Singleton<PlayerEffect>.Instance.EatHP(transform.parent);

        if (Singleton<GameValues>.Instance.OnNet)
        {
            if (m_playerEvent.playerType == EPlayerType.Player)
            {
                if (Singleton<GameValues>.Instance.isUpdateNetFood)
                {
                    string foodName = other.gameObject.name;
                    int foodId = 0;
                    bool isIdOk = int.TryParse(foodName, out foodId);
                    if (!isIdOk)
                    {
                        Singleton<TestManager>.Instance.showLog("error-----eatHP ====name ==="+foodName);
                        return;
                    }
                    // Same duplicate guard as for exp pickups, keyed on the last recorded
                    // position.
                    if (Singleton<TempNetData>.Instance.eatObjX == other.transform.position.x && Singleton<TempNetData>.Instance.eatObjY == other.transform.position.z)
                    {
                        return;
                    }
                    Singleton<TempNetData>.Instance.eatObjId = foodId;
                    Singleton<TempNetData>.Instance.eatObjType = (int)EFoodType.HP;
                    Singleton<TempNetData>.Instance.eatObjX = other.transform.position.x;
                    Singleton<TempNetData>.Instance.eatObjY = other.transform.position.z;
                    Singleton<FoodsManager>.Instance.removeFood(other.gameObject);
                }
                else
                {
                    Singleton<TempNetData>.Instance.eatObjId = 1;
                    Singleton<TempNetData>.Instance.eatObjType = (int)EFoodType.HP;
                    Singleton<FoodsManager>.Instance.removeFood(EFoodType.HP, other.gameObject);
                }
            }
            
        }
        else
        {
            // Offline HP gain is 20 times replyHP, so replyHP 1.5 restores 30, capped at max HP by
            // HPController.
            transform.parent.GetComponent<HPController>().addHP(20 * m_playerEvent.replyHP);
            Singleton<FoodsManager>.Instance.removeFood(EFoodType.HP, other.gameObject);
        }
    }

    /// <summary>
    /// Applies eatExp after the same 0.2 s delay that onEatFinish uses.
    /// </summary>
    IEnumerator onEXPFinish(GameObject other)
    {
        yield return new WaitForSeconds(0.2f);
        eatExp(other);
    }
    IEnumerator onHPFinish(GameObject other)
    {
        yield return new WaitForSeconds(0.2f);
        eatHP(other);
    }

    private void checkTarget()
    {
        // All three components come from the parent, which is the unit itself; the collider is on
        // this child.
        m_playerEvent = transform.parent.GetComponent<PlayerEvent>();
        m_hpController = transform.parent.GetComponent<HPController>();
        m_skillCtrl = transform.parent.GetComponent<SkillController>();
        m_boxCollider = GetComponent<BoxCollider>();

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
