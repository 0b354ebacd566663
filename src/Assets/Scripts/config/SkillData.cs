/// <summary>
/// CSV/skill 的一行：一个技能的数值
/// </summary>
public class SkillData
{
	public ESkillType type;//技能类型，也是技能ID
	public int level;//技能等级
	public int maxLevel;//技能最高等级
	public int ContentID;//CSV/skillcontent 的行号
	public string icon;//技能图标
	public string path;//技能图片地址
	public float value1;
	public float value2;
	public float value3;
	public float value4;
	public float ModiHit;//伤害倍率
	public float ModiDefence;//防御力倍率
	public float ModiSpeed;//移动速度倍率
	public float ModiDistance;//射程倍率
	public float ModiArrowSpeed;//箭速倍率
	/// <summary>
	/// Per its note this divides the shot interval instead of multiplying like the other Modi
	/// fields, so a value of 2 halves it.
	/// </summary>
	public float ModiHitInter;//射击间隔除数
	public float ModiHP;//最大血量加成
	public float rate;//触发概率
	public float repel;//击退倍率
	public float arrowScale;//箭支体积倍率
}
