/*
 * Tracks a unit's HP and draws it as a bar: Forward shrinks toward the left edge with the HP
 * fraction, over a Backward bar whose width follows max HP. check resets max HP and HP to
 * MAXHPINIT, finds both bars under the child "HP" and builds the tick lines; it must run before
 * addMaxHP or setMaxHP, which use those transforms. setHP and reduceHP clamp HP to 0..MaxHP before
 * redrawing, and any redraw at 0 makes the unit fall. Regeneration, once enabled, runs as a
 * coroutine started from Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HPController : MonoBehaviour {
	PlayerEvent m_playerEvent;
	public Transform Target;
	public float MaxHP=125;
    
    public static float MAXHPINIT = 125;

    float MaxHPInit = 125;

	public float HP;
	/// <summary>
	/// HP covered by each tick segment on the bar.
	/// </summary>
	float perLine=25;

	private Transform Forward;
	private Transform Backward;
	
	private List<GameObject> lineList = new List<GameObject>();
	private float scaleXInit;
	private float currentScale;


	private bool isInit;

	private bool isGuideHP;

    public bool m_bReplyHP;
    public bool isReplyHP;
    public float m_pHitTime;

    float replyperHP;

	public void check(){
		m_playerEvent = GetComponent<PlayerEvent>();
        MaxHP = MAXHPINIT;
		HP = MaxHP;
		checkTarget();
		UpdateHP();
		updateLine();
		isInit = true;
		if (isGuideHP) {
			setGuideHP();
		}
	}

	// Use this for initialization
	void Start () {
		
	}

	private void checkTarget(){
		Transform HPContainer = transform.Find("HP");
		Forward = HPContainer.Find ("HP_forward");
		Backward = HPContainer.Find ("HP_backward");
		scaleXInit = Forward.localScale.x;
		// Bar width is proportional to max HP: at 125 it keeps the prefab width, and at 250 it
		// doubles.
		currentScale = scaleXInit * MaxHP / MAXHPINIT;
        MaxHPInit = MAXHPINIT;
	}
	private void updateLine(){
		for (int i = 0; i < lineList.Count; i++) {
			Destroy(lineList[i]);
		}
		lineList.Clear();

		// One tick per 25 HP plus the start tick: MaxHP 125 gives 6 lines at local x -0.5, -0.3,
		// ..., 0.5 under Backward.
		int lineCount = (int)(MaxHP / perLine) + 1;
		while (lineList.Count < lineCount) {
			GameObject line = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/HPLine");
			line.transform.parent = Backward;
			lineList.Add(line);
		}
		for (int i = 0; i < lineList.Count; i++) {
			lineList[i].transform.localPosition = new Vector3( - 0.5f + perLine * i / MaxHP * 1f,0,0);
			lineList[i].transform.localScale = new Vector3(0.2f,0.12f,0.5f);
			lineList[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}

    void Update()
    {
        // Starts regeneration only when enabled, not already running and HP is below max; the
        // coroutine clears isReplyHP once HP is full, so a later drop restarts it.
        if (isReplyHP == false && m_bReplyHP)
        {
            if (HP < MaxHP)
            {
                isReplyHP = true;
                StopCoroutine("replyHP");
                StartCoroutine("replyHP");
            }
        }
    }
    public float getHP(){
        return HP;
    }
    public void setHP(float _HP)
    {
        // Setting the current value returns early without a redraw.
        if (HP == _HP)
        {
            return;
        }
        HP = _HP;
        if (HP < 0)
        {
            HP = 0;
        }
        if (HP > MaxHP)
        {
            HP = MaxHP;
        }
        UpdateHP();
    }
	public void UpdateHP () {
	
		float per = HP/MaxHP;
		if (Forward) {
			// Example: per 0.6 with currentScale 1 gives a bar 0.6 wide centred at -0.2, so its
			// left edge stays at -0.5.
			Forward.localPosition = new Vector3( -(1 - per)*currentScale/2 , Forward.localPosition.y, Forward.localPosition.z);
			Forward.localScale = new Vector3 (currentScale * per, Forward.localScale.y, Forward.localScale.z);
			Backward.localScale = new Vector3 (currentScale, Backward.localScale.y, Backward.localScale.z);
		}

		// Every redraw at 0 HP calls playFellGround, not only the first one.
		if (HP == 0) {
			if(m_playerEvent)
			m_playerEvent.playFellGround();
		}
	}
	public bool reduceHP (float _hp) {
		HP -= _hp;
		if (HP < 0) {
			HP = 0;
		}
		if (HP > MaxHP) {
			HP = MaxHP;
		}
		UpdateHP();
		// True when this change leaves the unit at 0 HP.
		return HP == 0;
	}
	public void addHP (float _hp) {
		reduceHP(-_hp);
	}
	public void addMaxHP(float _hp){
        MaxHP += _hp;

		currentScale = scaleXInit * MaxHP / MaxHPInit;
		Backward.localScale = new Vector3 (currentScale, Backward.localScale.y, Backward.localScale.z);
		// HP rises by the same amount as max HP, with no separate clamp before the redraw.
		HP += _hp;
		UpdateHP();
		if (isInit) {
			updateLine();
		}
		
	}

	public void setMaxHP(float _hp){
		if (MaxHP == _hp) {
			return;
		}
		MaxHP = _hp;
		if (HP > MaxHP) {
			HP = MaxHP;
		}
		currentScale = scaleXInit * MaxHP / MaxHPInit;
		Backward.localScale = new Vector3 (currentScale, Backward.localScale.y, Backward.localScale.z);
		UpdateHP();
		if (isInit) {
			updateLine();
		}
	}
	public float getMaxHP(){
		return MaxHP;
	}

	public void guideHP(){
		isGuideHP = true;
		setGuideHP();
	}
	/// <summary>
	/// Guide values of 25 out of 75 HP; check reapplies them after its reset because isGuideHP
	/// stays set.
	/// </summary>
	private void setGuideHP(){
		HP = 25;
		MaxHP = 75;
		UpdateHP();
		if (isInit) {
			updateLine();
		}
	}

    public void HPReplySlow()
    {
        m_bReplyHP = true;
        // Each call adds 2 HP per tick, so two calls regenerate 4 HP every 0.4 s.
        replyperHP += 2;
    }

    IEnumerator replyHP()
    {
        while (transform && HP < MaxHP)
        {
            yield return new WaitForSeconds(0.4f);
            replyHPStep();
        }
        isReplyHP = false;
        yield return null;
    }
    void replyHPStep()
    {
        // The last step only tops up what is missing: 3 missing at rate 4 adds 3.
        float addHP = MaxHP - HP;
        if (addHP > replyperHP)
        {
            addHP = replyperHP;
        }
        else if (addHP <= 0)
        {
            return;
        }
        this.addHP(addHP);
    }
}
