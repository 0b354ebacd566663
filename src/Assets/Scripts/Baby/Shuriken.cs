/*
 * Deals contact damage from a blade object that sits two levels below its owner. Start caches that
 * owner and whether it is the local player. Online, only the local player's blade acts: monsters
 * lose the owner's hit, and other players are recorded as a fixed 10 in TempNetData. Offline, the
 * owner's hit is applied directly, along with kill rewards. Knockback and a hit sound follow
 * whenever the owner exists.
 */
using UnityEngine;

public class Shuriken : MonoBehaviour {

	Vector3 size;
	Transform player;
	PlayerEvent m_playerEvent;
	bool m_isPlayer;
	void OnTriggerEnter(Collider other){
		if (other == null)
			return;
		if (other.transform.tag != "Player")
			return;

		if (Singleton<GameValues>.Instance.OnNet)
		{ 
			if(m_isPlayer)
			{

				if(other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
				{
					// Damage is the owner's raw hit, with no defence subtracted.
					bool isdead = other.transform.GetComponent<HPController>().reduceHP(transform.parent.parent.GetComponent<PlayerEvent>().hit);
					MonsterController mm = other.GetComponent<MonsterController>();
					if(mm!=null)
					{
						mm.setAttacked();
						if(isdead && !Singleton<GameValues>.Instance.OnNet)
						     Singleton<LevelManager>.Instance.addExp( mm.getExp());
					}

				}else{
					EnemyMove em = other.transform.GetComponent<EnemyMove>();
					if (em) {
						// Enemy players are reported as a fixed 10 damage for the network layer to
						// apply.
						Singleton<TempNetData>.Instance.enemyHurt += -10;
						Singleton<TempNetData>.Instance.enemyId = em.entityId;

					}		
				}
				
				
			}
			
		}else{
			bool isdead = other.transform.GetComponent<HPController>().reduceHP(transform.parent.parent.GetComponent<PlayerEvent>().hit);
			if(m_playerEvent!=null)
			{
				if(m_playerEvent.playerType == EPlayerType.ePlayer)
				{
					MonsterController mm = other.GetComponent<MonsterController>();
					if(mm!=null)
					{
						mm.setAttacked();
						if(isdead && !Singleton<GameValues>.Instance.OnNet)
						     Singleton<LevelManager>.Instance.addExp( mm.getExp());
					}
						
				}
			}
			
			// On a kill, the monster is replaced with a new one of the same strength, and a player
			// owner gains 10 × replyExp.
			if(isdead )
			{
				if(other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
				{
					Singleton<MonsterManager>.Instance.createNewMonster(other.GetComponent<MonsterController>().getStrength());
				}
				if(player.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
				{
					Singleton<LevelManager>.Instance.addExp(10 * player.GetComponent<PlayerEvent>().replyExp);
				}
			}
		}

		if(player)
		{
			// Knockback direction uses the negated rotation of the blade.
			other.transform.GetComponent<PlayerEvent>().Hitted(-transform.eulerAngles, player.GetComponent<PlayerEvent>().repel);
			int sn = Random.Range(1,4);
			if( m_playerEvent.playerType == EPlayerType.ePlayer)
			{
				Singleton<AudioManager>.Instance.playSound("hitother" + sn.ToString(), other.transform, 5);
			}else{
				Singleton<AudioManager>.Instance.playSound("hitother" + sn.ToString(), other.transform, 1);
			}
		}
	}
	// Use this for initialization
	void Start () {
		size = GetComponent<BoxCollider>().size;
		// Assumes the hierarchy owner → holder → blade; other code reads the owner through this
		// same parent.parent path.
		player = transform.parent.parent;
		m_playerEvent = player.GetComponent<PlayerEvent>();
		m_isPlayer = m_playerEvent.playerType == EPlayerType.ePlayer;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
