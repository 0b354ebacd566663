/*
 * Companion that wanders inside a square around its parent's local origin and, when it throws,
 * flies out along the owner's last move direction and back, damaging "Player"-tagged colliders on
 * contact. state controls the flow: None and Move patrol; shoot moves it to Shoot; the tweens' end
 * callbacks move it to None, or to Move and then MoveEnd in auto mode. A new throw can start only
 * from None or MoveEnd. Start reads the throw distance and hit from Pet_BoomerangBaby. Online, the
 * local copy publishes direction and timestamp, and remote copies throw through OnNetShoot.
 */
using UnityEngine;

public class BabyBoomerang : BabyBase {
	
	private float m_max = 2f;
	
	private float movespeed = 2f;
	int index = 0;
	int maxIndex = 10;
	private float boomCurrentTime;
	
	private float boomUpdateTime = 0.5f;
	
	
	private EBabyBoomerangState state;

	float currentDistance;
	float distance;
	Vector2 direction1;
	float hit;


	/// <summary>
	/// Damage is hit minus the target's defence, with a minimum of 1; hit 5 against defence 8 deals
	/// 1. The owner is skipped. Online, remote copies apply nothing here.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(!m_isPlayer)
		{
			if(Singleton<GameValues>.Instance.OnNet)
			{
				return;
			}
		}
		if (other.tag == "Player")
		{
			if(other.transform == parentPlayer)
				return;

			float _def = other.transform.GetComponent<PlayerEvent>().defence;
			float _hit = hit;
			float _floatHit = UnityEngine.Random.Range(0, 1f);
			float _reduceHP = _hit - _def;
			if(_reduceHP < 1)
			    _reduceHP = 1;
			bool isdead = other.transform.GetComponent<HPController>().reduceHP(_reduceHP);

			// For a local player's companion, a target with a MonsterController is marked as
			// attacked.
			if(m_playerEvent.playerType == EPlayerType.ePlayer)
			{
				MonsterController mm = other.GetComponent<MonsterController>();
				if(mm!=null)
				{
					mm.setAttacked();
					if(isdead && !Singleton<GameValues>.Instance.OnNet)
					     Singleton<LevelManager>.Instance.addExp(mm.getExp());
				}		
				
			}
			
			// When the target dies, a monster is replaced with a new one of the same strength. A
			// player owner gains 10 × replyExp × the target's SkillController level. Otherwise the
			// owner's totalCount grows by an int in [level*100, (level+1)*100), so level 2 gives
			// 200 to 299.
			if(isdead)
			{
				if(other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
				{
					Singleton<MonsterManager>.Instance.createNewMonster(other.GetComponent<MonsterController>().getStrength());
				}
				if(parentPlayer  && parentPlayer.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
				{
					Singleton<LevelManager>.Instance.addExp(10 * m_playerEvent.replyExp * other.transform.GetComponent<SkillController>().level);
				}else if(other.transform.GetComponent<SkillController>() != null){
					int cindex = other.transform.GetComponent<SkillController>().level;
					int ranvalue = UnityEngine.Random.Range(cindex * 100, (cindex+1)*100);
					if(parentPlayer!=null)
						parentPlayer.GetComponent<SkillController>().totalCount += ranvalue;
				}
			}

			// Online, hits on players not flagged by getIsWudi add negative damage to
			// TempNetData.enemyHurt and record that target's EnemyMove entityId.
			if (Singleton<GameValues>.Instance.OnNet)
			{
				
				if(other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
				{
					MonsterController mm = other.GetComponent<MonsterController>() ;
					if(mm!=null)
					{
						mm.setAttacked();
						if(isdead && !Singleton<GameValues>.Instance.OnNet)
						     Singleton<LevelManager>.Instance.addExp(mm.getExp());
					}	
					
				}
				else if(!other.GetComponent<PlayerEvent>().getIsWudi())
				{
					Singleton<TempNetData>.Instance.enemyHurt += -_reduceHP;
					Singleton<TempNetData>.Instance.enemyId = other.transform.GetComponent<EnemyMove>().entityId;
				}
				
			}
			
			// Knockback uses the companion's rotation and the owner's repel. The integer Range
			// gives sound suffix 1 to 3. The last playSound argument is 5 for a player's companion
			// and 1 otherwise.
			if(other.transform && parentPlayer)
			{
				other.transform.GetComponent<PlayerEvent>().Hitted(transform.eulerAngles, parentPlayer.GetComponent<PlayerEvent>().repel);
				int sn = Random.Range(1,4);
				if( m_playerEvent.playerType == EPlayerType.ePlayer)
				{
					Singleton<AudioManager>.Instance.playSound("hitother" + sn.ToString(), other.transform, 5);
				}else{
					Singleton<AudioManager>.Instance.playSound("hitother" + sn.ToString(), other.transform, 1);
				}
			}
		}
	}
	void Start () {
        distance = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BoomerangBaby].value1;
        hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BoomerangBaby].value2;
		shootUpdateTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BoomerangBaby].value3;
		boomUpdateTime = shootUpdateTime;

		// Starting patrol direction: each component is drawn from [-1, 1] and is not normalized.
		x = UnityEngine.Random.Range(-1f,1f);
		y = UnityEngine.Random.Range(-1f,1f);
			
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// In auto mode this only turns the flag on, and Update does the throwing. Otherwise it stamps
	/// the shot time when a throw can start and then calls shoot.
	/// </summary>
	public override void OnShoot()
    {
		if(!m_isPlayer)
		{
			if(Singleton<GameValues>.Instance.OnNet)
			{
				return;
			}
		}
		
		if(m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
		{
			autoShooter = true;
			return;
		}

		if (Singleton<GameValues>.Instance.OnNet)
		{
			if(state == EBabyBoomerangState.MoveEnd || state == EBabyBoomerangState.None)
			{
				m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
			}
		}
		shoot();
    }
	void shoot()
	{
		// Calls made while a throw or post-throw patrol is in progress are ignored.
		if(state == EBabyBoomerangState.MoveEnd || state == EBabyBoomerangState.None)
		{
			// Remote online copies keep the direction1 that OnNetShoot set instead of reading the
			// owner.
			if(m_isPlayer || !Singleton<GameValues>.Instance.OnNet)
				direction1 = parentPlayer.GetComponent<ArrowEvent>().getLastMove();
			float x = direction1.x;
			float y = direction1.y;
			
			float x1 = 0;
			float y1 = 0;
			// A zero direction can't be normalized, so no throw happens and state stays unchanged.
			if(x!=0 || y != 0)
			{
				// Normalizes, then scales by distance: (3, 4) becomes (0.6, 0.8) × distance.
				x1 = x/Mathf.Sqrt(x*x+y*y);
				y1 = y/Mathf.Sqrt(x*x+y*y);	
			}else{
				return;
			}
			
			direction1 = new Vector2(x1, y1) * distance;
			// The previous tween is destroyed so that it stops driving the position alongside the
			// new one.
			TweenPosition tp =  GetComponent<TweenPosition>();
			if(tp)
			{
				Destroy(tp);
			}
			tp = gameObject.AddComponent<TweenPosition>();
			tp.from = transform.localPosition;
			// Outward leg, 0.5 s. onFinish1 then starts the return leg.
			tp.to = transform.localPosition + new Vector3(direction1.x, 0, direction1.y);
			tp.duration = 0.5f;
			tp.delay = 0;
			EventDelegate.Add(tp.onFinished, onFinish1);
			
			tp.PlayForward();
			
			state = EBabyBoomerangState.Shoot;
			
			if(Singleton<GameValues>.Instance.OnNet && m_isPlayer)
			{
				m_angleX = x1;
				m_angleY = y1;
				// Degrees from atan2, which OnNetShoot turns back into a vector with cos and sin;
				// (0, 1) gives 90.
				m_angle = Mathf.Atan2(y1, x1) * Mathf.Rad2Deg;
				m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;	
			}
		}
	}
	/// <summary>
	/// Return leg: moves back by the same vector from wherever the outward tween ended, over 0.5 s,
	/// then calls onFinish2.
	/// </summary>
	void onFinish1()
	{
		TweenPosition tp = GetComponent<TweenPosition>();
		if(tp)
		{
			Destroy(tp);
		}
		tp = gameObject.AddComponent<TweenPosition>();
		tp.from = transform.localPosition;
		tp.to = transform.localPosition - new Vector3(direction1.x, 0, direction1.y);
		tp.duration = 0.5f;
		tp.delay = 0;
		EventDelegate.Add(tp.onFinished, onFinish2);
		
		tp.PlayForward();
	}
	
	/// <summary>
	/// Auto mode patrols (Move) for 0.5 s before setstate allows the next throw. Manual mode
	/// returns to None and waits for OnShoot.
	/// </summary>
	void onFinish2()
	{
		if(autoShooter)
		{
			state = EBabyBoomerangState.Move;
			Invoke("setstate", 0.5f);
		}else{
			state = EBabyBoomerangState.None;
		}
	}
	/// <summary>
	/// Invoke calls this method by its string name, so renaming it breaks the auto-throw cycle.
	/// </summary>
	void setstate()
	{
		state = EBabyBoomerangState.MoveEnd;
	}
	public override void OnMove()
	{
		
	}
	// Update is called once per frame
	void Update ()
	{
		if(!m_isPlayer)
		{
			if(Singleton<GameValues>.Instance.OnNet)
			{
				return;
			}
		}
		if (!parentPlayer)
		{
			Destroy(gameObject);
			return;
		}

		// The flag is rechecked every frame from the owner's ArrowEvent, so gaining an auto skill
		// starts automatic throws. This method never clears it.
		if(!autoShooter)
		{
			if(m_arrowEvent.autoType != ESkillType.TYPE_END  || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
			{
				autoShooter = true;
			}
		}

		// Movement runs only in None and Move; during Shoot the tweens move the object, and
		// MoveEnd holds still until the next throw.
		switch(state)
		{
	        case EBabyBoomerangState.None:
	        case EBabyBoomerangState.Move:
	      	{  
				statePatrol();
				modifyPosition();
				break;
			}
		}
		
		if(autoShooter)
		{
	        shoot();
		}
		
		updateJsonData();
	}
	
	/// <summary>
	/// Moves in local space by (x, y) × movespeed × deltaTime. On leaving [-2, 2] on one axis it
	/// reverses that component and rerolls the other.
	/// </summary>
	void statePatrol () {			
		transform.localPosition = new Vector3(transform.localPosition.x+x*Time.deltaTime*movespeed,transform.localPosition.y,transform.localPosition.z+y*Time.deltaTime*movespeed);

        float an = 540 - Utils.getAngle(x, y);
        changeSprite(an);

		if(transform.localPosition.x < -m_max || transform.localPosition.x > m_max)
		{			
			x = -x;
			y = UnityEngine.Random.Range(-1f,1f);
		}
		
		if(transform.localPosition.z < -m_max || transform.localPosition.z > m_max)
		{
			y = -y;
			x = UnityEngine.Random.Range(-1f,1f);
		}
	}
	
	/// <summary>
	/// Pulls any overshoot from statePatrol back onto the square's edge, so the reversed direction
	/// carries the object back inside.
	/// </summary>
	void modifyPosition () {
        if (transform.localPosition.x < -m_max) {
            transform.localPosition = new Vector3(-m_max, transform.localPosition.y, transform.localPosition.z);
        } else if (transform.localPosition.x > m_max) {
            transform.localPosition = new Vector3(m_max, transform.localPosition.y, transform.localPosition.z);
        }
        if (transform.localPosition.z < -m_max) {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -m_max);
        } else if (transform.localPosition.z > m_max) {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, m_max);
        }
    }
    public override void OnNetMove(float x, float z, float vx, float vy)
    {
		// Sets world x/z directly and faces along (vx, vy).
		transform.position = new Vector3(x, transform.position.y, z);
        float angle = Utils.getAngle(vx, vy);
        changeSprite(angle);
    }
    public override void OnNetShoot(long shootTime, float shootAngle)
    {
		// Duplicate timestamps are dropped. A new timestamp is stored even if shoot then ignores
		// the throw because one is already in progress.
		if(m_shootTime == shootTime)
			return;
		m_shootTime = shootTime;
	    // Rebuilds a unit vector from degrees, which shoot then normalizes again and scales by
	    // distance.
	    direction1 = new Vector2(Mathf.Cos((shootAngle) * Mathf.PI / 180f), Mathf.Sin((shootAngle) * Mathf.PI / 180f));
		shoot();
    }
}
