/*
 * Controls one arena character: joystick movement, animation choice, body scaling, knockback, wall
 * jumps, orbiting shields and shurikens, pets, and death with score recording. check() caches
 * children and components and resets attack stats, and initBody() fills m_bodyctrl; Start needs
 * both, because it plays an animation through char01 and attaches an effect under
 * m_bodyctrl.EffectMask. For the local player (eSelf) the EasyJoystick move events move the
 * transform, clamp it to the map and drive setIsMoving, show and checkAnimation. Shared flags such
 * as isDead, isJump, isHitted and isMoving gate these paths. Death runs playFellGround, then
 * dead() fades pp, then onDeadFinish saves scores and opens the game-over UI or removes the AI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerEvent : MonoBehaviour
{
    /// <summary>
    /// Height that every joystick step writes back into the local y, and that modifyPosition and
    /// createNail use for world y.
    /// </summary>
    public const float playerY = 1f;

    public EPlayerType playerType;

    /// <summary>
    /// Child transform named "pp", found in check() or lazily in setPlayerScale; it is scaled,
    /// lowered, turned on death and faded out by dead().
    /// </summary>
    Transform pp;
    /// <summary>
    /// First Animation under pp, set only in check(); every play3DAnimation call goes through it,
    /// so it must be set before Start runs.
    /// </summary>
    Animation char01;

    /// <summary>
    /// Local y of the "HP" and "name" children, captured in check(); setPlayerScale multiplies them
    /// by the arrow scale ratio so the bar and label move with the body.
    /// </summary>
    float HPStartY;
    float nameStartY;
    /// <summary>
    /// Base scale of pp; setPlayerScale multiplies it by the clamped scale.
    /// </summary>
    public float ppScaleInit = 1f;

    /// <summary>
    /// Last name built by changePlayerState; it is only stored.
    /// </summary>
    private string _playerAniName = string.Empty;

    public Transform rotateDun;
    public Transform rotateSh;
    public HPController m_hpController;
    public ArrowEvent m_arrowEvent;
    public SkillController m_skillController;
    public BodyController m_bodyctrl;
    public GameObject staticdun;
    /// <summary>
    /// Refilled in show and arrowshow on each call, so children added later are faded as well.
    /// </summary>
    SpriteRenderer[] renderDic;

    GameObject moveJoy;
    GameObject arrowJoy;
    /// <summary>
    /// Set by setThroughWall; while true, entering a "Wall" trigger starts a jump.
    /// </summary>
    bool throughWall = false;
    /// <summary>
    /// True while the jump coroutine runs; joystick moves and new wall jumps are ignored meanwhile.
    /// </summary>
    public bool isJump = false;

    EJoyType joyType;

    /// <summary>
    /// Angle from the last Hitted call; playFellGround turns pp to its y plus 90.
    /// </summary>
    public Vector3 hittedAngle = Vector3.zero;

    int exp = 0;
    /// <summary>
    /// Holds the last value passed to setHP or initHP.
    /// </summary>
    float hp = 0;

    //移动速度
    public float SpeedInit = 0;
    //起始移动速度
    public float SpeedInit2 = 0;
	
	/// <summary>
	/// Every arrow type passed to changeArrow, in call order, repeats included.
	/// </summary>
	private List<ESkillType> m_skillList = new List<ESkillType>();
	
	/// <summary>
	/// Shield objects parented under rotateDun by getShield.
	/// </summary>
	private List<GameObject> m_shield = new List<GameObject>();
    /// <summary>
    /// Shuriken objects under rotateSh; its Count is both the cap check and the slot index in
    /// getShuriken.
    /// </summary>
    private List<GameObject> m_shuriken = new List<GameObject>();

    /// <summary>
    /// Changed only by setIsMoving; show compares against it before it changes.
    /// </summary>
    public bool isMoving = false; //判断是否是移动状态
    /// <summary>
    /// Set by arrowshow; while true, show(false) does not hide the local player.
    /// </summary>
    public bool isArrowMoving = false;
    //摇杆移动的方向
    private float lastX;
    /// <summary>
    /// lastX and lastY form the unit vector of the last non-zero joystick step; FixedUpdate keeps
    /// drifting along it under Special_ADHD.
    /// </summary>
    private float lastY;
    /// <summary>
    /// Position before the latest joystick step, used to get the step's direction.
    /// </summary>
    private Vector3 currentPosition;

    private int skateIndex = 0;
    private float skateX;
    private float skateY;
    private Vector3 lastHittedAngle; //保存最后受击角度
    private bool canPlayRunSound = true; //检测是否可播放走路脚步声

    private float hittedInterval = 0.3f; //受击时间间隔 (武器受击)
    private float hittedTime = 0f; //保存上一次受击的时间

    /// <summary>
    /// True for the whole back() knockback; Hitted ignores new hits and walls start no jump while
    /// it is set.
    /// </summary>
    private bool isHitted;
    
    /// <summary>
    /// Root x scale captured in check().
    /// </summary>
    public float playerScaleInit;
    public bool isDead = false;

    /// <summary>
    /// Effect instance from createWudi; getIsWudi is true exactly while it is non-null.
    /// </summary>
    private GameObject wudiObj = null;

    /// <summary>
    /// Number of shields added by getShield, from 0 to 2.
    /// </summary>
    private int shieldCount = 0;
    private int ShurikenCount = 0;

    /// <summary>
    /// The first non-zero start time passed to getShield or getShuriken is kept, and later values
    /// are ignored; getStartAngle derives the shared rotation from it.
    /// </summary>
    private long shieldStartTime = 0L;
    private long shurikenStartTime = 0L;

    # region 新皮肤表现
    /// <summary>
    /// Appended to the animation name in changePlayerState and matched against config ids in
    /// initSkinData.
    /// </summary>
    public int skinId = 1; //皮肤id，默认为1
    /// <summary>
    /// True while the move joystick is released; checkAnimation combines it with
    /// m_arrowEvent.istouchEnd.
    /// </summary>
    private bool isTouchEnd = true;
    /// <summary>
    /// Pets created or registered for this player; the baby* methods fan out to them and
    /// playFellGround destroys them.
    /// </summary>
    private List<Transform> m_babyList = new List<Transform>();
    #endregion

    private bool staticdunshow = true;

    /// <summary>
    /// TYPE_END, set in check(), means no special arrow has been chosen.
    /// </summary>
    public ESkillType arrowType;
    /// <summary>
    /// Prefab path of this player's arrow; changeArrow replaces it with Utils.getArrowPath of the
    /// new type.
    /// </summary>
    public string arrowPath = "prefab/arrow/arrow";
    public static string arrowDefaultPath = "prefab/arrow/arrow";

    BoxCollider boxcollider;
    BoxCollider boxcollider1;
 
    /// <summary>
    /// Base collider sizes; setPlayerScale multiplies them by the clamped scale.
    /// </summary>
    Vector3 boxSize = new Vector3(0.8f, 1f, 0.8f);
    Vector3 box1Size = new Vector3(0.8f, 1f, 0.8f);
    #region 技能数值

    public static float defenceInit = 0; //防御初始值

    //初始属性
    public float baseHit; //攻击力
    public float baseDistance; //移动距离
    public float baseDefence; //防御能力
    public float baseHitInter; //攻速
    public float baseHitSpeed; //弹速

    //当前属性
    public float hit;
    public float distance;
    public float defence;
    public float hitInter;
    public float hitSpeed;

    public bool arrowThroughWall = false; //箭是否可以穿墙
    public int reboundCount = 0; //弹反次数
    public bool staticMiss = false; //静止技能

    public float critRate = 0; //暴击率
    public float vampireRatio = 0; //吸血比例
    public float reboundHitRatio = 0; //反弹伤害比例
    public bool leveluphpmax = false; //是否升级时是否升级生命上限
    public float replyHP = 1f; //血值倍率
    public float replyExp = 1f;//经验倍率
    public float defenceRatio = 1f; //防御值倍率
    public float repel = 1f; //击退倍率
    public float arrowScale = 1f ; //箭的大小倍率
    public float hitted = 1f; //受伤害倍率
    public float nailRatio = 1f; //钉子生成倍率
    public float chanllengeRatio = 1f; //挑战赛分数倍率
    
    /// <summary>
    /// These static Init values seed both the base and the current stats in check(), so any earlier
    /// stat change is overwritten there.
    /// </summary>
    public static float HitInterInit = 0.5f; //攻速初始值
    public static float hitSpeedInit = 30f; //弹速初始值
    /// <summary>
    /// When true, movement drops a nail after each 0.7 units travelled.
    /// </summary>
    public bool nail;
    public static float distanceInit = 6f; //移动距离初始值
    public static float hitInit = 25f; //攻击力初始值
    public float speedScale = 1f;

    /// <summary>
    /// Scale after the mushroom factors and the 1.7 cap, written by setPlayerScale.
    /// </summary>
    public float playerCurrentScale = 1;
    public static float hittedInit = 1f; //受伤害倍率初始值
    /// <summary>
    /// Set to 1 by resetAllArrowsAttributes, then to Change_Radial's value1 when that arrow is
    /// chosen.
    /// </summary>
    public float radialTime;
    public ESkillType arrowImageType;

    /// <summary>
    /// Point where the last 0.7-unit distance check passed; it starts at the origin, so the first
    /// move far from it drops a nail at once.
    /// </summary>
    private Vector3 nailCurrentPosition;

    /// <summary>
    /// Applies the skin config row whose id equals skinId: max HP becomes the row's hp times 25 (hp
    /// 4 gives 100), and a non-empty skillIds is parsed as one integer skill id and granted as
    /// eMonster unless already current.
    /// </summary>
    void initSkinData()
    {
        // Any learned skill skips all skin setup, both HP and the skin skill.
        if (m_skillController.m_learnSkillList.Count > 0)
            return;

        List<SkinItemConfig> itemList = Singleton<ConditionManager>.Instance.getSkinConfigItem();
        foreach (SkinItemConfig item in itemList)
        {
            if (skinId == item.id)
            {
                float tempHp = item.hp * 25;
                m_hpController.setMaxHP(tempHp);
                if (item.skillIds != string.Empty)
                {
                    // skillIds must hold exactly one integer; int.Parse throws on anything else.
                    int tempId = int.Parse(item.skillIds);
                    // initSkillNumber is raised even when the skill is already current and the
                    // grant below is skipped.
                    m_skillController.initSkillNumber += 1;
                    if (m_skillController.m_currentSkillList.ContainsKey(tempId) == false)
                    {
                        m_skillController.switchSkillType(tempId, ELearnSkillType.eMonster);
                    }
                }
                // Only the first row with a matching id is applied.
                break;
            }
        }
    }


    #endregion

    /// <summary>
    /// Start runs once per component, so the joystick handlers are added once, only for eSelf;
    /// enemies skip skin setup.
    /// </summary>
    void Start()
    {
        if (playerType == EPlayerType.eSelf)
        {
            EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }
        // Needs char01, which only check() sets.
        play3DAnimation("stand1");
        
        // Needs m_bodyctrl, set by initBody or through the public field.
        createRunBubble();
        if (playerType != EPlayerType.eEnemy)
        {
            initSkinData();
        }
    }

    /// <summary>
    /// Must run before Start; it assumes children named "HP", "name" and "pp", and dereferences the
    /// first two without a null check.
    /// </summary>
    public void check()
    {
        moveJoy = Singleton<GameValues>.Instance.moveJoy;
        arrowJoy = Singleton<GameValues>.Instance.arrowJoy;

        currentPosition = transform.localPosition;
        // Captured at the unscaled size; setPlayerScale multiplies these start values, so calling
        // it again does not compound.
        HPStartY = transform.Find("HP").localPosition.y;
        nameStartY = transform.Find("name").localPosition.y;

        pp = transform.Find("pp");
        char01 = pp.GetComponentInChildren<Animation>();
        rotateDun = transform.Find("rotateDun");
        rotateSh = transform.Find("rotateSh");
        renderDic = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        m_hpController = GetComponent<HPController>();
        m_arrowEvent = GetComponent<ArrowEvent>();
        m_skillController = GetComponent<SkillController>();

        playerScaleInit = this.transform.localScale.x;

        arrowType = ESkillType.TYPE_END;
        arrowImageType = ESkillType.TYPE_END;


        // Current and base stats both restart from the statics here.
        hit = hitInit;
        distance = distanceInit;
        defence = defenceInit;
        hitInter = HitInterInit;
        hitSpeed = hitSpeedInit;

        baseHit = hitInit;
        baseDistance = distanceInit;
        baseDefence = defenceInit;
        baseHitInter = HitInterInit;
        baseHitSpeed = hitSpeedInit;

        isDead = false;

        // Offline local players get the effect for 3 seconds; online players get it through
        // updateWudi.
        if (Singleton<GameValues>.Instance.OnNet == false && playerType == EPlayerType.eSelf)
        {
            createWudi();
            // Invoke looks the method up by name, so renaming removeWudi stops this timer without
            // any error.
            Invoke("removeWudi", 3);
        }
    }

    public void initBody()
    {
        m_bodyctrl = transform.Find("pp").GetComponent<BodyController>();
    }

    /// <summary>
    /// Ignores triggers once dead; handles the local player's skill pickups and wall jumps while
    /// throughWall is on.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (isDead)
            return;

        //判断吃到技能
        if (playerType == EPlayerType.eSelf)
        {
            if (other.tag == "Skill")
            {
                MonsterSkillController skill = other.GetComponent<MonsterSkillController>();
                int type = skill.getSkillID();
                Debugger.Log("吃到爆出的技能 " + (ESkillType)type);
                // The pickup goes to the controller held by GameValues, not to this object's
                // m_skillController.
                Singleton<GameValues>.Instance.m_skillController.switchSkillType(type, ELearnSkillType.eMonster);
                // Destroy only takes effect at the end of the frame, so the collider is turned off
                // first to stop a second pickup in the meantime.
                other.GetComponent<BoxCollider>().enabled = false;
                Destroy(other.gameObject);
            }
        }

        if ((throughWall == true) && (other.CompareTag("Wall")))
        {
            // A jump or knockback already moving the player blocks a new jump.
            if (isJump)
                return;

            if (isHitted)
                return;

            isJump = true;
            float wallz = other.transform.localEulerAngles.z;
            // Adding 360 and taking % 180 folds the wall's z angle into 0 to 180 for angles above
            // -360, so walls half a turn apart count as one: -30 becomes 150 and 200 becomes 20.
            wallz += 360;
            wallz %= 180;
            StartCoroutine(jump(wallz));
        }
    }

    /// <summary>
    /// Moves the player through a wall in 16 steps 0.01 s apart, then restores the starting height
    /// and clears isJump.
    /// </summary>
    IEnumerator jump(float wallz)
    {
        float height = transform.localPosition.y;

        //图片旋转垂直时
        float x = Mathf.Cos(wallz * Mathf.PI / 180);
        // (x, y) runs along the wall's line in the xz plane; the line is y = tan·x with tan =
        // tan(90 - wallz).
        float y = -Mathf.Sin(wallz * Mathf.PI / 180);
        float tan = Mathf.Tan((90 - wallz) * Mathf.PI / 180);

        //图片旋转水平时
        if (Mathf.Abs(wallz) < 0.01f || Mathf.Abs(wallz - 180) < 0.01f)
        {
            // At 0 or 180 the tangent of 90 degrees is unusable, so a large slope stands in for
            // it.
            tan = 10000;
        }

        
        float result = tan * joyX;
        // Picks which side of the line the last joystick direction lies on. At wallz 90, x = 0, y
        // = -1 and result = 0; pushing up (joyY > 0) flips the step to +z, so the player jumps
        // where the stick points.
        if (joyY > result)
        {
            x = -x;
            y = -y;
        }

        // m_bodyctrl must be set; the trail is optional and shown only during the jump.
        if (m_bodyctrl.TrailMask)
            m_bodyctrl.TrailMask.SetActive(true);
        int fps = 16;
        for (int i = 1; i <= fps; i++)
        {
            yield return new WaitForSeconds(0.01f);
            // The sine argument climbs from 11.25 to 180 degrees and peaks at step 8; there sin is
            // 1.3, del 0.39 and the local step 0.273 units.
            float sin = Mathf.Sin(i / (fps / 2f) * 90 * Mathf.PI / 180) + 0.3f;
            float del = 0.3f * sin;
            // Each step is skipped while the object is inactive.
            if (gameObject != null && gameObject.activeSelf) 
                transform.Translate(new Vector3(x, 0, y) * del * 0.7f);
        }
        if(gameObject != null && gameObject.activeSelf)
            transform.localPosition = new Vector3(transform.localPosition.x, height, transform.localPosition.z);
        // Cleared even when the object went inactive, so later jumps are not blocked.
        isJump = false;
        if (gameObject != null && gameObject.activeSelf && m_bodyctrl.TrailMask)
            m_bodyctrl.TrailMask.SetActive(false);
        yield return null;
    }

    void removeWudi()
    {
        // Reached 3 s after check() for offline local players; does nothing if updateWudi already
        // removed the effect.
        if (wudiObj)
            Destroy(wudiObj);
    }

    /// <summary>
    /// Renames both the GameObject and the text of the "name" child.
    /// </summary>
    public void setName(string name)
    {
        transform.name = name;
        transform.Find("name").GetComponent<TextMesh>().text = name;
    }

    /// <summary>
    /// Writes the same value to both speed fields; joystick movement itself uses moveSpeed.
    /// </summary>
    public void setSpeed(float _speed)
    {
        SpeedInit = _speed;
        SpeedInit2 = _speed;
    }

    /// <summary>
    /// Fetches missing components first, so it can run before check(); HPStartY and nameStartY stay
    /// 0 until check() has run.
    /// </summary>
    public void setPlayerScale(float scale)
    {
        if (m_skillController == null)
        {
            m_skillController = GetComponent<SkillController>();
        }

        if (pp == null)
        {
            pp = transform.Find("pp");
        }

        if (m_arrowEvent == null)
        {
            m_arrowEvent = GetComponent<ArrowEvent>();
        }

        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.ArenaHeigh_MagicMushroom))
        {
            // Each mushroom skill that is present multiplies the scale by its value1; they stack.
            scale = scale * m_skillController.m_currentSkillList[(int)ESkillType.ArenaHeigh_MagicMushroom].value1;
        }
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.ArenaHeigh_SmallMushroom))
        {
            scale = scale * m_skillController.m_currentSkillList[(int)ESkillType.ArenaHeigh_SmallMushroom].value1;
        }

        // Only an upper bound is applied: 1.2 with a factor of 1.5 gives 1.8, clamped to 1.7;
        // small values pass unchanged.
        if (scale > 1.7f)
        {
            scale = 1.7f;
        }

        playerCurrentScale = scale;
        m_arrowEvent.setScaleRatio(scale);

        if (pp != null)
        {
            pp.localScale = Vector3.one * ppScaleInit * scale;
            // Lowers pp by half the extra scale: scale 1.7 gives y -1.35, scale 1 gives -1.
            pp.localPosition = new Vector3(pp.localPosition.x, -1 - (scale - 1) / 2, pp.localPosition.z);
        }

        Transform hp = transform.Find("HP");
        if (hp != null)
        {
            // Uses m_arrowEvent.scaleRatio as set just above, not scale directly.
            hp.localPosition = new Vector3(hp.localPosition.x, HPStartY * m_arrowEvent.scaleRatio, hp.localPosition.z);
        }

        Transform namee = transform.Find("name");
        if (namee != null)
        {
            namee.localPosition = new Vector3(namee.localPosition.x, nameStartY * m_arrowEvent.scaleRatio, namee.localPosition.z);
        }
        // Needs children "box_blankground" and "box_obstacle" with BoxColliders.
        GetComponent<BoxCollider>().size = boxSize * scale;
        transform.Find("box_blankground").GetComponent<BoxCollider>().size = box1Size * scale;
        transform.Find("box_obstacle").GetComponent<BoxCollider>().size = box1Size * scale;

        //更新所有箭的外形
        m_arrowEvent.updateArrow();
    }

    /// <summary>
    /// Compounds 2% each call and writes the result to the shared move joystick, whatever
    /// playerType is.
    /// </summary>
    public void slowCurrentSpeed()
    {
        moveSpeed *= 0.98f;
        ((EasyJoystick)Singleton<GameValues>.Instance.moveJoy.GetComponent(typeof(EasyJoystick))).speed = Vector2.one * moveSpeed;
    }

    /// <summary>
    /// Recomputes from moveSpeedBase, so calls do not compound: base 5 at level 3 gives 5 × 0.98² =
    /// 4.802; level 0 or 1 keeps the base.
    /// </summary>
    public void updateSpeed()
    {
        moveSpeed = moveSpeedBase;
        int level = m_skillController.level;
        for (int i = 1; i < level; i++)
        {
            moveSpeed *= 0.98f;
        }
        // Only the local player pushes its speed to the joystick.
        if (playerType == EPlayerType.eSelf)
            ((EasyJoystick)Singleton<GameValues>.Instance.moveJoy.GetComponent(typeof(EasyJoystick))).speed = Vector2.one * moveSpeed;
    }

    /// <summary>
    /// Step speed for joystick moves and for the FixedUpdate drift.
    /// </summary>
    public float moveSpeed = 5f;
    public float moveSpeedBase = 5f;

    /// <summary>
    /// 360 minus Utils.getAngle of the last step's x and z; starts at 90.
    /// </summary>
    public float lastMoveAngle = 90f;

    /// <summary>
    /// Sets max and current HP to the same value; initHP sets them separately.
    /// </summary>
    public void setHP(float _hp)
    {
        hp = _hp;

        GetComponent<HPController>().MaxHP = hp;
        GetComponent<HPController>().setHP(hp);
    }

    public void initHP(float _hp, float _hpMax)
    {
        hp = _hp;

        GetComponent<HPController>().MaxHP = _hpMax;
        GetComponent<HPController>().setHP(hp);
    }

    /// <summary>
    /// Acts only on a change, so the staticdun effects run once per start or stop.
    /// </summary>
    public void setIsMoving(bool _ismove)
    {
        if (isMoving == _ismove)
            return;
        if (_ismove == false)
        {
            if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Special_StaticDefenceUp))
            {
                m_skillController.updateBaseAttributes();
                // Runs after updateBaseAttributes and multiplies hitted by value1 each time the
                // player stops.
                hitted *= m_skillController.m_currentSkillList[(int)ESkillType.Special_StaticDefenceUp].value1;
                staticdunshow = true;
                staticdun.SetActive(true);
            }
            // show() returns early when isMoving already equals its argument, so it must be called
            // before isMoving changes below.
            show(false);
        }
        else
        {
            if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Special_StaticDefenceUp))
            {
                m_skillController.updateBaseAttributes();
                staticdunshow = false;
                staticdun.SetActive(false);
            }
            show(true);
        }
        isMoving = _ismove;
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Removing a handler that is no longer attached does nothing, so OnDestroy after OnDisable has
    /// no further effect.
    /// </summary>
    void OnDisable()
    {
        if (playerType == EPlayerType.eSelf)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
        }
    }

    void OnDestroy()
    {
        if (playerType == EPlayerType.eSelf)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
        }
    }

    /// <summary>
    /// Only events from the joystick named "MoveJoy" count; the touch flag updates even when dead,
    /// before the dead check.
    /// </summary>
    void On_JoystickMoveEnd(MovingJoystick move)
    {
        if (move.joystickName == "MoveJoy")
        {
            isTouchEnd = true;
            if (isDead)
                return;
            checkAnimation();
            setIsMoving(false);
        }
    }


    /// <summary>
    /// Last move axis; jump() reads it to pick a side of the wall.
    /// </summary>
    float joyX = 0f;
    float joyY = 0f;
    /// <summary>
    /// For each move event: translate in local space by axis × deltaTime × moveSpeed, force the
    /// height, clamp to the map, then update moving state, angle, nails, drift direction and pets.
    /// Axis (1, 0), deltaTime 0.02 and speed 5 give a 0.1-unit step.
    /// </summary>
    void On_JoystickMove(MovingJoystick move)
    {
        if (move.joystickName == "MoveJoy")
        {
            if (isDead)
                return;
            // Joystick input is ignored while a jump moves the player.
            if (isJump)
                return;
            
            joyX = move.joystickAxis.x;
            joyY = move.joystickAxis.y;
            playRunSound();
            currentPosition = transform.localPosition;
            transform.Translate(new Vector3(move.joystickAxis.x, 0, move.joystickAxis.y) * Time.deltaTime * moveSpeed);
            transform.localPosition = new Vector3(transform.localPosition.x, playerY, transform.localPosition.z);
            // Clamps in world space after the local move; modifyPosition also resets world y on
            // any axis it clamps.
            modifyPosition();

            setIsMoving(true);
            show(true);
            float x = transform.localPosition.x - currentPosition.x;
            float z = transform.localPosition.z - currentPosition.z;
            lastMoveAngle = 360 - Utils.getAngle(x, z);
            // Offline only; updateNailAndBubble runs the same check on world positions without
            // this condition.
            if (Singleton<GameValues>.Instance.OnNet == false)
            {
                float x1 = transform.localPosition.x - nailCurrentPosition.x;
                float z1 = transform.localPosition.z - nailCurrentPosition.z;
                // 0.7 units from the last mark, the mark moves here, and a nail is dropped only
                // when nail is set.
                if (Mathf.Sqrt(x1 * x1 + z1 * z1) > 0.7f)
                {
                    nailCurrentPosition = transform.localPosition;
                    if (nail)
                    {
                        createNail();
                    }
                }
            }

            // A zero step, such as one held at the map edge, keeps the previous direction and
            // avoids dividing by zero.
            if (x != 0 || z != 0)
            {
                lastX = x / Mathf.Sqrt(x * x + z * z);
                lastY = z / Mathf.Sqrt(x * x + z * z);
            }
            // Pets receive OnMove after the player has moved and been clamped.
            babyMove();
        }
    }
    
    /// <summary>
    /// Clears the touch flag before the dead check, like the end handler.
    /// </summary>
    void On_JoystickMoveStart(MovingJoystick move)
    {
        if (move.joystickName == "MoveJoy")
        {
            isTouchEnd = false;
            if (isDead)
                return;
            checkAnimation();
        }
    }

    /// <summary>
    /// Plays at most one footstep per 0.3 s: the flag is cleared here and restored by the invoked
    /// playRunSoundOver.
    /// </summary>
    public void playRunSound()
    {
        if (canPlayRunSound)
        {
            canPlayRunSound = false;
            // The integer Random.Range excludes the maximum, giving "run1" to "run4".
            int index = Random.Range(1, 5);
            float volumn = 0.5f;
            if (playerType != EPlayerType.eSelf)
            {
                volumn = 0.3f;
            }
            Singleton<AudioManager>.Instance.playSound("run" + index.ToString(), transform, volumn);
            // Invoke finds the method by name; renaming it leaves the flag false and stops
            // footsteps.
            Invoke("playRunSoundOver", 0.3f);
        }
    }

    void playRunSoundOver()
    {
        canPlayRunSound = true;
    }

    public void checkAnimation()
    {
        // Maps the two released flags to a state: move held only is eOnlyMove, aim held only is
        // eOnlyRotate, neither is eNone, both is eMoveRotate.
        if (isTouchEnd == false && m_arrowEvent.istouchEnd == true)
            joyType = EJoyType.eOnlyMove;
        else if (isTouchEnd == true && m_arrowEvent.istouchEnd == false)
            joyType = EJoyType.eOnlyRotate;
        else if (isTouchEnd == true && m_arrowEvent.istouchEnd == true)
            joyType = EJoyType.eNone;
        else if (isTouchEnd == false && m_arrowEvent.istouchEnd == false)
            joyType = EJoyType.eMoveRotate;


        switch (joyType)
        {
            case EJoyType.eNone:
                play3DAnimation("stand1");
                break;

            case EJoyType.eOnlyMove:
                play3DAnimation("run1");
                break;

            case EJoyType.eOnlyRotate:
                // Attack types 1 and 2 pick stand2 and stand3; any other value leaves the current
                // animation playing.
                int index1 = m_arrowEvent.getAttackType();
                if (index1 == 1)
                {
                    play3DAnimation("stand2");
                }
                else if (index1 == 2)
                {
                    play3DAnimation("stand3");
                }
                break;

            case EJoyType.eMoveRotate:
                int index2 = m_arrowEvent.getAttackType();
                if (index2 == 1)
                {
                    play3DAnimation("run2");
                }
                else if (index2 == 2)
                {
                    play3DAnimation("run3");
                }
                break;
        }
    }
    /// <summary>
    /// Last looping animation passed to play3DAnimation; hit and attack clips never overwrite it.
    /// </summary>
    private string oldAni = "stand1";
    /// <summary>
    /// Once dead, only "dead" can play. "hit" and "attack" play once and checkAnimation runs after
    /// the clip's length; "attack2" also calls attackAnimationOver first; any other name is stored
    /// in oldAni.
    /// </summary>
    public void play3DAnimation(string ani)
    {
        if ((ani != "dead") && isDead)
            return;
        if ((ani == "hit") || (ani == "attack"))
        {
            char01.Play(ani);
            // Started by name, so renaming the coroutine breaks this call at run time.
            StartCoroutine("playOldAnimationAfter", ani);
        }
        else if (ani == "attack2")
        {
            char01.Play(ani);
            StartCoroutine("playOldAnimationAfterAttack", ani);
        }
        else
        {
            char01.Play(ani);
            oldAni = ani;
        }
    }
    
    public Animation getChar01()
    {
        return char01;
    }

    IEnumerator playOldAnimationAfter(string _ani)
    {
        // The clip must exist in char01, or GetClip gives null and reading length throws.
        float aniTime = char01.GetClip(_ani).length;
        yield return new WaitForSeconds(aniTime);
        if (isDead)
            yield break;

        checkAnimation();
    }

    IEnumerator playOldAnimationAfterAttack(string _ani)
    {
        float aniTime = char01.GetClip(_ani).length;
        yield return new WaitForSeconds(aniTime);
        if (isDead)
            yield break;


        // The arrow side is told the attack ended before the idle or run animation is chosen
        // again.
        m_arrowEvent.attackAnimationOver();
        checkAnimation();
    }

    /// <summary>
    /// Keeps the world x and z inside a square centred on the origin. Half its side is mapSize/2
    /// minus a quarter of pp's x scale: mapSize 20 and scale 1 give ±9.75.
    /// </summary>
    void modifyPosition()
    {
        float mapSize = Singleton<MapRandomer>.Instance.mapSize / 2f - 0.5f * pp.transform.localScale.x / 2f;

        if (transform.position.x < -(mapSize))
        {
            transform.position = new Vector3(-(mapSize), playerY, transform.position.z);
        }
        else if (transform.position.x > (mapSize))
        {
            transform.position = new Vector3((mapSize), playerY, transform.position.z);
        }

        if (transform.position.z < -(mapSize))
        {
            transform.position = new Vector3(transform.position.x, playerY, -(mapSize));
        }
        else if (transform.position.z > (mapSize))
        {
            transform.position = new Vector3(transform.position.x, playerY, (mapSize));
        }
    }

    public void updateNailAndBubble()
    {
        // Same 0.7-unit nail check as On_JoystickMove, but on world position and with no online
        // check.
        float x1 = transform.position.x - nailCurrentPosition.x;
        float z1 = transform.position.z - nailCurrentPosition.z;
        if (Mathf.Sqrt(x1 * x1 + z1 * z1) > 0.7f)
        {
            nailCurrentPosition = transform.position;
            if (nail)
            {
                createNail();
            }
        }
    }

    public void createRunBubble()
    {
        // The pooled smoke is parented under EffectMask with its local transform reset, so it
        // follows the body.
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/smoke");
        obj.transform.parent = m_bodyctrl.EffectMask.transform;

        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        obj.transform.localScale = Vector3.one;
    }

    public void createNail()
    {
        // Places a pooled nail at scale 2, about 0.5 units behind on z, with ±0.2 jitter on x and
        // z.
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrow/arrow_dingzi");
        obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        obj.transform.localScale = Vector3.one * 2;
        obj.transform.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-0.2f, 0.2f), playerY, transform.position.z - 0.5f + UnityEngine.Random.Range(-0.2f, 0.2f));
        obj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        Transform child = obj.transform.Find("arrow");
        if (child)
        {
            child.localPosition = new Vector3(0, -0.23f, 0);
            child.localRotation = Quaternion.Euler(90, 0, 0);
        }
        obj.transform.name = "    nail";
        // A pooled object may still carry a timer from earlier use, so it is replaced with a new
        // one.
        RadialDestroy rd = obj.GetComponent<RadialDestroy>();
        if (rd) Destroy(rd);
        rd = obj.AddComponent<RadialDestroy>();
        if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Special_Nail))
        {
            // Lifetime is Special_Nail's value1, or 3.5 when that skill is absent.
            rd.destroyTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Special_Nail].value1;
        }
        else
        {
            rd.destroyTime = 3.5f;
        }
        rd.type = ESkillType.Change_Radial;
        BoxCollider bc = obj.transform.GetComponent<BoxCollider>();
        if (bc)
        {
            bc.enabled = true;
            bc.size = new Vector3(0.15f, 1f, 0.15f);
        }
        ArrowController ac = obj.GetComponent<ArrowController>();
        ac.setPlayer(transform, true);
        ac.setArrowType(ESkillType.Change_Radial);
        ac.setTrajectory( ESkillType.TYPE_END);
        ac.setState(EArrowControl.Stand);

        // Unlike the lifetime above, this lookup has no fallback; Special_Nail must be in
        // SkillManager's list or it throws.
        ac.hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Special_Nail].value2;
    }


    public bool getIsWudi()
    {
        return wudiObj != null;
    }

    /// <summary>
    /// Online use: the effect exists while the server time minus eTime is under 5000 and is removed
    /// after that; it is also removed while herosList is null.
    /// </summary>
    public void updateWudi(long eTime)
    {
        if (Singleton<TempNetData>.Instance.herosList == null)
        {
            if (wudiObj)
                Destroy(wudiObj);
            return;
        }

        long serverTime = Singleton<TempNetData>.Instance.serverTime;
        float time = serverTime - eTime;
        // Creates the effect only if missing, so repeated calls keep a single instance.
        if (time < 5000)
        {
            if (!wudiObj)
            {
                createWudi();
            }
        }
        else
        {
            if (wudiObj)
                Destroy(wudiObj);
        }
    }

    private void createWudi()
    {
        // Calls initBody when m_bodyctrl is unset, since the effect hangs under its EffectMask.
        if (!m_bodyctrl)
        {
            initBody();
        }
        
        GameObject wudiObj1 = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/wudi");
        wudiObj1.transform.parent = m_bodyctrl.EffectMask.transform;

        wudiObj1.transform.localPosition = new Vector3(0, 0, 0);
        wudiObj1.transform.localRotation = Quaternion.Euler(0, 0, 0);
        wudiObj1.transform.localScale = Vector3.one * 1;

        wudiObj = wudiObj1;
    }

    /// <summary>
    /// Builds "player_" plus direction, "stand" when not moving, then skinId: Up, standing, skin 1
    /// gives "player_upstand1"; moving gives "player_up1". The name is only stored; pets get the
    /// direction.
    /// </summary>
    public void changePlayerState(EDirectionState state)
    {
        string ani = string.Empty;
        
        switch (state)
        {
            case EDirectionState.Up:
                ani = "player_up";
                break;
            case EDirectionState.Down:
                ani = "player_down";
                break;
            case EDirectionState.Left:
                ani = "player_left";
                break;
            case EDirectionState.Right:
                ani = "player_right";
                break;
        }
        if (isMoving == false)
        {
            ani += "stand";
        }
        ani += skinId.ToString();
		if (_playerAniName != ani)
        {
			_playerAniName = ani;
		}

        babyAnimate(state);
    }

    /** 被子弹射击，并且血为0执行此函数 **/
    public void playFellGround()
    {
        // Runs once: isDead is set first, which also blocks every later animation except "dead".
        if (isDead)
            return;

        isDead = true;

        // Turns the body to the last knockback angle plus 90.
        pp.localRotation = Quaternion.Euler(0, hittedAngle.y + 90, 0);
        //改变动画

        play3DAnimation("dead");

        if (playerType == EPlayerType.eSelf)
        {
            if (Singleton<GameValues>.Instance.OnNet) //在线纪录死亡关卡
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Online_DeadLevel, Singleton<AgeManager>.Instance.arenaType + "_" + m_skillController.level);
            }
            else //离线纪录死亡关卡
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_DeadLevel, Singleton<AgeManager>.Instance.arenaType + "_" + m_skillController.level);
            }

            // The local player loses joystick input: the joystick parent is destroyed and both
            // joysticks are disabled.
            if (Singleton<GameValues>.Instance.joyparent)
                Destroy(Singleton<GameValues>.Instance.joyparent);

            if (moveJoy)
                moveJoy.GetComponent<EasyJoystick>().enabled = false;
            if (arrowJoy)
                arrowJoy.GetComponent<EasyJoystick>().enabled = false;
        }
        // Turns off the root collider so the body takes no more hits.
        GetComponent<BoxCollider>().enabled = false;
        transform.Find("yinying").gameObject.SetActive(false);
        transform.Find("HP").gameObject.SetActive(false);
        if (rotateDun)
            rotateDun.gameObject.SetActive(false);
        if (rotateSh)
            rotateSh.gameObject.SetActive(false);

        float rand = Random.Range(0.0f, 1.0f);
        string aniname = "fellground_left";
        if (rand < 0.5f)
        {
            aniname = "fellground_right";
        }

        // dead() starts the fade 0.5 s later; the second sound follows 0.05 s after the first.
        Invoke("dead", 0.5f);
        // Integer range 1 to 6 picks "dead1" to "dead6".
        int index = Random.Range(1, 7);
        Singleton<AudioManager>.Instance.playSound("dead" + index.ToString(), transform, 0.5f);
        Invoke("playDeadSound", 0.05f);

        for (int i = 0; i < m_babyList.Count; i++)
        {
            Destroy(m_babyList[i].gameObject);
        }
        m_babyList.Clear();

        // The death slide uses lastHittedAngle from setLastHitAngle, not hittedAngle: angle 0
        // slides toward +z.
        float temp_x = Mathf.Sin(lastHittedAngle.y * Mathf.PI / 180);
        float temp_z = Mathf.Cos(lastHittedAngle.y * Mathf.PI / 180);

        StartCoroutine(deadMove(new Vector3(temp_x, 0, temp_z) * 0.05F));
        //消灭怪物
        if (playerType == EPlayerType.eMonster)
        {
            Singleton<MonsterManager>.Instance.monsterDead(GetComponent<MonsterController>());
        }
    }

    /// <summary>
    /// 36 steps 0.01 s apart; each step is the 0.05-unit vector times 1 - sin(i*10/4), doubled for
    /// the first 10 steps.
    /// </summary>
    IEnumerator deadMove(Vector3 pos)
    {
        for (int i = 0; i < 36; i++)
        {
            // i*10/4 is integer division, so the angle is 0, 2, 5, 7 and so on up to 87 degrees;
            // step 0 moves 0.1 units and the last steps almost nothing.
            Vector3 move = pos * (1 - Mathf.Sin(i * 10 / 4 * Mathf.PI / 180f));
            if (i < 10)
            {
                move *= 2;
            }
            transform.Translate(move);
            modifyPosition();
            yield return new WaitForSeconds(0.01f);
        }
        yield return null;
    }

    void playDeadSound()
    {
        Singleton<AudioManager>.Instance.playSound("fellground", transform, 0.5f);
    }

    public bool getIsDead()
    {
        return isDead;
    }

    /// <summary>
    /// Fades pp from alpha 1 to 0 over 1 s, then calls onDeadFinish.
    /// </summary>
    void dead()
    {
        TweenAlpha ta = pp.gameObject.AddComponent<TweenAlpha>();
        ta.from = 1;
        ta.to = 0;
        ta.delay = 0;
        ta.duration = 1;
        ta.PlayForward();
    
        EventDelegate.Add(ta.onFinished, onDeadFinish);
    }

    /// <summary>
    /// Online, the object is destroyed and the local player's score is saved; offline, AIManager
    /// removes other players and the local player's score is saved; both save paths end in
    /// resetAndPause and the game-over UI.
    /// </summary>
    void onDeadFinish()
    {
        if (Singleton<GameValues>.Instance.OnNet)//联网
        {
            // Destroy takes effect at the end of the frame, so the score code below still runs.
            Destroy(this.gameObject);
            if (playerType == EPlayerType.eSelf)
            {
                // Online score is the net score times onNetTimes times the arena factor.
                int score = Singleton<TempNetData>.Instance.score;
                score *= Singleton<AgeManager>.Instance.onNetTimes;
                score *= Singleton<AgeManager>.Instance.getArenaTimes();

                Singleton<UserDataManager>.Instance.setFinalScore(score);
                Singleton<UserDataManager>.Instance.setBestScore(score);
                Singleton<UserDataManager>.Instance.setBattleBestScore(score);

                // The arena's stored maximum is saved only when beaten.
                if (Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore < score)
                {
                    Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore = score;
                    Singleton<UserDataManager>.Instance.SaveArenaData();
                }

                // Integer division rounds down before reporting: 1234 gives 1200, and play time 57
                // gives 50.
                score = score / 100 * 100;
                UmengUtils.m_builder.SendMessageByID(GAEventType.NETSCORE, score.ToString());

                int time = Singleton<UmengDataManager>.Instance.getCurrentGameTime();
                time = time / 10 * 10;
                UmengUtils.m_builder.SendMessageByID(GAEventType.NETEACHTIME, time.ToString());

                Debugger.Log("quit player dead quit");
                Singleton<GameValues>.Instance.resetAndPause();
                UIManager.CreateUI(UIType.UI_GameOver);
            }
        }
        else//单机
        {
            if (playerType != EPlayerType.eSelf)
            {
                Singleton<AIManager>.Instance.destoryAI(this.gameObject);
            }
            else
            {
                // Offline score is LevelManager's totalCount times the arena factor.
                int score = Singleton<LevelManager>.Instance.totalCount;
                score *= Singleton<AgeManager>.Instance.getArenaTimes();

                if (Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore < score)
                {
                    Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore = score;
                    Singleton<UserDataManager>.Instance.SaveArenaData();
                }

                Singleton<UserDataManager>.Instance.setFinalScore(score);
                Singleton<UserDataManager>.Instance.setBestScore(score);
                Singleton<UserDataManager>.Instance.setAIBestScore(score);

                score = score / 100 * 100;
                UmengUtils.m_builder.SendMessageByID(GAEventType.SCORE, score.ToString());
              
                int number = Singleton<UmengDataManager>.Instance.getCurrentGameTime();
                number = number / 10 * 10;
                UmengUtils.m_builder.SendMessageByID(GAEventType.EACHTIME, number.ToString());

                Singleton<GameValues>.Instance.resetAndPause();
                UIManager.CreateUI(UIType.UI_GameOver);
            }
        }
    }

    /// <summary>
    /// Plays the Animator state on pp directly; an unknown state leaves the name empty and plays
    /// nothing.
    /// </summary>
    public void changePlayerState1(EDirectionState state)
    {
        string ani = string.Empty;
        switch (state)
        {
            case EDirectionState.Up:
                ani = "player_up";
                break;
            case EDirectionState.Down:
                ani = "player_down";
                break;
            case EDirectionState.Left:
                ani = "player_left";
                break;
            case EDirectionState.Right:
                ani = "player_right";
                break;
        }

        if (ani != string.Empty)
        {
            pp.GetComponent<Animator>().Play(ani);
        }
    }

    //角色是否显示
    public void show(bool isshow)
    {
        // Only with staticMiss: fades the body in or out. It relies on running before isMoving
        // changes, and the local player is not hidden while isArrowMoving is set.
        if (!staticMiss) return;
        if (isMoving == isshow)
            return;
        if (isshow == false && isArrowMoving == true && playerType == EPlayerType.eSelf)
            return;
        renderDic = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0; i < renderDic.Length; i++)
        {
            tweenAlpha(renderDic[i].gameObject, isshow);
        }
        // The "name" child of pp is faded too; it must exist under pp.
        tweenAlpha(transform.Find("pp").Find("name").gameObject, isshow);
    }

    //箭射出是否显示
    public void arrowshow(bool isarrowshow)
    {
        // The flag is stored before the moving check, so a stopped arrow leaves a moving player
        // visible yet still records the state.
        if (!staticMiss) return;
        if (isArrowMoving == isarrowshow)
            return;
        isArrowMoving = isarrowshow;
        if (isarrowshow == false && isMoving == true)
            return;
        renderDic = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0; i < renderDic.Length; i++)
        {
            tweenAlpha(renderDic[i].gameObject, isarrowshow);
        }
        tweenAlpha(transform.Find("pp").Find("name").gameObject, isarrowshow);
    }

    /// <summary>
    /// 播放过度动画
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="isshow"></param>
    void tweenAlpha(GameObject obj, bool isshow)
    {
        // Any running fade is removed and a new 0.5 s fade starts from the endpoint (0 or 1), not
        // from the current alpha.
        if (obj.GetComponent<TweenAlpha>())
            Destroy(obj.GetComponent("TweenAlpha"));
        TweenAlpha ta1 = obj.AddComponent<TweenAlpha>();
        ta1.from = isshow ? 0 : 1;
        ta1.to = isshow ? 1 : 0;
        ta1.delay = 0;
        ta1.duration = 0.5f;
        ta1.PlayForward();
    }


    /// <summary>
    /// Turns on wall jumping and turns off the obstacle collider.
    /// </summary>
    public void setThroughWall()
    {
        throughWall = true;

        transform.Find("box_obstacle").GetComponent<BoxCollider>().enabled = false;
    }

    public void setThroughBlankG()
    {
        transform.Find("box_blankground").GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Each call records the type, resets radialTime and the base stats, then applies the new
    /// type's own value.
    /// </summary>
    public void changeArrow(ESkillType type)
    {
        m_skillList.Add(type);
        arrowType = type;
        arrowPath = Utils.getArrowPath(arrowType);
        resetAllArrowsAttributes();
        Dictionary<int, SkillData> dic = m_skillController.m_currentSkillList;
        if (type == ESkillType.Change_Radial)
        {
            // Change_Radial and Change_Sniper must be in the current skill list here, or the
            // lookup throws.
            radialTime = dic[(int)type].value1;
        }
        if (type == ESkillType.Change_Sniper)
        {
            // Sniper divides the interval by value4: 0.5 with value4 2 gives 0.25.
            hitInter = hitInter / dic[(int)type].value4;
        }
    }

    private void resetAllArrowsAttributes()
    {
        radialTime = 1;
        m_skillController.updateBaseAttributes();
    }

    /// <summary>
    /// boss对此玩家（普通玩家调用此函数）的伤害
    /// </summary>
    /// <param name="angle">子弹射击角度</param>
    /// <param name="_repel">击退距离</param>
    public void Hitted(Vector3 angle, float _repel)
    {
        // Hits during a running knockback are ignored entirely, with no animation and no body
        // reaction.
        if (isHitted)
            return;

        hittedAngle = angle;
        float temp_x = Mathf.Sin(angle.y * Mathf.PI / 180);
        float temp_z = Mathf.Cos(angle.y * Mathf.PI / 180);

        // Per-step distance: repel 1 gives 0.03; back() steps 7 down to 1 add to 28 × 0.03 = 0.84
        // units, and 0.252 in the eHot arena.
        float distance = 0.03f * _repel;
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
        {
            distance *= 0.3f;
        }
        StartCoroutine(back(new Vector3(temp_x, 0, temp_z) * distance));
        play3DAnimation("hit");

        m_bodyctrl.Hitted();
    }

    /// <summary>
    /// Pooled crit effect attached to the player and turned flat with a 90-degree x rotation.
    /// </summary>
    public void CritAnimation()
    {
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/Animator/CritAnimate");
        obj.transform.parent = this.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.name = "crit";
        obj.transform.localRotation = Quaternion.Euler(90, 0, 0);
    }

    /// <summary>
    /// Each step's push shrinks linearly and is clamped to the map; isHitted stays set until the
    /// loop ends or the object goes inactive.
    /// </summary>
    IEnumerator back(Vector3 pos)
    {
        isHitted = true;
        for (int i = 0; i < 7; i++)
        {
            if (gameObject != null && gameObject.activeSelf)
            {
                transform.Translate(pos * (7 - i));
                modifyPosition();
                yield return new WaitForSeconds(0.01f);
            }
            else break;
        }
        isHitted = false;
        yield return null;
    }

    /// <summary>
    /// Only the death slide in playFellGround reads this angle.
    /// </summary>
    public void setLastHitAngle(Vector3 angle)
    {
        lastHittedAngle = angle;
    }

    public void createBaby(ESkillType _type)
    {
        // The prefab path is "Baby/" plus the enum name, spawned within ±1 of the player at height
        // 1.
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("Baby/" + _type.ToString());
        obj.transform.parent = Singleton<GameValues>.Instance.BabyObjects.transform;
        obj.transform.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-1.0f, 1.0f), 1, transform.position.z + UnityEngine.Random.Range(-1.0f, 1.0f));
        obj.transform.localRotation = Quaternion.identity;
        switch (_type)
        {
            case ESkillType.Pet_DirectionSameBaby:
                var direction = obj.AddComponent<BabyDirectionSame>();
                direction.setPlayer(transform);
                break;
            case ESkillType.Pet_BoomerangBaby:
                // The boomerang pet alone is parented to the player, within ±2 locally, so it
                // moves with the player.
                obj.transform.parent = transform;
                obj.transform.localPosition = new Vector3(Random.Range(-2f, 2f), 0, Random.Range(-2f, 2f));
                var boomerang = obj.AddComponent<BabyBoomerang>();
                boomerang.setPlayer(transform);
                break;
            case ESkillType.Pet_TrackBaby:
                var track = obj.AddComponent<BabyTrack>();
                track.setPlayer(transform);
                break;
            case ESkillType.Pet_ObliqueBaby:
                var oblique = obj.AddComponent<BabyOblique>();
                oblique.setPlayer(transform);
                break;
            case ESkillType.Pet_Shuriken:
                var shuriken = obj.AddComponent<BabyShuriken>();
                shuriken.setPlayer(transform);
                break;
            case ESkillType.Pet_LaserCannonBaby:
                var lasercannon = obj.AddComponent<BabyLaserCannon>();
                lasercannon.setPlayer(transform);
                break;
            case ESkillType.Pet_SickleBaby:
                var sicklebaby = obj.AddComponent<BabySickle>();
                sicklebaby.setPlayer(transform);
                break;
            case ESkillType.Pet_BombCircle:
                var bombcircle = obj.AddComponent<BabyBombCircle>();
                bombcircle.setPlayer(transform);
                break;
        }
        // Every type is listed, even one without a case above; the fan-out methods below expect a
        // BabyBase on each entry.
        m_babyList.Add(obj.transform);
    }

    /// <summary>
    /// Registers a pet created elsewhere so it gets the same events and is destroyed on death.
    /// </summary>
    public void OnNetBaby(GameObject obj)
    {
        m_babyList.Add(obj.transform);
    }

    /// <summary>
    /// These fan-out methods call GetComponent&lt;BabyBase&gt; on every entry and throw if one
    /// lacks it.
    /// </summary>
    public void babyAutoShoot()
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().setAutoShoot();
        }
    }

    public void babyShoot()
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().OnShoot();
        }
    }

    public void babyShootOver()
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().OnShootOver();
        }
    }

    public void babyMove()
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().OnMove();
        }
    }

    public void babyAnimate(EDirectionState state)
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().OnAnimate(state);
        }
    }

    public void babyShow(bool isshow)
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].gameObject.SetActive(isshow);
        }
    }
	
	/// <summary>
	/// Adds at most one shield per call, capped at 2 and at the number of Get_Shield and
	/// Get_Shield1 skills held.
	/// </summary>
	public void getShield(long startTime = 0)
    {
        if (shieldStartTime == 0 && startTime != 0)
            shieldStartTime = startTime;

        if (shieldCount >= 2)
            return;
        int maxShields = 0;
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Get_Shield))
        {
            maxShields++;
        }
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Get_Shield1))
        {
            maxShields++;
        }
        if (shieldCount >= maxShields)
            return;


        // The first shield sits at local (0, 1, 0) and the second at (0, -1, 0), opposite each
        // other on rotateDun.
        if (shieldCount == 0)
        {
            GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("player/weapon/dun");
            obj.transform.parent = rotateDun;
            obj.transform.localScale = Vector3.one * 1;
            obj.transform.localPosition = new Vector3(0, 1, 0);
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_shield.Add(obj);
            // With a start time, the ring is set to the shared angle at once, so all clients
            // agree.
            if (startTime != 0)
            {
                int angle = getStartAngle(shieldStartTime);
                rotateDun.localRotation = Quaternion.Euler(rotateDun.eulerAngles.x, angle, rotateDun.eulerAngles.z);
            }
        }
        else if (shieldCount == 1)
        {
            GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("player/weapon/dun");
            obj.transform.parent = rotateDun;
            obj.transform.localScale = Vector3.one * 1;
            obj.transform.localPosition = new Vector3(0, -1, 0);
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_shield.Add(obj);
        }
        else
        {
            return;
        }
        shieldCount++;
    }

    /// <summary>
    /// Fills up to the cap in one call: one for each of Get_Bodyguard and Get_Bodyguard1 and three
    /// for Get_Bodyguard33, up to 5. Shurikens are only added here, never removed.
    /// </summary>
    public void getShuriken(long startTime = 0)
    {
        if (shurikenStartTime == 0 && startTime != 0)
            shurikenStartTime = startTime;
        int maxShurikens = 0; 
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Get_Bodyguard))
        {
            maxShurikens++;
        }
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Get_Bodyguard1))
        {
            maxShurikens++;
        }
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Get_Bodyguard33))
        {
            maxShurikens+= 3;
        }
       
        while (m_shuriken.Count < maxShurikens)
        {
            GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("player/weapon/biao");
            obj.transform.parent = rotateSh;
            obj.transform.localScale = Vector3.one * 1;
            // Slots are 72 degrees apart on radius 2: slot 1 is at about (0.618, 1.902).
            float x = 2 * Mathf.Cos(m_shuriken.Count * 72 * Mathf.PI / 180);
            float y = 2 * Mathf.Sin(m_shuriken.Count * 72 * Mathf.PI / 180);
            obj.transform.localPosition = new Vector3(x, y, 0);
            obj.transform.localRotation = Quaternion.Euler(90, 0, 0);
            m_shuriken.Add(obj);
            if (startTime != 0)
            {
                int angle = getStartAngle(shurikenStartTime);
                rotateSh.localRotation = Quaternion.Euler(rotateSh.eulerAngles.x, -angle, rotateSh.eulerAngles.z);
            }
        }
    }

    /// <summary>
    /// Skipped once dead. The local player with Special_ADHD keeps drifting along the last
    /// direction while idle.
    /// </summary>
    void FixedUpdate()
    {
        if (isDead)
            return;
        if (playerType == EPlayerType.eSelf && m_skillController && m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Special_ADHD) && !isMoving)
        {
            transform.Translate(new Vector3(lastX, 0, lastY) * Time.deltaTime * moveSpeed);
            modifyPosition();
        }

        // Offline the shields turn +120 degrees per second and the shurikens -180; online both
        // take the angle from getStartAngle.
        if (rotateDun && shieldCount > 0)
        {
            if (Singleton<GameValues>.Instance.OnNet)
            {
                int angle = getStartAngle(shieldStartTime);
                rotateDun.localRotation = Quaternion.Euler(rotateDun.eulerAngles.x, angle, rotateDun.eulerAngles.z);
            }
            else
                rotateDun.localRotation = Quaternion.Euler(rotateDun.eulerAngles.x, rotateDun.eulerAngles.y + 120 * Time.deltaTime, rotateDun.eulerAngles.z);
        }
        if (rotateSh && m_shuriken.Count > 0)
        {
            if (Singleton<GameValues>.Instance.OnNet)
            {
                int angle = getStartAngle(shurikenStartTime);
                rotateSh.localRotation = Quaternion.Euler(rotateSh.eulerAngles.x, -angle, rotateSh.eulerAngles.z);
            }
            else
                rotateSh.localRotation = Quaternion.Euler(rotateSh.eulerAngles.x, rotateSh.eulerAngles.y - 180 * Time.deltaTime, rotateSh.eulerAngles.z);
        }
    }

    /// <summary>
    /// Turns time since startTime into degrees: one degree per 10 time units, so a full turn every
    /// 3600.
    /// </summary>
    private int getStartAngle(long startTime)
    {
        long nowTime = 0;
        if (Singleton<TempNetData>.Instance.herosList != null)
        {
            // Converts the local timestamp to the room's clock with both enter times; while
            // herosList is null, nowTime stays 0.
            nowTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
        }
        long subtractTime = nowTime - startTime;
        // 7250 units gives 50, then 5 degrees. C# % keeps the sign, so a negative elapsed time
        // gives a negative angle.
        subtractTime %= 3600;
        subtractTime = subtractTime / 10;
        int angle = (int)subtractTime;
        return angle;
    }

    /// <summary>
    /// Returns true at most once per 0.3 s and records the time, so each call that returns true
    /// starts a new window.
    /// </summary>
    public bool getCanHitted()
    {
        if (Time.time - hittedTime > hittedInterval)
        {
            hittedTime = Time.time;
            return true;
        }
        return false;
    }

    public ESkillType getType()
    {
        return arrowType;
    }

    public bool contains(ESkillType _type)
    {
        // Gives false when no SkillController is set, instead of throwing.
        if (m_skillController == null)
            return false;

        if (m_skillController.m_currentSkillList.ContainsKey((int)_type))
            return true;
        return false;
    }
}
