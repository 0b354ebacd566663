using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class SkillController : MonoBehaviour {

	private PlayerEvent m_playerEvent;
	private ArrowEvent m_arrowEvent;
	private EatController m_eatCtrl;
	private HPController m_hpCtrl;
	/// <summary>
	/// Key存的技能index，Value存的具体技能的值
	/// </summary>
	public Dictionary<int,SkillData> m_currentSkillList = new Dictionary<int,SkillData>();
	/// <summary>
	/// 玩家的所有可选的技能index（除去屏蔽的）
	/// </summary>
	public List<int> m_currentSkillShow = new List<int>();
	/// <summary>
	/// 玩家的所有可选的技能index（未屏蔽的）
	/// </summary>
	public List<int> m_currentSkill = new List<int>();
	/// <summary>
	/// 升级学到的技能列表
	/// </summary>
	[Header("升级学到的技能列表")]
	public List<ESkillType> m_learnSkillList = new List<ESkillType>();
	/// <summary>
	/// 升级 野怪爆的技能总列表
	/// </summary>
	[Header("升级 野怪爆的技能总列表")]
	[SerializeField]
	private List<ESkillType> m_allLearnList = new List<ESkillType>();
	public List<int> m_unsualList = new List<int>();
	public List<int> m_bestList = new List<int>();
	public int level = 1;
	private int maxLevel = 30;
	public int skillRandomMix = -1;
	public int[] m_ran9 = {-1,-1,-1,-1,-1,-1,-1,-1,-1};
	public int killNumber = 0;
	public int totalCount;
	private int m_index = 0;
	public int initSkillNumber = 0;
	private int v2Number = 0;
	public static int V2MaxNumber = 5;
	private int v3Number = 0;
	public static int v3MaxNumber = 1;
	private int m_ran9Index = 0;
	private static int UnusualMaxCount = 5;
	public int unusualCount;
	private static int BestMaxCount = 1;
	private int bestCount;
	//是否锁住偏移 效果
	private bool bLockAttackMode;
	public void check(){

		checkTarget();
		initCurrentList();
	}
	// Use this for initialization
	void Start () {
		
	}
	/// <summary>
	/// 检查相关组件
	/// </summary>
	public void checkTarget(){
		m_playerEvent = GetComponent<PlayerEvent> ();
		m_arrowEvent = GetComponent<ArrowEvent>();
		m_eatCtrl = transform.Find("box_eat").GetComponent<EatController>();
		m_hpCtrl = GetComponent<HPController>();
		resetSkill();
	}
	/// <summary>
	/// 更新等级
	/// </summary>
	public void updateLevel(int _level){
		level = _level;

		float sc = (level-1) * 0.05f + 1;
		if (sc > 1.7f) {
			sc = 1.7f;
		}
		if (!m_playerEvent) {
			m_playerEvent = GetComponent<PlayerEvent> ();
		}
		m_playerEvent.setPlayerScale (sc);
	}
	/// <summary>
	/// 检查新技能
	/// </summary>
	/// <param name="skillDic">OnEnemyKilled 函数出来的skillDic的值.</param>
	public void checkNewSkill(Dictionary<int ,List<int>> skillDic){
		if (skillDic == null || skillDic.Count <= 0) {
			return;
		}
		foreach (KeyValuePair<int, List<int>> item in skillDic) {
			List<int> list = item.Value;
			for (int j = 0; j < list.Count; j++) {
				int _index = list[j];
				if (_index == -1) {
					continue;
				}
				if (!m_currentSkillList.ContainsKey (_index)) {
					switchSkillType (_index,(ELearnSkillType)item.Key);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// 技能分类
	/// </summary>
	/// <param name="index">Index.</param>
	public void switchSkillType(int index,ELearnSkillType type = ELearnSkillType.eLevel){
		if (index <= 0 || index >= 604) {
			return;
		}
		if (!SkillManager.Instance.m_SkillList.ContainsKey (index)) {
			return;
		}
		if (m_playerEvent.playerType == EPlayerType.ePlayer && getCanUpLoad ((ESkillType)index)) {
			JsonData jd =SkillManager.Instance.m_mySkill;
			if (jd.IsArray && (int)jd [0] == -1) {
				SkillManager.Instance.m_mySkill.Clear ();
			}
			TempNetData.Instance.learnSkillId = index;
			TempNetData.Instance.learnSkillType = (int)type;
		}
		if (getCanUpLoad ((ESkillType)index)) {
			if (type == ELearnSkillType.eLevel) {
				m_learnSkillList.Add ((ESkillType)index);
			}
			m_allLearnList.Add ((ESkillType)index);
		}
		SkillManager.Instance.m_mySkill.Add(index);
		if (!m_currentSkillList.ContainsKey (index)) {
			SkillData data = new SkillData ();
			data.level = 1;
			data.maxLevel = SkillManager.Instance.m_SkillList [index].maxLevel;
			data.value1 = SkillManager.Instance.m_SkillList [index].value1;
			data.value2 = SkillManager.Instance.m_SkillList [index].value2;
			data.value3 = SkillManager.Instance.m_SkillList [index].value3;
			data.value4 = SkillManager.Instance.m_SkillList [index].value4;
			data.type = SkillManager.Instance.m_SkillList [index].type;
			data.icon = SkillManager.Instance.m_SkillList [index].icon;
			data.ModiArrowSpeed = SkillManager.Instance.m_SkillList [index].ModiArrowSpeed;
			data.ModiDefence = SkillManager.Instance.m_SkillList [index].ModiDefence;
			data.ModiDistance = SkillManager.Instance.m_SkillList [index].ModiDistance;
			data.ModiHit = SkillManager.Instance.m_SkillList [index].ModiHit;
			data.ModiHitInter = SkillManager.Instance.m_SkillList [index].ModiHitInter;
			data.ModiHP = SkillManager.Instance.m_SkillList [index].ModiHP;
			data.ModiSpeed = SkillManager.Instance.m_SkillList [index].ModiSpeed;
			data.rate = SkillManager.Instance.m_SkillList [index].rate;
			data.repel = SkillManager.Instance.m_SkillList [index].repel;
			data.arrowScale = SkillManager.Instance.m_SkillList [index].arrowScale;
			m_currentSkillList.Add (index, data);
		}
		switch (m_currentSkillList [index].type) {
		case ESkillType.Ability_AddMaxHp1:
		case ESkillType.Ability_AddMaxHp2:
		case ESkillType.Ability_AddMaxHp3:
		case ESkillType.Ability_AddMaxHp4:
		case ESkillType.Ability_AddMaxHp5:
			m_playerEvent.m_hpController.addMaxHP(m_currentSkillList[index].value1);
			break;
		case ESkillType.Ability_AddHit1:
		case ESkillType.Ability_AddHit2:
		case ESkillType.Ability_AddHit3:
		case ESkillType.Ability_AddHit4:
		case ESkillType.Ability_AddHit5:
			m_playerEvent.baseHit += m_currentSkillList[index].value1;
			break;
		case ESkillType.Ability_AddDistance1:
		case ESkillType.Ability_AddDistance2:
		case ESkillType.Ability_AddDistance3:
			m_playerEvent.baseDistance += m_currentSkillList[index].value1;
			break;
		case ESkillType.Ability_AddDefence1:
		case ESkillType.Ability_AddDefence2:
		case ESkillType.Ability_AddDefence3:
			m_playerEvent.baseDefence += m_currentSkillList[index].value1;
			break;
		case ESkillType.Ability_HitInterval1:
		case ESkillType.Ability_HitInterval2:
		case ESkillType.Ability_HitInterval3:
			break;
		case ESkillType.Ability_ArrowSpeed1:
		case ESkillType.Ability_ArrowSpeed2:
		case ESkillType.Ability_ArrowSpeed3:
		case ESkillType.Ability_ArrowSpeed4:
		case ESkillType.Ability_ArrowSpeed5:
			m_playerEvent.baseHitSpeed += m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ArrowThrough:
			m_playerEvent.arrowThroughWall = true;
			break;
		case ESkillType.Special_ReboundWall:
			m_playerEvent.reboundCount = 1;
			break;
		case ESkillType.Special_StaticStealth:
			m_playerEvent.staticMiss = true;
			m_playerEvent.show(false);
			break;
		case ESkillType.Special_HPDouble:
			m_playerEvent.replyHP = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ExpUp:
			m_playerEvent.replyExp = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_HPLessHitAdd:
			break;
		case ESkillType.Special_Crit:
			m_playerEvent.critRate = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ThroughSlow:
			m_playerEvent.setThroughWall();
			break;
		case ESkillType.Special_StaticDefenceUp:
			GameObject staticShield = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/jingzhidun");
			staticShield.transform.parent = m_playerEvent.m_bodyctrl.EffectMask.transform;
			staticShield.transform.localPosition = new Vector3(0,0,0);
			staticShield.transform.localRotation = Quaternion.Euler(0,0,0);
			staticShield.transform.localScale = Vector3.one;
			if (m_playerEvent.staticdun) {
				Destroy(m_playerEvent.staticdun);
			}
			m_playerEvent.staticdun = staticShield;
			break;
		case ESkillType.Special_Vampire:
			m_playerEvent.vampireRatio = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ReboundHit:
			m_playerEvent.reboundHitRatio = m_currentSkillList[index].value1;
			GameObject fanshang = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/fanshang");
			fanshang.transform.parent = m_playerEvent.m_bodyctrl.EffectMask.transform;
			fanshang.transform.localPosition = Vector3.zero;
			fanshang.transform.localRotation = Quaternion.Euler(0,0,0);
			fanshang.transform.localScale = Vector3.one;
			break;
		case ESkillType.Arrow_Forward:
		case ESkillType.Barrage_ForwardDouble:
		case ESkillType.Arrow_Forwardd1:
		case ESkillType.Arrow_Forwardd2:
		case ESkillType.Arrow_Forwardd3:
		case ESkillType.Arrow_Forwardd4:
		case ESkillType.Arrow_Forwardd5:
			m_arrowEvent.forwardCount += 1;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Backward:
		case ESkillType.Arrow_Backward1:
		case ESkillType.Arrow_Backward2:
		case ESkillType.Arrow_Backward3:
		case ESkillType.Arrow_Backward4:
		case ESkillType.Arrow_Backward5:
			m_arrowEvent.backwardCount += 1;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Continue:
			m_arrowEvent.continueCount += 1;
			break;
		case ESkillType.Arrow_Continue1:
		case ESkillType.Arrow_Continue2:
		case ESkillType.Arrow_Continue3:
			m_arrowEvent.continueCount += 1;
			break;
		case ESkillType.Arrow_Forward1:
		case ESkillType.Arrow_Forward45_2:
			m_arrowEvent.forward1Count += 1;
			m_arrowEvent.forward2Count += 1;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Forward2:
			m_arrowEvent.forward2Count += 1;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Up:
		case ESkillType.Arrow_Up1:
		case ESkillType.Arrow_Up2:
			m_arrowEvent.upCount += 1;
			m_arrowEvent.downCount += 1;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Down:
			m_arrowEvent.downCount += 1;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Change_LaserCannon:
		case ESkillType.Change_BigArrow:
		case ESkillType.Change_Track:
		case ESkillType.Change_Sputter:
		case ESkillType.Change_Radial:
		case ESkillType.Change_Sniper:
		case ESkillType.Change_Boomerang:
		case ESkillType.Change_FireBall:
		case ESkillType.Change_Sickle:
		case ESkillType.Change_Shuriken:
		case ESkillType.Change_Wave:
		case ESkillType.Change_Dumbbell:
		case ESkillType.Change_BombCircle:
		case ESkillType.Change_Bomb8:
		case ESkillType.Change_BombCross:
		case ESkillType.Change_Cross:
			if(!bLockAttackMode)
				m_arrowEvent.attackType = EAttackType.eNormal;
			removeChange1(m_currentSkillList[index].type);
			m_arrowEvent.changHandArrow(m_currentSkillList[index].type);
			m_arrowEvent.changeArrow();
			m_playerEvent.changeArrow(m_currentSkillList[index].type);
			break;
		case ESkillType.Get_Shield:
		case ESkillType.Get_Shield1:
			if (!Singleton<GameValues>.Instance.OnNet) {
				m_playerEvent.getShield(0);
			}
			break;
		case ESkillType.Get_Bodyguard:
		case ESkillType.Get_Bodyguard1:
		case ESkillType.Get_Bodyguard33:
			if (!Singleton<GameValues>.Instance.OnNet) {
				m_playerEvent.getShuriken(0);
			}	
			break;
		case ESkillType.Ability_Speed:
		case ESkillType.Ability_Speed2:
			if (m_playerEvent.playerType == EPlayerType.ePlayer) {
				m_playerEvent.moveSpeedBase += m_currentSkillList[index].value1;
			}
			break;
		case ESkillType.Pet_DirectionSameBaby:
		case ESkillType.Pet_TrackBaby:
		case ESkillType.Pet_ObliqueBaby:
		case ESkillType.Pet_Shuriken:
		case ESkillType.Pet_LaserCannonBaby:
		case ESkillType.Pet_SickleBaby:
		case ESkillType.Pet_BoomerangBaby:
		case ESkillType.Pet_BombCircle:
			if(Singleton<GameValues>.Instance.OnNet == false)
				m_playerEvent.createBaby(m_currentSkillList[index].type);
			break;
		case ESkillType.Barrage_ForwardTribble:
			m_arrowEvent.forwardCount += 2;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Barrage_ForwardFour:
			m_arrowEvent.forwardCount += 3;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Barrage_BackwardOne:
			m_arrowEvent.backwardCount += 1;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Barrage_Four:
			m_arrowEvent.fourDorection = true;
			break;
		case ESkillType.Barrage_Continue3:
			m_arrowEvent.continueCount += 2;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Barrage_AutoArrow:
			m_arrowEvent.autoType = m_currentSkillList[index].type;
			m_arrowEvent.updateTimeInit = m_currentSkillList[index].value1;
			break;
		case ESkillType.Barrage_AK47:
			m_arrowEvent.autoType = m_currentSkillList[index].type;
			m_arrowEvent.updateTimeInit = m_currentSkillList[index].value1;
			break;
		case ESkillType.Barrage_Gatlin:
			m_arrowEvent.autoType = m_currentSkillList[index].type;
			m_arrowEvent.updateTimeInit = m_currentSkillList[index].value1;
			break;
		case ESkillType.Trajectory_CurveSmall:
		case ESkillType.Trajectory_CurveBig:
		case ESkillType.Trajectory_Fold:
		case ESkillType.Trajectory_Around:
		case ESkillType.Trajectory_RightAngle:
		case ESkillType.Trajectory_Random:
			removeChange2(m_currentSkillList[index].type);
			m_arrowEvent.trajectory = m_currentSkillList[index].type;
			break;
		case ESkillType.Scale_Big2Small:
			m_arrowEvent.scaleType = m_currentSkillList[index].type;
			m_playerEvent.baseHit += m_currentSkillList[index].value1;
			break;
		case ESkillType.Scale_Small2Big:
		case ESkillType.Scale_Random:
			m_arrowEvent.scaleType = m_currentSkillList[index].type;
			break;
		case ESkillType.Special_ADHD:
		case ESkillType.Special_Uppers:
		case ESkillType.Special_Skate:
			break;
		case ESkillType.Special_Nail:
			m_playerEvent.nail = true;
			break;
		case ESkillType.Special_NoBurden:
			m_playerEvent.hitted *= m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ThroughBlankG:
			m_playerEvent.setThroughBlankG();
			break;
		case ESkillType.Special_Magnet:
			m_eatCtrl.setScale(m_currentSkillList[index].value1);
			break;
		case ESkillType.Melee_Fire:
		case ESkillType.Melee_LightSaber:
		case ESkillType.Melee_Sickle:
			m_arrowEvent.attackType = EAttackType.eNormal;
			removeChange1(m_currentSkillList[index].type);
			m_arrowEvent.isMelee = true;
			m_arrowEvent.meleeType = m_currentSkillList[index].type;
			break;
		case ESkillType.Special_Hawkeye1:
		case ESkillType.Special_Hawkeye2:
			if (m_playerEvent.playerType == EPlayerType.ePlayer) {
				Singleton<GameValues>.Instance.camera.transform.parent.GetComponent<CameraManager>().setSniper();
			}
			break;
		case ESkillType.Sight_Glass:
			m_arrowEvent.changeSightGlass();
			break;
		case ESkillType.ArenaLow_BigArrow:
			break;
		case ESkillType.ArenaLow_Garment:
		case ESkillType.ArenaLow_Garment1:
			break;
		case ESkillType.ArenaLow_Medicine:
			m_hpCtrl.HPReplySlow();
			break;
		case ESkillType.ArenaHeigh_LevelUpHPMax:
			m_playerEvent.leveluphpmax = true;
			break;
		case ESkillType.ArenaHeigh_MagicMushroom:
			m_playerEvent.setPlayerScale(m_playerEvent.playerCurrentScale);
			break;
		case ESkillType.ArenaHeigh_SmallMushroom:
			m_playerEvent.setPlayerScale(m_playerEvent.playerCurrentScale);
			break;
		case ESkillType.Ability_CoinAdd:
			if (m_playerEvent.playerType == EPlayerType.ePlayer) {
				Singleton<GameValues>.Instance.coinRatio = m_currentSkillList[index].value1;
			}
			break;
		case ESkillType.Ability_Armor:
			break;
		case ESkillType.Ability_Health:
			break;
		case ESkillType.Get_Nail:
			Vector3[] v3s = new Vector3[]{new Vector3(0,0,1)*0.6f,
				new Vector3(0.7f,0,0.7f)*0.6f,
				new Vector3(1,0,0)*0.6f,
				new Vector3(0.7f,0,-0.7f)*0.6f,
				new Vector3(0,0,-1)*0.6f,
				new Vector3(-0.7f,0,-0.7f)*0.6f,
				new Vector3(-1,0,0)*0.6f,
				new Vector3(-0.7f,0,0.7f)*0.6f};
			Transform nailTransform = this.transform.Find("baby");
			for (int i = 0; i < v3s.Length; i++) {
				GameObject ar = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrow/arrow_dingzi");
				ArrowController ac = ar.GetComponent<ArrowController>();
				ac.setPlayer(transform,false);
				ar.transform.parent = nailTransform.transform;
				ar.transform.localPosition = v3s[i] + new Vector3(0,-0.3f,0);
				ar.transform.localRotation = Quaternion.Euler(0,0,0);
				ar.transform.localScale = Vector3.one * 2.5f;
				ac.m_destroy = false;
				ac.m_wallDestroy = false;
				ac.hit = m_currentSkillList[index].value1;
				ac.setArrowType(ESkillType.Change_Radial);
				BoxCollider box = ar.GetComponent<BoxCollider>();
				box.size = new Vector3(box.size.x,box.size.z,box.size.y);
				Destroy(ar.GetComponent<Rigidbody>());
			}
			break;
		case ESkillType.Ability_AllUp:
			m_playerEvent.baseHit += m_currentSkillList[index].value1;
			m_playerEvent.baseDistance += m_currentSkillList[index].value2;
			break;
		case ESkillType.Change_BigLascon:
			m_arrowEvent.attackType = EAttackType.eXuliAuto;
			removeChange1(m_currentSkillList[index].type);
			m_arrowEvent.changHandArrow(m_currentSkillList[index].type);
			m_arrowEvent.changeArrow();
			m_playerEvent.changeArrow(m_currentSkillList[index].type);
			break;

		case ESkillType.Change_Electric:
			m_arrowEvent.attackType = EAttackType.eXuliActive;
			removeChange1(m_currentSkillList[index].type);
			m_arrowEvent.changeArrow();
			m_playerEvent.changeArrow(m_currentSkillList[index].type);
			break;
		case ESkillType.Ability_AddDistance33:
			m_playerEvent.baseDistance += m_currentSkillList[index].value1;
			break;

		case ESkillType.Special_NailShoes:
			m_playerEvent.nailRatio = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_Challenge:
			m_playerEvent.chanllengeRatio = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_Continue3:
			bLockAttackMode = true;
			m_arrowEvent.attackType = EAttackType.eXuliActive;
			m_arrowEvent.continueCount = 3;
			m_arrowEvent.setXuliTime(m_currentSkillList[index].value1);
			break;
		default:
			break;
		}
		if (m_currentSkillList[index].ModiHP != 0) {
			m_hpCtrl.addMaxHP(m_currentSkillList[index].ModiHP);
		}
		//首先预处理小白鼠宝宝再处理其他属性，不然会被其他属性覆盖
		m_playerEvent.babyAutoShoot ();
		updateBaseAttributes ();
		m_arrowEvent.updateArrow();
		m_playerEvent.repel *= m_currentSkillList[index].repel;
		m_playerEvent.arrowScale *=  m_currentSkillList[index].arrowScale;
		while (m_currentSkill.Contains(index)) {
			m_currentSkill.Remove(index);
		}
		if (m_unsualList.Contains(index)) {
			m_unsualList.Remove(index);
		}
		if (m_bestList.Contains(index)) {
			m_bestList.Remove(index);
		}
		removeMaskSkills();
		resetSkill ();
	}

	private bool getCanUpLoad(ESkillType type){
		if (type == ESkillType.Special_RandomAgain1
			|| type == ESkillType.Special_RandomAgain2
			|| type == ESkillType.Special_RandomAgain3
			|| type == ESkillType.Special_RandomAgain4
			|| type == ESkillType.Special_RandomAgain5) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// 更新最大的HP
	/// </summary>
	private void updateArenaMaxHP(){
		if (Singleton<GameValues>.Instance.OnNet &&Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPonline < (int)m_hpCtrl.MaxHP) {
			Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPonline = (int)m_hpCtrl.MaxHP;
			Singleton<UserDataManager>.Instance.SaveArenaData();
		}
		if (!Singleton<GameValues>.Instance.OnNet &&Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPoffline < (int)m_hpCtrl.MaxHP) {
			Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPoffline = (int)m_hpCtrl.MaxHP;
			Singleton<UserDataManager>.Instance.SaveArenaData();
		}
	}

	#region 查看哪些技能是不是过时，是否需要

	/// <summary>
	/// 去除第一类过时技能
	/// </summary>
	/// <param name="_type">保留的技能,枚举传来</param>
	private void removeChange1(ESkillType _type){
		removeOldAndCanRerandom(_type,ESkillType.Change_BombCircle);
		removeOldAndCanRerandom(_type,ESkillType.Change_BombCross);
		removeOldAndCanRerandom(_type,ESkillType.Change_Boomerang);
		removeOldAndCanRerandom(_type,ESkillType.Change_Cross);
		removeOldAndCanRerandom(_type,ESkillType.Change_Dumbbell);
		removeOldAndCanRerandom(_type,ESkillType.Change_FireBall);
		removeOldAndCanRerandom(_type,ESkillType.Change_LaserCannon);
		removeOldAndCanRerandom(_type,ESkillType.Change_BigLascon);
		removeOldAndCanRerandom(_type,ESkillType.Change_Radial);
		removeOldAndCanRerandom(_type,ESkillType.Change_Shuriken);
		removeOldAndCanRerandom(_type,ESkillType.Change_Sickle);
		removeOldAndCanRerandom(_type,ESkillType.Change_Sniper);
		removeOldAndCanRerandom(_type,ESkillType.Change_Track);
		removeChangeMelee(_type);
	}
	/// <summary>
	/// 处理第一类过时技能 枚举特殊版
	/// </summary>
	/// <param name="_type">新添加的技能</param>
	private void removeChangeMelee(ESkillType _type){
		if(_type != ESkillType.Melee_LightSaber && m_currentSkillList.ContainsKey((int)ESkillType.Melee_LightSaber)){
			m_currentSkillList.Remove((int)ESkillType.Melee_LightSaber);
			m_arrowEvent.isMelee = false;
			m_arrowEvent.meleeType = ESkillType.TYPE_END;
			addToRandom(ESkillType.Melee_LightSaber);
		}
		if(_type != ESkillType.Melee_Sickle && m_currentSkillList.ContainsKey((int)ESkillType.Melee_Sickle)){
			m_currentSkillList.Remove((int)ESkillType.Melee_Sickle);
			m_arrowEvent.isMelee = false;
			m_arrowEvent.meleeType = ESkillType.TYPE_END;
			addToRandom(ESkillType.Melee_Sickle);
		}
	}
	/// <summary>
	/// 去除第二类过时技能
	/// </summary>
	/// <param name="_type">保留的技能,枚举传来</param>
	private void removeChange2(ESkillType _type){
		removeOldAndCanRerandom(_type,ESkillType.Trajectory_CurveSmall);
		removeOldAndCanRerandom(_type,ESkillType.Trajectory_Fold);
		removeOldAndCanRerandom(_type,ESkillType.Trajectory_Around);
	}
	/// <summary>
	/// 去除掉新技能覆盖的旧技能,将其放回到随机池中
	/// </summary>
	/// <param name="_type">新添加的技能</param>
	/// <param name="_remove">_type将覆盖的技能</param>
	private void removeOldAndCanRerandom(ESkillType _type,ESkillType _remove){
		if(_type != _remove && m_currentSkillList.ContainsKey((int)_remove)){
			m_currentSkillList.Remove((int)_remove);
			addToRandom(_remove);
		}
	}
	/// <summary>
	/// 将技能重新放回到随机池中
	/// </summary>
	/// <param name="_remove">重新放回的技能</param>
	private void addToRandom(ESkillType _remove){
		int[] newSkillID = SkillManager.Instance.m_skillWeight[skillRandomMix].ToArray();
		for (int i = 0; i < newSkillID.Length; i++) {
			if(newSkillID[i] == (int)_remove){
				m_currentSkill.Add((int)_remove);
			}
		}
	}


	#endregion



	private void removeMaskSkills(){
		foreach (KeyValuePair<int,SkillData> item in m_currentSkillList) {
			removeMaskSkillByIndex((int)item.Value.type);
		}
	}

	private void removeMaskSkillByIndex(int index){
		if (!SkillManager.Instance.m_SkillMask.ContainsKey (index)) {
			return;
		}
		List<int> skillMaskList = SkillManager.Instance.m_SkillMask [index];
		foreach (int indexMask in skillMaskList) {
			while (m_currentSkill.Contains (indexMask)) {
				m_currentSkill.Remove(indexMask);
			}
			if (m_unsualList.Contains (indexMask)) {
				m_unsualList.Remove(indexMask);
			}
			if (m_bestList.Contains (indexMask)) {
				m_bestList.Remove(indexMask);
			}
		}
	}
	#region 随机9个技能,每升级刷新一次

	/// <summary>
	/// 随机9个技能
	/// </summary>
	public void random9(){
		m_ran9Index = 0;
		resetRan9();
		for (int i = 0; i < m_ran9.Length; i++) {
			if (m_ran9[i] == -1) {
				m_ran9[i] = getRandomV1();
			}
		}
	}
	/// <summary>
	/// 重置技能可选性，为下次的随机9个可选（如果没有技能，需要重新检查 ///10-9 刷新为255 9-0这些球保留）
	/// </summary>
	public void resetSkill(){
		initCurrentList ();
		m_currentSkillShow.Clear ();
		foreach (var item in m_currentSkill) {
			m_currentSkillShow.Add(item);
		}
	}
	/// <summary>
	/// 重置9个球
	/// </summary>
	private void resetRan9(){
		for (int i = 0; i < m_ran9.Length; i++) {
			m_ran9[i] = -1;
		}
	}
	/// <summary>
	/// 普通玩家获取一个可选的随机技能
	/// </summary>
	/// <returns>The random v1.</returns>
	public int getRandomV1(){
		int t = Random.Range(0,m_currentSkillShow.Count) % m_currentSkillShow.Count;
		int randomSkillIndex = m_currentSkillShow [t];
		//再次check,好坑爹
		while (m_currentSkillShow.Contains (randomSkillIndex)) {
			m_currentSkillShow.Remove(randomSkillIndex);
		}
		return randomSkillIndex;
	}
	/// <summary>
	/// 每次刷新9个球的时候的随机技能
	/// 其实是不可能拿到的技能
	/// </summary>
	/// <returns>The random v2.</returns>
	private int getRandomV2(){
		int t = Random.Range(0,m_unsualList.Count);
		bool b = true;
		while(b){
			b = false;
			for (int i = 0; i < 9; i++) {
				if(m_ran9[i] == m_unsualList[t]){
					b = true;
				}
			}
			if (b) {
				t = Random.Range(0,m_unsualList.Count);
			}
		}
		return m_unsualList [t];
	}
	/// <summary>
	/// 每次刷新9个球的时候的随机技能
	/// 比较好的技能
	/// </summary>
	/// <returns>The random v3.</returns>
	public int getRandomV3(){
		int t = Random.Range(0,m_bestList.Count);
		return m_bestList [t];
	}
	/// <summary>
	/// 尝试将技能放在预置的9个球当中,不成,可能是没有位置了
	/// </summary>
	/// <returns><c>true</c>, if indexed in was sett, <c>false</c> otherwise.</returns>
	/// <param name="_skillIndex">Skill index.</param>
	private bool setIndexInRan9(int _skillIndex){
		int t = Random.Range(0,m_ran9.Length);
		int loopTime = 0;
		while(m_ran9[t] != -1){
			t++;
			t %= m_ran9.Length;
			loopTime++;
			if(loopTime >= 10){
				Debugger.Log("没有能放置的位置了!!!!!!!!!!!!!");
				return false;
			}
		}
		m_ran9[t] = _skillIndex;
		return true;
	}
	/// <summary>
	/// 取出9个球
	/// </summary>
	/// <returns>The array at 9.</returns>
	public int random(int _index){
		int _skill = m_ran9 [_index];
		return _skill;
	}

	/// <summary>
	/// 获得AI人级别爆出的随机技能
	/// 普通技能 20% 的概率随机出技能 每局会有 5次随机 5*2=10 
	/// </summary>
	/// <returns>The random AI skill low.</returns>
	public int getRandomAISkillLow(){
		int skill = 0;
		float ran = Random.Range (0f, 1f);
		//-20% bonus porbability
		if (ran < 0.2f && unusualCount < UnusualMaxCount) {
			skill = getRandomV2();
		}
		//10% probability.
		else if(ran > 0.3f && ran < 0.4f && level > 4 && bestCount < BestMaxCount){
			skill = getRandomV3();
		}
		//70% probability.
		else{
			skill = getRandomV1();
		}
		resetRan9();
		return skill;
	}
	/// <summary>
	/// 获得Ai级别爆出的随机技能
	/// 特别的技能 30% 的概率 每局会有 5次特技 5*3=15
	/// </summary>
	/// <returns>The random AI skill heigh.</returns>
	public int getRandomAISkillHeigh(){
		int skill = 0;
		float ran = Random.Range (0f, 1f);
		//-30% probability.
		if (ran < 0.3f && unusualCount < UnusualMaxCount) {
			skill = getRandomV2();
		}
		//10% probability.
		else if(ran > 0.3f && ran < 0.4f && level > 4 && bestCount < BestMaxCount){
			skill = getRandomV3();
		}
		//60% probability.
		else{
			skill = getRandomV1();
		}
		resetRan9();
		return skill;
	}
	/// <summary>
	/// 随机掉落的技能 球的上面的技能
	/// </summary>
	/// <returns>The random AI skill.</returns>
	public int getRandomAISkill(){
		return getRandomV1();
	}
	/// <summary>
	/// 获得野怪爆的随机技能
	/// 起初会有一个大的胜
	/// </summary>
	/// <returns>The monster.</returns>
	public int getMonsterV2(){
		int t = Random.Range(0,m_unsualList.Count);
		return m_unsualList [t];
	}
	/// <summary>
	/// 野怪抛出的技能
	/// </summary>
	/// <returns>The monster V1.</returns>
	public int getMonsterV1(){
		int t = Random.Range(0,m_currentSkill.Count);
		//检查是否可上线
		while(!getCanUpLoad((ESkillType)m_currentSkill[t])){
			t = Random.Range(0,m_currentSkill.Count);
		}
		return m_currentSkill[t];
	}
	#endregion



	#region 随机技能包
	/// <summary>
	/// 获取随机技能of 天赋技能包
	/// </summary>
	/// <returns>Instance-level index</returns>
	private int randomMix(){
		List<int> ranMix =  new List<int> ();

		if(SkillManager.Instance.m_skillWeight.Count == 0){
			SkillManager.Instance.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
		}
		foreach (KeyValuePair<int,List<int>> item in SkillManager.Instance.m_skillWeight) {
			ranMix.Add(item.Key);
		}
		if (ranMix.Count == 0) {
			return 1;
		}
		int t = Random.Range(0,ranMix.Count)%ranMix.Count;
		if (!SkillManager.Instance.m_skillWeight.ContainsKey (ranMix [t])) {
			SkillManager.Instance.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
		}
		return ranMix [t];
	}
	#endregion
	/// <summary>
	/// 升级的时候要重置一下基础属性
	/// </summary>
	public void updateBaseAttributes(){
		if (!m_playerEvent) {
			m_playerEvent = GetComponent<PlayerEvent> ();
		}
		m_playerEvent.hit = m_playerEvent.baseHit;
		m_playerEvent.distance = m_playerEvent.baseDistance;
		m_playerEvent.defence = m_playerEvent.baseDefence;
		m_playerEvent.hitInter = m_playerEvent.baseHitInter;
		m_playerEvent.hitSpeed = m_playerEvent.baseHitSpeed;
		m_playerEvent.hitted = PlayerEvent.hittedInit;
		if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot) {
			m_playerEvent.hitted *= 0.65f;
		}
		m_arrowEvent.updateTime = m_arrowEvent.updateTimeInit;
		if (m_playerEvent.playerType == EPlayerType.ePlayer) {
			m_playerEvent.updateSpeed();
		}
		foreach (KeyValuePair<int,SkillData> item in m_currentSkillList) {
			m_playerEvent.hit *= item.Value.ModiHit;
			m_playerEvent.distance *= item.Value.ModiDistance;
			m_playerEvent.defence *= item.Value.ModiDefence;
			m_playerEvent.hitInter /= item.Value.ModiHitInter;
			m_arrowEvent.updateTime /= item.Value.ModiHitInter;
			m_playerEvent.hitSpeed *= item.Value.ModiArrowSpeed;
			m_playerEvent.moveSpeed *= item.Value.ModiSpeed;
		}
		if (m_currentSkillList.ContainsKey(72)) {
			m_playerEvent.hitted *= m_currentSkillList[72].value1;
		}
		if (m_currentSkillList.ContainsKey(502)) {
			m_playerEvent.hitted *= m_currentSkillList[502].value1;
		}
		if (m_currentSkillList.ContainsKey(503)) {
			m_playerEvent.hitted *= m_currentSkillList[503].value1;
		}
		if (m_currentSkillList.ContainsKey(121)) {
			m_playerEvent.hitted *= m_currentSkillList[121].value1;
		}
		if (m_currentSkillList.ContainsKey(129)) {
			m_playerEvent.hitted *= m_currentSkillList[129].value1;
		}
		if (m_playerEvent.moveSpeed > 7.5f) {
			m_playerEvent.moveSpeed = 7.5f;
		}
		if (m_playerEvent.playerType == EPlayerType.ePlayer) {
			Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * m_playerEvent.moveSpeed;
		}
	}
	/// <summary>
	/// 判断移除某个技能
	/// </summary>
	/// <returns><c>true</c>, if true was ised, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	private bool isTrue(int key){
		ESkillType type = ((ESkillType)key);
		switch (type) {
		case ESkillType.Change_FireBall:
		case ESkillType.Change_Sickle:
		case ESkillType.Change_Shuriken:
		case ESkillType.Change_Wave:
		case ESkillType.Change_Dumbbell:
		case ESkillType.Change_BombCircle:
		case ESkillType.Change_Bomb8:
		case ESkillType.Change_BombCross:
		case ESkillType.Change_RotateBall:
		case ESkillType.Change_LaserCannon:
		case ESkillType.Change_BigArrow:
		case ESkillType.Change_Track:
		case ESkillType.Change_Sputter:
		case ESkillType.Change_Radial:
		case ESkillType.Change_Sniper:
		case ESkillType.Change_Boomerang:
			return true;
		default:
			return false;
		}
	}
	/// <summary>
	/// 试用于人的技能列表
	/// </summary>
	private void initCurrentList(){
		if(skillRandomMix == -1){
			skillRandomMix = randomMix();
			if (!SkillManager.Instance.m_skillWeight.ContainsKey (skillRandomMix)) {
				SkillManager.Instance.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
			}
			foreach (int item in SkillManager.Instance.m_skillWeight[skillRandomMix]) {
				m_currentSkill.Add (item);
			}
		}
	}
}
