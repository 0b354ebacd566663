/*
 * Companion that trails its owner and throws a bomb-circle projectile at the nearest object within
 * range at a fixed interval. Start reads the interval, projectile distance, hit and scale from the
 * Pet_BombCircle skill entry (value1 to value4). Each FixedUpdate first moves toward the owner and
 * then runs the shot timer; findTarget chooses a target and createArrow launches a pooled
 * projectile. Online, the local player's copy records the angle and a room timestamp that
 * updateJsonData publishes. Remote copies skip FixedUpdate and act only through OnNetMove and
 * OnNetShoot.
 */
using UnityEngine;

public class BabyBombCircle : BabyBase {
    string animateStr = string.Empty;
    private float m_max = 2f;
    private float speed = 1f;
    private float speeda = 0.1f;
    private float speedmax = 5f;

    private float distance;
    private float hit;
    private float scale;

    void Start()
    {
        shootUpdateTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BombCircle].value1;
        // A random phase in [0, interval) staggers the first shot, which comes once Time.time
        // passes this value plus the interval.
        shootCurrentTime = Random.Range(0, shootUpdateTime);

        distance = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BombCircle].value2;
        hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BombCircle].value3;
        scale = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BombCircle].value4;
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
	void FixedUpdate()
	{
		if (!parentPlayer)
		{
			Destroy(gameObject);
			return;
		}
		// Online, a copy that does not belong to the local player is driven only by network calls.
		if (!m_isPlayer)
		{
			if (Singleton<GameValues>.Instance.OnNet)
			{
				return;
			}
		}

        // The +0.5 on both axes makes the companion follow a point offset from the owner. Example:
        // owner at (3, 4) and companion at (0, 0) gives xx = 3.5, yy = 4.5, d ≈ 5.70.
        float xx = parentPlayer.position.x - transform.position.x+0.5f;
        float yy = parentPlayer.position.z - transform.position.z + 0.5f;

	    float d = Mathf.Sqrt(xx * xx + yy * yy);
        float x1 = xx/d;
        float y1 = yy/d;

        // Within 1 unit the companion stops and speed resets to 0. x1 and y1 are used only in this
        // branch, so a zero d never reaches the position update. Speed grows by 0.1 each step up
        // to 5, which takes 50 steps from rest.
        if (d > 1)
        {
            transform.position = new Vector3(transform.position.x + x1 * speed * Time.deltaTime, transform.position.y, transform.position.z + y1 * speed * Time.deltaTime);

            speed += speeda;
            if (speed > speedmax)
            {
                speed = speedmax;
            }

	        // The companion faces its travel direction only after rotateUpdateTime has passed
	        // since the last shot, so the shot direction set below stays visible for that long.
	        if (Time.time - rotateCurrentTime > rotateUpdateTime) {
                float ang = 540 - Utils.getAngle(xx, yy);
                changeSprite(ang);
	        }
        }else{
            speed = 0;
        }

		// The timer resets even when no target is found, so a missed search still waits a full
		// interval.
		if(Time.time - shootCurrentTime > shootUpdateTime)
		{
		    if (findTarget())
		    {
                float angle = Utils.getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);
				// Adds up to ±15° of spread. The spread angle is the one sent online and used to
				// fire.
				angle += Random.Range(-15f,15f);
				if (Singleton<GameValues>.Instance.OnNet)
				{
					m_angle = angle;
					// Converts the angle from degrees to a unit vector, so 90° gives (0, 1).
					m_angleX = Mathf.Cos((m_angle) * Mathf.PI / 180f);
					m_angleY = Mathf.Sin((m_angle) * Mathf.PI / 180f);
					// Puts the shot time on the room clock: local timestamp, minus local
					// enterRoomTime, plus herosList.enterRoomTime.
					m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
				}

                rotateCurrentTime = Time.time;
                createArrow(angle);
                changeSprite(angle);
		    }
            shootCurrentTime = Time.time;
        }
		updateJsonData();
	}

    /// <summary>
    /// Takes a projectile from the pool and gives it half the owner's hitSpeed plus the skill
    /// table's distance and hit. It attaches the projectile to the owner, scales it by the table
    /// value, and lays it flat (X 90) facing angle on Z. AutoDestroy removes it after 3.5 s.
    /// setState(Move) comes last, after the type setters.
    /// </summary>
    void createArrow(float angle)
	{
		string name = Utils.getArrowPath(ESkillType.Change_BombCircle);
		GameObject newArrow = Singleton<ObjectPool>.Instance.GetObjectByName(name);

        newArrow.GetComponent<ArrowController>().setForce(m_playerEvent.hitSpeed * 0.5f);

        newArrow.GetComponent<ArrowController>().distance = distance;
        newArrow.GetComponent<ArrowController>().hit = hit;

		newArrow.GetComponent<ArrowController>().setPlayer(parentPlayer, true);
		newArrow.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
		newArrow.transform.localScale = newArrow.transform.localScale * scale;
		newArrow.transform.rotation = Quaternion.Euler(90, 0, angle);
		newArrow.transform.position = transform.position;
        newArrow.transform.name = "babyBombCircle";

        var ad = newArrow.gameObject.AddComponent<AutoDestroy>();
        ad.fadeOut = false;
        ad.destroyTime = 3.5f;

        newArrow.GetComponent<ArrowController>().setArrowType(ESkillType.Change_BombCircle);
        newArrow.GetComponent<ArrowController>().setArrowImageType(ESkillType.TYPE_END);
        newArrow.GetComponent<ArrowController>().setTrajectory(ESkillType.TYPE_END);
        newArrow.GetComponent<ArrowController>().setState(EArrowControl.Move);
    }
	
	/// <summary>
	/// Between searches this returns the cached target, which may have been destroyed since.
	/// Otherwise it rescans every AIManager object, skipping nulls and the owner. It keeps the
	/// closest one whose horizontal distance is under findDistance (8). Example: objects at 3 and 6
	/// give the one at 3; one object alone at 9 gives no target.
	/// </summary>
	bool findTarget()
	{
		if(Time.time - findCurrentTime < findTargetTime)
		{
			return target!= null;
		} 
		findCurrentTime = Time.time;
		float distance = 100;
		// Y is zeroed on both points so that height differences don't count toward distance.
		Vector3 pos = new Vector3(transform.position.x,0,transform.position.z);
		target = null;
		
		System.Collections.Generic.List<GameObject> list = Singleton<AIManager>.Instance.getAllObjs();
		for(int i =0;i< list.Count;i++)
		{
			
			GameObject go = list[i];
			if(go == null)
				continue;
			
			if(parentPlayer == null)
				continue;
			
			if(go.transform == parentPlayer)
			      continue;
			
			Vector3 pos1 = new Vector3(go.transform.localPosition.x,0,go.transform.localPosition.z);
			float _d = Vector3.Distance(pos, pos1);
			if(distance > _d)
			{
				if (_d < findDistance) {
					distance = _d;
					target = go.transform;
				}
			}
		}
		return target!= null;
	}

	void modifyPosition () {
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
	
	
	/// <summary>
	/// Keeps its own height and takes x/z from the message, then faces along (vx, vy).
	/// </summary>
	public override void OnNetMove(float x, float z, float vx, float vy)
	{
	     transform.position = new Vector3(x, transform.position.y, z);
        float angle = Utils.getAngle(vx, vy);
        changeSprite(angle);
	}
	public override void OnNetShoot(long shootTime, float shootAngle)
	{
		// A repeated timestamp means this shot already fired, so it is not spawned twice.
		if(m_shootTime == shootTime)
			return;
		m_shootTime = shootTime;
        createArrow(shootAngle);
	}
}
