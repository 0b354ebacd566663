/*
 * Base class for companion objects that follow an owner Transform, are driven by subclass frame
 * updates and are kept in sync online. setPlayer caches the owner's PlayerEvent and ArrowEvent and
 * records whether the owner is the local player. Subclasses fill m_angle, m_angleX, m_angleY and
 * m_shootTime when they shoot, and updateJsonData packs them, with position and entityId, into the
 * object that getJsonData returns. Remote copies are moved and fired through OnNetMove and
 * OnNetShoot instead of their own logic. Update unregisters the object from BabyManager and
 * destroys it once the owner is gone.
 */
using UnityEngine;

public abstract class BabyBase : MonoBehaviour {

	protected Transform parentPlayer;
	protected PlayerEvent m_playerEvent;
	protected ArrowEvent m_arrowEvent;
	/// <summary>
	/// setPlayer replaces this value, and subclasses use it as the minimum gap in seconds between
	/// target searches.
	/// </summary>
	protected float findTargetTime = 2f;
	protected float shootCurrentTime;
	protected float shootUpdateTime = 1f;
	
	protected bool autoShooter;
	/// <summary>
	/// Timestamp of the latest shot, sent as "time". OnNetShoot compares against it to drop
	/// messages it has already handled.
	/// </summary>
	protected long m_shootTime;
	protected float m_shootAngle;
	protected float m_angle;
	protected float m_angleX;
	protected float m_angleY;
	
	protected bool m_isPlayer;
	
	protected EDirectionState direction = EDirectionState.Right;
	protected string currentStr = string.Empty;
	protected LitJson.JsonData m_jsonData = new LitJson.JsonData();
	
	protected float findCurrentTime;
	protected float findUpdateTime = 1f;
	protected float findDistance = 8f;
	
	protected Transform target;
	
	protected float moveCurrentTime;
	protected float moveUpdateTime;
	
	protected float x,y;
	
	protected float ran1, ran2, ran3;

	public string babyid;
	public long entityId;
	
	protected float randomx;
	protected float randomz;
	
	protected  float rotateCurrentTime;
	protected  float rotateUpdateTime = 1;

	/// <summary>
	/// Call this before the first shot, because the shooting code reads the cached PlayerEvent and
	/// ArrowEvent. It assumes the owner has both components.
	/// </summary>
	public void setPlayer(Transform _player)
	{
		parentPlayer = _player;
		m_playerEvent = parentPlayer.GetComponent<PlayerEvent>();
		m_arrowEvent = parentPlayer.GetComponent<ArrowEvent>();
		if(m_playerEvent.playerType == EPlayerType.ePlayer)
		{
			m_isPlayer = true;
		}
		// The ±0.2 s offset keeps several companions from searching for targets on the same frame.
		findTargetTime = GameValues.g_FindTime + Random.Range(-0.2f,0.2f);
	}

	/// <summary>
	/// Auto mode turns on when the owner has an auto skill (anything other than TYPE_END) or
	/// Melee_Fire melee. This method only sets the flag; OnShootOver is what clears it.
	/// </summary>
	public void setAutoShoot()
	{
		if(m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
		{
			autoShooter = true;
		}
	}
	
	public void updateJsonData()
	{
		if(!m_isPlayer)
		    return;
		
		if (!Singleton<GameValues>.Instance.OnNet)
		{
			return;
		}
		
		// Only the local player's companion writes data, and only online. Values are scaled by 100
		// and truncated to int, so x = 1.237 is sent as 123. The "y" key holds world z because
		// movement happens on the XZ plane.
		m_jsonData["x"] = (int)(transform.position.x*100);
		m_jsonData["y"] = (int)(transform.position.z*100);
		m_jsonData["vx"] = (int)(m_angleX*100);
		m_jsonData["vy"] = (int)(m_angleY*100);
		m_jsonData["angle"] = m_angle;
		m_jsonData["time"] = m_shootTime;
		m_jsonData["entityId"] = entityId;
	}
	
	public LitJson.JsonData getJsonData()
	{
		return m_jsonData;
	}
	public virtual void OnShootOver()
	{
		autoShooter = false;
	}
	public virtual void OnAnimate(EDirectionState _state)
	{
		
	}
	
	public abstract void OnNetMove(float x, float z, float vx, float vy);
	public abstract void OnNetShoot(long shootTime, float shootAngle);
	
	public abstract void OnShoot();

	public abstract void OnMove();

	public void changeSprite(float angle)
	{
		// Rotates about Y only, adding a 90° offset to the given angle.
		transform.localRotation = Quaternion.Euler(0,angle + 90f,0);
	}
	void Update()
	{
		// A destroyed owner compares as false under Unity's object test, so this check also covers
		// owners that were removed.
		if(!parentPlayer)
		{
			Singleton<BabyManager>.Instance.removeBaby(babyid);
			Destroy(gameObject);
		}
	}
}
