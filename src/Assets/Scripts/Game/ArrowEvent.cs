/*
 * Drives one player's aiming and attacks from the "ArrowJoy" on-screen stick. Dragging turns the
 * barrel transform and places an aim marker; releasing the stick, or finishing a charge, fires;
 * while an auto type is set, holding the stick keeps firing on a timer. check() must run before
 * any input, because it looks up the barrel, the body controller and the hand-object parent that
 * the other methods use, then builds the hand objects through updateArrow. A ranged shot flows
 * attackOther → attackAnimationOver → createArrows1 → createArrows → createArrow → createArrowOne,
 * while melee branches to detailMelee and, for the light saber, a FixedUpdate thrust; the state
 * field gates firing and setEnable/enable toggle it around each cooldown.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArrowEvent : MonoBehaviour {

	/// <summary>
	/// Turned around y to face the aim; createArrowOne takes its world yaw as the base heading of
	/// every projectile, and check() finds it as the child "pp".
	/// </summary>
	private Transform pp;//炮筒
    private Transform gong;//弓
    private Transform gongparent;//弓的父物体
    /// <summary>
    /// check() moves this under the body's HandMask with a 90/90 rotation. While a type-1 weapon is
    /// drawn its local x is pulled back, and attackAnimationOver resets it to zero.
    /// </summary>
    private Transform arrowParent;//所有的箭或者手的父物体
    /// <summary>
    /// Found only for the local player (eSelf). Every use tests it for null first, so remote
    /// players simply have no marker.
    /// </summary>
    private Transform jiantou;//箭头
    private PlayerEvent m_playerEvent;
    private SkillController m_skillController;
    private HPController m_hpController;

    private BodyController m_bodyCtrl;
    /// <summary>
    /// The hand objects currently shown. A ranged weapon gets forwardCount copies of handPath;
    /// melee gets one per direction in the order updateArrowPosMelee expects. Each rebuild destroys
    /// the old objects before clearing the list.
    /// </summary>
    private List<Transform> arrow = new List<Transform>();

	private float lastAngle =0;//上一次的角度
	/// <summary>
	/// The last aim axis (joystick x and y). attackAnimationOver reads it for the release shot, and
	/// getLastMove returns it.
	/// </summary>
	private float lastX = 0;
	private float lastZ = 0;
	
	/// <summary>
	/// The marker's distance from the player in local units; On_JoystickMove multiplies it by
	/// scaleRatio.
	/// </summary>
	private float distance_Jiantou = 1.5f;//箭头到中心的距离
	private float distance_Arrow = 0.31f;//箭头到中心的距离

    /// <summary>
    /// Changed only through setEnable. Disable blocks new shots, and after each eNormal attack it
    /// is held for hitInter seconds until Invoke calls enable.
    /// </summary>
    public EArrowState state = EArrowState.Disable;//箭的状态，是否可以射箭
    private float distance;//长度
    /// <summary>
    /// Cached from PlayerEvent in check(). createBigSickle uses this copy, while the other spawners
    /// read m_playerEvent.hit at spawn time.
    /// </summary>
    private float hit;//伤害

    private string currentPath = "player/player_up";
    private string currentArrowPath = "player/gong/arrow_gongjian";

    /// <summary>
    /// The direction counts feed both createArrows for ranged volleys and
    /// changeMelee/updateArrowPosMelee/detailMelee for melee layouts.
    /// </summary>
    public int backwardCount;//背面箭的支数
    public int forwardCount =1;//正面箭的支数
    public int forward1Count;//前方45度箭的支数
    public int forward2Count;//前方-45度箭的支数
    public int upCount;//右侧箭的支数
    public int downCount;//左侧箭的支数

    public bool fourDorection = false; // 是四方向还是八方向

    SpriteRenderer[] renderDic;

    /// <summary>
    /// TYPE_END means one shot per release; any other value makes a held stick fire repeatedly
    /// through updateCreateArrows. check() resets it and picks Barrage_AK47 in the eHot arena.
    /// </summary>
    public ESkillType autoType = ESkillType.TYPE_END;
    /// <summary>
    /// gatlinStart compares this with Time.time, so a press within updateTime of the last shot
    /// starts no new firing loop.
    /// </summary>
    private float currentTime;//上一次射箭的时间
    public float updateTime;//射箭的时间间隔，自动瞄准开火或者正常连发
    public float updateTimeInit =  0.3f;//初始的时间间隔
    private float interval = 0.2f;
    /// <summary>
    /// Set when a light-saber thrust starts. FixedUpdate does nothing while it is false, and the
    /// thrust clears it when it ends.
    /// </summary>
    private bool isUpdate = false;

    public ESkillType trajectory = ESkillType.TYPE_END;//箭的弹道类型，决定箭的轨迹
    public ESkillType scaleType = ESkillType.TYPE_END; //大箭

    /// <summary>
    /// Branches most of the attack code: melee never spawns flying projectiles through
    /// createArrowOne and uses changeMelee and detailMelee instead.
    /// </summary>
    public bool isMelee;//是近战还是远程
    public ESkillType meleeType;//近战武器类型
    public bool istouchEnd = true;//是否手指松开了
    /// <summary>
    /// Keeps the updateCreateArrows loop alive. gatlinStart sets it; attackOther and
    /// attackAnimationOver clear it, which ends the loop after its current wait.
    /// </summary>
    private bool m_repeat = true;


    /// <summary>
    /// Light-saber thrust phase. Together with lsIndex it counts FixedUpdate steps: 1–10 move
    /// forward, 11–20 move back.
    /// </summary>
    private ELightSaberState lsState = ELightSaberState.None;
    private int lsIndex;

    private EQuanTaoState qtState = EQuanTaoState.None;
    private int qtcontinue = 1;

    /// <summary>
    /// Selects handPath through changHandArrow and decides getAttackType, bow visibility in
    /// checkHandWeapon, and whether show() toggles the hand objects.
    /// </summary>
    public ESkillType handType = ESkillType.Change_Cross;

    /// <summary>
    /// Multiplies hand spacing, hand lift and marker distance. setScaleRatio derives it from
    /// scaleRInit, so repeated calls do not compound.
    /// </summary>
    public float scaleRatio = 1;
	public float scaleR = 1;
    public float scaleRInit = 1;
    /// <summary>
    /// Number of volleys per manual shot; createArrows1 fires them 0.1 s apart.
    /// </summary>
    public int continueCount = 1;
    public string handPath = "prefab/arrowhand/arrow";

    public bool BECanArrow = true;

    /// <summary>
    /// Becomes true only when the charge effect calls xuliOver. In eXuliActive mode a release
    /// attacks only if this is set.
    /// </summary>
    private bool canAttack;
    private GameObject xuliObj;

    /// <summary>
    /// eNormal fires on release. eXuliActive needs the stick held for xuliTime. eXuliAuto fires
    /// after a fixed 0.75 s charge that locks movement.
    /// </summary>
    public EAttackType attackType = EAttackType.eNormal;
    private float xuliTime = 0.5f;
    /// <summary>
    /// Pooled charge effect that is shown only during attackstartAuto. xuliObj is a separate
    /// per-press effect used by eXuliActive.
    /// </summary>
    private GameObject m_xuli;

    // Use this for initialization
    void Start () {
        // m_playerEvent is assigned in OnEnable, which Unity runs before Start. Only the local
        // player subscribes to the on-screen joysticks; remote players are driven by
        // changeArrowAngle, setRotation and onNetAttack.
        if (m_playerEvent.playerType == EPlayerType.eSelf)
        {
            EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }

	}

    /// <summary>
    /// Prepares the component for a round. It must run before any joystick input, because pp,
    /// m_bodyCtrl, arrowParent, the bow and the cached hit and distance are assigned only here.
    /// </summary>
    public void check()
    {
        autoType = ESkillType.TYPE_END;
        // Restores the repeat interval to updateTimeInit, 0.3 s by default.
        updateTime = updateTimeInit;
        if(Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
        {
            autoType = ESkillType.Barrage_AK47;
        }
        trajectory = ESkillType.TYPE_END;
        scaleType = ESkillType.TYPE_END;

        m_hpController = GetComponent<HPController>();
        m_playerEvent = GetComponent<PlayerEvent>();
        m_skillController = GetComponent<SkillController>();
        distance = m_playerEvent.distance;
        hit = m_playerEvent.hit;

        pp = transform.Find("pp").transform;

        m_bodyCtrl = pp.GetComponent<BodyController>();

        // The charge effect sits on EffectMask, 2 units out along local x, and stays hidden until
        // attackstartAuto turns it on.
        m_xuli = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/xuli");
        m_xuli.transform.parent = m_bodyCtrl.EffectMask.transform;
        m_xuli.transform.localPosition = new Vector3(2f, 0, 0);
        m_xuli.transform.localRotation = Quaternion.Euler(90, 90, 0);
        m_xuli.transform.localScale = new Vector3(2f, 8f, 2f);
        m_xuli.SetActive(false);

        // The bow is renamed char_gong because checkHandWeapon later finds it under HandMask by
        // exactly that name.
        GameObject gj = Singleton<ObjectPool>.Instance.GetObjectByName("player/zhuangbei/char_gong");
        gj.transform.parent = m_bodyCtrl.HandMask.transform;
        gj.transform.localPosition = Vector3.zero;
        gj.transform.localRotation = Quaternion.identity;
        gj.transform.localScale = Vector3.one;
        gj.transform.name = "char_gong";


        // Moving the hand-object parent under HandMask makes every hand, blade and sickle follow
        // that transform.
        arrowParent = transform.Find("yinying").Find("arrow");
        arrowParent.parent = m_bodyCtrl.HandMask.transform;
        arrowParent.localRotation = Quaternion.Euler(90, 90, 0);
        arrowParent.localPosition = Vector3.zero;

        scaleRatio = 1f;
        scaleRInit = scaleRatio;

        // Needs both arrowParent and the char_gong bow in place, so it has to come after both are
        // set up.
        updateArrow();

        if (m_playerEvent.playerType == EPlayerType.eSelf)
        {
            jiantou = transform.Find("jiantou").transform;
        }
    }

	/// <summary>
	/// Refreshed on every enable so Start, OnDisable and OnDestroy can read playerType.
	/// </summary>
	void OnEnable()
	{
        m_playerEvent = GetComponent<PlayerEvent>();
	}

    public void setXuliTime(float _time)
    {
        xuliTime = _time;
    }

	/// <summary>
	/// Scales from scaleRInit rather than the current value, so with the default init of 1, calling
	/// it twice with 1.5 still gives 1.5. Hand positions pick up the new value only on the next
	/// updateArrowPos.
	/// </summary>
	public void setScaleRatio(float _scale)
	{
        scaleR = scaleRInit * _scale;
        scaleRatio = scaleR;
    }

	void OnDisable() {
        // Removes the handlers Start added to the static joystick events. Removing an absent
        // handler does nothing in C#, so running both this and OnDestroy causes no error.
        if (m_playerEvent.playerType == EPlayerType.eSelf)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
        }
    }

    void OnDestroy()
    {
        if (m_playerEvent.playerType == EPlayerType.eSelf)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
        }
    }
	
    /// <summary>
    /// Press on the aim stick. Charge setup and the eXuliAuto gate run first. Then the touch is
    /// marked held and the marker and draw sound appear. Only after the Disable check does the
    /// marker fade in and auto fire start.
    /// </summary>
    private void On_JoystickMoveStart(MovingJoystick move)
    {
        if(move.joystickName == "ArrowJoy")
        {
            if (attackType == EAttackType.eXuliActive)
            {
                canAttack = false;
                // Destroys any leftover charge effect so repeated presses keep at most one.
                if(xuliObj != null)
                {
                    Destroy(xuliObj);
                }
                xuliObj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/xuli1");
                xuliObj.transform.parent = m_bodyCtrl.HandMask.transform;
                xuliObj.transform.localPosition = Vector3.zero;
                xuliObj.transform.localRotation = Quaternion.identity;
                xuliObj.transform.localScale = Vector3.one;
                // xuliOver sets canAttack once xuliTime has elapsed; a release before that fires
                // nothing.
                xuliObj.GetComponentInChildren<XuliController>().setCallBackAndTime(xuliOver, xuliTime);
            }
            else if (attackType == EAttackType.eXuliAuto)
            {
                if (state == EArrowState.Disable)
                {
                    return;
                }
            }
            else if (attackType == EAttackType.eNormal)
            {

            }


            // Marked held before the Disable check, so enable() can fade the marker in if the
            // cooldown ends while the stick is still pressed.
            istouchEnd = false;
            m_playerEvent.checkAnimation();
            //同时按下射箭键和其他按键，不判断是否可以射击，方便调瞄点
            if (meleeType != ESkillType.Melee_Fire && meleeType != ESkillType.Melee_LightSaber)
            {
                if (jiantou)
                {
                    jiantou.gameObject.SetActive(true);
                }

                Singleton<AudioManager>.Instance.playSound("lagong", transform, 0.2f);
            }

            m_playerEvent.arrowshow(true);

            // The marker and draw already show during cooldown; only the marker fade-in and auto
            // fire wait for Enable.
            if (state == EArrowState.Disable)
            {
                return;
            }
            if (jiantou)
            {
                tweenAlpha(jiantou.gameObject, true);
            }
            if (autoType != ESkillType.TYPE_END)
            {
                // Gatlin slows walking: the move stick speed becomes moveSpeed times that skill's
                // value2. attackAnimationOver restores plain moveSpeed on release.
                if (autoType == ESkillType.Barrage_Gatlin)
                {
                    float speed = Singleton<GameValues>.Instance.m_playerEvent.moveSpeed * Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Barrage_Gatlin].value2;
                    Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = new Vector2(speed, speed);
                }
                StopCoroutine(gatlinStart(move));
                // gatlinStart applies the press's aim at once and may start the repeating volley
                // loop.
                StartCoroutine(gatlinStart(move));
                m_playerEvent.babyShoot();
            }
        }
    }

    /// <summary>
    /// Release on the aim stick. It marks the touch as ended, then fires according to attackType.
    /// </summary>
    private void On_JoystickMoveEnd(MovingJoystick move)
    {
        if(move.joystickName == "ArrowJoy")
        {
            istouchEnd = true;
            if (attackType == EAttackType.eXuliActive)
            {
                if (xuliObj != null)
                {
                    Destroy(xuliObj);
                }
                // Fires only if the charge callback has run; otherwise the animation is just
                // re-checked and nothing is launched.
                if (canAttack)
                {
                    attackOther();
                }
                else
                {
                    m_playerEvent.checkAnimation();
                }
            }
            else if (attackType == EAttackType.eXuliAuto)
            {
                if (state == EArrowState.Disable)
                {
                    return;
                }
                // Started by name; it locks movement for 0.75 s before firing.
                StartCoroutine("attackstartAuto");
            }
            else if (attackType == EAttackType.eNormal)
            {
                attackOther();
            }
        }

    }

    /// <summary>
    /// Drag on the aim stick. It publishes the raw axis, turns the barrel, pulls type-1 hands back,
    /// places the marker and, in the eDark arena, turns the screen shadow toward the aim.
    /// </summary>
    private void On_JoystickMove(MovingJoystick move)
    {
        if(move.joystickName == "ArrowJoy")
        {
            // The raw axis is copied into TempNetData for other code to read.
            Singleton<TempNetData>.Instance.moveX = move.joystickAxis.x;
            Singleton<TempNetData>.Instance.moveY = move.joystickAxis.y;

            float _moveX = move.joystickAxis.x;
            float _moveY = move.joystickAxis.y;

            float angle = Utils.getAngle(_moveX, _moveY);

            // f2 is the squared stick deflection, so the pull-back grows quickly: an axis of
            // length 0.5 gives f2 0.25 and an x offset of -0.0125, length 1 gives -0.05.
            float f2 = Mathf.Abs(_moveX * _moveX + _moveY * _moveY);
            // A yaw of -angle - 90 degrees; changeArrowAngle applies the same formula for remote
            // players.
            pp.localRotation = Quaternion.Euler(0, -angle - 90, 0);


            //设置近战的位置
            if (getAttackType() == 1)
            {
                arrowParent.localPosition = new Vector3(-0.05f * f2, 0f, 0);
            }

            //箭头相对于玩家的位置
            float xx = _moveX / Mathf.Sqrt(_moveX * _moveX + _moveY * _moveY) * distance_Jiantou;
            float zz = _moveY / Mathf.Sqrt(_moveX * _moveX + _moveY * _moveY) * distance_Jiantou;

            if (jiantou)
            {
                jiantou.localPosition = new Vector3(xx * scaleRatio, jiantou.localPosition.y, zz * scaleRatio);

                jiantou.localRotation = Quaternion.Euler(90, jiantou.localRotation.y, angle);
            }

            float float_sqrt_square = Mathf.Sqrt(_moveX * _moveX + _moveY * _moveY);

            Vector3 normalVector = new Vector3(_moveX, 0, _moveY) / float_sqrt_square;

            // Stored here because attackAnimationOver and getLastMove read these values, not the
            // release event's axis.
            lastAngle = angle;
            lastX = _moveX;
            lastZ = _moveY;


            if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eDark)
            {
                Vector3 drirection_S = Singleton<GameValues>.Instance.screenshadow1.localRotation.eulerAngles;

                Vector3 drirection_T = new Vector3(0f, 0f, angle);

                // Unwraps the angles so the lerp takes the short way round. With the shadow at 350
                // and the target at 10 the gap is 340, so the target becomes 370 and 30% of the
                // way gives 356, instead of swinging back through 180.
                if (Mathf.Abs(drirection_S.z - drirection_T.z) > 180f)
                {
                    if (drirection_S.z < drirection_T.z)
                    {
                        drirection_S = new Vector3(drirection_S.x, drirection_S.y, drirection_S.z + 360f);
                    }
                    else
                    {
                        drirection_T = new Vector3(drirection_T.x, drirection_T.y, drirection_T.z + 360f);
                    }
                }

                // Moving only 30% of the gap per drag event makes the shadow trail the aim
                // smoothly.
                Singleton<GameValues>.Instance.screenshadow1.localRotation = Quaternion.Euler(Vector3.Lerp(drirection_S, drirection_T, 0.3f));
            }
        }
        

	}

    /// <summary>
    /// Locked charge for eXuliAuto. It disables attacks and the move stick, shows m_xuli for 0.75
    /// s, then re-enables and fires. The move stick comes back on only after the attack.
    /// </summary>
    private IEnumerator attackstartAuto()
    {
        setEnable(false);
        if(m_xuli != null)
        {
            m_xuli.SetActive(true);
        }
        if (Singleton<GameValues>.Instance.moveJoy != null)
        {
            Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().enabled = false;
        }
        yield return new WaitForSeconds(0.75f);
        // Must come before attackOther, because attackAnimationOver returns early while state is
        // Disable.
        enable();
        if(m_xuli != null)
        {
            m_xuli.SetActive(false);
        }
        attackOther();
        if(Singleton<GameValues>.Instance.moveJoy != null)
        {
            Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().enabled = true;
        }
    }

    /// <summary>
    /// Callback handed to XuliController.setCallBackAndTime; it only arms the release attack.
    /// </summary>
    private void xuliOver()
    {
        canAttack = true;
    }

    /// <summary>
    /// The shared release path. Melee without an auto type resolves through detailMelee, and melee
    /// with an auto type just stops the repeat loop. Type-1 ranged weapons fire at once through
    /// attackAnimationOver; type-2 ones get only the attack2 animation here.
    /// </summary>
    private void attackOther()
    {
        //合并显示
        m_playerEvent.arrowshow(false);

        if (isMelee)
        {

            if (autoType == ESkillType.TYPE_END)
            {
                if (!detailMelee())
                {
                    // detailMelee returns false only for the sickle, so only the sickle starts a
                    // hitInter cooldown here, and only in eNormal mode.
                    if (attackType == EAttackType.eNormal)
                    {
                        setEnable(false);
                        Invoke("enable", m_playerEvent.hitInter);
                    }
                }
            }
            else
            {
                m_repeat = false;
            }
        }
        else if (getAttackType() == 1)
        {
            attackAnimationOver();
        }
        playAttack();
    }

    /// <summary>
    /// Performs the ranged launch. It bails while dead or Disabled. For auto fire it restores the
    /// Gatlin walk speed and stops the repeat loop; for manual fire it starts createArrows1 from
    /// the last stored aim.
    /// </summary>
    public void attackAnimationOver()
    {
        if (m_playerEvent.getIsDead())
        {
            return;
        }
        if(state == EArrowState.Disable)
        {
            return;
        }
        // Undoes the draw pull-back set in On_JoystickMove.
        arrowParent.localPosition = Vector3.zero;
        if (autoType != ESkillType.TYPE_END)
        {
            if (autoType == ESkillType.Barrage_Gatlin)
            {
                float speed = Singleton<GameValues>.Instance.m_playerEvent.moveSpeed;
                Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = new Vector2(speed, speed);
            }
            m_repeat = false;
            // Stopped by name, which matches how gatlinStart starts it.
            StopCoroutine("updateCreateArrows");
        }
        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            Singleton<GuideManager>.Instance.missHand();
        }

        if (jiantou)
        {
            tweenAlpha(jiantou.gameObject, false);
        }

        if (!isMelee)
        {
            // Manual fire launches the volley burst here; auto fire has already been launching
            // volleys and only signals babyShootOver.
            if (autoType == ESkillType.TYPE_END)
            {
                float float_sqrt_square = Mathf.Sqrt(lastX * lastX + lastZ * lastZ);
                StartCoroutine(createArrows1(float_sqrt_square));
                m_playerEvent.babyShoot();
            }
            else
            {
                m_playerEvent.babyShootOver();
            }
        }


        // Auto fire already reported each volley in updateCreateArrows, so the release adds no
        // report and no cooldown.
        if (autoType != ESkillType.TYPE_END)
        {
            return;
        }

        uploadNetAttack();

        // Only eNormal starts the hitInter cooldown here; the charge modes are gated by canAttack
        // or by attackstartAuto.
        if (attackType == EAttackType.eNormal)
        {
            setEnable(false);
            Invoke("enable", m_playerEvent.hitInter);
        }
    }

    public void playAttack()
    {
        // getAttackType returns only 1 or 2, so one of the two animations always plays.
        int attackType = getAttackType();
        if (attackType == 1)
        {
            m_playerEvent.play3DAnimation("attack");
        }
        else if (attackType == 2)
        {
            m_playerEvent.play3DAnimation("attack2");
        }
    }

    public int getAttackType()
    {
        // Returns 2 for the seven hand types tested below and 1 for every other type, such as the
        // plain arrow, both laser cannons and radial.
        int attackType = 1;

        if (handType == ESkillType.Change_Cross)
        {
            attackType = 2;
        }
        if (handType == ESkillType.Change_Shuriken)
        {
            attackType = 2;
        }
        if (handType == ESkillType.Change_Sickle)
        {
            attackType = 2;
        }
        if (handType == ESkillType.Change_Dumbbell)
        {
            attackType = 2;
        }
        if (handType == ESkillType.Change_BombCircle)
        {
            attackType = 2;
        }
        if (handType == ESkillType.Change_BombCross)
        {
            attackType = 2;
        }
        if (handType == ESkillType.Change_FireBall)
        {
            attackType = 2;
        }

        return attackType;
    }


    //设置弓的角度(服务器收到坐标后显示方向)
    public void changeArrowAngle(float _moveX, float _moveY)
    {
        // The remote-player version of the aim update. It skips scaleRatio and the TempNetData
        // copy, and turns the barrel even for a zero axis before returning.
        float angle = Utils.getAngle(_moveX, _moveY);
        lastAngle = angle;

        pp.localRotation = Quaternion.Euler(0, -angle - 90, 0);

        // Returning here keeps the normalisation below from dividing by zero when the axis is (0,
        // 0).
        if (_moveX == 0 && _moveY == 0)
        {
            return;
        }
        //箭头相对于玩家的位置
        float xx = _moveX / Mathf.Sqrt(_moveX * _moveX + _moveY * _moveY) * distance_Jiantou;
        float zz = _moveY / Mathf.Sqrt(_moveX * _moveX + _moveY * _moveY) * distance_Jiantou;

        if (jiantou)
        {
            jiantou.localPosition = new Vector3(xx, jiantou.localPosition.y, zz);

            jiantou.localRotation = Quaternion.Euler(90, jiantou.localRotation.y, angle);
        }
    }

    public void uploadNetAttack()
    {
        // Online and outside the first game, stores the attack time: the current timestamp minus
        // the local room-entry time, plus herosList.enterRoomTime.
        if (Singleton<GameValues>.Instance.OnNet && !Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            Singleton<TempNetData>.Instance.skillTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
        }
    }

    private IEnumerator gatlinStart(MovingJoystick move)
    {
        // Applies the press's aim immediately, so the first volley leaves in the pressed
        // direction.
        On_JoystickMove(move);
        m_repeat = true;
        // If less than updateTime has passed since the last shot, no loop starts, so tapping
        // faster than the interval cannot fire faster.
        if (Time.time - currentTime > updateTime)
        {
            // Stopped first so at most one loop runs.
            StopCoroutine("updateCreateArrows");
            StartCoroutine("updateCreateArrows");
        }
        yield return null;
    }

    IEnumerator updateCreateArrows()
    {
        // Fires a full volley every updateTime seconds while m_repeat holds and the player lives.
        // If m_repeat is cleared during the wait, the check after the wait exits before another
        // volley.
        while (m_repeat && !m_playerEvent.getIsDead())
        {
            if (m_repeat)
            {
                
                createArrows(true);

                uploadNetAttack();

                currentTime = Time.time;
            }
            else
            {
                break;
            }
            yield return new WaitForSeconds(updateTime);
            if (!m_repeat)
            {
                break;
            }
        }
        yield return null;
    }

    /// <summary>
    /// 箭头透明度
    /// </summary>
    private void tweenAlpha(GameObject obj, bool isshow)
    {
        // Destroys any existing TweenAlpha first so an old fade cannot keep running against the
        // new one. Showing takes 0.01 s and hiding 0.5 s.
        TweenAlpha ta = obj.GetComponent<TweenAlpha>();
        if (ta != null)
        {
            Destroy(ta);
        }
        TweenAlpha tween = obj.AddComponent<TweenAlpha>();
        tween.from = isshow ? 0 : 1;
        tween.to = isshow ? 1 : 0;
        tween.delay = 0;
        tween.duration = isshow ? 0.01f : 0.5f;
        tween.PlayForward();
	}

	private void changeOrder(string order) {
	}

    public void setRotation(Vector3 rota)
    {
        // Applies a rotation received for a remote player. The aim axis comes from the z angle as
        // (-sin z, cos z), so z = 90 gives (-1, 0). The barrel then takes the rotation as given.
        lastX = -Mathf.Sin(rota.z * Mathf.PI / 180F);
        lastZ = Mathf.Cos(rota.z * Mathf.PI / 180F);

        Singleton<TempNetData>.Instance.moveX = lastX;
        Singleton<TempNetData>.Instance.moveY = lastZ;

        pp.localRotation = Quaternion.Euler(rota);
        // Ranged players signal babyShoot for manual fire and babyShootOver for auto fire, as
        // attackAnimationOver does.
        if (!isMelee)
        {
            if (autoType == ESkillType.TYPE_END)
            {
                m_playerEvent.babyShoot();
            }
            else
            {
                m_playerEvent.babyShootOver();
            }
        }
    }

    //按下箭 不补充协程
    public void createArrows(bool canContinue)
    {
        // Melee never reaches projectile spawning. detailMelee handles it, and a false result (the
        // sickle) starts the eNormal cooldown.
        if (isMelee)
        {
            if (!detailMelee())
            {
                if(attackType == EAttackType.eNormal)
                {
                    setEnable(false);
                    Invoke("enable", m_playerEvent.hitInter);
                }
            }
            return;
        }
        ESkillType type = m_playerEvent.getType();

        switch (type)
        {
            case ESkillType.Change_FireBall:
                Singleton<AudioManager>.Instance.playSound("fireball", transform, 0.5f);
                break;
            case ESkillType.Change_LaserCannon:
            case ESkillType.Change_BigLascon:
                Singleton<AudioManager>.Instance.playSound("lasercannon", transform, 0.2f);
                break;
            case ESkillType.Change_Dumbbell:
                Singleton<AudioManager>.Instance.playSound("sickle_dumbbell_fly", transform, 0.5f);
                break;
            case ESkillType.Change_Shuriken:
                Singleton<AudioManager>.Instance.playSound("shuriken", transform, 0.5f);
                break;
            default:
                int i = UnityEngine.Random.Range(1, 2);
                Singleton<AudioManager>.Instance.playSound("arrow_fly" + i, transform, 0.5f);
                break;
        }

        // Forward shots loop over arrow.Count, which updateArrow keeps equal to forwardCount,
        // because each Forward shot copies its hand object's position and fan angle.
        for (int i = 0; i < arrow.Count; i++)
        {
            createArrow(arrow, i, 1, EArrowDirectionType.Forward);
        }

        // Later volleys of a multi-volley shot pass false, so only the first volley carries the
        // backward, side and diagonal shots.
        if (!canContinue)
        {
            return;
        }

        for (int i = 0; i < backwardCount; i++)
        {
            createArrow(arrow, i, 1, EArrowDirectionType.Backward);
        }
        for (int i = 0; i < upCount; i++)
        {
            createArrow(arrow, i, 1, EArrowDirectionType.Up);
        }
        for (int i = 0; i < downCount; i++)
        {
            createArrow(arrow, i, 1, EArrowDirectionType.Down);
        }

        for (int i = 0; i < forward1Count; i++)
        {
            createArrow(arrow, i, 1, EArrowDirectionType.ForwardUp);
        }
        for (int i = 0; i < forward2Count; i++)
        {
            createArrow(arrow, i, 1, EArrowDirectionType.ForwardDown);
        }
    }

    private IEnumerator createArrows1(float force)
    {
        // Fires continueCount volleys 0.1 s apart. For continueCount 3 the volleys at 0, 0.1 and
        // 0.2 s are full, forward-only and forward-only.
        int tempcount = 0;
        while (tempcount < continueCount)
        {
            // Radial passes this test only at tempcount 0, so it fires a single volley but still
            // waits out the full burst time.
            if (m_playerEvent.getType() == ESkillType.Change_Radial && tempcount == 0 || m_playerEvent.getType() != ESkillType.Change_Radial)
            {
                createArrows(tempcount == 0);
            }
            yield return new WaitForSeconds(0.1f);
            tempcount++;
        }
        yield return null;
    }

    /// <summary>
    /// Ends a cooldown; it is called by name through Invoke and directly after a charge. It fades
    /// the marker back in if the stick is still held.
    /// </summary>
    public void enable()
    {
        setEnable(true);

        if (!istouchEnd && jiantou != null)
        {
            tweenAlpha(jiantou.gameObject, true);
        }
    }

    private void setEnable(bool _enable)
    {
        // Every state change rebuilds the hand objects through updateArrow and shows or hides
        // them, unless PlayerEvent.staticMiss is set; then only state changes.
        if (_enable)
        {
            state = EArrowState.Enable;
        }
        else
        {
            state = EArrowState.Disable;
        }
        if (m_playerEvent != null && !m_playerEvent.staticMiss)
        {
            updateArrow();
            show(_enable);
        }
    }

    /// <summary>
    /// 根据主角的类型创建箭或者子弹
    /// </summary>
    /// <param name="arrowDic"></param>
    /// <param name="index"></param>
    /// <param name="force"></param>
    private void createArrow(List<Transform> arrowDic, int index, float force, EArrowDirectionType _type = EArrowDirectionType.Forward)
    {
        ESkillType arrowtype = m_playerEvent.getType();
        string path = m_playerEvent.arrowPath;

        //径向箭攻击的格子数量
        if (arrowtype == ESkillType.Change_Radial)
        {
            // Radial projectiles need a cell count: distance truncated to int with a floor of 1,
            // so 3.7 gives 3 and 0.5 gives 1.
            int brick_num = Mathf.Max((int)m_playerEvent.distance, 1);
            createArrowOne(arrowDic, index, force, path, arrowtype, _type, brick_num);
            return;
        }
        createArrowOne(arrowDic, index, force, path, arrowtype, _type);
    }

    private void createArrowOne(List<Transform> arrowDic, int index, float force, string path, ESkillType _typePlayer, EArrowDirectionType _type = EArrowDirectionType.Forward, int radialNumber = -1)
    {
        // Spawns one pooled projectile at the player. Its heading is the barrel yaw plus a
        // per-direction offset, and its ArrowController then receives speed, range, damage and
        // owner and starts moving.
        GameObject obj;
        if (_typePlayer == ESkillType.Change_Radial)
        {
            obj = Singleton<ObjectPool>.Instance.GetObjectByName(path);
            obj.transform.name = "dici";
            obj.transform.localScale = Vector3.one * 2;
            //根据格子个数调整径向箭的长度
            BoxCollider boxCollider;

            boxCollider = obj.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                Vector3 size = boxCollider.size;
                // The collider length is 0.5 per cell beyond the first, plus 0.2. Its centre sits
                // at half that, so the box reaches out from the origin along local y: 4 cells give
                // length 1.7 and centre 0.85.
                boxCollider.size = new Vector3(size.x, 0.5f * (radialNumber - 1) + 0.2f, size.z);
                boxCollider.center = new Vector3(0, boxCollider.size.y / 2f, 0);
            }

            // Six segments are the baseline. Above 6, one segment per extra cell is added at 0.5
            // spacing (the first at height 3.1). Below 6, children named arrow_dici_one6 down to
            // arrow_dici_one(n+1) are destroyed.
            if (radialNumber > 6)
            {
                for (int i = 6; i < radialNumber; i++)
                {
                    GameObject objdici = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrowImage/arrow_dici_one");
                    objdici.transform.parent = obj.transform;
                    objdici.transform.localPosition = new Vector3(0, i * 0.5f + 0.5f * 0.2f, 0.23f);
                    objdici.transform.localScale = Vector3.one * 2;
                }
            }
            if (radialNumber < 6)
            {
                for (int i = 6; i > radialNumber; i--)
                {
                    Transform dici = obj.transform.Find("arrow_dici_one" + i);
                    if (dici != null)
                    {
                        Destroy(dici.gameObject);
                    }
                }
            }
        }
        else
        {
            obj = Singleton<ObjectPool>.Instance.GetObjectByName(path);
        }

        obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        // Starts at the player. Forward shots then move to their hand object; the other directions
        // offset from here.
        obj.transform.position = transform.position;
        //角度要根据发射方向的位置相对改变
        Vector3 v3;
        if (_type == EArrowDirectionType.Forward)
        {
            // Adding the hand object's local z angle carries the fan spread from updateArrowPos
            // into the flight heading.
            float an = pp.eulerAngles.y + arrowDic[index].localEulerAngles.z + 90;
            v3 = new Vector3(90, an, 0);
        }
        else
        {
            v3 = new Vector3(90, pp.eulerAngles.y + 90, 0);
        }

        switch (_type)
        {
            case EArrowDirectionType.Forward:
                float PosX = arrowDic[index].position.x;
                float PosY = 1f;
                float PosZ = arrowDic[index].position.z;
                // Forward shots leave from the hand object's x and z at a fixed height of 1.
                obj.transform.position = new Vector3(PosX, PosY, PosZ);
                break;
            case EArrowDirectionType.ForwardUp:
                v3 = new Vector3(v3.x, v3.y - 45, v3.z);
                // Shots of one direction spread 0.3 apart, centred on the player: three shots get
                // offsets 0.3, 0 and -0.3. The offset runs along world z (world x for Up and
                // Down), not across the aim.
                float PosZDelta = (forward1Count - 1) * 0.3f / 2.0f - 0.3f * index;
                obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z + PosZDelta);
                break;
            case EArrowDirectionType.ForwardDown:
                v3 = new Vector3(v3.x, v3.y + 45, v3.z);
                float PosZDelta_0 = (forward2Count - 1) * 0.3f / 2.0f - 0.3f * index;
                obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z + PosZDelta_0);
                break;
            case EArrowDirectionType.Backward:
                v3 = new Vector3(v3.x, v3.y + 180, v3.z);
                float PosZDelta_1 = (backwardCount - 1) * 0.3f / 2.0f - 0.3f * index;
                obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z + PosZDelta_1);
                break;
            case EArrowDirectionType.Up:
                v3 = new Vector3(v3.x, v3.y - 90, v3.z);
                float PosXDelta_0 = (upCount - 1) * 0.3f / 2.0f - 0.3f * index;
                obj.transform.position = new Vector3(obj.transform.position.x + PosXDelta_0, obj.transform.position.y, obj.transform.position.z);
                break;
            case EArrowDirectionType.Down:
                v3 = new Vector3(v3.x, v3.y + 90, v3.z);
                float PosXDelta_1 = (downCount - 1) * 0.3f / 2.0f - 0.3f * index;
                obj.transform.position = new Vector3(obj.transform.position.x + PosXDelta_1, obj.transform.position.y, obj.transform.position.z);
                break;
            default:
                break;
        }
        //旋转角度
        obj.transform.rotation = Quaternion.Euler(v3);
        //径向箭距离初始化
        ArrowController arrowControlStaticObject = obj.GetComponent<ArrowController>();
        arrowControlStaticObject.setForce(transform.GetComponent<PlayerEvent>().hitSpeed);
        arrowControlStaticObject.distance = m_playerEvent.distance;

        if (_typePlayer == ESkillType.Change_Radial)
        {
            //径向箭向上抬起
            obj.transform.Translate(0, 0.6f, 0);

            //径向箭存活时间
            AutoDestroy ad = obj.AddComponent<AutoDestroy>();
            // Lifetime is the Change_Radial skill's value1 when the skill list holds it, otherwise
            // 3.5 s.
            if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Change_Radial))
            {
                ad.destroyTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_Radial].value1;
            }
            else
            {
                ad.destroyTime = 3.5f;
            }
        }

        arrowControlStaticObject.hit = m_playerEvent.hit;

        float hp = m_hpController.getHP();
        float maxhp = m_hpController.MaxHP;

        float hit_hp = 1f;
        //技能计算公式
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Special_HPLessHitAdd))
        {
            // Damage scales with missing health, hit × (2·max − hp) / max: full health gives 1×,
            // 25 of 100 HP gives 1.75×, and it approaches 2× near zero.
            arrowControlStaticObject.hit = m_playerEvent.hit * (maxhp + maxhp - hp) / maxhp;
        }

        arrowControlStaticObject.setPlayer(transform, false);
        if (_typePlayer == ESkillType.Change_Radial)
        {
            //因为submesh的原因，这里的父亲节点只能为ArrowObject了
            obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        }
        arrowControlStaticObject.setArrowType(_typePlayer);
        // Type and state are set last, after owner, force, range and damage are in place.
        arrowControlStaticObject.setState(EArrowControl.Move);
    }

    private void createArrowOneRadial(EArrowDirectionType _type, int radialNumber)
    {
        Vector3 v3 = arrowParent.eulerAngles;
        switch (_type)
        {
            case EArrowDirectionType.Forward:
                break;
            case EArrowDirectionType.Backward:
                v3 = new Vector3(v3.x, v3.y + 180, v3.z);
                break;
            case EArrowDirectionType.Up:
                v3 = new Vector3(v3.x, v3.y - 90, v3.z);
                break;
            case EArrowDirectionType.Down:
                v3 = new Vector3(v3.x, v3.y + 90, v3.z);
                break;
            default:
                break;
        }

        float x = 0;
        float z = 0;
        
        x = Mathf.Sin(v3.y * Mathf.PI / 180F);
        z = Mathf.Cos(v3.y * Mathf.PI / 180F);


        float hit_0 = m_playerEvent.hit;

        float hp = m_hpController.getHP();
        float maxhp = m_hpController.MaxHP;

        float hit_hp = 1f;
        //技能计算公式
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Special_HPLessHitAdd))
        {
            hit_0 = m_playerEvent.hit * (maxhp + maxhp - hp) / maxhp;
        }
    }

    private void checkHandWeapon()
    {
        // The bow shows only for ranged hand types not listed below; any melee player or listed
        // weapon hides it. The lookup relies on check() having named the bow char_gong under
        // HandMask.
        bool showhand = true;

        if (isMelee || handType == ESkillType.Change_LaserCannon || handType == ESkillType.Change_BigLascon || handType == ESkillType.Change_Shuriken || handType == ESkillType.Change_Sickle || handType == ESkillType.Change_Cross || handType == ESkillType.Change_Dumbbell || handType == ESkillType.Change_BombCircle || handType == ESkillType.Change_BombCross || handType == ESkillType.Change_FireBall || handType == ESkillType.Change_Radial)
        {
            showhand = false;
        }

        m_bodyCtrl.HandMask.transform.Find("char_gong").gameObject.SetActive(showhand);
    }

    public void updateArrow()
    {
        // Rebuilds the hand objects from scratch. Melee delegates to changeMelee. Ranged destroys
        // the old objects, spawns forwardCount from handPath (hidden for radial) and lays them
        // out. changHandArrow must run first when the weapon changes.
        checkHandWeapon();
        if (isMelee)
        {
            changeMelee();
            return;
        }

        for (int i = 0; i < arrow.Count; i++)
        {
            Destroy(arrow[i].gameObject);
        }
        arrow.Clear();
        while (arrow.Count < forwardCount)
        {
            GameObject obj;
            obj = Singleton<ObjectPool>.Instance.GetObjectByName(handPath);

            obj.transform.parent = arrowParent;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.name = "arrow";
            arrow.Add(obj.transform);
            obj.SetActive(getHandShow());
        }
        updateArrowPos();
    }

    private bool getHandShow()
    {
        // Radial hand objects are created inactive because the radial weapon shows no hand.
        if (m_playerEvent.arrowType == ESkillType.Change_Radial)
        {
            return false;
        }

        return true;
    }

    private void updateArrowPos()
    {
        // Up to two hands sit side by side, 0.3 × scaleRatio apart: two hands at x 0.15 and -0.15.
        // More form a fan with a step of 18 − count degrees: three get 15, 0 and -15, five get 26,
        // 13, 0, -13 and -26. Every hand is then lifted 0.8 × scaleRatio along its own y.
        if (arrow.Count <= 2)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                Transform obj = arrow[i];
                float dis = 0.3f;
                float x = (arrow.Count - 1) * dis / 2f - dis * i;
                x *= scaleRatio;
                obj.localPosition = new Vector3(x, -0.3f, 0);
                obj.Translate(new Vector3(0, 1, 0) * 0.8f * scaleRatio);
            }
        }
        else
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                Transform obj = arrow[i];
                obj.localPosition = new Vector3(0, -0.3f, 0);

                float dis = 18f - arrow.Count / 1f;
                float angle = (arrow.Count - 1) * dis / 2f - dis * i;

                obj.localRotation = Quaternion.Euler(0, 0, angle);
                obj.Translate(new Vector3(0, 1, 0) * 0.8f * scaleRatio);
            }
        }
    }

    private void updateArrowPosMelee()
    {
        // Places melee hand objects by list index, which must match changeMelee's order: forward
        // block, backward block, one at +45, one at -45, then the up and down blocks.
        float mid = 0;
        if (meleeType == ESkillType.Melee_Sickle)
        {
            mid = 0;
        }
        int index = 0;
        // Up to two forward blades sit 0.6 × scaleRatio apart; more fan out with a step of 20 −
        // count degrees.
        if (forwardCount <= 2)
        {
            for (int i = 0; i < forwardCount; i++)
            {
                Transform obj = arrow[i];
                float dis = 0.6f;
                float x = (forwardCount - 1) * dis / 2f - dis * i;
                x *= scaleRatio;
                obj.localPosition = new Vector3(x, 0, 0);
                obj.localRotation = Quaternion.Euler(0, 0, 0);
                obj.Translate(new Vector3(0, 1, 0) * mid * scaleRatio);
            }
        }
        else
        {
            for (int i = 0; i < forwardCount; i++)
            {
                Transform obj = arrow[i];
                obj.localPosition = Vector3.zero;

                float dis = 20f - forwardCount / 1f;
                float angle = (forwardCount - 1) * dis / 2f - dis * i;

                obj.localRotation = Quaternion.Euler(0, 0, angle);
                obj.Translate(new Vector3(0, 1, 0) * mid * scaleRatio);
            }
        }
        index += forwardCount;
        // Backward, up and down blocks always fan, with a step of 20 − count degrees around 180,
        // +90 and -90 respectively.
        for (int i = index; i < backwardCount + index; i++)
        {
            Transform obj = arrow[i];
            obj.localPosition = Vector3.zero;

            float dis = 20f - backwardCount / 1f;
            float angle = (backwardCount - 1) * dis / 2f - dis * (i - index);

            obj.localRotation = Quaternion.Euler(0, 0, angle + 180);
            obj.Translate(new Vector3(0, 1, 0) * mid * scaleRatio);
        }
        index += backwardCount;

        if (forward1Count > 0)
        {
            Transform obj = arrow[index];
            obj.localPosition = Vector3.zero;

            obj.localRotation = Quaternion.Euler(0, 0, 45);
            obj.Translate(new Vector3(0, 1, 0) * mid * scaleRatio);

            index++;
        }

        if (forward2Count > 0)
        {
            Transform obj = arrow[index];
            obj.localPosition = Vector3.zero;

            obj.localRotation = Quaternion.Euler(0, 0, -45);
            obj.Translate(new Vector3(0, 1, 0) * mid * scaleRatio);

            index++;
        }
        for (int i = index; i < upCount + index; i++)
        {
            Transform obj = arrow[i];
            obj.localPosition = Vector3.zero;

            float dis = 20f - upCount / 1f;
            float angle = (upCount - 1) * dis / 2f - dis * (i - index);

            obj.localRotation = Quaternion.Euler(0, 0, angle + 90);
            obj.Translate(new Vector3(0, 1, 0) * mid * scaleRatio);
        }
        index += upCount;
        for (int i = index; i < downCount + index; i++)
        {
            Transform obj = arrow[i];
            obj.localPosition = Vector3.zero;

            float dis = 20f - downCount / 1f;
            float angle = (downCount - 1) * dis / 2f - dis * (i - index);

            obj.localRotation = Quaternion.Euler(0, 0, angle - 90);
            obj.Translate(new Vector3(0, 1, 0) * mid * scaleRatio);
        }
        index += downCount;
    }

    //状态改变时箭显示
    private void show(bool isshow)
    {
        // Hand objects for both laser cannons, the shuriken and the fireball are never toggled, so
        // they stay as updateArrow left them.
        if (handType == ESkillType.Change_LaserCannon)
        {
            return;
        }
        if (handType == ESkillType.Change_BigLascon)
        {
            return;
        }
        if (handType == ESkillType.Change_Shuriken)
        {
            return;
        }
        if (handType == ESkillType.Change_FireBall)
        {
            return;
        }

        for (int i = 0; i < arrow.Count; i++)
        {
            if (arrow[i] != null)
            {
                arrow[i].gameObject.SetActive(isshow);
            }
        }
    }

    /// <summary>
    /// Re-applies the current handType: shows the marker, clears the hands, refreshes handPath and
    /// rebuilds through updateArrow.
    /// </summary>
    public void changeArrow()
    {
        //箭头
        if (jiantou && meleeType != ESkillType.Melee_LightSaber && meleeType != ESkillType.Melee_Fire)
        {
            jiantou.gameObject.SetActive(true);
        }
        if (jiantou)
        {
            jiantou.gameObject.SetActive(true);
        }
        for (int i = 0; i < arrow.Count; i++)
        {
            Destroy(arrow[i].gameObject);
        }
        arrow.Clear();
        checkHandWeapon();
        changHandArrow(handType);

        updateArrow();
    }

    //最后一次发射方位
    public Vector2 getLastMove()
    {
        return new Vector2(lastX, lastZ);
    }

    public void changeMelee()
    {
        // One melee object per direction count in total.
        int totalCount = forwardCount + backwardCount + forward1Count + forward2Count + upCount + downCount;
        for (int i = 0; i < arrow.Count; i++)
        {
            Destroy(arrow[i].gameObject);
        }
        arrow.Clear();
        // Fire uses arrow_fire and the light saber char_guangjian, and both hide the aim marker.
        // The sickle keeps an empty list, because detailMelee spawns its blades on each swing.
        string path = "prefab/arrow/arrow_fire";
        switch (meleeType)
        {
            case ESkillType.Melee_Fire:
                if (jiantou && jiantou.gameObject.activeSelf)
                {
                    jiantou.gameObject.SetActive(false);
                }
                break;
            case ESkillType.Melee_LightSaber:
                path = "player/zhuangbei/char_guangjian";
                if (jiantou && jiantou.gameObject.activeSelf)
                {
                    jiantou.gameObject.SetActive(false);
                }
                break;
            case ESkillType.Melee_Sickle:
                return;
        }
        for (int i = 0; i < totalCount; i++)
        {
            GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName(path);
            ArrowController arrowControlStaticObject = obj.transform.GetComponent<ArrowController>();
            arrowControlStaticObject.hit = m_playerEvent.hit;
            arrowControlStaticObject.setPlayer(transform, false);

            obj.transform.parent = arrowParent;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            // Length follows range: the y scale is the x scale times distance / distanceInit, so
            // double the initial range doubles the blade length.
            obj.transform.localScale = new Vector3(obj.transform.localScale.x, obj.transform.localScale.x * m_playerEvent.distance / PlayerEvent.distanceInit, 1);
            obj.transform.name = "arrow_fire_or_gj";
            obj.transform.parent = arrowParent;
            arrowControlStaticObject.isMelee = true;
            arrow.Add(obj.transform);
        }
        updateArrowPosMelee();
    }


    /// <summary>
    /// 详细攻击近战武器 true表示直接攻击，false表示进行动画
    /// </summary>
    private bool detailMelee()
    {
        // The light saber starts a thrust only when idle and returns true. The sickle spawns
        // blades and returns false, which callers use to start a cooldown. Other types do nothing
        // and return true.
        if (meleeType == ESkillType.Melee_LightSaber)
        {
            if (lsState == ELightSaberState.None)
            {
                Singleton<AudioManager>.Instance.playSound("lightsaber", transform, 0.5f);
                lsIndex = 0;
                lsState = ELightSaberState.Forward;
                m_playerEvent.babyShoot();
                // Lets FixedUpdate drive the thrust until meleeLightSaberUpdate clears it.
                isUpdate = true;
            }
            return true;
        }
        else if (meleeType == ESkillType.Melee_Sickle)
        {
            Singleton<AudioManager>.Instance.playSound("sickle_dumbbell_fly", transform, 0.5f);
            Singleton<AudioManager>.Instance.playSound("sickle", transform, 0.5f);
            m_playerEvent.babyShoot();
            //角度应该从中间开始计算，比如3把箭，应该是-15度，0度，15度
            for (int i = 0; i < forwardCount; i++)
            {
                float angle = (forwardCount - 1) * 15f / 2f - 15f * i;
                createBigSickle(angle);
            }

            for (int i = 0; i < backwardCount; i++)
            {
                float angle = (backwardCount - 1) * 15f / 2f - 15f * i + 180;
                createBigSickle(angle);
            }
            for (int i = 0; i < upCount; i++)
            {
                float angle = (upCount - 1) * 15f / 2f - 15f * i - 90;
                createBigSickle(angle);
            }
            for (int i = 0; i < downCount; i++)
            {
                float angle = (downCount - 1) * 15f / 2f - 15f * i + 90;
                createBigSickle(angle);
            }

            return false;
        }
        return true;
    }

    private void createBigSickle(float angle)
    {
        // Spawns one sickle under arrowParent at a scale of 2.5 divided by the barrel's x scale.
        // It lifts it 0.7 along its own y, swings it about world up around the player by angle −
        // 90 degrees, and sets it moving with the hit cached in check().
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrow/arrow_bigsickle");

        obj.transform.parent = arrowParent;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localScale = Vector3.one * 2.5f / pp.localScale.x;
        obj.transform.Translate(new Vector3(0, 1, 0) * .7f);
        obj.transform.RotateAround(transform.position, Vector3.up, angle - 90);
        obj.transform.name = "bigsickle";




        ArrowController arrowControlStaticObject = obj.transform.GetComponent<ArrowController>();
        arrowControlStaticObject.hit = hit;
        arrowControlStaticObject.isMelee = true;
        arrowControlStaticObject.setPlayer(transform, false);
        arrowControlStaticObject.setState(EArrowControl.Move);
    }

    /// <summary>
    /// 直接更新
    /// </summary>
    private void FixedUpdate()
    {
        // Only the light saber animates per physics step; the sickle case does nothing here.
        if (!isUpdate)
        {
            return;
        }
        switch (meleeType)
        {
            case ESkillType.Melee_LightSaber:
                meleeLightSaberUpdate();
                break;
            case ESkillType.Melee_Sickle:
                break;
        }
    }

    private void meleeLightSaberUpdate()
    {
        // Ten steps forward at 15 units/s along each blade's y, then ten back. Inside FixedUpdate
        // deltaTime is the fixed step, so the blades come back to where they started, and
        // updateArrowPosMelee then resets them to their layout.
        if (lsState == ELightSaberState.Forward)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                arrow[i].transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * 15);
            }
            lsIndex++;
            if (lsIndex >= 10)
            {
                lsState = ELightSaberState.Backward;
            }
        }
        else if (lsState == ELightSaberState.Backward)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                arrow[i].transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * -15);
            }
            lsIndex++;
            if (lsIndex >= 20)
            {
                lsState = ELightSaberState.None;
                lsIndex = 0;
                isUpdate = false;
                //移动到原位置
                updateArrowPosMelee();
            }
        }
    }

    private void meleeQuanTaoUpdate()
    {
        //前进
        if (qtState == EQuanTaoState.Forward)
        {
            if (lsIndex < 20)
            {
                if (lsIndex < 10)
                {
                    float realLastX = lastX;
                    float realLastY = lastZ;
                    transform.Translate(new Vector3(realLastX, 0, realLastY) * Time.deltaTime * 5);
                }
                //show剑，生成一圈剑
                lsIndex++;
                if (lsIndex == 10)
                {
                    //生成剑群
                    for (int i = 0; i < forwardCount + backwardCount + forward1Count + forward2Count + upCount + downCount; i++)
                    {
                        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrow/arrow_bigsickle");

                        obj.transform.parent = arrowParent;
                        obj.transform.localRotation = Quaternion.identity;
                        obj.transform.localPosition = new Vector3(0, 0, 0);
                        obj.transform.localScale = Vector3.one * 0.6f;
                        obj.transform.name = "arrow";

                        ArrowController arrowControlStaticObject = obj.transform.GetComponent<ArrowController>();
                        arrowControlStaticObject.hit = m_playerEvent.hit;
                        arrowControlStaticObject.setPlayer(transform, false);
                        arrowControlStaticObject.isMelee = true;
                        arrow.Add(obj.transform);
                    }

                    for (int i = 0; i < arrow.Count; i++)
                    {
                        TweenAlpha ta = arrow[i].gameObject.AddComponent<TweenAlpha>();
                        ta.from = 0;
                        ta.to = 1;
                        ta.duration = 0.1f;
                        ta.PlayForward();
                    }
                    updateArrowPosMelee();
                }
                //移动到位置
                if (lsIndex > 10 && lsIndex < 17)
                {
                    for (int i = 0; i < arrow.Count; i++)
                    {
                        arrow[i].Translate(new Vector3(0, 1, 0) * Time.deltaTime * 5);
                    }
                }
            }
            else
            {
                lsIndex = 0;
                isUpdate = false;
                for (int i = 0; i < arrow.Count; i++)
                {
                    Destroy(arrow[i].gameObject);
                }
                arrow.Clear();
                if (qtcontinue > 0)
                {
                    qtcontinue--;
                    qtState = EQuanTaoState.Forward;
                    isUpdate = true;
                    createTrail();
                }
                else
                {
                    qtState = EQuanTaoState.None;
                    destroyTrail();
                }
            }
        }
    }

    private void createTrail()
    {
        destroyTrail();
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("player/player_trail");
        obj.transform.parent = transform;
        obj.transform.name = "player_trail";
        obj.transform.localPosition = Vector3.zero;
    }

    private void destroyTrail()
    {
        Transform trail = transform.Find("player_trail");
        if (trail)
        {
            Destroy(trail.gameObject);
        }
    }

    public void changeSightGlass()
    {
        // Swaps the marker sprite for the sightglass texture loaded from Resources, with a centred
        // pivot, and enlarges the marker to 1.5. Only the local player has a marker.
        if (m_playerEvent.playerType == EPlayerType.eSelf)
        {
            if (jiantou)
            {
                SpriteRenderer jiantour = jiantou.GetComponent<SpriteRenderer>();
                Texture2D img2 = (Texture2D)Resources.Load("player/gong/sightglass");
                Sprite img3 = Sprite.Create(img2, new Rect(0, 0, img2.width, img2.height), new Vector2(0.5f, 0.5f));
                jiantour.sprite = img3;
                jiantou.localScale = Vector3.one * 1.5f;
            }
        }
    }

    public void onNetAttack()
    {
        // Replays a remote attack. Coroutines cannot start on an inactive object, hence the early
        // return. Melee goes through detailMelee with no cooldown; ranged fires a full
        // createArrows1 burst.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (isMelee)
        {
            detailMelee();
            return;
        }
        StartCoroutine(createArrows1(0));
    }

    //箭名称
    public void changHandArrow(ESkillType type = ESkillType.TYPE_END)
    {
        // Only updates handType and handPath; nothing is rebuilt until updateArrow runs. BombCross
        // reuses the bomb-circle prefab, both laser cannons share char_qiang, and any other type
        // falls back to the plain arrow.
        handType = type;
        switch (type)
        {
            case ESkillType.Change_Dumbbell:
                handPath = "prefab/arrowhand/arrow_dumbbell";
                break;
            case ESkillType.Change_Shuriken:
                handPath = "prefab/arrowhand/arrow_shuriken";
                break;
            case ESkillType.Change_LaserCannon:
            case ESkillType.Change_BigLascon:
                handPath = "player/zhuangbei/char_qiang";
                break;
            case ESkillType.Change_Sickle:
                handPath = "prefab/arrowhand/arrow_sickle";
                break;
            case ESkillType.Change_Cross:
                handPath = "prefab/arrowhand/arrow_cross";
                break;
            case ESkillType.Change_Track:
                handPath = "prefab/arrowhand/arrow_genzong";
                break;
            case ESkillType.Change_Boomerang:
                handPath = "prefab/arrowhand/arrow_huixuan";
                break;
            case ESkillType.Change_Sniper:
                handPath = "prefab/arrowhand/arrow_juji";
                break;
            case ESkillType.Change_BombCircle:
                handPath = "prefab/arrowhand/arrow_bombcircle";
                break;
            case ESkillType.Change_BombCross:
                handPath = "prefab/arrowhand/arrow_bombcircle";
                break;
            case ESkillType.Change_FireBall:
                handPath = "prefab/arrowhand/arrow_fireball";
                break;
            default:
                //箭
                handPath = "prefab/arrowhand/arrow";
                break;
        }
    }

    /// <summary>
    /// 获取当前的方向向量（用于单机测试）
    /// </summary>
    /// <returns></returns>
    public Vector3 getCurrentRotation()
    {
        // The barrel's local euler angles, the same form setRotation accepts.
        return pp.localRotation.eulerAngles;
    }
}
