/*
 * Runs the team lobby panel, which has a captain slot and four member slots. Every 0.25 s, Update
 * checks TeamManager's state, which can close the panel for being kicked, for dissolution or for a
 * started match. The same check diffs the server member list against a local five-entry copy by
 * user ID and redraws only the slots that changed. A running count of filled slots enables the
 * captain's start button once it reaches two. The back button opens a TeamTipsSelected dialog
 * whose confirm callback dissolves the team (captain) or leaves it (member), then pops the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeamPanelManager : MonoBehaviour {

	/// <summary>
	/// Widgets for one slot. The captain slot uses the captain tag as its info label and has no
	/// kick button, so its kickBtn is null.
	/// </summary>
	public struct playerUI {
		public UILabel nameLabel;
		public UISprite skinIcon;
		public UILabel infoLabel;
		public UIButton kickBtn;	

		public playerUI(UILabel nLabel, UISprite sIcon, UILabel iLabel, UIButton kBtn) {
			nameLabel = nLabel;
			skinIcon = sIcon;
			infoLabel = iLabel;
			kickBtn = kBtn;
		}
	}


	public UILabel m_labelInfo;
	public UIButton m_btnStart;
	public UILabel m_labelStart;
	public UIButton m_btnBack;
	public UILabel m_labelTitle;
	public UILabel m_labelTeamId;
	public UILabel m_labelArenaName;
	public UILabel m_labelWaitBegin;


	public UILabel m_labelCaptainTag;
	public UILabel m_labelCaptainName;
	public UISprite m_sprCaptainIcon;
	public UISprite m_sprCaptainBg;

	public UIButton m_btnKickOff_1, m_btnKickOff_2, m_btnKickOff_3, m_btnKickOff_4;

	public UILabel m_labelKickOff_1, m_labelKickOff_2, m_labelKickOff_3, m_labelKickOff_4;

	public UILabel m_labelMemberName_1, m_labelMemberName_2, m_labelMemberName_3, m_labelMemberName_4;
	public UISprite m_sprMemberIcon_1, m_sprMemberIcon_2, m_sprMemberIcon_3, m_sprMemberIcon_4;


	/// <summary>
	/// Time since the last poll, reset to zero each time it reaches 0.25 s.
	/// </summary>
	private float passingTime = 0.0f;

	/// <summary>
	/// Index 0 is the captain slot and indexes 1 to 4 are members. The same index addresses
	/// localTeamData and the server list.
	/// </summary>
	private List<playerUI> playerUIList = new List<playerUI>();
	/// <summary>
	/// The last drawn state of each slot, five blank entries created in initData. The server list
	/// is indexed against it position by position, so it is expected to hold at most five entries.
	/// </summary>
	private List<TeamMemModel> localTeamData = new List<TeamMemModel>();
	private List<SkinItemConfig> skinConfigList = new List<SkinItemConfig>();

	private const string defaultHeadIcon = "char_0";

	/// <summary>
	/// Number of filled slots, the captain's included, adjusted by refreshUIAtIndex as slots empty
	/// or fill.
	/// </summary>
	private int curPlayerNum = 0;

	// Use this for initialization
	void Start () {

		initData();
		initUI();
	}

	void initData() {

		skinConfigList = LoadSkill.getSkinConfigList();
		for(int i =0; i<5; ++i) {
			localTeamData.Add(new TeamMemModel());
		}
	}

	void initUI() {

		initPlayerUI();

		initLanguage();

	}

	void initLanguage() {
		m_labelCaptainTag.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_captain");
		m_labelTitle.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team") + "ID:";
		m_labelInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_panel_info");
		m_labelWaitBegin.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_panel_wait");
		m_labelStart.text = Singleton<LanguageManager>.Instance.getLanguageByTID("start");

		// The arena name is looked up in two steps: TeamManager's room type gives a text ID
		// through AgeManager, then LanguageManager translates it.
		m_labelArenaName.text = Singleton<LanguageManager>.Instance.getLanguageByTID( Singleton<AgeManager>.Instance.getArenaTidByType( Singleton<TeamManager>.Instance.RoomType ));	

		m_labelTeamId.text = Singleton<TeamManager>.Instance.TeamId;

		ArrayList kickOffLabelList = new ArrayList(){m_labelKickOff_1, m_labelKickOff_2, m_labelKickOff_3, m_labelKickOff_4};
		foreach(UILabel label in kickOffLabelList) {
			if(label != null) {
				label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_kick");
			}
		}

	}

	void initPlayerUI() {

		// Order matters: the list index of each slot must match its position in the server's
		// member list.
		playerUI playerUICaptain	= new playerUI(m_labelCaptainName,   m_sprCaptainIcon, m_labelCaptainTag, 	null);
		playerUI playerUI1			= new playerUI(m_labelMemberName_1,  m_sprMemberIcon_1,	  m_labelKickOff_1, 	m_btnKickOff_1);
		playerUI playerUI2			= new playerUI(m_labelMemberName_2,  m_sprMemberIcon_2,	  m_labelKickOff_2, 	m_btnKickOff_2);
		playerUI playerUI3			= new playerUI(m_labelMemberName_3,  m_sprMemberIcon_3,	  m_labelKickOff_3, 	m_btnKickOff_3);
		playerUI playerUI4			= new playerUI(m_labelMemberName_4,  m_sprMemberIcon_4,	  m_labelKickOff_4, 	m_btnKickOff_4);
		playerUIList.Add(playerUICaptain);
		playerUIList.Add(playerUI1);
		playerUIList.Add(playerUI2);
		playerUIList.Add(playerUI3);
		playerUIList.Add(playerUI4);

		// A captain sees their own name and skin icon at once. The start button is disabled until
		// updateTeamData counts two players. Members only wait, with no start button.
		if(Singleton<TeamManager>.Instance.IsCaptain) {
			string nickName = Singleton<UserDataManager>.Instance.getNickName();
			m_labelCaptainName.text = nickName;

			int skinID = Singleton<UserDataManager>.Instance.GetSkinResID();
			m_sprCaptainIcon.spriteName = "char_" + skinID.ToString();

			m_labelWaitBegin.gameObject.SetActive(false);
			m_btnStart.isEnabled = false;

		} else {

			m_btnStart.gameObject.SetActive(false);
		}

		// Starts at 1 because the captain slot has no kick button to hide or wire.
		for(int i = 1; i < playerUIList.Count; ++i) {
			playerUI p = playerUIList[i];
			p.nameLabel.gameObject.SetActive(false);
			p.kickBtn.gameObject.SetActive(false);
			UIEventListener.Get(p.kickBtn.gameObject).onClick = OnKickButton;
		}
	}

	void OnKickButton(GameObject button) {
		Singleton<AudioManager>.Instance.playButton();

		for(int i = 1; i < playerUIList.Count; ++i) {

			playerUI p = playerUIList[i];
			if(p.kickBtn.gameObject == button) {

				//kickOffMember
				int t_kickMemID = localTeamData[i].userId;
				Singleton<TeamManager>.Instance.kickOffMember(t_kickMemID);
				Debugger.Log("kick id :" + t_kickMemID);
			}
		}
	}

	public void onClickStartBtn() {
		Singleton<AudioManager>.Instance.playButton();
		//开始匹配
		Singleton<TeamManager>.Instance.startTeamBattle(false);
	}

	public void onClickBackBtn() {
		Singleton<AudioManager>.Instance.playButton();

		//退出队伍
		UIManager.CreateUI(UIType.UI_TeamSelectTips);

		//解散 or 退出
		if(Singleton<TeamManager>.Instance.IsCaptain) {
			// The dialog shows mode 1 (dissolve) for a captain or mode 2 (leave) for a member, and
			// calls back into this panel when a button is pressed.
			TeamTipsSelected script = UIManager.GetUI(UIType.UI_TeamSelectTips).GetComponent<TeamTipsSelected>();
			script.setButtonCallback(this.dissolveCallBack);
			script.setTips(1);
		} else {
			TeamTipsSelected script = UIManager.GetUI(UIType.UI_TeamSelectTips).GetComponent<TeamTipsSelected>();
			script.setButtonCallback(this.quitCallBack);
			script.setTips(2);
		}



	}

	void dissolveCallBack(int mode, int button) {

		// TeamTipsSelected passes 0 for cancel and 1 for confirm.
		if(button == 0) {
			//user cancel
			return;
		}
		Singleton<TeamManager>.Instance.dissolveTeam();
		UIManager.PopUI(UIType.UI_TeamSelectTips);
		UIManager.PopUI(UIType.UI_Team);
	}

	void quitCallBack(int mode, int button) {

		if(button == 0) {
			//user cancel
			return;
		}
		Singleton<TeamManager>.Instance.quitTeam();
		UIManager.PopUI(UIType.UI_TeamSelectTips);
		UIManager.PopUI(UIType.UI_Team);
	}

	// Update is called once per frame
	void Update () {

		//检测队伍状态
		passingTime = passingTime + Time.deltaTime;
		// The state check and member diff run at most four times a second, while
		// TeamManager.update and the Escape key are handled every frame.
		if(passingTime >= 0.25f) {
			passingTime = 0.0f;
			checkTeamState();
			updateTeamData();
		}


		//update
		Singleton<TeamManager>.Instance.update();


		//如果是Android, 则设为ESC退出队伍
		if(Input.GetKeyDown(KeyCode.Escape)) {
			
			// Escape takes the same path as the back button.
			onClickBackBtn();
		}


	}

	void checkTeamState() {
		// Only kicked, ended, dissolved and begun states act. Each acting branch pops this panel,
		// and the kicked, ended and dissolved branches also reset TeamManager.
		switch( Singleton<TeamManager>.Instance.Team_State ) {
		case TeamManager.TEAM_STATE.TEAM_STATE_Be_KickOff:
			//被剔除
			UIManager.PopUI();
			UIManager.CreateUI(UIType.UI_TeamEasyTips);
			UIManager.GetUI(UIType.UI_TeamEasyTips).GetComponent<TeamTipsEasy>().setTips(4);
			Singleton<TeamManager>.Instance.reset();
			break;
		case TeamManager.TEAM_STATE.TEAM_STATE_End:
		case TeamManager.TEAM_STATE.TEAM_STATE_Dissolve:
			// The captain is skipped because dissolveCallBack already pops this panel on the
			// captain's own dissolve.
			if(!Singleton<TeamManager>.Instance.IsCaptain) {
				//解散
				Singleton<TeamManager>.Instance.reset();
				UIManager.PopUI();
				UIManager.CreateUI(UIType.UI_TeamEasyTips);
				UIManager.GetUI(UIType.UI_TeamEasyTips).GetComponent<TeamTipsEasy>().setTips(5);
			}
			break;
		case TeamManager.TEAM_STATE.TEAM_STATE_HasBegin:
			//match begin, connect socket
			Singleton<NetManager>.Instance.onConnectSocket();
			// The socket connect is requested before the lobby closes.
			UIManager.PopUI();
			break;
		default:
			break;
		}
	}

	void updateTeamData() {
		Debugger.Log("updateTeamData");

		// Skipped unless TeamManager reports a change, so an unchanged team costs only the log
		// line.
		if(!Singleton<TeamManager>.Instance.DataChanged) {
			return;
		}
		Debugger.Log("Data Change");

		List<TeamMemModel> netTeamData = Singleton<TeamManager>.Instance.getTeamMembers();


		for(int i =0; i<netTeamData.Count; ++i) {


			Debugger.Log("net uid :" + netTeamData[i].userId + ", local uid:" + localTeamData[i].userId);

			//根据UID比较，根据不同刷新UI
			if(netTeamData[i].userId != localTeamData[i].userId) {

				//一名成员直接换成另一名：先减去离开的，refreshUIAtIndex 再加上新来的
				if(localTeamData[i].userId > 0 && netTeamData[i].userId > 0) {
					// One member swapped directly for another: this decrement cancels the
					// increment refreshUIAtIndex makes for the newcomer. With three players and
					// slot 2 going from user 11 to user 12, the count goes 3 to 2 to 3.
					curPlayerNum--;
				}
				//refresh localData
				localTeamData[i].userId = netTeamData[i].userId;
				localTeamData[i].eid = netTeamData[i].eid;
				localTeamData[i].nick = netTeamData[i].nick;
				localTeamData[i].leader = netTeamData[i].leader;
				localTeamData[i].skinId = netTeamData[i].skinId;
				localTeamData[i].index = netTeamData[i].index;
				refreshUIAtIndex(i);
			}
		}

	}

	void refreshUIAtIndex(int refreshIndex) {

		Debugger.Log("refreshUIAtIndex：" + refreshIndex);
		playerUI p = playerUIList[refreshIndex];
		TeamMemModel data = localTeamData[refreshIndex];
		Debugger.Log("data index: " + data.index + ", eid: " + data.eid + ", userId: " + data.userId + ", nick: " + data.nick + ", skinId: " + data.skinId);

		//如果为0， 则需要变为空，按键也要关闭
		if(data.userId <= 0) {

			// A userId of zero or less means the slot is empty. It shows the default head icon
			// with no name and decrements the player count.
			p.nameLabel.gameObject.SetActive(false);
			p.skinIcon.spriteName = defaultHeadIcon;
			//if captain, close kick
			if(Singleton<TeamManager>.Instance.IsCaptain) {
				p.kickBtn.gameObject.SetActive(false);
			}

			curPlayerNum--;

		} else {

			p.nameLabel.text = data.nick;
			p.nameLabel.gameObject.SetActive(true);
			
			//获取skinId设置图像
			SkinItemConfig skinCfg = getSkinCfgByID(data.skinId);
			// Skin IDs are matched against the config's id field, and the sprite is named from its
			// skinId field. An ID with no config falls back to "char_0".
			if(skinCfg != null) {
				p.skinIcon.spriteName = "char_" + skinCfg.skinId;

			} else {
				p.skinIcon.spriteName = defaultHeadIcon;
			}
			
			if(Singleton<TeamManager>.Instance.IsCaptain) {

				//网络数据是否为队长，非队长踢出按钮开启
				if(!data.isCaptain()) {
					// Kick buttons appear only for a captain viewer, and never on the row flagged
					// as captain.
					p.kickBtn.gameObject.SetActive(true);
				}

			}

			curPlayerNum ++;
		}


		//enough person
		if(curPlayerNum >= 2) {
			// Two is the minimum. A captain alone (count 1) cannot start, and the first member to
			// join (count 2) enables the button.
			m_btnStart.isEnabled = true;
		} else {
			m_btnStart.isEnabled = false;
		}
	}

	/// <summary>
	/// Linear search that returns the first config whose id matches, or null if none does.
	/// </summary>
	private SkinItemConfig getSkinCfgByID(int skinID) {
		foreach(SkinItemConfig skinCfg in skinConfigList) {
			if(skinCfg.id == skinID) {
				return skinCfg;
			}
		}

		return null;
	}

}
