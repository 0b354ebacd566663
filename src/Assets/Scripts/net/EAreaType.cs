//学到的技能的来源（与 ELearnSkillType 取值一致）：升级选的普通技能，怪物掉落的稀有技能
public enum EAreaType
{
    /// <summary>
    /// BattleNet adds skillType to the upload only when learnSkillType equals one of these two
    /// values.
    /// </summary>
    E_Nomal = 1,
    E_Rare = 2,
}
