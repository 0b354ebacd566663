/*
 * Loads tab-separated tables from Unity Resources text assets and turns them into skill, skin,
 * experience, name, score and monster data collections. Every method follows the same path: load a
 * TextAsset by resource path, split its text on '\n', skip a fixed number of header lines, split
 * each remaining line on '\t', and read cells by the integer value of an index enum. The methods
 * share no state and need no call order. Each call reloads and reparses its asset, so callers
 * should keep the result instead of calling again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LoadSkill
{
	public static Dictionary<int, SkillData> getSkillDictionary(string path="CSV/skill")
	{
		Dictionary<int, SkillData> skilldict = new Dictionary<int, SkillData> ();

		//创建TextAsset，把csv文件加载进去

		TextAsset binAsset = Resources.Load(path) as TextAsset;
		// If the resource is missing or is not a TextAsset, the as-cast gives null and reading
		// text throws NullReferenceException.
		string strs = binAsset.text;
		string[] lines = strs.Split('\n');   // 行分割

		for (int ROW = 4; ROW < lines.Length - 1; ROW++)
		{
			// Only a completely empty line is skipped. A line holding just tabs continues and
			// fails when the type cell is parsed.
			if (lines[ROW] == string.Empty)
			{
				continue;
			}
			string[] entries = lines[ROW].Split('\t');
			SkillData skilldata = new SkillData();
			// These values survive when a cell is blank: the Modi multipliers, rate, repel and
			// arrowScale start at 1, while ModiHP, value1 to value4, maxLevel and ContentID start
			// at 0.
			skilldata.level = 1;//技能等级
			skilldata.value1=0;
			skilldata.value2=0;
			skilldata.value3=0;
			skilldata.value4=0;
			skilldata.ModiArrowSpeed=1.0f;//箭支倍率
			skilldata.ModiDefence=1.0f;//敌人防御力倍率
			skilldata.ModiDistance=1f;//拉弓距离倍率
			skilldata.ModiHit=1f;//箭支伤害倍率
			skilldata.ModiHitInter=1f;//击碎间隔
			skilldata.ModiHP=0f;//生命条数加成
			skilldata.ModiSpeed=1.0f;//射速加成
			skilldata.rate=1f;//技能的触发概率

			skilldata.maxLevel=0;//技能最高等级

			skilldata.repel=1f;//技能击退
			skilldata.arrowScale=1f;//箭支体积变化
			skilldata.path=string.Empty;//技能图片地址


			skilldata.ContentID =0;

			// The type cell is required: it is parsed with no empty check, so a blank or
			// non-numeric cell throws FormatException. The enum cast accepts any int, so range
			// filtering happens only in getCanUse below.
			skilldata.type = (ESkillType)int.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_TYPE]);
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_CONTENTID] != string.Empty)
			{
				skilldata.ContentID = int.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_CONTENTID]);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIHIT] != string.Empty)
			{
				// InvariantCulture fixes '.' as the decimal separator whatever the device locale,
				// so "1.5" parses as 1.5 even where commas are the local separator.
				skilldata.ModiHit = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIHIT], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIDEFENCE] != string.Empty)
			{
				skilldata.ModiDefence = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIDEFENCE], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODISPEED] != string.Empty)
			{
				skilldata.ModiSpeed = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODISPEED], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIDISTANCE] != string.Empty)
			{
				skilldata.ModiDistance = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIDISTANCE], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIDARROWSPEED] != string.Empty)
			{
				skilldata.ModiArrowSpeed = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIDARROWSPEED], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIHITINTER] != string.Empty)
			{
				skilldata.ModiHitInter = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIHITINTER], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIHP] != string.Empty)
			{
				skilldata.ModiHP = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MODIHP], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MAXLEVEL] != string.Empty)
			{
				skilldata.maxLevel = int.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_MAXLEVEL]);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_VALUE1] != string.Empty)
			{
				skilldata.value1 = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_VALUE1], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_VALUE2] != string.Empty)
			{
				skilldata.value2 = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_VALUE2], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_VALUE3] != string.Empty)
			{
				skilldata.value3 = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_VALUE3], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_VALUE4] != string.Empty)
			{
				skilldata.value4 = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_VALUE4], CultureInfo.InvariantCulture);
			}
			// Icon and path are copied as raw strings, empty ones included, with no check or
			// default.
			skilldata.icon = entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_ICON];
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_REPEL] != string.Empty)
			{
				skilldata.repel = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_REPEL], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_ARROWSCALE] != string.Empty)
			{
				skilldata.arrowScale = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_ARROWSCALE], CultureInfo.InvariantCulture);
			}
			if (entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_RATE] != string.Empty)
			{
				skilldata.rate = float.Parse(entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_RATE], CultureInfo.InvariantCulture);
			}
			skilldata.path = entries[(int)SKILL_BIN_INDEX.SKILL_BIN_INDEX_PATH];
			// A row whose type is out of range is dropped silently, but only after every cell has
			// been parsed, so such a row must still parse cleanly.
			if (!getCanUse((int)skilldata.type))
				continue;

			skilldict.Add((int)skilldata.type, skilldata);
		}

		return skilldict;
	}

	/// <summary>
	/// Returns true only when 0 &lt;= index &lt; (int)ESkillType.SKILLMAX. For example, if SKILLMAX
	/// were 30, then 29 passes and 30 or -1 fails.
	/// </summary>
	public static bool getCanUse(int index)
	{
		if (index < 0 || index >= (int)ESkillType.SKILLMAX)
			return false;
		return true;
	}

	/// <summary>
	/// Maps each id to a list of ints read from a dot-separated cell, so "3.7.12" becomes [3, 7,
	/// 12]. Rows with a blank id are skipped. A blank types cell still adds the id, with an empty
	/// list. A duplicate id throws on Add.
	/// </summary>
	public static Dictionary<int, List<int>> getSkillMask(string path="CSV/skillmask")
	{
		Dictionary<int, List<int>> dictData = new Dictionary<int, List<int>> ();

		TextAsset binAsset = Resources.Load(path) as TextAsset;
		string strs = binAsset.text;
		string[] lines = strs.Split('\n');   

		for (int ROW = 4; ROW < lines.Length - 1; ROW++)
		{
			if (lines[ROW] == string.Empty)
			{
				continue;
			}
			string[] entries = lines[ROW].Split('\t');
			if (entries [(int)SKILL_MASK_BIN_INDEX.SKILL_MASK_BIN_INDEX_ID] == string.Empty)
				continue;

			int id = int.Parse (entries [(int)SKILL_MASK_BIN_INDEX.SKILL_MASK_BIN_INDEX_ID]);
			List<int> list = new List<int> ();
			if (entries [(int)SKILL_MASK_BIN_INDEX.SKILL_MASK_BIN_INDEX_TYPES] != string.Empty) 
			{
				//将指定类型列表解析出来保存在list中
				string[] types = entries [(int)SKILL_MASK_BIN_INDEX.SKILL_MASK_BIN_INDEX_TYPES].Split ('.');
				// Every piece must be an integer. "3..7" or a trailing '.' yields an empty piece,
				// and int.Parse throws on it.
				for (int i = 0; i < types.Length; i++) 
				{
					int type = int.Parse(types[i]);
					list.Add(type);
				}
			}
			dictData.Add (id, list);
		}

		return dictData;
	}


	public static Dictionary<int, List<int>> getSkillWeight(string path="CSV/skillweight")
	{
		Dictionary<int, List<int>> dictData = new Dictionary<int, List<int>> ();
		TextAsset binAsset = Resources.Load(path) as TextAsset;
		string strs = binAsset.text;
		
		string[] lines = strs.Split('\n');

        string[] types = lines[0].Split('\t');
		List<int> lst = new List<int> ();
		for (int p = 1; p < types.Length; p++) 
		{
			int grade;
			// Reading stops at the first non-integer header cell, so later columns are ignored.
			// The number of grades read, lst.Count, also bounds how many count cells each row must
			// supply.
			if (!int.TryParse(types[p], out grade))
				break;

			lst.Add(grade);
		}
        
		// Unlike most loaders here, this loop reaches lines.Length, so a trailing empty piece is
		// caught by the empty check below.
		for (int j = 2; j < lines.Length; j++)
		{
			if (lines[j] == string.Empty)
			{
				continue;
			}
			string[] entries = lines[j].Split('\t');
			if (entries [(int)SKILL_WEIGHT_BIN_INDEX.SKILL_WEIGHT_BIN_INDEX_LEVEL] == string.Empty)
				continue;
			
			int level = int.Parse (entries [(int)SKILL_WEIGHT_BIN_INDEX.SKILL_WEIGHT_BIN_INDEX_LEVEL]);
			List<int> list = new List<int> ();
			for (int i = 0; i < lst.Count; i++)
			{
                int count = 0;
				// Cell i+1 lines up with header column p = i+1. A row with fewer cells than grades
				// throws IndexOutOfRangeException.
				if(entries[i+1] != string.Empty)
					count = int.Parse(entries[i+1]);

				// A zero or negative count adds nothing for that grade.
				for(int k=0; k<count; k++)
					list.Add(lst[i]);
			}

			dictData.Add (level, list);
		}
		return dictData;
	}
	
	public static Dictionary<int, SkillContent> getSkillContent(string path="CSV/skillcontent")
	{
		Dictionary<int, SkillContent> skillcontentdict = new Dictionary<int, SkillContent>();
		TextAsset binAsset = Resources.Load(path) as TextAsset;
		string strs = binAsset.text;
		string[] lines = strs.Split('\n');
		for (int ROW = 4; ROW < lines.Length - 1; ROW++)
		{
			if (lines[ROW] == string.Empty)
			{
				continue;
			}
			int index = ROW - 3;
			string[] entries = lines[ROW].Split('\t');
			SkillContent skillcontent = new SkillContent();
			skillcontent.id = int.Parse(entries[(int)SKILLCONTENT_BIN_INDEX.SKILLCONTENT_BIN_INDEX_ID]);
			skillcontent.name = entries[(int)SKILLCONTENT_BIN_INDEX.SKILLCONTENT_BIN_INDEX_NAME];
			skillcontent.content = entries[(int)SKILLCONTENT_BIN_INDEX.SKILLCONTENT_BIN_INDEX_CONTENT];
			skillcontent.tips = entries[(int)SKILLCONTENT_BIN_INDEX.SKILLCONTENT_BIN_INDEX_TIPS];
			skillcontent.path = entries[(int)SKILLCONTENT_BIN_INDEX.SKILLCONTENT_BIN_INDEX_PATH];
			skillcontentdict.Add(index, skillcontent);
		}
		return skillcontentdict;
	}
	public static List<SkinItemConfig> getSkinConfigList()
	{
		List<SkinItemConfig> skintemList = new List<SkinItemConfig>();
		TextAsset binAsset = Resources.Load("CSV/skin") as TextAsset;
		string strs = binAsset.text;
		string[] lines = strs.Split('\n');
		for (int ROW = 4; ROW < lines.Length; ROW++)
		{
			if (lines[ROW] == string.Empty)
			{
				continue;
			}
			string[] entries = lines[ROW].Split('\t');
			// The item is created before the id check. When the row is skipped, the item is simply
			// discarded.
			SkinItemConfig item = new SkinItemConfig();
			if(entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_ID] == string.Empty)
				continue;
			item.id = int.Parse(entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_ID]);
			item.name = entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_NAME];
			item.skinId = entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_SKINID];
			item.hp = int.Parse(entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_HP]);
			item.skillIds = entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_SKILLIDS];
			item.skinDes = entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_SKINDES];
			item.buy = int.Parse(entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_BUY]);
			item.skinPrice = int.Parse(entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_PRICE]);
			item.unlockConditions = entries[(int)SKIN_BIN_INDEX.SKIN_BIN_INDEX_UNLOCK_CONDITONS];
			skintemList.Add(item);
		}
		return skintemList;
	}

	public static Dictionary<int, float> getExpDictionary()
	{
		Dictionary<int, float> expdict = new Dictionary<int, float>();
		TextAsset binAsset = Resources.Load("CSV/exp") as TextAsset;
		string strs = binAsset.text;
		string[] lines = strs.Split('\n');
		// The exp cell is parsed with no empty check, so a blank cell throws FormatException.
		for (int ROW = 1; ROW < lines.Length - 1; ROW++)
		{
			if (lines[ROW] == string.Empty)
			{
				continue;
			}
			string[] entries = lines[ROW].Split('\t');
			int index = ROW;
			float exp = float.Parse(entries[(int)EXP_BIN_INDEX.EXP_BIN_INDEX_EXP], CultureInfo.InvariantCulture);
			expdict.Add(index, exp);
		}
		return expdict;
	}

	public static List<string> getNameList()
	{
		List<string> namelist = new List<string>();
		TextAsset binAsset = Resources.Load("CSV/name") as TextAsset;
		string strs = binAsset.text;
		string[] lines = strs.Split('\n');
		for (int ROW = 1; ROW < lines.Length - 1; ROW++)
		{
			if (lines[ROW] == string.Empty)
			{
				continue;
			}
			string[] entries = lines[ROW].Split('\t');
			namelist.Add(entries[(int)NAME_BIN_INDEX.NAME_BIN_INDEX_NAME]);
		}
		return namelist;
	}

	/// <summary>
	/// Returns score and ratio pairs in file order. The score must be an integer, and the ratio is
	/// kept as an unparsed string.
	/// </summary>
	public static List<BeatData> getBeatDictionary()
	{
		List<BeatData> list = new List<BeatData>();

		// 通过csv key读取数据到TextAsset
		TextAsset binAsset = Resources.Load("CSV/beat") as TextAsset;
		string strs = binAsset.text;
		string[] lines = strs.Split('\n');   // 行分割

		for (int ROW = 1; ROW < lines.Length - 1; ROW++)
		{
			if (lines[ROW] == string.Empty)
			{
				continue;
			}
			string[] entries = lines[ROW].Split('\t');
			int score = int.Parse(entries[(int)BEAT_COIN_BIN_INDEX.BEAT_COIN_BIN_INDEX_SCORE]);
			string ratio = entries[(int)BEAT_COIN_BIN_INDEX.BEAT_COIN_BIN_INDEX_RATIO];
			BeatData data = new BeatData ();
			data.score = score;
			data.ratio = ratio;
			list.Add(data);
		}
		return list;
	}

    public static List<int> getUnusualSkill()
    {
        List<int> list = new List<int>();

        TextAsset binAsset = Resources.Load("CSV/unusual_skill") as TextAsset;
        string strs = binAsset.text;
        string[] lines = strs.Split('\n');   // 行分割

        for (int ROW = 1; ROW < lines.Length - 1; ROW++)
        {
            if (lines[ROW] == string.Empty)
            {
                continue;
            }
            string[] entries = lines[ROW].Split('\t');
            int id = int.Parse(entries[(int)UNUSUAL_SKILL_BIN_INDEX.UNUSUAL_SKILL_BIN_INDEX_ID]);
            
            list.Add(id);
        }
        return list;
    }

    /// <summary>
    /// Same shape as getUnusualSkill, over a different asset. Order and duplicates are kept as in
    /// the file.
    /// </summary>
    public static List<int> getBestSkill()
    {
        List<int> list = new List<int>();

        TextAsset binAsset = Resources.Load("CSV/best_skill") as TextAsset;
        string strs = binAsset.text;
        string[] lines = strs.Split('\n');   // 行分割

        for (int ROW = 1; ROW < lines.Length - 1; ROW++)
        {
            if (lines[ROW] == string.Empty)
            {
                continue;
            }
            string[] entries = lines[ROW].Split('\t');
            int id = int.Parse(entries[(int)BEST_SKILL_BIN_INDEX.BEST_SKILL_BIN_INDEX_ID]);
           
            list.Add(id);
        }
        return list;
    }

	/// <summary>
	/// Returns one MonsterData per row, in file order. Rows with a blank id are skipped, and every
	/// other cell except range and scale is required.
	/// </summary>
	public static List<MonsterData> getMonstersDictionary()
	{
		List<MonsterData> monsterList = new List<MonsterData>();

		TextAsset binAsset = Resources.Load ("CSV/monsters") as TextAsset;

		string strs = binAsset.text;
		string[] lines = strs.Split('\n');

		for (int ROW = 1; ROW < lines.Length - 1; ROW++)
		{
			if (lines[ROW] == string.Empty)
			{
				continue;
			}
			
			string[] entries = lines[ROW].Split('\t');
            if (entries [(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_ID] == string.Empty)
                continue;

			MonsterData data = new MonsterData ();
			// All of these preset fields except range are overwritten unconditionally below, so
			// range is the only one whose 0 survives a blank cell. arrowspeed, exp, normalPoint,
			// unusualPoint and scale get no preset here.
			data.hit = 0f;
			data.HP = 0f;
			data.id = 0;
			data.range = 0f;
			data.shootTime = 0f;
			data.shootType = 0;
			data.skillType = 0;
			data.skinId = 0;
			data.strength = 0;
			data.type = EMonsterType.eStandShoot;
			
			data.id = int.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_ID]);
			data.type = (EMonsterType)int.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_TYPE]);
			data.strength = int.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_LEVEL]);
			data.shootType = int.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_ARROWTYPE]);
			// shootTime holds a float, but its cell goes through int.Parse, so a value such as
			// "2.5" throws FormatException.
			data.shootTime = int.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_SHOOTTIME]);
			data.skillType = int.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_SKILLTYPE]);
			data.hit = float.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_HIT], CultureInfo.InvariantCulture);
			data.arrowspeed = float.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_ARROWSEPPD], CultureInfo.InvariantCulture);
			if (entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_RANGE] != string.Empty)
			{
				data.range = float.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_RANGE], CultureInfo.InvariantCulture);
			}
			data.skinId = int.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_SKINID]);
            data.HP = float.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_HP], CultureInfo.InvariantCulture);
            data.exp = float.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_EXP], CultureInfo.InvariantCulture);
            data.normalPoint = float.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_NORMAL_POINT], CultureInfo.InvariantCulture);
            data.unusualPoint = float.Parse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_UNUSUAL_POINT], CultureInfo.InvariantCulture);
            float scale = 0f;
            // TryParse means a blank or malformed scale cell gives 0 instead of throwing. The
            // monster then stores scale 0, not 1.
            float.TryParse(entries[(int)EMONSTER_BIN_INDEX.MONSTER_BIN_INDEX_SCALE], NumberStyles.Float, CultureInfo.InvariantCulture, out scale);
            data.scale = scale;
			monsterList.Add(data);
		}
		return monsterList;
	}
}
