/// <summary>
/// CSV/skillcontent 的一行：技能说明的语言key
/// </summary>
public class SkillContent
{
	/// <summary>
	/// Row key of CSV/skillcontent; SkillData.ContentID points at a row of this table.
	/// </summary>
	public int id;
	public string name;
	public string content;
	public string tips;
	public string path;
}
