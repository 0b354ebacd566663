/*
 * Builds the game-over results panel and records the finished game. Start reads the final score
 * and divides out the online multiplier and the arena multiplier to show a base score. It then
 * counts and saves the game for the current arena and fills the labels. initUI calls initRewardUI,
 * which pays coins and resets coinRatio to 1, so a boosted ratio pays out only once. Start next
 * re-checks arena and skin unlocks and sends one-time arena report events. The buttons either
 * return to the start screen or replay, with separate online and team-battle branches.
 */
using UnityEngine;
using System.Collections.Generic;
public class GameOverpanelManager : MonoBehaviour {

	public UILabel title;

	public UILabel Label_score;

	public UILabel score;

	public UILabel onlineLabel;

	public UILabel online;

	public UILabel Label_finalscore;

	public UILabel finalscore;

	public UILabel tips;

	public UIButton button_return;

	public UIButton button_again;

	public UILabel Label_return;

	public UILabel Label_again;

	public UILabel rewardLabel;

	public UILabel reward;

	public UILabel rewardMax;

	public UISprite rewardBG;

	public UISprite rewardSprite;

	/// <summary>
	/// Cap on coins paid per game. The rewardMax label stays visible only when the reward equals
	/// this cap.
	/// </summary>
	private int rewardMaxNum=3000;

	private int initscore;

	private int nowscore;

	// Use this for initialization
	void Start () {

		nowscore = Singleton<UserDataManager>.Instance.getFinalScore();

		initscore = nowscore;

		if (Singleton<GameValues>.Instance.OnNet) {

			// Integer division truncates at each step. For example, a final score of 1200 with
			// onNetTimes 2 and getArenaTimes 3 gives 1200/2 = 600, then 600/3 = 200.
			initscore = initscore / Singleton<AgeManager>.Instance.onNetTimes;

		}

		initscore= initscore/Singleton<AgeManager>.Instance.getArenaTimes();

		// The current arena's game count goes up by one each time this panel starts and is saved
		// straight away.
		Singleton<UserDataManager>.Instance.arenaData.arenaList [(int)(Singleton<AgeManager>.Instance.arenaType)].gameNumber++;

		Singleton<UserDataManager>.Instance.SaveArenaData ();

		initUI ();

		// These online battle counts are set before the arena and skin unlock checks that follow.
		Singleton<ConditionManager>.Instance.onLineBeatNum = Singleton<TempNetData>.Instance.fightNum;

		Singleton<ConditionManager>.Instance.onLineAboveMeBeatNum = Singleton<TempNetData>.Instance.topFightNum;

		checkArena (EArenaType.eHeigh);

		checkArena (EArenaType.eHot);

		checkArena (EArenaType.eDark);

		Singleton<ConditionManager>.Instance.checkSkinIsUnlock ();

		report (EArenaType.eHeigh);

		report (EArenaType.eHot);

		report (EArenaType.eDark);

		Singleton<AdsManager>.Instance.endGameAndCheckInsert ();
	}
	
	/// <summary>
	/// Sends the event at most once per arena. It is skipped if the reported flag is already set or
	/// if the arena is still locked. The key joins getArena20161115's value and the arena's enum
	/// number with "_", and the flag is then saved.
	/// </summary>
	private void report (EArenaType type)
	{
		if (!Singleton<UserDataManager>.Instance.getArena20161115Report (type)) {

			if (Singleton<UserDataManager>.Instance.getArenaUnlock (type)) {

				string Key = Singleton<UserDataManager>.Instance.getArena20161115 ().ToString () + "_" + ((int)type).ToString ();

				UmengUtils.m_builder.SendMessageByID (GAEventType.ARENANEWGAMER, Key);

				Singleton<UserDataManager>.Instance.setArena20161115Report (type);
			}
		}
	}

	/// <summary>
	/// Only arenas that are still locked are evaluated. Once unlocked, the flag is saved and the
	/// check is skipped from then on.
	/// </summary>
	private void checkArena(EArenaType type)
	{
		if (!Singleton<UserDataManager>.Instance.arenaData.arenaList [(int)(type)].unlock) {
		
			bool unlock = Singleton<ConditionManager>.Instance.checkUnlockTheArena (type);
		
			if (unlock) {
			
				Singleton<UserDataManager>.Instance.arenaData.arenaList [(int)(type)].unlock = true;
			
				Singleton<UserDataManager>.Instance.SaveArenaData (); 

			}

		}
	}

	private void initUI()
	{
		title.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("game_over");

		Label_score.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("score");

		Label_finalscore.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("finalscore");

		score.text = initscore.ToString ();

		finalscore.text =nowscore.ToString ();

		onlineLabel.text=Singleton<LanguageManager>.Instance.getLanguageByTID (Singleton<GameValues>.Instance.OnNet?"online":"offline");

		online.text = Singleton<GameValues>.Instance.OnNet ? "X" + Singleton<AgeManager>.Instance.onNetTimes.ToString() : "X1";

		initRewardUI ();

		int beatscore = nowscore * 100 / 100;

		Debugger.Log ("beatscore=" + beatscore);

		string beat = "1%";

		List<BeatData> beatList = Singleton<GameValues>.Instance.m_beatList;

		// Walks beatList in order and picks the first entry where beatscore lies between its score
		// and the next entry's score, both ends inclusive. The last entry matches anything at or
		// above its own score. With thresholds 0, 500 and 1000, a score of 700 picks the second
		// entry, and exactly 500 picks the first. A score below every threshold keeps "1%".
		for (int i = 0; i < beatList.Count; i++)
		{
			if (i == beatList.Count - 1) {

				if (beatscore >= beatList[i].score)
				{
					beat = beatList[i].ratio;
					break;
				}
			}
			else {

				if (beatscore >= beatList[i].score&&beatscore <= beatList[i+1].score)
				{
					beat = beatList[i].ratio;
					break;
				}
			}
		}
		string tipsString = Singleton<LanguageManager>.Instance.getLanguageByTID("beat_global");

		// The localized text takes the chosen percentage as its first format argument.
		tipsString = string.Format(tipsString, beat);
		
		tips.text = tipsString;

		Label_return.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("home");

		Label_again.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("restart");

		// The best score is kept per arena, with separate online and offline values. It is
		// replaced only by a strictly greater score and saved at once.
		if (Singleton<GameValues>.Instance.OnNet&&(nowscore>Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)(Singleton<AgeManager>.Instance.arenaType)].maxonlineScore))
		{
			Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)(Singleton<AgeManager>.Instance.arenaType)].maxonlineScore=nowscore;

			Singleton<UserDataManager>.Instance.SaveArenaData();
				
		}
		else if (!Singleton<GameValues>.Instance.OnNet&&(nowscore>Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)(Singleton<AgeManager>.Instance.arenaType)].maxofflineScore))
		{
			Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)(Singleton<AgeManager>.Instance.arenaType)].maxofflineScore=nowscore;
			
			Singleton<UserDataManager>.Instance.SaveArenaData();
		}

	}
	
	// Update is called once per frame
	void Update () {
		// While the team state is HasBegin, onConnectSocket is called on every frame.
		if (Singleton<TeamManager>.Instance.Team_State == TeamManager.TEAM_STATE.TEAM_STATE_HasBegin)
		{
			Singleton<NetManager>.Instance.onConnectSocket();
		}
	}

	public void OnButtonReturn()
	{
		Singleton<AudioManager>.Instance.playButton ();
		// An online team battle asks for confirmation first. Only button 1 leaves: it returns to
		// the start screen, clears TeamBattle and resets the team.
		if(Singleton<GameValues>.Instance.OnNet &&Singleton<GameValues>.Instance.TeamBattle)
		{			
			UIClass uiTipDailog = UIManager.CreateUI(UIType.UI_TeamSelectTips);
			
			if (uiTipDailog != null)
			{
				TeamTipsSelected tipDlg = uiTipDailog.obj.GetComponent<TeamTipsSelected>();
				
				if (tipDlg)
				{
					tipDlg.setTips(3);
					tipDlg.setButtonCallback(delegate(int mode,int button)
					                         {
						if (button == 1)
						{
							UIManager.PopAll();
							UIManager.CreateUI(UIType.UI_Start);
							Singleton<GameValues>.Instance.TeamBattle = false;
							Singleton<TeamManager>.Instance.reset();
						}
					});
				}
			}
		}else{
			UIManager.PopAll ();
			UIManager.CreateUI (UIType.UI_Start);	
		}
	}

	public void OnButtonAgain()
	{
		Singleton<AudioManager>.Instance.playButton ();
		// Online, a solo player registers again under the same nickname, and a team battle
		// restarts. Offline, the next run is rebuilt locally: the map id is picked before the game
		// values and monsters are reset, and the map is built last.
		if (Singleton<GameValues>.Instance.OnNet) {
			if(!Singleton<GameValues>.Instance.TeamBattle)
			{
				Singleton<BattleStartNet>.Instance.requestRegister (Singleton<TempNetData>.Instance.nickName);
			}else{
				Singleton<TeamManager>.Instance.startTeamBattle (true);
			}


		} else {
			UIManager.PopAll ();
			Singleton<MapRandomer>.Instance.randomMapId();
			Singleton<GameValues>.Instance.playAgain ();
			Singleton<MonsterManager>.Instance.MonsterInit ();
			UmengUtils.m_builder.SendMessageByID (GAEventType.GAMENUMBER);
			Singleton<MapRandomer>.Instance.randomMap();			
		}	
	}

	private void initRewardUI()
	{
		// The score is divided by 10 with integer division before the ratio is applied. For
		// example, a score of 1234 at ratio 2 gives 123 × 2 = 246 coins, capped at 3000, and that
		// amount is added to the saved gold.
		int rewardMark = (int)(nowscore / 10 * Singleton<GameValues>.Instance.coinRatio);

		if (rewardMark>rewardMaxNum)
		{
			rewardMark = rewardMaxNum;
		}

		int coinTemp = Singleton<UserDataManager>.Instance.GetGoldCoinCount() + rewardMark;

		Singleton<UserDataManager>.Instance.SetGoldCoinCount(coinTemp);

		string rewardString = "+"+rewardMark.ToString ();

		reward.text = rewardString;

		rewardLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("Golden");

		if (rewardMark != rewardMaxNum)
		{
			rewardMax.enabled = false;
		}

		//设置为1;
		Singleton<GameValues>.Instance.coinRatio = 1;
	}
}
