/*
 * Drives a companion that follows its owner and fires sickle projectiles at nearby targets. Start
 * loads interval, range, hit and scale from the Pet_SickleBaby skill entry. FixedUpdate then
 * steers toward a point beside the owner with rising speed, and on each shooting interval aims at
 * the nearest object from AIManager with random spread. Online, only the local player's companion
 * simulates itself; others follow OnNetMove and OnNetShoot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BabySickle : BabyBase
{
	private float distance;
	private float hit;
	private float scale;

	private float m_max = 2f;

	/// <summary>
	/// Follow speed grows by speeda each fixed step up to speedmax. From 1 it reaches 5 after 40
	/// steps, and it restarts from 0 once the companion gets within 1 unit.
	/// </summary>
	private float speed = 1f;
	private float speeda = 0.1f;
	private float speedmax = 5f;

	// Use this for initialization
	void Start ()
	{
		// value1 is the shooting interval, checked against Time.time; value2 is projectile
		// distance, value3 hit and value4 the scale factor.
		shootUpdateTime = Singleton<SkillManager>.Instance.m_SkillList [(int)ESkillType.Pet_SickleBaby].value1;
		distance = Singleton<SkillManager>.Instance.m_SkillList [(int)ESkillType.Pet_SickleBaby].value2;
		hit = Singleton<SkillManager>.Instance.m_SkillList [(int)ESkillType.Pet_SickleBaby].value3;
		scale = Singleton<SkillManager>.Instance.m_SkillList [(int)ESkillType.Pet_SickleBaby].value4;
	}

	void OnDestroy()
	{

	}

	public override void OnShoot()
	{

	}

	public override void OnMove()
	{
		
	}
	
	void FixedUpdate ()
	{
		// Removes itself once its owner is gone.
		if (null == parentPlayer) {
			GameObject.Destroy (gameObject);
			return;
		}

		// Online, remote companions stop here; their movement and shots come through the
		// multiplayer overrides.
		if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet) {
			return;
		}


		// The target point is shifted half a unit off the owner in x, plus a jitter of up to ±0.5
		// per axis that is rolled once per approach.
		float dx = parentPlayer.position.x - transform.position.x - 0.5f + randomx;
		float dy = parentPlayer.position.z - transform.position.z + randomz;
		float r = Mathf.Sqrt(dx * dx + dy * dy);
		float cosx = dx / r;
		float cosy = dy / r;

		// Beyond 1 unit it moves along the unit vector (cosx, cosy). Inside that range it stops
		// and clears the jitter, so a new offset is rolled on the next approach.
		if (r > 1.0f) {
			//跟随玩家
			if (randomx == 0) {
				randomx = Random.Range (-0.5f, 0.5f);
			}
			if (randomz == 0) {
				randomz = Random.Range (-0.5f, 0.5f);
			}
			transform.position = new Vector3 (transform.position.x + cosx * speed * Time.deltaTime, transform.position.y, transform.position.z + cosy * speed * Time.deltaTime);

			speed += speeda;
			if (speed > speedmax) {
				speed = speedmax;
			}

			if (Time.time - rotateCurrentTime > rotateUpdateTime) {
				//修改精灵
				float angle1 = 540 - Utils.getAngle(dx, dy);
				changeSprite(angle1);
			}
		} else {
			speed = 0f;
			randomx = 0;
			randomz = 0;
		}

		// Both timers reset each interval even without a target, so a miss waits a full interval
		// before retrying.
		if(Time.time - shootCurrentTime > shootUpdateTime){
			//开火
			if(findTarget())
			{
				float angle = Utils.getAngle(target.position.x-transform.position.x, target.position.z-transform.position.z);
				// Aim spreads randomly by up to 30 degrees either way.
				angle += Random.Range(-30f, 30f);

				if (Singleton<GameValues>.Instance.OnNet) {
					m_angle = angle;
					m_angleX = Mathf.Cos (m_angle * Mathf.PI / 180);
					m_angleY = Mathf.Sin (m_angle * Mathf.PI / 180);
					// Shot time in room time is local now, minus local entry time, plus the
					// server's entry time. Example: entry at 1000 locally, server entry 5000 and
					// now 1300 gives 5300.
					m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
				}
				
				createArrow(angle);
				changeSprite(angle);	
			}
			
			rotateCurrentTime = Time.time;
			shootCurrentTime = Time.time;
		}

		// Runs on every step that gets past the early returns, whether or not the companion moved
		// or fired.
		updateJsonData ();
	}

	/// <summary>
	/// Takes one projectile from the pool. Force is half of m_playerEvent.hitSpeed, distance and
	/// hit come from the skill table, and the current scale is multiplied by scale. It is laid
	/// flat, facing angle, at the companion's position.
	/// </summary>
	private void createArrow(float angle)
	{
		string path = Utils.getArrowPath(ESkillType.Change_Sickle);
		GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName (path);
		
		go.GetComponent<ArrowController> ().setForce (m_playerEvent.hitSpeed * 0.5f);
		go.GetComponent<ArrowController> ().distance = distance;
		go.GetComponent<ArrowController> ().hit = hit;

		go.GetComponent<ArrowController> ().setPlayer (parentPlayer, true);

		go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
		go.transform.localScale = go.transform.localScale * scale;
		go.transform.rotation = Quaternion.Euler (90, 0, angle);
		go.transform.position = transform.position;
		go.transform.name = "baby";

		go.GetComponent<ArrowController> ().setArrowType (ESkillType.Change_Sickle);
		go.GetComponent<ArrowController> ().setArrowImageType (ESkillType.TYPE_END);
		go.GetComponent<ArrowController> ().setTrajectory (ESkillType.TYPE_END);
		go.GetComponent<ArrowController> ().setState (EArrowControl.Move);
	}

	private bool findTarget()
	{
		// Reuses the last result until findTargetTime passes; otherwise it picks the nearest
		// object, other than the owner, that is closer than both findDistance and 100.
		if (Time.time - findCurrentTime < findTargetTime) {
			return target != null;
		}

		findCurrentTime = Time.time;

		float dis = 100;
		Vector3 point = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
		target = null;
		List<GameObject> enemysObjs = Singleton<AIManager>.Instance.getAllObjs ();
		for (int i = 0; i < enemysObjs.Count; i++) {
			GameObject enemy = enemysObjs[i];
			if(!enemy)
			{
				continue;
			}
			if(!parentPlayer){
				continue;
			}
			if(enemy.transform != parentPlayer){
				Vector3 point0 = new Vector3(enemy.transform.position.x, 0f, enemy.transform.position.z);
				float d = Vector3.Distance(point, point0);
				if(dis > d && d < findDistance){
					dis = d;
					target = enemy.transform;
				}
			}
		}
		return target != null;
	}

	private void modifyPosition ()
	{
		// transform.position
		if (transform.position.x < -m_max) {
			transform.position = new Vector3(-m_max, transform.position.y, transform.position.z);
		} else if (transform.position.x > m_max) {
			transform.position = new Vector3(m_max, transform.position.y, transform.position.z);
		}
		
		if (transform.position.z < -m_max) {
			transform.position = new Vector3(transform.position.x, transform.position.y, -m_max);
		} else if (transform.position.z > m_max) {
			transform.position = new Vector3(transform.position.x, transform.position.y, m_max);
		}
	}
	
	#region multiplayer

	public override void OnNetMove(float x, float z, float vx, float vy)
	{
		// The remote position is applied directly, and the sprite is turned toward the velocity
		// direction.
		transform.position = new Vector3 (x, transform.position.y, z);
		
		float angle = Utils.getAngle (vx, vy);
		
		changeSprite (angle);
	}
	
	public override void OnNetShoot(long shootTime, float shootAngle)
	{
		// Replays a remote shot once; a repeated message with the same shootTime is ignored.
		if (m_shootTime == shootTime) {
			return;
		}

		m_shootTime = shootTime;
		createArrow (shootAngle);
	}

	#endregion
}
