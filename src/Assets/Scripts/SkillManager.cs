/*
 * Holds the skill tables and runs the level-up picker. showSkill fills one slot per entry of the
 * player's SkillController.m_ran9. A slot click, or SkillFirstClick, passes the slot index to
 * learnSkill, which hides the board and hands the chosen id to switchSkillType. Level-ups that
 * arrive while the board is up are counted and reopen it one at a time after each pick. reset
 * starts a new learned list, drops pending picks and hides the board.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 技能表（按当前竞技场加载），以及升级时的技能板：从本地玩家的技能池随机出9个技能，点选一个学会
/// </summary>
public class SkillManager : Singleton<SkillManager>
{
	public Dictionary<int, SkillData> m_SkillList = new Dictionary<int, SkillData>();
	public Dictionary<int, List<int>> m_SkillMask = new Dictionary<int, List<int>>();
	public Dictionary<int, List<int>> m_skillWeight = new Dictionary<int, List<int>>();
	public Dictionary<int, SkillContent> m_skillContent = new Dictionary<int, SkillContent>();
	/// <summary>
	/// 本局学到的技能（[-1] 表示还没有）
	/// </summary>
	public JsonData m_mySkill;
	/// <summary>
	/// 技能板，子物体 skill1..skill9
	/// </summary>
	public GameObject SkillObject;

	private bool m_isShowing;
	private int m_waitCount;//显示中又升级，等待再选的次数

	public void onStart()
	{
		reset();
	}

	public void initCSV()
	{
		m_SkillList = LoadSkill.getSkillDictionary();
		m_SkillMask = LoadSkill.getSkillMask();
		m_skillContent = LoadSkill.getSkillContent();
		updateWeightCSV();
	}

	/// <summary>
	/// 按当前竞技场重新读技能权重
	/// </summary>
	public void updateWeightCSV()
	{
		m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
	}

	public void reset()
	{
		m_mySkill = new JsonData();
		// Recreated on each reset, so the previous game's skills do not carry over.
		m_mySkill.Add(-1);
		m_waitCount = 0;
		hideSkill();
	}

	/// <summary>
	/// 升级：显示技能板
	/// </summary>
	public void showSkill()
	{
		SkillController sc = Singleton<GameValues>.Instance.m_skillController;
		// Level-ups outside a game, or before the player or board exists, are dropped rather than
		// queued.
		if (sc == null || SkillObject == null || !Singleton<TempNetData>.Instance.isInGame)
		{
			return;
		}
		if (m_isShowing)
		{
			// Each extra level-up while the board is up waits for one more pick.
			m_waitCount++;
			return;
		}
		m_isShowing = true;
		sc.random9();
		SkillObject.SetActive(true);
		for (int i = 0; i < sc.m_ran9.Length; i++)
		{
			Transform item = SkillObject.transform.Find("skill" + (i + 1));
			// sc.random(i) is the skill id in slot i. It must be a key of m_SkillList, or the
			// lookup throws.
			SkillData data = m_SkillList[sc.random(i)];
			item.GetComponent<UISprite>().spriteName = data.icon;
			item.Find("Label").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + data.ContentID);
			UIEventListener.Get(item.gameObject).onClick = onSkillClick;
		}
	}

	private void onSkillClick(GameObject go)
	{
		// Slot objects are named skill1..skill9, so "skill3" gives index 2.
		learnSkill(int.Parse(go.name.Substring("skill".Length)) - 1);
	}

	/// <summary>
	/// 选第一个技能
	/// </summary>
	public void SkillFirstClick(object data)
	{
		if (m_isShowing)
		{
			learnSkill(0);
		}
	}

	private void learnSkill(int index)
	{
		SkillController sc = Singleton<GameValues>.Instance.m_skillController;
		// Hides the board first, so m_isShowing is false when showSkill runs again below.
		// Otherwise that call would only count another wait.
		hideSkill();
		if (sc == null)
		{
			return;
		}
		int skillId = sc.random(index);
		sc.switchSkillType(skillId, ELearnSkillType.eLevel);
		Singleton<TipsManager>.Instance.showTips(skillId);
		Singleton<EnemyManager>.Instance.isShowingMachine = false;
		// After each pick, one waiting level-up reopens the board. Two extra level-ups mean two
		// more boards, one after another.
		if (m_waitCount > 0)
		{
			m_waitCount--;
			showSkill();
		}
	}

	private void hideSkill()
	{
		m_isShowing = false;
		if (SkillObject != null)
		{
			SkillObject.SetActive(false);
		}
	}
}
