/// <summary>
/// CSV/skin 的一行：一个皮肤
/// </summary>
public class SkinItemConfig
{
	public int id;
	public string name;
	public string skinId;//头像 char_N，模型 player/skin/ppN
	/// <summary>
	/// Counted in bars: hp 4 gives a max HP of 4 * 25 = 100.
	/// </summary>
	public int hp;//生命条数，最大血量 = hp * 25
	public string skillIds;//自带技能ID，可为空
	public string skinDes;
	public int buy;//1：可用金币购买
	public int skinPrice;
	public string unlockConditions;
}
