/*
 * Drives one computer-controlled character each frame: it picks a target, fires at it, turns the
 * "pp" child toward the shot, wanders at random and is kept inside the map. Update returns early
 * until a player exists and the character is alive. findTarget caches its result for
 * findTargetTime seconds, and shoot then fires at most once per updateTime. Offline, setLevel runs
 * once 0.2 s after Start and uses the aiType given through setType to scale skill level, skill
 * count, damage factors and body size. aniState and oldAniState are shared between statePatrol and
 * the shootAnimation coroutine, so the movement state comes back once an attack clip ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIController : MonoBehaviour {
	
	private float currentTime = 0;	//攻击当前时间
	private float interval = 0.5f;	//攻击策略间隔

	private float moveCurrentTime = 0;	//单个AI随机移动当前时间
	private float moveUpdateTime = 0;	//单个AI更新时间
	private float x = 0;	//x坐标
	private float y = 0;	//y坐标
	
	private float updateTime = 1f;//设置发射子弹时间
	private float findTargetTime = 2; //寻找目标时间
	private float findDistance = 7;//寻找目标相距范围
	private float findUpdateTime = 1;	//重新寻找目标时间
	private float randomAngle = 20;	//射击偏移角度

	private bool isAttacking = false;

	private EAnimationState aniState = EAnimationState.eStand;
	private EAnimationState oldAniState = EAnimationState.eStand;
	private Transform arrow1;

	private PlayerEvent m_playerEvent;
	private ArrowEvent m_arrowEvent;
	private SkillController m_skillController;

	private EDirectionState direction = EDirectionState.Up;
	private float ran1 = 0;	//移动AI随机值
	private float ran2 = 0;
	private float ran3 = 0;	//"
	private float escapeRan1 = 0;//逃跑随机值
	private float escapeRan2 = 0;//"
	private float escapeIndex = 0;//"

	private Vector3 escapeDirection = Vector3.zero;//逃跑方向
	private Transform target;	//打击目标
	private EAIState state = EAIState.Patrol;	//AI当前状态
	private float findCurrentTime = 0;
	private Vector3 nextRota = Vector3.zero;	//下一个方向
	private Transform pp;
	private int index1 = 0;
	
	private EAIType aiType;	//AI类型

	/// <summary>
	/// Finds the sibling components and the "yinying" and "pp" children. Update calls it again
	/// while no SkillController has been found. The search interval gets ±0.2 s of jitter, so AIs
	/// created together do not all search on the same frame. In the hot arena the fire interval
	/// comes from ArrowEvent instead of the 1 s default.
	/// </summary>
	public void check(){
		findTargetTime = GameValues.g_FindTime + Random.Range(-0.2f, 0.2f);
		m_playerEvent = GetComponent<PlayerEvent>();
		m_arrowEvent = GetComponent<ArrowEvent>();
		m_skillController = GetComponent<SkillController>();
		arrow1 = transform.Find("yinying");
		pp = transform.Find("pp");
		
		if(AgeManager.Instance.arenaType == EArenaType.eHot){
			updateTime = m_arrowEvent.updateTime;
		}
	}
	
	public void setType(EAIType type){
		aiType = type;		
	}
	
	/**
	 * 难度策略
	 * */
	private void setLevel(){
		if(m_skillController == null) check();
		if(m_skillController == null) return;

		int localLevel = 1;
		if(GameValues.Instance.m_skillController != null){
			localLevel = GameValues.Instance.m_skillController.level;
		}
		
		// Integer division maps the local player's level to a tier multiplier: level 25 gives
		// 25/10+1 = 3.
		int level = localLevel/10 + 1;
		 
		switch(aiType){
		case EAIType.Heigh:
			// Random.Range with ints excludes the upper bound, so this yields level 5 or 6 and a
			// count from 1500 to 2490 in steps of 10.
			m_skillController.level = Random.Range(5, 7);
			m_skillController.totalCount = Random.Range(150, 250) * 10 ;
			break;
		case EAIType.Middle:
			m_skillController.level = Random.Range(2, 4);
			m_skillController.totalCount = Random.Range(100, 200) * 10;
			break;
		case EAIType.Common:
			m_skillController.level = 1;
			m_skillController.totalCount =  Random.Range(0, 100) * 10;
			break;
		}
		
		m_skillController.level *= level;
		m_skillController.totalCount *= level; 
		
		int ignoreCount = 0;
		float hitD = 1;
		float hittedD = 1;		
		// With the default multiplier of 1 this threshold is never reached. A Heigh AI needs a
		// multiplier of at least 4 (local level 30 or more), since 6×4 = 24.
		if(m_skillController.level >= 20){
			if(aiType == EAIType.Common){
				updateTime = 0.8f;
				randomAngle = 15;
				hitD = 1.1f;
				hittedD = 0.9f;
			}else if(aiType == EAIType.Heigh){
				updateTime = 0.6f;
				randomAngle = 5;
				hitD = 1.5f;
				hittedD = 0.75f;
				
				m_skillController.switchSkillType((int)ESkillType.Special_NailShoes , ELearnSkillType.eLevel);
				// The forced NailShoes skill counts as one of the level's skills, so the loop
				// below learns one fewer random skill.
				ignoreCount = 1;
			}
		}
		
		for(int i = 0; i < m_skillController.level - ignoreCount; i ++){
			m_skillController.switchSkillType(m_skillController.getRandomAISkill() , ELearnSkillType.eLevel);
		}
		
		m_playerEvent.hit *= hitD;
		m_playerEvent.hitted *= hittedD;
		// Size grows by 5% per level above 1 and is capped at 1.7. Level 15 reaches the cap
		// exactly: (15−1)×0.05+1 = 1.7.
		float scale = (m_skillController.level - 1) * 0.05f + 1;
		if(scale > 1.7f) scale = 1.7f; 
		if(m_playerEvent != null){			
			m_playerEvent.setPlayerScale(scale);
		}
	}

	void Start(){
		//	服务器上的角色属性由服务器决定,客户端不需要运行level设置.
		if(!GameValues.Instance.OnNet){
			Invoke("setLevel",0.2f);	//	延迟0.2秒启动,以便SkillManager有足够的时间加载完所有技能,然后设置不同AI的级别和技能
		}
	}

	void Update(){
		
		if(UserDataManager.Instance.getIsFirstGame()) return;
		
		if(!GameValues.Instance.player){
			return;	
		}
		if(!m_skillController){
			check();	
		}
		if(m_playerEvent != null){
			if(m_playerEvent.getIsDead()) return;
		}
		
		if(findTarget()){
			shoot();
		}
			
		// Moves the target yaw onto the same side of the wrap as the current yaw so the lerp takes
		// the short way round. For example, current 350 and target 10 become −10 and 10. The lerp
		// factor grows with the gap, so large turns close faster.
		Vector3 tmp = m_arrowEvent.getCurrentRotation();
		if(tmp.y - nextRota.y >= 180){
			tmp = new Vector3(tmp.x, tmp.y - 360, tmp.z);
		}
		if(tmp.y - nextRota.y < -180){
			nextRota = new Vector3(nextRota.x, nextRota.y - 360, nextRota.z);
		}
		Vector3 tt  = Vector3.Lerp(tmp, nextRota, 7 * Mathf.Abs(tmp.y - nextRota.y)/90 * Time.deltaTime);
		if(pp != null) pp.localRotation = Quaternion.Euler(tt);

		statePatrol();
        modifyPosition();
		
		//人类玩家每帧向技能马赛克更新数据
		if(m_playerEvent != null && m_playerEvent.playerType == EPlayerType.ePlayer) Singleton<SkillManager>.Instance.SkillFirstClick(null);
	}
	
	/**
	 * 限制角色在地图范围之内
	 * */
	void modifyPosition(){
		// Clamps the local X and Z to half the map size minus a 0.5 margin. A map size of 40 keeps
		// the character within ±19.5.
		float mapSize = MapRandomer.Instance.mapSize / 2f - 0.5f;
		if (gameObject.transform.localPosition.x < -mapSize)
		{
			gameObject.transform.localPosition = new Vector3(-mapSize, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
		}
		else if (gameObject.transform.localPosition.x > mapSize)
		{
			gameObject.transform.localPosition = new Vector3(mapSize, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
		}
		if (gameObject.transform.localPosition.z < -mapSize)
		{
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y,-mapSize);
		}
		else if (gameObject.transform.localPosition.z > mapSize)
		{
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, mapSize);
		}
	}
	
	private bool findTarget(){
		// Between searches the previous target is reused, even if it has moved out of range.
		if(Time.time - findCurrentTime < findTargetTime){	//判断上次查找时间
			return target != null;
		}
		findCurrentTime = Time.time;
		
		// Distance is measured on the XZ plane only. The starting value of 100 is above
		// findDistance, so only candidates closer than 7 can be chosen. The candidate list
		// includes other AIs, the player and monsters, and the character's own transform is
		// skipped.
		float min = 100;
		Vector3 myPos = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
		target = null;
		List < GameObject > allObj = AIManager.Instance.getAllObjs();
		for(int i = 0; i < allObj.Count; i++){	//	寻找到最近的目标
			GameObject a = allObj[i];
			if(a.transform != transform){
				Vector3 c = new Vector3(a.transform.localPosition.x, 0, a.transform.localPosition.z);
				float distance = Vector3.Distance(myPos, c);
				if(min > distance && distance < findDistance ) {
					min = distance;
					target = a.transform;
				}
				
				//如果是Heigh类型ai, 并且当前是玩家
				if(aiType == EAIType.Heigh && distance < findDistance
					&& a == GameValues.Instance.player){
					target = a.transform;
					break;
				}
			}
		}
		return target != null;
	}
	
	private void shoot(){
		//	发射子弹
		if(Time.time - currentTime > updateTime){
			float angle = Utils.getAngle(target.localPosition.x - transform.localPosition.x, 
				target.localPosition.z - transform.localPosition.z);
			// Only the yaw is set. The resulting rotation becomes nextRota, which Update turns
			// "pp" toward over the following frames.
			Vector3 rota = new Vector3(0, 270 - angle, 0);
			nextRota = rota;
			
			currentTime = Time.time;
			createArrows(rota);
			StartCoroutine("shootAnimation");
		}
	}
	
	/// <summary>
	/// Holds the shoot state for the length of the "attack" clip, then restores oldAniState.
	/// statePatrol updates oldAniState during the attack, so the state restored is the latest
	/// movement state.
	/// </summary>
	private IEnumerator shootAnimation(){
		oldAniState = aniState;
		aniState = EAnimationState.eShoot;
		isAttacking = true;
		m_arrowEvent.playAttack();
		float aniTime = m_playerEvent.getChar01().GetClip("attack").length;
		yield return new WaitForSeconds(aniTime);
		aniState = oldAniState;
		isAttacking = false;
	}

	private void createArrows(Vector3 rota){
		m_arrowEvent.onNetAttack();
		m_arrowEvent.uploadNetAttack();
	}
	
	/**
	 * //	巡逻, 随机移动
	 * 
	 * */
	private void statePatrol(){
		if(m_playerEvent == null || m_playerEvent.isJump) return;
		// Each movement cycle lasts a random time between ran5 and 2×ran5 seconds, with a random
		// direction (x, y) and a speed ran2 between 2 and 5. The character walks for the cycle
		// minus ran1 and stands for the final ran1 seconds. For example, with a cycle of 0.8 and
		// ran1 of 0.2 it walks for 0.6 s.
		if(Time.time - moveCurrentTime > moveUpdateTime){
			moveCurrentTime = Time.time;
			float ran5 = Random.Range(0f, 1f);
			moveUpdateTime = Random.Range(ran5, ran5*2);
			
			x = Random.Range(-1f, 1f);
			y = Random.Range(-1f, 1f);

			ran1 = Random.Range(0f, 0.3f);
			ran2 = Random.Range(2f, 5f);	
		}else if(Time.time - moveCurrentTime < moveUpdateTime - ran1){	//产生停顿,否则AI好像在人滑步.
			if(m_playerEvent != null) m_playerEvent.setIsMoving(true);
			gameObject.transform.Translate(new Vector3(x, 0f, y)*Time.deltaTime * ran2);	//ran2是移动速度
			
			if(!isAttacking){	//播放跑步动作
				if(aniState != EAnimationState.eShoot){
					if(m_playerEvent != null) m_playerEvent.play3DAnimation("run1");
					aniState = EAnimationState.eRun;
				}else{
					// While an attack is playing, only the state to return to is recorded, so the
					// run animation does not cut the attack short.
					oldAniState = EAnimationState.eRun;
				}
			}
		}else{
			if(m_playerEvent != null) m_playerEvent.setIsMoving(false);
			if(!isAttacking){	//播放站立动作
				if(aniState != EAnimationState.eShoot){
					if(m_playerEvent != null){
						int attackType = m_arrowEvent.getAttackType();
						if(attackType == 1){
							m_playerEvent.play3DAnimation("stand2");
						}else if(attackType == 2){
							m_playerEvent.play3DAnimation("stand3");
						}
					}
					aniState = EAnimationState.eStand;
				}else{
					oldAniState = EAnimationState.eStand;
				}
			}
		}
		
		if(m_playerEvent != null) m_playerEvent.changePlayerState(direction);
	}
}
