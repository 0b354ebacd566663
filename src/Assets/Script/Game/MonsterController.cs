/*
 * Runs one monster's behaviour. setMonsterData applies a MonsterData record (behaviour type,
 * skills, damage, shot interval, range and scale) and resizes the model, HP bar and colliders to
 * match. Update then sends each frame to a stand-and-shoot, pursuit or random-wander routine,
 * chosen by type. check() must first cache the sibling PlayerEvent, ArrowEvent and SkillController
 * and the "pp" model, because setMonsterData and Update use them. updateStartPosition should run
 * once the monster is placed, since pursuit and wandering measure range from startPosition. All
 * three routines share target, nextRota (the facing yaw that shoot perturbs) and findCurrentTime,
 * which limits shots to one per findUpdateTime seconds.
 */
using UnityEngine;
using System.Collections;

public class MonsterController : MonoBehaviour
{
    private PlayerEvent m_playerEvent;
    private SkillController m_skillCtrl;
    private ArrowEvent m_arrowEvent;

    private Transform target;                        //锁定玩家
    private Transform pp;                            //角色MODEL
    private int exp;                                //击杀后的经验值
    private float normalPoint;                        //普通技能概率
    private float unusualPoint;                        //稀有技能概率
    private float scale;                            //怪物缩放比例
    private float findCurrentTime;                    //上次发射子弹的时间
    private float currentTime;                        //上次开始刀光效果的时间
    private Vector3 nextRota;                        //刀光需要旋转的角度
    private float HPStartY;                            //记录怪物血条初始y轴相对位置
    private float nameStartY;                        //记录怪物姓名初始y轴相对位置
    private float ppStartY;                            //记录怪物初始y轴相对位置
    private bool isAttacking;                        //是否正攻击
    private bool isAttacked;                        //是否主角已被发现
    private EMonsterType type = EMonsterType.eStandShoot;
    private int strength;                            //怪物强弱，复活时按它找同级怪物

    /// <summary>
    /// States of the pursuit routine. eStand waits until the player is within range, ePursuit
    /// chases and shoots, eBack walks home once the monster is farther than range from
    /// startPosition, and eNone rests for statusChangeTime seconds before going back to eStand.
    /// </summary>
    private enum PursuitStatus
    {
        ePursuit,
        eBack,
        eStand,
        eNone
    }

    //杀手类起始点,用于返回
    [SerializeField]
    private Vector3 startPosition;

    float distance = 8;                                //主角距离子弹发射点的距离
    /// <summary>
    /// Minimum seconds between shots; setMonsterData overwrites it with MonsterData.shootTime.
    /// </summary>
    float findUpdateTime = 1.5f;                    //更新锁定玩家时间
    /// <summary>
    /// findTarget reports a hit only when the player is closer than this on the XZ plane.
    /// </summary>
    float findDistance = 7;                            //锁定玩家距离怪物的距离
    float updateTime = 2;                            //更新朝向时间
    /// <summary>
    /// Radius around startPosition. Pursuit starts when the player is inside it and turns back when
    /// the monster leaves it, and wandering steers home beyond it. MonsterData.range replaces this
    /// value.
    /// </summary>
    float range = 6;                                //活动的半径
    float randomAngle = 20;                            //发射子弹随机角度

    EAnimationState aniState = EAnimationState.eStand;        //怪物状态
    /// <summary>
    /// shootAnimation sets aniState to eShoot and restores it from this value when the attack clip
    /// ends.
    /// </summary>
    EAnimationState oldAniState = EAnimationState.eStand;    //原怪物状态

    /// <summary>
    /// Unit direction home during eBack. Vector3.zero means it has not been computed yet, so eBack
    /// derives it on its first frame and resets it to zero on arrival.
    /// </summary>
    Vector3 movePos = Vector3.zero;

    [SerializeField]
    PursuitStatus pStatus = PursuitStatus.eStand;
    /// <summary>
    /// Seconds spent resting in eNone after getting home, before pursuit can start again.
    /// </summary>
    float statusChangeTime = 2;
    float statusCurrentTime;

    /// <summary>
    /// Remaining length of the walk home. It is set when eBack starts and reduced each frame by the
    /// distance actually moved.
    /// </summary>
    float moveDistance;

    //--杀手类怪物行走速度
    float moveSpeed = 2.5f;

    //--乱走怪物随机行走相关
    float random_movex;
    float random_movez;
    float random_movecurrenttime;
    float random_movespeed;
    /// <summary>
    /// Each wander cycle lasts random_moveInter + random_movetime seconds. The monster stands for
    /// the first random_moveInter seconds and walks for the rest. The values start at 0.7 and 0.5
    /// and are re-rolled every cycle.
    /// </summary>
    float random_moveInter = 0.7f;
    float random_movetime = 0.5f;

    /// <summary>
    /// Set at each new wander cycle so the model turns to the walk direction once, on the first
    /// moving frame.
    /// </summary>
    bool random_firstRota = true;



    /// <summary>
    /// Caches the sibling components and the child model named "pp"; it must run before
    /// setMonsterData or Update.
    /// </summary>
    public void check()
    {
        m_playerEvent = GetComponent<PlayerEvent>();
        m_arrowEvent = GetComponent<ArrowEvent>();
        m_skillCtrl = GetComponent<SkillController>();
        pp = transform.Find("pp");
    }

    /**
     * 设置主角被发现
     **/
    public void setAttacked()
    {
        // Until this is set, stand-and-shoot and pursuit do nothing, and wandering monsters
        // neither shoot nor face the player.
        isAttacked = true;
    }


    /**
     * 设置怪物初始位置
     **/
    public void updateStartPosition()
    {
        // Records the home point used for range checks; call it after the monster has been moved
        // to its spawn position.
        startPosition = transform.position;
    }


    // Update is called once per frame
    void Update()
    {
        // A dead monster runs no behaviour at all.
        if (m_playerEvent.getIsDead()) return;
        // A type outside these three cases leaves the monster idle.
        switch (type)
        {
            case EMonsterType.eStandShoot:
                update_standshoot();
                break;
            case EMonsterType.ePursuit:
                update_pursuit();
                break;
            case EMonsterType.eRandomMove:
                update_randommove();
                break;
        }
    }

    /**
     * 设置怪物数据
     **/
    public void setMonsterData(MonsterData data)
    {
        type = data.type;                    //怪物行为编号
        strength = data.strength;

        //--发射武功类型
        if (data.skillType != 0)
            m_skillCtrl.switchSkillType(data.skillType, ELearnSkillType.eLevel);

        //--发射子弹数,添加技能类型见skillType定义
        if (data.shootType == 1)
        {
        }
        else if (data.shootType == 2)
        {
            // shootType 2, 3 and 4 each switch to a fixed skill type after the skillType switch
            // above, so when both apply this call comes last. shootType 1 or any other value
            // changes nothing.
            m_skillCtrl.switchSkillType(4, ELearnSkillType.eLevel);
        }
        else if (data.shootType == 3)
        {
            m_skillCtrl.switchSkillType(3, ELearnSkillType.eLevel);
        }
        else if (data.shootType == 4)
        {
            m_skillCtrl.switchSkillType(62, ELearnSkillType.eLevel);
        }


        // hit 伤害类型
        m_playerEvent.hit = data.hit;                                                                    //主角被击中伤害
        // shootTime becomes the shot interval for all three behaviours.
        findUpdateTime = data.shootTime;
        m_playerEvent.hitSpeed = data.arrowspeed;                                                        //--子弹速度
        exp = (int)data.exp;                                                                            //击杀所得经验
        normalPoint = data.normalPoint;
        unusualPoint = data.unusualPoint;                                                                //稀有武功概率
        range = data.range;
        scale = data.scale;

        // initPPY must run first, because it records ppStartY and HPStartY, which updateScale
        // reads.
        initPPY();
        updateScale();

        // distance (8 unless changed) is passed to PlayerEvent together with a fixed hitted of
        // 0.5.
        m_playerEvent.distance = distance;
        m_playerEvent.hitted = 0.5f;


        if (type == EMonsterType.ePursuit)
        {
            //-- 窗口挡不住杀手
            BoxCollider obscol = transform.Find("box_obstacle").GetComponent<BoxCollider>();
            obscol.enabled = false;
        }
        // The monster starts facing a random yaw between 0 and 360 degrees; only the pp model
        // turns, not the root.
        pp.localRotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0.0f, 360.0f), 0));
    }


    /// <summary>
    /// Places the model at local y -1, or 0.6 for pursuit monsters, and raises the HP bar and name
    /// by hgt + 1 to match. That is 0 for most monsters and 1.6 for pursuit monsters, so an HP bar
    /// at y 2 moves to 3.6.
    /// </summary>
    private void initPPY()
    {
        float hgt = -1;
        if (type == EMonsterType.ePursuit)
            hgt = 0.6f;
        pp.transform.localPosition = new Vector3(0, hgt, 0);

        Transform HP = transform.Find("HP");
        HP.localPosition = new Vector3(HP.localPosition.x, HP.localPosition.y + hgt - (-1), HP.localPosition.z);
        HPStartY = HP.localPosition.y;
        Transform t_name = transform.Find("name");
        t_name.localPosition = new Vector3(t_name.localPosition.x, t_name.localPosition.y + hgt - (-1), t_name.localPosition.z);
        nameStartY = t_name.localPosition.y;
        ppStartY = pp.localPosition.y;
    }

    /// <summary>
    /// Scales the model uniformly and lowers it by (scale - 1) / 2, so with ppStartY -1 and scale 2
    /// the model sits at -1.5. The self, ground and obstacle box colliders are multiplied by scale,
    /// so the result depends on their size before this call.
    /// </summary>
    private void updateScale()
    {
        if (pp != null)
        {
            pp.localScale = Vector3.one * scale;
            pp.localPosition = new Vector3(pp.localPosition.x, ppStartY - (scale - 1) / 2, pp.localPosition.z);
        }
        Transform HP = transform.Find("HP");
        if (HP != null)
            HP.localPosition = new Vector3(HP.localPosition.x, HPStartY * m_arrowEvent.scaleRatio, HP.localPosition.z);
        Transform t_name = transform.Find("name");
        // The name label is hidden for every monster.
        if (t_name != null)
            t_name.gameObject.SetActive(false);
        m_arrowEvent.setScaleRatio(scale);

        BoxCollider selfcol = transform.GetComponent<BoxCollider>();
        selfcol.size *= scale;
        BoxCollider bgcol = transform.Find("box_blankground").GetComponent<BoxCollider>();
        bgcol.size *= scale;
        BoxCollider obscol = transform.Find("box_obstacle").GetComponent<BoxCollider>();
        obscol.size *= scale;

        m_arrowEvent.updateArrow();
    }

    /**
     * 返回击杀经验
     **/
    public int getExp()
    {
        return exp;
    }

    /**
     * 返回普通技能概率
     **/
    public float getNormalPoint()
    {
        return normalPoint;
    }

    /**
     * 返回稀有技能概率
     **/
    public float getUnusualPoint()
    {
        return unusualPoint;
    }


    public EMonsterType getMosterType()
    {
        return type;
    }

    public int getStrength()
    {
        return strength;
    }

    /// <summary>
    /// Stands still, turns toward the remembered target each frame, and fires whenever findTarget
    /// approves. On the first frame target is still null, so lookatPlayer does nothing until
    /// findTarget assigns it.
    /// </summary>
    private void update_standshoot()
    {
        if (!isAttacked)
            return;

        lookatPlayer();

        if (findTarget())
        {
            shoot();
        }
    }

    /// <summary>
    /// Advances the PursuitStatus machine by one step per frame; only eStand refreshes target from
    /// the current player.
    /// </summary>
    private void update_pursuit()
    {
        if (!isAttacked)
            return;

        switch (pStatus)
        {
            case PursuitStatus.eNone:
                {
                    if (Time.time - statusCurrentTime > statusChangeTime)
                    {
                        pStatus = PursuitStatus.eStand;
                    }
                    break;
                }
            case PursuitStatus.eStand:
                {
                    if (Singleton<GameValues>.Instance.player != null)
                    {
                        target = Singleton<GameValues>.Instance.player.transform;
                    }
                    // With no player, dst stays 100, which keeps the monster in eStand unless
                    // range exceeds 100.
                    float dst = 100;
                    if (target != null)
                    {
                        dst = Vector3.Distance(target.position, transform.position);
                    }
                    if (dst < range && target != null)
                    {
                        pStatus = PursuitStatus.ePursuit;
                    }
                    break;
                }

            case PursuitStatus.ePursuit:
                {
                    if (target == null)
                    {
                        pStatus = PursuitStatus.eStand;
                        break;
                    }
                    // Leaving the home radius takes priority over chasing, and the current
                    // distance to home becomes the length of the walk back.
                    float distanceToStart = Vector3.Distance(startPosition, transform.position);
                    if (distanceToStart > range)
                    {
                        moveDistance = distanceToStart;
                        pStatus = PursuitStatus.eBack;
                        break;
                    }
                    // Shots are limited by findUpdateTime, for example 1.5 seconds apart with the
                    // default.
                    if (distanceToStart <= range && Time.time - findCurrentTime > findUpdateTime)
                    {
                        findCurrentTime = Time.time;
                        shoot();
                    }
                    lookatPlayer();

                    // Horizontal unit vector toward the player. The monster closes in only while
                    // the full 3D distance is over 6 units, so it stops at about 6 units away.
                    float x = target.position.x - transform.position.x;
                    float z = target.position.z - transform.position.z;
                    float dst = Mathf.Sqrt(x * x + z * z);
                    Vector3 turnPos = new Vector3(x / dst, 0, z / dst);
                    float distanceplayer = 100;
                    if (target != null)
                    {
                        distanceplayer = Vector3.Distance(target.position, transform.position);
                    }
                    if (distanceplayer > 6)
                    {
                        transform.Translate(turnPos * Time.deltaTime * moveSpeed);
                    }
                    break;
                }

            case PursuitStatus.eBack:
                {
                    if (target == null)
                    {
                        pStatus = PursuitStatus.eStand;
                        break;
                    }
                    // The home direction and the facing are computed once per trip home.
                    if (movePos == Vector3.zero)
                    {
                        float x = startPosition.x - transform.position.x;
                        float z = startPosition.z - transform.position.z;
                        float dst = Mathf.Sqrt(x * x + z * z);
                        movePos = new Vector3(x / dst, 0, z / dst);

                        float angle = Utils.getAngle(startPosition.x - transform.position.x, startPosition.z - transform.position.z);
                        Vector3 targetAngle = new Vector3(0, 270 - angle, 0);
                        nextRota = targetAngle;

                        if (pp != null)
                            pp.localRotation = Quaternion.Euler(nextRota);
                    }

                    // Arrival counts once less than 0.5 units remain; with 6.4 units to cover at
                    // speed 2.5 this takes about 2.4 seconds. The monster then rests in eNone.
                    if (moveDistance < 0.5f)
                    {
                        movePos = Vector3.zero;
                        statusCurrentTime = Time.time;
                        pStatus = PursuitStatus.eNone;
                        break;
                    }
                    else
                    {
                        Vector3 lastPosition = transform.position;
                        transform.Translate(movePos * Time.deltaTime * moveSpeed);
                        Vector3 newPosition = transform.position;
                        // Subtracting the distance actually moved makes the countdown follow frame
                        // time rather than frame count.
                        moveDistance -= Vector3.Distance(lastPosition, newPosition);
                    }
                    break;
                }

        }
    }

    /// <summary>
    /// Wanders in short random bursts. Once setAttacked has been called, it also shoots at the
    /// player within range and faces them. It then steers back inside the home radius, turns away
    /// from the map edge and clamps its position.
    /// </summary>
    private void update_randommove()
    {
        if (target == null && Singleton<GameValues>.Instance.player != null)
        {
            target = Singleton<GameValues>.Instance.player.transform;
        }

        if (target != null && isAttacked)
        {
            float distance = Vector3.Distance(target.position, transform.position);
            if (distance < range)
            {
                if (Time.time - findCurrentTime > findUpdateTime)
                {
                    findCurrentTime = Time.time;
                    shoot();
                }
            }
            lookatPlayer();
        }



        // A new cycle rolls a pause of 0.1 to 0.5 s, a walk of 0.1 to 0.4 s, direction components
        // in [-1, 1] and a speed of 3 to 6. The direction is not normalised, so a roll of (1, 1)
        // moves about 1.41 times faster than (1, 0).
        if (Time.time - random_movecurrenttime > random_movetime + random_moveInter)
        {
            random_movecurrenttime = Time.time;
            random_moveInter = UnityEngine.Random.Range(0.1f, 0.5f);
            random_movetime = UnityEngine.Random.Range(0.1f, 0.4f);
            random_movex = UnityEngine.Random.Range(-1.0f, 1.0f);
            random_movez = UnityEngine.Random.Range(-1.0f, 1.0f);
            random_movespeed = UnityEngine.Random.Range(3.0f, 6.0f);
            random_firstRota = true;
        }
        else if (Time.time - random_movecurrenttime >= random_moveInter)
        {
            // While attacked, facing is left to lookatPlayer.
            if (random_firstRota && !isAttacked)
            {
                float angle = Utils.getAngle(random_movex, random_movez);
                Vector3 targetAngle = new Vector3(0, 270 - angle, 0);
                nextRota = targetAngle;

                if (pp != null)
                    pp.localRotation = Quaternion.Euler(nextRota);
                random_firstRota = false;
            }
            transform.Translate(new Vector3(random_movex, 0, random_movez) * Time.deltaTime * random_movespeed);

        }
        //--判断超出半径就往向初始点走
        if (Vector3.Distance(transform.position, startPosition) > range)
        {
            // Outside the home radius the walk direction is replaced by a unit vector toward home,
            // recomputed every frame.
            Vector3 back = new Vector3(startPosition.x - transform.position.x, 0, startPosition.z - transform.position.z);
            float backLength = back.magnitude;
            random_movex = back.x / backLength;
            random_movez = back.z / backLength;
        }
        // Half the map size minus a quarter of the model's x scale; mapSize 40 with model scale 2
        // gives 19.5.
        float maxRange = Singleton<MapRandomer>.Instance.mapSize / 2 - (0.5f * pp.transform.localScale.x / 2);
        //--防止出界
        if (transform.position.x < -maxRange || transform.position.x > maxRange)
        {
            // Crossing an x bound reverses x and re-rolls z, so the next steps head back inside;
            // crossing a z bound does the opposite.
            random_movex = -random_movex;
            random_movez = UnityEngine.Random.Range(-1.0f, 1.0f);
        }
        if (transform.position.z < -maxRange || transform.position.z > maxRange)
        {
            random_movez = -random_movez;
            random_movex = UnityEngine.Random.Range(-1.0f, 1.0f);
        }
        // Clamps the position in case this frame's step has already crossed the bound.
        modifyPosition();
    }

    /// <summary>
    /// Clamps x and z into [-maxRange, maxRange]; any clamp also sets y to 1, the height used at
    /// spawn.
    /// </summary>
    private void modifyPosition()
    {
        //--超出地图,做超出地图检测
        float maxRange = Singleton<MapRandomer>.Instance.mapSize / 2 - (0.5f * pp.transform.localScale.x / 2);
        if (transform.position.x < -maxRange)
        {
            transform.position = new Vector3(-maxRange, 1, transform.position.z);
        }
        else if (transform.position.x > maxRange)
        {
            transform.position = new Vector3(maxRange, 1, transform.position.z);
        }
        if (transform.position.z < -maxRange)
        {
            transform.position = new Vector3(transform.position.x, 1, -maxRange);
        }
        else if (transform.position.z > maxRange)
        {
            transform.position = new Vector3(transform.position.x, 1, maxRange);
        }
    }

    /// <summary>
    /// Turns only the pp model, to yaw 270 minus Utils.getAngle of the horizontal offset to the
    /// target. The root transform keeps its rotation, so facing does not change the direction of
    /// Translate calls on the root.
    /// </summary>
    private void lookatPlayer()
    {
        if (target == null)
            return;
        float angle = Utils.getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);

        Vector3 targetAngle = new Vector3(0, 270 - angle, 0);

        nextRota = targetAngle;

        if (pp != null)
            pp.localRotation = Quaternion.Euler(nextRota);
    }

    /// <summary>
    /// Finds the player if needed, then at most once per findUpdateTime reports whether the player
    /// is within findDistance on the XZ plane, aiming nextRota at them when they are. The timer
    /// resets even on a miss, so with the defaults a player who walks into range can wait up to 1.5
    /// s for the next check.
    /// </summary>
    private bool findTarget()
    {
        if (target == null && Singleton<GameValues>.Instance.player != null)
        {
            target = Singleton<GameValues>.Instance.player.transform;
        }

        if (target == null) return false;
        if (Time.time - findCurrentTime > findUpdateTime)
        {
            findCurrentTime = Time.time;

            Vector3 selfPos = new Vector3(transform.position.x, 0, transform.position.z);
            Vector3 playerPos = new Vector3(Singleton<GameValues>.Instance.player.transform.position.x, 0, Singleton<GameValues>.Instance.player.transform.position.z);
            float distance = Vector3.Distance(selfPos, playerPos);
            if (distance < findDistance)
            {
                float angle = Utils.getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);

                Vector3 targetAngle = new Vector3(0, 270 - angle, 0);

                nextRota = targetAngle;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds a random spread of up to randomAngle degrees to the facing yaw, so a yaw of 90 becomes
    /// something between 70 and 110.
    /// </summary>
    private void shoot()
    {
        currentTime = Time.time;
        nextRota = new Vector3(
            nextRota.x,
            nextRota.y + UnityEngine.Random.Range(-randomAngle, randomAngle),
            nextRota.z
         );
        createArrows(nextRota);
        // The coroutine is started by name, so the string must match the method below.
        StartCoroutine("shootAnimation");
    }

    /// <summary>
    /// Switches to eShoot for the length of the attack clip, then restores the earlier state.
    /// oldAniState is saved only when not already shooting, so overlapping shots still restore the
    /// state from before shooting began.
    /// </summary>
    IEnumerator shootAnimation()
    {
        if (aniState != EAnimationState.eShoot)
            oldAniState = aniState;
        aniState = EAnimationState.eShoot;
        isAttacking = true;

        //--不管哪种攻击,都播放同一动画
        m_arrowEvent.playAttack();

        float aniTime = m_playerEvent.getChar01().GetClip("attack").length;
        yield return new WaitForSeconds(aniTime);

        aniState = oldAniState;

        isAttacking = false;
    }
    /**
     * 创建子弹或刀光
     **/
    private void createArrows(Vector3 rota)
    {
        m_arrowEvent.onNetAttack();
        m_arrowEvent.uploadNetAttack();
    }


}
