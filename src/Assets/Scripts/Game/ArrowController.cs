/*
 * A projectile that a player or monster fires. The firing code configures it through setPlayer,
 * setArrowType, setTrajectory and setState, and in createCrossStay that order is visible. Update
 * does nothing until the state is Move. While moving, it advances the projectile along its local
 * up axis according to arrowType, bends or orbits the path in updateTrajectory, and resizes it in
 * updateScale. It tracks travelled range in currentDistance, and onOverDistance ends the flight.
 * The Unity trigger callbacks resolve contacts with players, "Dun" colliders and walls, and
 * handleTrigger applies damage: to HP directly offline, and as values written to TempNetData when
 * online.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowController : MonoBehaviour
{
	/// <summary>
	/// Update returns immediately unless this is Move. setState sets it, and wall hits and
	/// playShakeArrow set it to Stand, which freezes the projectile in place.
	/// </summary>
	private EArrowControl state;

	/// <summary>
	/// Chooses the movement branch in Update and the hit, wall and destroy rules. For non-baby
	/// projectiles setPlayer overwrites it with the owner's PlayerEvent.arrowType, and setArrowType
	/// can set it afterwards.
	/// </summary>
	public ESkillType arrowType;

	public ESkillType arrowImageType;

	/// <summary>
	/// Speed in world units per second along local +Y. It also drives range growth and orbit speed,
	/// and setArrowType scales it down for BombCircle (×0.3) and Boomerang (×0.5).
	/// </summary>
	public float force;

	private bool isBaby;

	/// <summary>
	/// Owner transform. Contacts with it are ignored, and setPlayer reads all inherited stats from
	/// its components; with no owner, OnTriggerEnter stops before the Player and Wall handling.
	/// </summary>
	private Transform parentPlayer;

	private PlayerEvent m_playerEvent;

	private ArrowEvent m_arrowEvent;

	private SkillController m_skillCtrl;

	private BoxCollider boxCollider;

	/// <summary>
	/// Collider size captured in setArrowType for Fold and CurveSmall lasers; Update grows the
	/// collider height from it.
	/// </summary>
	private Vector3 boxSize;

	/// <summary>
	/// One-shot guard so end-of-range actions (onOverDistance, bomb effects) run only once per
	/// projectile.
	/// </summary>
	private bool playDisable;

	/// <summary>
	/// Range travelled so far, accumulated as Time.deltaTime * force and compared against distance.
	/// updateScale also reads it as a fraction of distance.
	/// </summary>
	private float currentDistance;

	private float disableTime = 0.1f;

	/// <summary>
	/// Raw damage before the target's defence is subtracted in handleTrigger.
	/// </summary>
	public float hit;

	public float distance;

	public bool throughWall;

	/// <summary>
	/// Remaining wall bounces; each rebound in OnTriggerEnter decrements it, and getCanRebound
	/// refuses once it reaches 0.
	/// </summary>
	public int reboundCount;

	public float critRate;

	public float vampireRatio;

	public ESkillType autoType;

	public ESkillType trajectory;

	/// <summary>
	/// Trajectory actually used by updateTrajectory. It differs from trajectory only when
	/// Trajectory_Random has rolled a concrete pattern.
	/// </summary>
	private ESkillType tempTrajectory;

	public ESkillType scaleType;

	private Transform target;

	/// <summary>
	/// Per-frame step counter shared by several Update branches (sickle, BigArrow, RotateBall,
	/// lasers) and by updateTrajectory, so one frame can advance it more than once. setPlayer
	/// resets it to 0.
	/// </summary>
	private int index;

	private float updateTime = 0.5f;

	private float currentTime;

	/// <summary>
	/// Seconds a staying cross remains before it ends. setPlayer sets it from the Stay_Cross
	/// skill's value1.
	/// </summary>
	private float stayTime;

	/// <summary>
	/// Heading recorded by setState and again when findAI picks a target. Tracking only steers
	/// while the heading stays within trackMaxAngle of it.
	/// </summary>
	private float angleFirst;

	private float trackMaxAngle = 30f;

	private ETrackState trackState;

	/// <summary>
	/// Heading captured at the end of setPlayer. Fold and RightAngle set absolute yaws relative to
	/// it rather than turning incrementally.
	/// </summary>
	private float angleYInit;

	private bool isCrit;

	/// <summary>
	/// Base scale, already multiplied by arrowScale, that BigArrow growth and updateScale multiply
	/// from.
	/// </summary>
	private Vector3 scaleInit;

	/// <summary>
	/// Static, so the Around laser sprite is created once and shared by every instance.
	/// </summary>
	private static Sprite aroundSprite;

	public float arrowScale = 1f;

	public bool m_destroy = true;

	public bool m_wallDestroy = true;

	private EBoomerangState BRState;

	/// <summary>
	/// Set in Start. The bomb branches of Update reset it every flying frame, so after landing it
	/// holds the landing time.
	/// </summary>
	private float createTime;

	public bool isMelee;

	public bool crossStay;

	public ESkillType meleeType;

	private float hittedInterval = 0.2f;

	/// <summary>
	/// Per-frame vertical step of the BombCircle arc. It starts at 1 and shrinks each flying frame
	/// until it turns negative and the bomb descends.
	/// </summary>
	private float bombSpeedY = 1f;

	/// <summary>
	/// Handles the first contact with another collider. Each check returns early, so order matters:
	/// Radial projectiles never get past here (they damage only in OnTriggerStay), "Dun" contacts
	/// are handled before the owner check, and walls are handled only when an owner exists.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		if (other == null)
		{
			return;
		}
		if (other.transform.tag == "BlankGround")
		{
			return;
		}
		if (other.transform.tag == "Baby")
		{
			return;
		}
		if (arrowType == ESkillType.Change_Radial)
		{
			return;
		}
		// A "Dun" collider counts as the owner's when its grandparent is the owner, so only
		// another player's one stops the projectile. A boomerang re-enables the owner's ArrowEvent
		// here, and getCanDistroy decides whether this object is destroyed.
		if (other.transform.tag == "Dun" && other.transform.parent.parent != parentPlayer)
		{
			if (arrowType == ESkillType.Change_Boomerang)
			{
				parentPlayer.GetComponent<ArrowEvent>().enable();
			}
			if (getCanDistroy())
			{
				Destroy(gameObject);
			}
			return;
		}
		if (other.transform.tag == "Background")
		{
			return;
		}
		if (!parentPlayer)
		{
			return;
		}
		if (other.transform.tag == "Player")
		{
			if (other.transform == parentPlayer)
			{
				return;
			}
			// Fire and light-saber melee damage players only through OnTriggerStay, which
			// rate-limits by the target's getCanHitted.
			if (meleeType == ESkillType.Melee_Fire || meleeType == ESkillType.Melee_LightSaber)
			{
				return;
			}
			handleTrigger(other);
			// Piercing types (see getCanDistroy) survive the hit and can strike further players.
			if (getCanDistroy())
			{
				Destroy(gameObject);
			}
		}
		else if (other.transform.tag == "Wall" || other.transform.tag == "Walls")
		{
			// Each of these checks lets the projectile pass through the wall with no effect.
			if (!m_wallDestroy)
			{
				return;
			}
			if (isMelee)
			{
				return;
			}
			if (trajectory == ESkillType.Trajectory_Around)
			{
				return;
			}
			if (throughWall)
			{
				return;
			}
			if (arrowType == ESkillType.Change_LaserCannon)
			{
				return;
			}
			if (arrowType == ESkillType.Change_BigLascon)
			{
				return;
			}
			if (arrowType == ESkillType.Change_Boomerang)
			{
				if (BRState != EBoomerangState.Forward)
				{
					return;
				}
				// First wall contact flips a forward boomerang by 180° of yaw and starts its
				// return. Wall contacts while Backward are ignored.
				transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y - 180f, transform.localEulerAngles.z));
				BRState = EBoomerangState.Backward;
				return;
			}
			if (arrowType == ESkillType.Change_BombCircle || arrowType == ESkillType.Change_Bomb8 || arrowType == ESkillType.Change_BombCross)
			{
				// Puts the bomb just short of its range so BombCircle and BombCross reach distance
				// on the next Update step and detonate at the wall instead of continuing.
				currentDistance = distance - 0.01f;
				return;
			}
			if (getCanRebound())
			{
				// Mirror reflection of the yaw about the wall's z rotation: new yaw = 360 - (y -
				// 2z). With y = 30 and z = 0 it becomes 330; with z = 90 it becomes 510, which is
				// 150.
				float y = transform.localEulerAngles.y;
				float z = other.transform.localEulerAngles.z;
				transform.localRotation = Quaternion.Euler(new Vector3(transform.eulerAngles.x, 360f - (y - 2f * z), transform.eulerAngles.z));
				// Each bounce restarts the range count with distance multiplied by the owner's
				// Rebound value1, for example 10 × 0.8 = 8 for the next leg.
				distance *= parentPlayer.GetComponent<SkillController>().m_currentSkillList[(int)ESkillType.Rebound].value1;
				currentDistance = 0f;
				reboundCount--;
				return;
			}
			if (arrowType == ESkillType.Change_FireBall)
			{
				fireballBomb();
				return;
			}
			// Sticks into the wall. Stand stops Update, a 0.2 nudge along local up embeds it,
			// colliders are turned off so it cannot hit anyone further, and onHitWall fades it out
			// after 0.5 s.
			state = EArrowControl.Stand;
			transform.Translate(new Vector3(0f, 1f, 0f) * 0.2f);
			Singleton<AudioManager>.Instance.playSound("arrowwall", transform, 0.5f);
			arrowNormalChange();
			rotateState(false);
			if (GetComponent<BoxCollider>())
			{
				GetComponent<BoxCollider>().enabled = false;
			}
			if (GetComponent<SphereCollider>())
			{
				GetComponent<SphereCollider>().enabled = false;
			}
			Invoke("onHitWall", 0.5f);
		}
	}

	/// <summary>
	/// Continuous damage while overlapping, limited to Radial, Cross, and the Fire and LightSaber
	/// melee types. The target's getCanHitted sets how often a hit lands.
	/// </summary>
	private void OnTriggerStay(Collider other)
	{
		if (arrowType != ESkillType.Change_Radial && meleeType != ESkillType.Melee_LightSaber && meleeType != ESkillType.Melee_Fire && arrowType != ESkillType.Change_Cross)
		{
			return;
		}
		if (other != null && other.transform.tag == "Background")
		{
			return;
		}
		if (other != null && other.transform.tag == "Player")
		{
			if (other == null)
			{
				return;
			}
			if (other.transform == parentPlayer)
			{
				return;
			}
			if (other.transform.GetComponent<PlayerEvent>().getCanHitted())
			{
				handleTrigger(other);
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
	}

	/// <summary>
	/// For plain (TYPE_END), Sniper and Track projectiles, shows the "arrow" child and hides
	/// "arrow1", but only when both children exist.
	/// </summary>
	private void arrowNormalChange()
	{
		if (arrowType == ESkillType.TYPE_END || arrowType == ESkillType.Change_Sniper || arrowType == ESkillType.Change_Track)
		{
			Transform arrow = transform.FindChild("arrow");
			Transform arrow1 = transform.FindChild("arrow1");
			if (arrow != null && arrow1 != null)
			{
				arrow.gameObject.SetActive(true);
				arrow1.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Resolves one hit on another player. It applies knockback, computes damage, changes HP
	/// offline or records hurt values online, saves arena data, and plays sound, crit and shake
	/// feedback. It uses m_playerEvent and m_skillCtrl, which setPlayer assigns only when given an
	/// owner.
	/// </summary>
	private void handleTrigger(Collider other)
	{
		Singleton<PlayerEffect>.Instance.Hitted(other.transform);
		// Knockback comes from the owner's repel, but Radial, Boomerang and a plain projectile
		// with a Cross image push with 0.
		float repel = 0f;
		if (parentPlayer)
		{
			repel = parentPlayer.GetComponent<PlayerEvent>().repel;
		}
		if (arrowType == ESkillType.Change_Radial)
		{
			repel = 0f;
		}
		if (arrowType == ESkillType.TYPE_END && arrowImageType == ESkillType.Change_Cross)
		{
			repel = 0f;
		}
		if (arrowType == ESkillType.Change_Boomerang)
		{
			repel = 0f;
		}
		// Knockback and the last-hit angle use this projectile's rotation, and knockback is
		// applied even on the first-game path below.
		other.transform.GetComponent<PlayerEvent>().Hitted(transform.eulerAngles, repel);
		// On the first game the target is only knocked down and the guide advances. No damage,
		// saving, sound or crit effects follow.
		if (Singleton<UserDataManager>.Instance.getIsFirstGame())
		{
			other.transform.GetComponent<PlayerEvent>().playFellGround();
			Singleton<GuideManager>.Instance.shootOver();
			return;
		}
		float defence = other.transform.GetComponent<PlayerEvent>().defence;
		// Damage = (hit - defence) × the target's hitted multiplier, clamped to [5, 50]. For
		// example (30 - 10) × 1.5 = 30, and 100 - 0 clamps to 50. The Radial and challenge
		// multipliers apply after the clamp, so the final value can leave that range.
		float damage = hit - defence;
		damage *= other.transform.GetComponent<PlayerEvent>().hitted;
		if (damage < 5f)
		{
			damage = 5f;
		}
		else if (damage > 50f)
		{
			damage = 50f;
		}
		if (arrowType == ESkillType.Change_Radial)
		{
			damage *= other.transform.GetComponent<PlayerEvent>().nailRatio;
		}
		// When the shooter's level is below the target's, damage is scaled by the shooter's
		// chanllengeRatio.
		if (m_skillCtrl.level < other.GetComponent<SkillController>().level)
		{
			damage *= m_playerEvent.chanllengeRatio;
		}
		other.transform.GetComponent<PlayerEvent>().setLastHitAngle(transform.eulerAngles);
		// Offline: HP changes here unless the target's getIsWudi is true. reduceHP's return value
		// is used as the kill flag.
		if (!Singleton<GameValues>.Instance.OnNet)
		{
			if (!other.transform.GetComponent<PlayerEvent>().getIsWudi())
			{
				bool killed = other.transform.GetComponent<HPController>().reduceHP(damage);
				if (m_playerEvent.playerType == EPlayerType.ePlayer)
				{
					MonsterController monster = other.GetComponent<MonsterController>();
					if (monster != null)
					{
						monster.setAttacked();
						if (killed && !Singleton<GameValues>.Instance.OnNet)
						{
							Singleton<LevelManager>.Instance.addExp(monster.getExp());
						}
					}
				}
				// On a kill, a killed monster is replaced by a new one of the same strength. If
				// the local player made the kill, offline and arena kill counters rise, plus extra
				// counters for higher-level victims and for kills within 300 s of entering the
				// game, and exp is granted at 10 × the victim's level (level 4 gives 40).
				if (killed)
				{
					if (other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
					{
						Singleton<MonsterManager>.Instance.createNewMonster(other.GetComponent<MonsterController>().getStrength());
					}
					if (parentPlayer && m_playerEvent && m_playerEvent.playerType == EPlayerType.ePlayer)
					{
						Singleton<ConditionManager>.Instance.offLineBeatNum++;
						Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killoffline++;
						if (other.transform.GetComponent<SkillController>().level > Singleton<LevelManager>.Instance.getLevel())
						{
							Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killofflineover++;
							Singleton<ConditionManager>.Instance.offLineAboveMeBeatNum++;
						}
						if (Time.time - Singleton<GameValues>.Instance.enterGameTime < 300f)
						{
							Singleton<ConditionManager>.Instance.offNSBeatNum++;
						}
						Singleton<LevelManager>.Instance.addExp(10f * other.transform.GetComponent<SkillController>().level);
					}
					else if (other.transform.gameObject != Singleton<GameValues>.Instance.player)
					{
						int level = other.transform.GetComponent<SkillController>().level;
						if (parentPlayer)
						{
							parentPlayer.GetComponent<SkillController>().totalCount += level * 100;
						}
					}
				}
				// Life steal heals the owner by damage × vampireRatio (20 × 0.1 = 2), and the
				// target's reboundHitRatio reflects damage × ratio back onto the owner.
				if (parentPlayer)
				{
					parentPlayer.GetComponent<HPController>().addHP(damage * vampireRatio);
				}
				if (parentPlayer)
				{
					parentPlayer.GetComponent<HPController>().reduceHP(damage * other.transform.GetComponent<PlayerEvent>().reboundHitRatio);
				}
			}
		}
		else
		{
			// Online: HP is reduced locally only when the local player hits a monster. Other
			// outcomes are written to TempNetData: myHurt is overwritten when the local player is
			// struck, and accumulated when the local player hits another player.
			if (m_playerEvent.playerType == EPlayerType.eMonster && other.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
			{
				Singleton<TempNetData>.Instance.myHurt = -damage;
			}
			if (parentPlayer == null && other.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
			{
				if (!other.GetComponent<PlayerEvent>().getIsWudi())
				{
					Singleton<TempNetData>.Instance.myHurt = -damage;
				}
			}
			else if (m_playerEvent.playerType == EPlayerType.ePlayer && !other.GetComponent<PlayerEvent>().getIsWudi())
			{
				if (other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
				{
					bool killed = other.transform.GetComponent<HPController>().reduceHP(damage);
					MonsterController monster = other.GetComponent<MonsterController>();
					if (monster != null)
					{
						monster.setAttacked();
						if (killed && !Singleton<GameValues>.Instance.OnNet)
						{
							Singleton<LevelManager>.Instance.addExp(monster.getExp());
						}
					}
				}
				else
				{
					// Net change to the local player's own HP from this hit: reflected damage
					// minus life steal. With damage 20, rebound 0.2 and vampire 0.1 this adds -4 +
					// 2 = -2.
					Singleton<TempNetData>.Instance.myHurt += -damage * other.transform.GetComponent<PlayerEvent>().reboundHitRatio + damage * vampireRatio;
					Singleton<TempNetData>.Instance.enemyHurt -= damage;
					Singleton<TempNetData>.Instance.enemyId = other.transform.GetComponent<EnemyMove>().entityId;
				}
			}
		}
		// Arena data is saved after every resolved hit, online or offline.
		Singleton<UserDataManager>.Instance.SaveArenaData();
		// Integer Range excludes its upper bound, so this picks "hitother1" to "hitother3". The
		// sound plays louder when the local player is the shooter.
		int soundIndex = UnityEngine.Random.Range(1, 4);
		if (m_playerEvent.playerType == EPlayerType.ePlayer)
		{
			Singleton<AudioManager>.Instance.playSound("hitother" + soundIndex, other.transform, 5f);
		}
		else
		{
			Singleton<AudioManager>.Instance.playSound("hitother" + soundIndex, other.transform, 1f);
		}
		if (isCrit)
		{
			other.transform.GetComponent<PlayerEvent>().CritAnimation();
		}
		// The camera shakes only when the local player is the shooter or the target.
		if (m_playerEvent.playerType == EPlayerType.ePlayer || other.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
		{
			Singleton<GameValues>.Instance.cameraShakeAni.Play("CamShake");
		}
		if (vampireRatio > 0f)
		{
			Singleton<PlayerEffect>.Instance.Vampire(parentPlayer);
		}
		// A fireball explodes on its first player hit; fireballBomb only acts while the state is
		// still Move.
		if (arrowType == ESkillType.Change_FireBall)
		{
			fireballBomb();
		}
	}

	/// <summary>
	/// Lasers and Radial never rebound. Other types rebound while reboundCount is above 0.
	/// </summary>
	private bool getCanRebound()
	{
		if (arrowType == ESkillType.Change_LaserCannon)
		{
			return false;
		}
		if (arrowType == ESkillType.Change_BigLascon)
		{
			return false;
		}
		if (arrowType == ESkillType.Change_Radial)
		{
			return false;
		}
		if (reboundCount <= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only for projectiles that should vanish on contact. Lasers, boomerangs, bombs, Cross,
	/// Melee_Sickle, any melee, and any projectile with m_destroy cleared keep existing after
	/// hitting.
	/// </summary>
	private bool getCanDistroy()
	{
		if (arrowType == ESkillType.Change_LaserCannon)
		{
			return false;
		}
		if (arrowType == ESkillType.Change_Boomerang)
		{
			return false;
		}
		if (arrowType == ESkillType.Change_BombCircle)
		{
			return false;
		}
		if (arrowType == ESkillType.Change_Bomb8)
		{
			return false;
		}
		if (arrowType == ESkillType.Change_BombCross)
		{
			return false;
		}
		if (arrowType == ESkillType.Change_Cross)
		{
			return false;
		}
		if (arrowType == ESkillType.Melee_Sickle)
		{
			return false;
		}
		if (arrowType == ESkillType.Change_BigLascon)
		{
			return false;
		}
		if (isMelee)
		{
			return false;
		}
		if (!m_destroy)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Called 0.5 s after sticking in a wall. It checks the owner's current arrowType, not this
	/// projectile's, before re-enabling the owner's ArrowEvent, then fades alpha 1→0 over 1 s and
	/// destroys the object when the tween finishes.
	/// </summary>
	private void onHitWall()
	{
		if (m_playerEvent.arrowType == ESkillType.Change_Boomerang)
		{
			parentPlayer.GetComponent<ArrowEvent>().enable();
		}
		TweenAlpha tweenAlpha = getTweenAlpha();
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
		tweenAlpha.delay = 0f;
		tweenAlpha.duration = 1f;
		tweenAlpha.PlayForward();
		EventDelegate.Add(tweenAlpha.onFinished, onFinish);
	}

	/// <summary>
	/// Only plain, Sniper and Track projectiles play the stuck-in-ground ending; every other type
	/// fades out in onOverDistance.
	/// </summary>
	private bool isCanShake()
	{
		bool result = false;
		if (arrowType == ESkillType.TYPE_END)
		{
			result = true;
		}
		if (arrowType == ESkillType.Change_Sniper)
		{
			result = true;
		}
		if (arrowType == ESkillType.Change_Track)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Ground-landing ending. The projectile stops, and Around projectiles are moved from the owner
	/// into ArrowObjects so they stop following the owner. It plays sound, the child Animation and
	/// the "dilie" child, sinks via arrowFellGround, and is destroyed after 0.3 s.
	/// </summary>
	private void playShakeArrow()
	{
		state = EArrowControl.Stand;
		if (ESkillType.Trajectory_Around == trajectory)
		{
			transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
		}
		Singleton<AudioManager>.Instance.playSound("arrowground", transform, 0.5f);
		arrowNormalChange();
		Animation anim = GetComponentInChildren<Animation>();
		if (anim)
		{
			anim.enabled = true;
			anim.Play();
			Transform dilie = anim.transform.Find("dilie");
			if (dilie)
			{
				dilie.gameObject.SetActive(true);
			}
			StartCoroutine("arrowFellGround");
		}
		Invoke("onFinish", 0.3f);
	}

	/// <summary>
	/// Lowers the projectile in three steps, each by one third of (start height - 0.3), while
	/// nudging it along local up. From y = 1.3 each step drops 0.33, ending near 0.3.
	/// </summary>
	private IEnumerator arrowFellGround()
	{
		float y = transform.position.y - 0.3f;
		for (int i = 0; i < 3; i++)
		{
			transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * 1f);
			transform.position = new Vector3(transform.position.x, transform.position.y - y / 3f, transform.position.z);
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	/// <summary>
	/// Range reached. A fireball explodes; shakable types stick in the ground. Others fade over 0.2
	/// s before destruction, and their colliders switch off after disableTime (0.1 s) so the fading
	/// projectile cannot hit.
	/// </summary>
	private void onOverDistance()
	{
		if (arrowType == ESkillType.Change_FireBall)
		{
			fireballBomb();
			return;
		}
		if (!isCanShake())
		{
			TweenAlpha tweenAlpha = getTweenAlpha();
			tweenAlpha.from = 1f;
			tweenAlpha.to = 0f;
			tweenAlpha.delay = 0f;
			tweenAlpha.duration = 0.2f;
			tweenAlpha.PlayForward();
			EventDelegate.Add(tweenAlpha.onFinished, onFinish);
			Invoke("disable", disableTime);
		}
		else
		{
			playShakeArrow();
		}
	}

	/// <summary>
	/// Spawns a pooled ground explosion at y = 1 owned by the same player, then destroys this
	/// projectile. The explosion gets 38% of hit, which setArrowType already cut to 65% (100 → 65 →
	/// 24.7), is not destroyed on contact, and stays in Stand so its own Update never moves it.
	/// </summary>
	private void fireballBomb()
	{
		if (arrowType == ESkillType.Change_FireBall && state == EArrowControl.Move)
		{
			GameObject fireBomb = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/firebomb");
			fireBomb.transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
			ArrowController bombArrow = fireBomb.GetComponent<ArrowController>();
			bombArrow.hit = hit * 0.38f;
			bombArrow.m_destroy = false;
			bombArrow.setPlayer(parentPlayer);
			fireBomb.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
			bombArrow.setState(EArrowControl.Stand);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Puts the fade on the "arrow" child when one exists, otherwise on this object. Each call adds
	/// a new TweenAlpha component.
	/// </summary>
	private TweenAlpha getTweenAlpha()
	{
		TweenAlpha tweenAlpha;
		if (transform.Find("arrow") == null)
		{
			tweenAlpha = gameObject.AddComponent<TweenAlpha>();
		}
		else
		{
			tweenAlpha = transform.Find("arrow").gameObject.AddComponent<TweenAlpha>();
		}
		return tweenAlpha;
	}

	private void onFinish()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Turns off this object's BoxCollider and every active child BoxCollider;
	/// GetComponentsInChildren also returns the object's own.
	/// </summary>
	private void disable()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box)
		{
			box.enabled = false;
		}
		BoxCollider[] componentsInChildren = GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider boxCollider in componentsInChildren)
		{
			boxCollider.enabled = false;
		}
	}

	private void Start()
	{
		createTime = Time.time;
	}

	/// <summary>
	/// Per-frame motion. Branches that manage currentDistance themselves clear advanceDistance;
	/// otherwise the shared range check at the end calls onOverDistance once distance is reached.
	/// </summary>
	private void Update()
	{
		bool advanceDistance = true;
		if (state != EArrowControl.Move)
		{
			return;
		}
		// Sickle melee sweeps 18° per frame around the owner for nine frames (162°) and is
		// destroyed on the tenth. It is counted in frames, not time, and skips trajectory and
		// scale updates.
		if (meleeType == ESkillType.Melee_Sickle)
		{
			index++;
			if (index < 10)
			{
				transform.RotateAround(parentPlayer.position, Vector3.up, 18f);
			}
			else if (index == 10)
			{
				Destroy(gameObject);
				playDisable = true;
			}
			return;
		}
		switch (arrowType)
		{
		// Straight flyers move forward at force units per second. Around trajectories are moved
		// only by the orbit in updateTrajectory.
		case ESkillType.TYPE_END:
		case ESkillType.Change_Sputter:
		case ESkillType.Change_Sniper:
		case ESkillType.Change_FireBall:
		case ESkillType.Change_Sickle:
		case ESkillType.Change_Shuriken:
		case ESkillType.Change_Wave:
		case ESkillType.Change_Dumbbell:
			if (trajectory != ESkillType.Trajectory_Around)
			{
				transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * force);
			}
			break;
		case ESkillType.Change_BigArrow:
			if (trajectory != ESkillType.Trajectory_Around)
			{
				transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * force);
			}
			// BigArrow grows 5% per frame from its starting scale up to 2×. Since 1.05^15 ≈ 2.08,
			// the cap is reached after about 15 frames.
			if (index == 0)
			{
				scaleInit = transform.localScale;
			}
			index++;
			transform.localScale *= 1.05f;
			float maxScale = 2f;
			if (transform.localScale.x / scaleInit.x > maxScale)
			{
				transform.localScale = scaleInit * maxScale;
			}
			break;
		case ESkillType.Change_RotateBall:
			if (trajectory != ESkillType.Trajectory_Around)
			{
				transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * force);
			}
			// Wobble: 5 frames of -6°, 10 of +6°, 5 of -6° (net 0°), then a frame that only resets
			// index, so one cycle takes 21 frames.
			float angleStep = 6f;
			if (index < 5)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angleStep, transform.eulerAngles.z);
				index++;
			}
			else if (index < 15)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + angleStep, transform.eulerAngles.z);
				index++;
			}
			else if (index < 20)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angleStep, transform.eulerAngles.z);
				index++;
			}
			else
			{
				index = 0;
			}
			break;
		// Radial never moves. Its range grows to distance and stops there, and the shared range
		// check is skipped, so it never ends here.
		case ESkillType.Change_Radial:
			index++;
			currentDistance += Time.deltaTime * force;
			if (currentDistance > distance)
			{
				currentDistance = distance;
			}
			advanceDistance = false;
			break;
		// Track keeps the first target findAI chose. It steers toward it with a Lerp of 5 ×
		// deltaTime per frame, only while AIManager still lists the target and the heading is
		// within trackMaxAngle of angleFirst.
		case ESkillType.Change_Track:
			findAI();
			if (target != null && Singleton<AIManager>.Instance.isInAllList(target.gameObject))
			{
				if (trackState == ETrackState.Yes && Mathf.Abs(transform.eulerAngles.y - angleFirst) < trackMaxAngle)
				{
					float angle = getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);
					Vector3 to = new Vector3(90f, angle, 0f);
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(to), 5f * Time.deltaTime);
				}
			}
			if (trajectory != ESkillType.Trajectory_Around)
			{
				transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * force);
			}
			break;
		// Lasers stay in place. For CurveSmall and Fold, index rises by 2 per frame and the
		// collider grows from its origin to boxSize.y × index / 16, so at index 10 (the fifth
		// frame) it ends. A Default laser ends after 10 frames; an Around laser orbits and ends by
		// range.
		case ESkillType.Change_LaserCannon:
		case ESkillType.Change_BigLascon:
			advanceDistance = false;
			index++;
			if (trajectory == ESkillType.Trajectory_CurveSmall || trajectory == ESkillType.Trajectory_Fold)
			{
				index++;
				if (boxCollider != null)
				{
					boxCollider.size = new Vector3(boxSize.x, boxSize.y * index / 16f, boxSize.z);
					boxCollider.center = new Vector3(0f, boxCollider.size.y / 2f, 0f);
				}
				if (index == 10)
				{
					onOverDistance();
					playDisable = true;
				}
			}
			else if (trajectory == ESkillType.Trajectory_Around)
			{
				advanceDistance = true;
			}
			else if (index == 10)
			{
				onOverDistance();
				playDisable = true;
			}
			break;
		// Boomerang goes out until currentDistance reaches distance, turns 180°, then counts the
		// range back down to 0. At 0 it re-enables the owner's ArrowEvent and is destroyed. With
		// distance 6 and force 4 each leg takes 1.5 s.
		case ESkillType.Change_Boomerang:
			if (trajectory != ESkillType.Trajectory_Around)
			{
				transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * force);
			}
			if (BRState == EBoomerangState.Forward)
			{
				currentDistance += Time.deltaTime * force;
				if (currentDistance >= distance)
				{
					transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y - 180f, transform.localEulerAngles.z));
					BRState = EBoomerangState.Backward;
				}
			}
			if (BRState == EBoomerangState.Backward)
			{
				currentDistance -= Time.deltaTime * force;
				if (currentDistance <= 0f)
				{
					if (parentPlayer != null)
					{
						parentPlayer.GetComponent<ArrowEvent>().enable();
					}
					Destroy(gameObject);
				}
			}
			advanceDistance = false;
			break;
		case ESkillType.Change_BombCircle:
			// First frame only: aligns the "bomb" child's z rotation with the projectile's yaw.
			if (currentDistance == 0f)
			{
				Transform bomb = transform.Find("bomb");
				if (bomb)
				{
					bomb.localRotation = Quaternion.Euler(new Vector3(0f, 0f, transform.eulerAngles.y));
				}
			}
			if (currentDistance >= distance)
			{
				bool flag2 = true;
				if (flag2)
				{
					if (!playDisable)
					{
						playDisable = true;
						Transform bomb = transform.Find("bomb");
						if (bomb != null)
						{
							bomb.gameObject.SetActive(false);
						}
						GameObject bombEffect = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/bombbom");
						bombEffect.transform.parent = transform;
						bombEffect.transform.localPosition = Vector3.zero;
						bombEffect.transform.localScale = Vector3.one;
						AutoDestroy autoDestroy = gameObject.AddComponent<AutoDestroy>();
						autoDestroy.destroyTime = 1.3f;
					}
				}
			}
			else
			{
				// While flying, the bomb moves forward, spins its child 23° per frame, and arcs.
				// Height rises by bombSpeedY (never below 1), and bombSpeedY falls by deltaTime ×
				// force / distance × 2.13. Over a full flight that totals 2.13, so it goes from 1
				// to about -1.13: up, then down.
				createTime = Time.time;
				transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * force);
				currentDistance += Time.deltaTime * force;
				Transform bomb = transform.Find("bomb");
				if (bomb)
				{
					bomb.Rotate(23f, 0f, 0f);
				}
				transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y + bombSpeedY, 1f), transform.position.z);
				bombSpeedY -= Time.deltaTime * force / distance * 2.13f;
			}
			advanceDistance = false;
			break;
		// Bomb8 has no per-frame behaviour here.
		case ESkillType.Change_Bomb8:
			break;
		case ESkillType.Change_BombCross:
			if (currentDistance == 0f)
			{
				Transform bomb = transform.Find("bomb");
				if (bomb)
				{
					bomb.localRotation = Quaternion.Euler(new Vector3(0f, 0f, transform.eulerAngles.y));
				}
			}
			// After landing, the bomb waits the BombCross skill's value1 seconds, measured from
			// createTime frozen at landing, then spawns the pooled cross explosion once and
			// self-destructs after 1.3 s.
			if (currentDistance >= distance)
			{
				if (Time.time - createTime > Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_BombCross].value1)
				{
					if (!playDisable)
					{
						playDisable = true;
						GameObject crossBomb = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/crossbomb");
						crossBomb.transform.parent = transform;
						crossBomb.transform.localPosition = Vector3.zero;
						crossBomb.transform.localScale = Vector3.one * 1f;
						crossBomb.transform.name = "bomb_cross";
						AutoDestroy autoDestroy = gameObject.AddComponent<AutoDestroy>();
						autoDestroy.destroyTime = 1.3f;
						Transform bomb = transform.Find("bomb");
						if (bomb)
						{
							bomb.gameObject.SetActive(false);
						}
					}
				}
			}
			else
			{
				createTime = Time.time;
				transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * force);
				currentDistance += Time.deltaTime * force;
			}
			advanceDistance = false;
			break;
		// A flying Cross spawns a staying copy at half its range and destroys itself. The staying
		// copy does not move; its range keeps growing to distance, which drives updateScale, and
		// it ends stayTime seconds after its first frame, recorded once in currentTime.
		case ESkillType.Change_Cross:
			if (crossStay)
			{
				currentDistance += Time.deltaTime * force;
				if (currentDistance >= distance)
				{
					currentDistance = distance;
				}
				if (currentTime == 0f)
				{
					currentTime = Time.time;
				}
				if (Time.time - currentTime > stayTime && !playDisable)
				{
					playDisable = true;
					onOverDistance();
				}
			}
			else
			{
				if (trajectory != ESkillType.Trajectory_Around)
				{
					transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * force);
				}
				currentDistance += Time.deltaTime * force;
				currentTime = Time.time;
				if (currentDistance >= distance / 2f)
				{
					createCrossStay();
					Destroy(gameObject);
				}
			}
			advanceDistance = false;
			break;
		default:
			if (trajectory != ESkillType.Trajectory_Around)
			{
				transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * force);
			}
			break;
		}
		updateTrajectory();
		updateScale();
		if (advanceDistance)
		{
			currentDistance += Time.deltaTime * force;
			if (currentDistance >= distance && !playDisable)
			{
				onOverDistance();
				playDisable = true;
			}
		}
	}

	/// <summary>
	/// Builds the staying cross. setPlayer overwrites arrowType and trajectory from the owner, so
	/// setArrowType and setTrajectory must follow it, and setting the parent after setPlayer
	/// replaces any owner parenting. Scale is divided by arrowScale because setPlayer multiplies it
	/// back in.
	/// </summary>
	private void createCrossStay()
	{
		GameObject cross = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrowImage/arrow_cross");
		cross.transform.position = transform.position;
		cross.transform.localScale = scaleInit / arrowScale;
		cross.transform.localRotation = transform.localRotation;
		cross.transform.name = "cross_stay";
		ArrowController crossArrow = cross.transform.GetComponent<ArrowController>();
		if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Stay_Cross))
		{
			// Damage comes from the Stay_Cross skill's value3, or 10 when that skill is absent.
			crossArrow.hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Stay_Cross].value3;
		}
		else
		{
			crossArrow.hit = 10f;
		}
		crossArrow.distance = distance;
		crossArrow.currentDistance = currentDistance;
		crossArrow.crossStay = true;
		crossArrow.setForce(force);
		crossArrow.setPlayer(parentPlayer);
		cross.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
		crossArrow.setArrowType(ESkillType.Change_Cross);
		crossArrow.setTrajectory(ESkillType.TYPE_END);
		crossArrow.setState(EArrowControl.Move);
	}

	/// <summary>
	/// Also records the current heading as the tracking reference.
	/// </summary>
	public void setState(EArrowControl _state)
	{
		state = _state;
		angleFirst = transform.eulerAngles.y;
	}

	public void setForce(float _force)
	{
		force = _force;
	}

	public void setDistance(float _distance)
	{
		distance = _distance;
	}

	/// <summary>
	/// Copies the owner's components and combat stats. A null owner leaves everything else unset.
	/// Babies keep their own type, melee, scale and trajectory settings. Calling it again
	/// multiplies the scale by arrowScale again: scale 1 with arrowScale 1.5 becomes 1.5, then
	/// 2.25.
	/// </summary>
	public void setPlayer(Transform player, bool _isBaby = false)
	{
		parentPlayer = player;
		if (!player)
		{
			return;
		}
		m_playerEvent = parentPlayer.GetComponent<PlayerEvent>();
		m_arrowEvent = parentPlayer.GetComponent<ArrowEvent>();
		m_skillCtrl = parentPlayer.GetComponent<SkillController>();
		isBaby = _isBaby;
		scaleInit = transform.localScale;
		if (!isBaby)
		{
			scaleType = m_arrowEvent.scaleType;
			arrowType = m_playerEvent.arrowType;
			meleeType = m_arrowEvent.meleeType;
			// BombCircle ignores the owner's trajectory and always flies straight.
			if (arrowType != ESkillType.Change_BombCircle)
			{
				modifyTrajectory(m_arrowEvent.trajectory);
			}
			if (arrowType == ESkillType.Change_Cross && Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Stay_Cross))
			{
				stayTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Stay_Cross].value1;
				updateTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Stay_Cross].value2;
			}
		}
		// Taken after modifyTrajectory, so an Around projectile's reference heading already
		// includes its +90°.
		angleYInit = transform.eulerAngles.y;
		throughWall = m_playerEvent.arrowThroughWall;
		reboundCount = m_playerEvent.reboundCount;
		critRate = m_playerEvent.critRate;
		vampireRatio = m_playerEvent.vampireRatio;
		arrowScale = m_playerEvent.arrowScale;
		transform.localScale *= arrowScale;
		scaleInit *= arrowScale;
		index = 0;
	}

	/// <summary>
	/// Spin animation for Shuriken, Sickle, Cross and Dumbbell. setArrowType starts it, and
	/// sticking in a wall stops it.
	/// </summary>
	private void rotateState(bool _state)
	{
		if (arrowType == ESkillType.Change_Shuriken || arrowType == ESkillType.Change_Sickle || arrowType == ESkillType.Change_Cross || arrowType == ESkillType.Change_Dumbbell)
		{
			Animation anim = GetComponentInChildren<Animation>();
			if (anim)
			{
				if (_state)
				{
					anim.Play();
				}
				else
				{
					anim.Stop();
				}
			}
		}
	}

	/// <summary>
	/// Adds a looping 0.2 s tween to every child sprite that pulses from white toward dark red and
	/// back, following the 0→1→0 curve.
	/// </summary>
	private void critAnimation()
	{
		SpriteRenderer[] componentsInChildren = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in componentsInChildren)
		{
			TweenColor tweenColor = spriteRenderer.gameObject.AddComponent<TweenColor>();
			tweenColor.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
			tweenColor.from = new Color(1f, 1f, 1f, 1f);
			tweenColor.to = new Color(0.4f, 0f, 0f, 1f);
			tweenColor.delay = 0f;
			tweenColor.duration = 0.2f;
			tweenColor.style = UITweener.Style.Loop;
			tweenColor.PlayForward();
		}
	}

	public void setTrajectory(ESkillType _type)
	{
		trajectory = _type;
		tempTrajectory = _type;
		modifyTrajectory(_type);
	}

	/// <summary>
	/// Random rolls an integer in [CurveSmall, Random), so the result depends on the enum's numeric
	/// order. Around parents the projectile to the owner, pushes it 1.1 forward and turns it 90° so
	/// it moves tangentially, which needs parentPlayer already assigned.
	/// </summary>
	private void modifyTrajectory(ESkillType _type)
	{
		trajectory = _type;
		tempTrajectory = trajectory;
		if (trajectory == ESkillType.Trajectory_Random)
		{
			tempTrajectory = (ESkillType)UnityEngine.Random.Range((int)ESkillType.Trajectory_CurveSmall, (int)ESkillType.Trajectory_Random);
		}
		if (tempTrajectory == ESkillType.Trajectory_Around)
		{
			transform.parent = parentPlayer;
			transform.Translate(new Vector3(0f, 1f, 0f) * 1.1f);
			transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + 90f, transform.eulerAngles.z);
		}
	}

	/// <summary>
	/// Turns are applied per frame while travel is scaled by deltaTime. It checks the owner's
	/// current type, not this projectile's, so Radial and BombCircle owners skip it and lasers only
	/// orbit.
	/// </summary>
	private void updateTrajectory()
	{
		if (!m_playerEvent)
		{
			return;
		}
		if (m_playerEvent.getType() == ESkillType.Change_Radial)
		{
			return;
		}
		if (m_playerEvent.getType() == ESkillType.Change_BombCircle)
		{
			return;
		}
		if (m_playerEvent.getType() == ESkillType.Change_LaserCannon && tempTrajectory != ESkillType.Trajectory_Around)
		{
			return;
		}
		if (m_playerEvent.getType() == ESkillType.Change_BigLascon && tempTrajectory != ESkillType.Trajectory_Around)
		{
			return;
		}
		switch (tempTrajectory)
		{
		case ESkillType.Trajectory_CurveSmall:
		{
			float angleStep = 6f;
			if (index < 5)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angleStep, transform.eulerAngles.z);
				index++;
			}
			else if (index < 15)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + angleStep, transform.eulerAngles.z);
				index++;
			}
			else if (index < 20)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angleStep, transform.eulerAngles.z);
				index++;
			}
			else
			{
				index = 0;
			}
			break;
		}
		case ESkillType.Trajectory_CurveBig:
		{
			// CurveBig: 10 frames at -6°, 20 at +6°, 10 at -6° (-60°, +120°, -60°), then a reset
			// frame.
			float angleStep = 6f;
			if (index < 10)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angleStep, transform.eulerAngles.z);
				index++;
			}
			else if (index < 30)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + angleStep, transform.eulerAngles.z);
				index++;
			}
			else if (index < 40)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angleStep, transform.eulerAngles.z);
				index++;
			}
			else
			{
				index = 0;
			}
			break;
		}
		case ESkillType.Trajectory_Fold:
		{
			// Fold sets absolute yaws around angleYInit: 2 frames at -45°, 4 at +45°, 2 at -45°,
			// then a reset frame.
			int frames = 2;
			if (index < frames * 1)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit - 45f, transform.eulerAngles.z);
				index++;
			}
			else if (index < frames * 3)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit + 45f, transform.eulerAngles.z);
				index++;
			}
			else if (index < frames * 4)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit - 45f, transform.eulerAngles.z);
				index++;
			}
			else
			{
				index = 0;
			}
			break;
		}
		case ESkillType.Trajectory_Around:
		{
			// Orbits the owner at force × 30 degrees per second (force 6 gives 180°/s); a
			// returning boomerang orbits the other way.
			float speed = force;
			if (arrowType == ESkillType.Change_Boomerang && BRState == EBoomerangState.Backward)
			{
				speed = -speed;
			}
			transform.RotateAround(parentPlayer.position, Vector3.up, speed * Time.deltaTime * 30f);
			break;
		}
		case ESkillType.Trajectory_RightAngle:
		{
			// RightAngle in 3-frame units: +90° for 3 frames, 0° for 3, -90° for 6, 0° for 3, +90°
			// for 3, then a reset frame.
			int frames = 3;
			if (index < frames * 1)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit + 90f, transform.eulerAngles.z);
				index++;
			}
			else if (index < frames * 2)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit, transform.eulerAngles.z);
				index++;
			}
			else if (index < frames * 4)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit - 90f, transform.eulerAngles.z);
				index++;
			}
			else if (index < frames * 5)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit, transform.eulerAngles.z);
				index++;
			}
			else if (index < frames * 6)
			{
				transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit + 90f, transform.eulerAngles.z);
				index++;
			}
			else
			{
				index = 0;
			}
			break;
		}
		case ESkillType.Trajectory_Random:
			break;
		}
	}

	/// <summary>
	/// Scales by the fraction p = currentDistance / distance. Big2Small gives max(3·cos(p·π/2), 1):
	/// 3 at launch, about 2.12 at p = 0.5, 1 from about p = 0.78. Small2Big gives max(2·sin(p·π/2),
	/// 1): 1 until p ≈ 0.33, then 2 at the end.
	/// </summary>
	private void updateScale()
	{
		switch (scaleType)
		{
		case ESkillType.Scale_Big2Small:
		{
			float ratio = Mathf.Cos(currentDistance / distance * (float)Math.PI / 2f);
			float scale = Mathf.Max(3f * ratio, 1f);
			transform.localScale = scaleInit * scale;
			break;
		}
		case ESkillType.Scale_Small2Big:
		{
			float ratio = Mathf.Sin(currentDistance / distance * (float)Math.PI / 2f);
			float scale = Mathf.Max(2f * ratio, 1f);
			transform.localScale = scaleInit * scale;
			break;
		}
		// Random-scale profile across thirds of the range: it shrinks from 3 to 1, grows back from
		// 1 to 3, then shrinks to 1. With distance 9 and currentDistance 4.5 the middle formula
		// gives 2 × 1.5 / 3 + 1 = 2.
		case ESkillType.Scale_Random:
			if (currentDistance < distance / 3f)
			{
				float scale = Mathf.Max(3f * (distance / 3f - currentDistance) / (distance / 3f), 1f);
				transform.localScale = scaleInit * scale;
			}
			else if (currentDistance < distance * 2f / 3f)
			{
				float scale = Mathf.Max(2f * (currentDistance - distance / 3f) / (distance / 3f)) + 1f;
				transform.localScale = scaleInit * scale;
			}
			else if (currentDistance <= distance)
			{
				float scale = Mathf.Max(3f * (distance - currentDistance) / (distance / 3f), 1f);
				transform.localScale = scaleInit * scale;
			}
			break;
		}
	}

	/// <summary>
	/// Relies on distance, critRate and hit being set first, since it stretches lasers by distance
	/// / 6 (distance 12 doubles the length) and rolls the crit against critRate. It also compounds
	/// if called twice: the speed and damage factors multiply again.
	/// </summary>
	public void setArrowType(ESkillType _type)
	{
		arrowType = _type;
		if (arrowType == ESkillType.Change_LaserCannon || arrowType == ESkillType.Change_BigLascon)
		{
			transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * distance / 6f, transform.localScale.z);
		}
		if (UnityEngine.Random.Range(0f, 1f) < critRate)
		{
			isCrit = true;
			// A crit multiplies hit by the BeiBao skill's value2 from the global SkillManager, and
			// only when that skill exists.
			if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.BeiBao))
			{
				hit *= Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.BeiBao].value2;
			}
		}
		if (arrowType == ESkillType.Change_LaserCannon || arrowType == ESkillType.Change_BigLascon)
		{
			boxCollider = transform.GetComponent<BoxCollider>();
			// Each laser trajectory plays its own named Animator state. Fold and CurveSmall narrow
			// the collider and store boxSize for the growth in Update.
			if (ESkillType.Trajectory_Default == trajectory)
			{
				if (transform.Find("arrow").GetComponent<Animator>())
				{
					transform.Find("arrow").GetComponent<Animator>().Play("jiguang_putong");
				}
			}
			else if (trajectory == ESkillType.Trajectory_Fold)
			{
				if (transform.Find("arrow").GetComponent<Animator>())
				{
					transform.Find("arrow").GetComponent<Animator>().Play("jiguang_fold");
					if (boxCollider)
					{
						Vector3 size = boxCollider.size;
						boxCollider.size = new Vector3(0.6f, size.y, size.z);
						transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
						boxSize = boxCollider.size;
					}
				}
			}
			else if (trajectory == ESkillType.Trajectory_CurveSmall)
			{
				if (transform.Find("arrow").GetComponent<Animator>())
				{
					transform.Find("arrow").GetComponent<Animator>().Play("jiguang_curvesmall");
					if (boxCollider)
					{
						Vector3 size2 = boxCollider.size;
						boxCollider.size = new Vector3(0.7f, size2.y, size2.z);
						transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
						boxSize = boxCollider.size;
					}
				}
			}
			else if (trajectory == ESkillType.Trajectory_Around)
			{
				// An Around laser gets a 1.5× longer sprite, a squashed object (y × 0.4), a
				// centred collider of height 1.5 (3 for BigLascon), and the shared around sprite,
				// loaded on first use.
				Vector3 localScale = transform.Find("arrow").localScale;
				transform.Find("arrow").localScale = new Vector3(localScale.x, localScale.y * 1.5f, localScale.z);
				Animator animator = transform.Find("arrow").GetComponent<Animator>();
				if (animator)
				{
					animator.enabled = false;
				}
				transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * 0.4f, transform.localScale.z);
				BoxCollider box = transform.GetComponent<BoxCollider>();
				if (box)
				{
					float y = 1.5f;
					if (arrowType == ESkillType.Change_BigLascon)
					{
						y = 3f;
					}
					box.size = new Vector3(box.size.x, y, box.size.z);
					box.center = new Vector3(box.center.x, 0f, box.center.z);
				}
				SpriteRenderer spriteRenderer = transform.Find("arrow").GetComponent<SpriteRenderer>();
				if (spriteRenderer)
				{
					if (aroundSprite == null)
					{
						Texture2D texture2D = (Texture2D)Resources.Load("player/gong/jiguang_around");
						aroundSprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
					}
					spriteRenderer.sprite = aroundSprite;
				}
			}
		}
		if (arrowType == ESkillType.Change_BombCircle)
		{
			force *= 0.3f;
		}
		if (arrowType == ESkillType.Change_FireBall)
		{
			hit *= 0.65f;
		}
		if (arrowType == ESkillType.Change_Boomerang)
		{
			force *= 0.5f;
		}
		rotateState(true);
	}

	public void setArrowImageType(ESkillType _type)
	{
	}

	/// <summary>
	/// Keeps an existing target. Otherwise it takes the first AIManager object, other than the
	/// owner, that lies within 8 units and whose direction is within trackMaxAngle of the current
	/// heading.
	/// </summary>
	private void findAI()
	{
		if (target != null)
		{
			return;
		}
		target = null;
		float trackRange = 8f;
		trackState = ETrackState.No;
		List<GameObject> allObjs = Singleton<AIManager>.Instance.getAllObjs();
		for (int i = 0; i < allObjs.Count; i++)
		{
			GameObject obj = allObjs[i];
			if (!obj || !parentPlayer || obj.transform == parentPlayer)
			{
				continue;
			}
			Vector3 position = obj.transform.position;
			float targetDistance = Vector3.Distance(transform.position, position);
			if (!(targetDistance < trackRange))
			{
				continue;
			}
			float angle = getAngle(obj.transform.position.x - transform.position.x, obj.transform.position.z - transform.position.z);
			if (!(Mathf.Abs(transform.eulerAngles.y - angle) < trackMaxAngle))
			{
				continue;
			}
			target = obj.transform;
			angleFirst = transform.eulerAngles.y;
			trackState = ETrackState.Yes;
			break;
		}
	}

	/// <summary>
	/// Converts an Atan2 angle (from +x, counter-clockwise, on the x-z plane) into a yaw measured
	/// from +z clockwise, using 90 - a, or 450 - a when a is in (90, 180). For (0, 1) it gives 0,
	/// for (1, 0) 90, for (-1, 1) 315.
	/// </summary>
	private float getAngle(float x, float y)
	{
		float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
		angle = ((!(angle > 90f) || !(angle < 180f)) ? (90f - angle) : (450f - angle));
		return angle;
	}

	private Vector3 getTargetPosition()
	{
		if (!target)
		{
			return Vector3.zero;
		}
		return new Vector3(target.transform.position.x, transform.position.y, target.transform.position.y);
	}

	/// <summary>
	/// Each call adds 0.5 to the bomb child's Animator speed, so repeated calls keep accelerating
	/// it.
	/// </summary>
	public void onBombCallBack()
	{
		Transform bomb = transform.Find("bomb");
		if (bomb && bomb.GetComponent<Animator>())
		{
			bomb.GetComponent<Animator>().speed += 0.5f;
		}
	}

	public void onBombCircleCallBack()
	{
		Destroy(gameObject);
	}

	public void onBombCrossCallBack()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Returns a type for the first matching entry in the owner's current skill list, in this
	/// priority order. BaobaoConvert maps to Radial, HollowConvert maps to Track, and the others
	/// map to themselves; with no match it returns TYPE_END.
	/// </summary>
	private ESkillType getBombType()
	{
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.BaobaoConvert))
		{
			return ESkillType.Change_Radial;
		}
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.HollowConvert))
		{
			return ESkillType.Change_Track;
		}
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Boomerang))
		{
			return ESkillType.Change_Boomerang;
		}
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_LaserCannon))
		{
			return ESkillType.Change_LaserCannon;
		}
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_BigLascon))
		{
			return ESkillType.Change_BigLascon;
		}
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Dumbbell))
		{
			return ESkillType.Change_Dumbbell;
		}
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_FireBall))
		{
			return ESkillType.Change_FireBall;
		}
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Shuriken))
		{
			return ESkillType.Change_Shuriken;
		}
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Sickle))
		{
			return ESkillType.Change_Sickle;
		}
		if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Wave))
		{
			return ESkillType.Change_Wave;
		}
		return ESkillType.TYPE_END;
	}
}
