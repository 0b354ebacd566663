/*
 * Holds the selected arena type and per-arena data in arrays indexed by the arena's integer value.
 * The path getters append file names to the arena's CSV folder. eALL acts as "use the current
 * arena".
 */
using UnityEngine;

public class AgeManager : Singleton<AgeManager> {
	public EArenaType arenaType = EArenaType.eLow;
	private string [] arenaTID = {"", "arena_low", "arena_heigh", "arena_hot", "arena_dark"};
	public string [] arenaPath = {"CSV/", "CSV/arena_low/", "CSV/arena_heigh/", "CSV/arena_hot/", "CSV/arena_dark/"};
	private Color[] arenaColor = {
		new Color(0.2627451f, 0.5647059f, 0.99607843f),
		new Color(0.2627451f, 0.5647059f, 0.99607843f),
		new Color(0.4117647f, 0.69803923f, 0.18431373f),
		new Color(0.9137255f, 0.827451f, 0.24313726f),
		new Color(0.4509804f, 0.2627451f, 0.99607843f)
	};
	private string[] arenaUnlockContent = {"", "", "初级竞技场达到10000分", "高级竞技场达到20000分", "火力全开竞技场在线模式击败200个敌人，或离线模式击败400个敌人"};
	public int onNetTimes = 2;
	/// <summary>
	/// Counts per arena, read by getArenaTimes through the current arena's index.
	/// </summary>
	public int[] arenaTimes = {1,1,1,1,1};
	
	public void OnStart(){
	}
	
	public string getSkillContentPath(EArenaType type = EArenaType.eALL){
		if(type == EArenaType.eALL) type = arenaType;
		// The arena at index 1 gives "CSV/arena_low/skillcontent".
		return arenaPath[(int)type] + "skillcontent";
	}
	
	public string getSkillListPath(EArenaType type = EArenaType.eALL){
		if(type == EArenaType.eALL) type = arenaType;
		return arenaPath[(int)type] + "skill";
	}
	
	public string getSkillMaskPath(){
		return arenaPath[(int)arenaType] + "skillmask";
	}
	
	public string getSkillWeightPath(){
		return arenaPath[(int)arenaType] + "skillweight";
	}
	
	/// <summary>
	/// Returns the unlock flag stored by UserDataManager without checking it.
	/// </summary>
	public bool getArenaUnlock(EArenaType type){
		bool state = UserDataManager.Instance.getArenaUnlock(type);
		if (state) {
			return true;
		}
		return false;
	}
	
	public int getArenaTimes(){
		return arenaTimes[(int)arenaType];
	}
	
	public string getArenaTID(){
		return arenaTID[(int)arenaType];
	}
	
	public string getArenaTidByType(int type){
		return arenaTID[type];
	}
	
	public string getArenaUnlockContent(int type){
		return arenaUnlockContent[type];
	}
	
	public Color getArenaColor(int type){
		return arenaColor[type];
	}
}
