/*
 * Marks a dropped skill sphere with a skill ID and shows that skill's icon on its child plane.
 */
using UnityEngine;

/**
 * 怪物技能类
 * 操作技能球的渲染技能和状态
 **/
public class MonsterSkillController : MonoBehaviour
{
    [Header("技能ID")]
    [SerializeField]
    private int skillid;

    void Start()
    {
    }

    void Update()
    {

    }

    /// <summary>
    /// Looks up the icon name by ID in SkillManager.m_SkillList, loads skill/ plus that name from
    /// Resources, and sets it as the main texture of the skillplane material.
    /// </summary>
    public void setSkillID(int _skillid)
    {
        skillid = _skillid;
        string skillicon = Singleton<SkillManager>.Instance.m_SkillList[skillid].icon;
        Texture tex = Resources.Load("skill/" + skillicon) as Texture;
        transform.Find("skillplane").GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
    }

    public int getSkillID()
    {
        return skillid;
    }
}
