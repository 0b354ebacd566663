/*
 * Spawns and tracks the offline computer-controlled characters in three tiers, plus one list
 * holding all of them. onStart picks the tier counts, destroys any earlier AIs and spawns a fresh
 * set. destoryAI replaces each removed AI with a new one of the same tier, so the tier sizes stay
 * fixed. getAllObjs builds the list of candidates that AIController searches for targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIManager : Singleton<AIManager> {
	public List < GameObject > m_AIList = new List < GameObject >();	//管理ai角色列表
	public List < GameObject > m_heighList = new List < GameObject >();
	public List < GameObject > m_middleList = new List < GameObject >();
	public List < GameObject > m_commonList = new List < GameObject >();
	public int AINumber = 8;
	private int heighAINumber;
	private int middleAINumber;
	private int commonAINumber;

	public void onStart(){
		if(GameValues.Instance.OnNet) return;
		// Integer Random.Range excludes the maximum, so there are 1–2 Heigh and 2–3 Middle AIs.
		// With AINumber 8, this leaves 3 to 5 Common AIs.
		heighAINumber = Random.Range(1, 3);
		middleAINumber = Random.Range(2, 4);
		commonAINumber = AINumber - heighAINumber - middleAINumber;
		
		for(int i = 0; i < m_AIList.Count; i ++){
			if(m_AIList[i] != null) Destroy(m_AIList[i]);
		}
		
		m_AIList.Clear();
		m_heighList.Clear();
		m_middleList.Clear();
		m_commonList.Clear();
		if(GameValues.Instance.player){
			StartCoroutine(createAIs());	
		}
	}
	
	/// <summary>
	/// Every AI is created before the single yield, so the whole set appears in one frame.
	/// </summary>
	private IEnumerator createAIs(){
		for(int i = 0; i < heighAINumber; i++){
			createAI(EAIType.Heigh, m_heighList);
		}
		
		for(int i = 0; i < middleAINumber; i++){
			createAI(EAIType.Middle, m_middleList);
		}
		
		for(int i = 0; i < commonAINumber; i++){
			createAI(EAIType.Common, m_commonList);
		}
		yield return null;
	}
	
	/// <summary>
	/// Each AI is built from a pooled body with a random skin child. The child is renamed "pp"
	/// because AIController.check looks it up by that name.
	/// </summary>
	private void createAI(EAIType type, List < GameObject > llist){
		GameObject player = ObjectPool.Instance.GetObjectByName("player/player0");
		int ppSkinId = getRandomSkin();
		string ppPath = "player/skin/pp" + ppSkinId;
		GameObject pp = ObjectPool.Instance.GetObjectByName(ppPath);
		pp.transform.parent = player.transform;
		pp.transform.localPosition = new Vector3(0, -1, 0);
		pp.name = "pp";
		
		PlayerEvent playerEvent = player.GetComponent<PlayerEvent>();
		playerEvent.initBody();
		playerEvent.playerType = EPlayerType.eAI;
		playerEvent.skinId = ppSkinId;
		
		player.AddComponent<AIController>();
		player.GetComponent<CheckController>().check();
				
		playerEvent.defence = 0;
		playerEvent.setHP(HPController.MAXHPINIT);
		playerEvent.setName(GameValues.Instance.getRandomName());
		
		player.transform.parent = GameValues.Instance.AIObjects.transform;
		
		Vector2 p = GameValues.Instance.randomPosition();
		player.transform.position = new Vector3(p.x, 1, p.y);
		// The type has to be set before AIController.setLevel runs, 0.2 s after the component's
		// Start. The new component's Start runs only after this method has returned.
		player.GetComponent<AIController>().setType(type);
		
		llist.Add(player);
		m_AIList.Add(player);
	}
	
	/// <summary>
	/// An object that is in none of the tier lists is still destroyed and removed from the full
	/// list, but it is not replaced.
	/// </summary>
	public void destoryAI(GameObject obj){
		if(m_heighList.Contains(obj)){
			m_heighList.Remove(obj);
			createAI(EAIType.Heigh, m_heighList);
		}else if(m_middleList.Contains(obj)){
			m_middleList.Remove(obj);
			createAI(EAIType.Middle, m_middleList);
		}else if(m_commonList.Contains(obj)){
			m_commonList.Remove(obj);
			createAI(EAIType.Common, m_commonList);
		}
		
		m_AIList.Remove(obj);
		Destroy(obj);
	}
	
	public bool isInList(GameObject obj){
		return m_AIList.Contains(obj);
	}
	
	public bool isInAllList(GameObject obj){
		List < GameObject > tmpAll = getAllObjs();
		return tmpAll.Contains(obj);
	}
	
	/// <summary>
	/// Builds a new list on each call: every child under AIObjects that has a PlayerEvent, then the
	/// player, then the monsters.
	/// </summary>
	public List < GameObject > getAllObjs(){
		List < GameObject > allObjs = new List < GameObject >();
		
		PlayerEvent[] tmpObjs = GameValues.Instance.AIObjects.GetComponentsInChildren<PlayerEvent>();
		for(int i = 0; i < tmpObjs.Length; i ++){
			allObjs.Add(tmpObjs[i].gameObject);
		}
		allObjs.Add(GameValues.Instance.player);
		
		List < GameObject > monsterObjs = MonsterManager.Instance.getMonsterObjects();
		for(int i = 0; i < monsterObjs.Count; i++) allObjs.Add(monsterObjs[i]);
		
		return allObjs;
	}
	
	private int getRandomSkin(){
		// Index 0–9 covers all ten entries, because the integer maximum is exclusive.
		int[] skinIds = {1, 2, 3, 4, 5, 6, 7, 8, 10, 13};
		int index = Random.Range(0, 10);
		return skinIds[index];
	}
	
	/// <summary>
	/// Destroys every child of AIObjects and empties the lists without spawning replacements. reset
	/// calls onStart, which spawns a new set.
	/// </summary>
	public void clear(){
		if(GameValues.Instance.AIObjects){
			NGUITools.DestroyChildren(GameValues.Instance.AIObjects.transform);	
		}
		
		m_AIList.Clear();
		m_heighList.Clear();
		m_middleList.Clear();
		m_commonList.Clear();
	}
	
	public void reset(){
		onStart();
	}
}
