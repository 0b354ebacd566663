/*
 * Holds a unit's combat stats as public fields, with no behaviour of its own. The static fields
 * hold shared starting values for hit, hit interval, hit speed and distance, along with the
 * default arrow prefab path.
 */
using UnityEngine;

public class PlayerDatas : MonoBehaviour {

    public int shieldCount;//挡箭牌的个数
    public int ShurikenCount;//飞镖的个数

    public float replyHP = 1;
    public float replyExp = 1;
    public float defenceRatio = 1;
    public static float defenceInit;

    public static float HitInterInit = 0.5f;
	public static float hitSpeedInit = 1.5f;
	public static float distanceInit = 8.0f;
	public static float hitInit = 25.0f;
	public static string arrowDefaultPath = "prefab/arrow/arrow";
	
	public float hit;
	public float distance;
	public float defence;
	public float hitInter;
	public float hitSpeed;
	public bool arrowThroughWall;
	public int reboundCount;
	public bool staticMiss;
	public float critRate;
    public float vampireRatio;
    public float reboundHitRatio;

    public ESkillType arrowType;

    public float radialTime;

	private string arrowPath = "prefab/arrow/arrow"; 

    public ESkillType arrowImageType;

	void Start () {

	}

	// Update is called once per frame
	void Update () {
	}
}
