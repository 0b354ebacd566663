/*
 * Tracks the player's team. createTeam, joinTeam, kickOffMember and startTeamBattle send requests
 * through NetManager and pass good replies to onTeamData. onTeamData stores the group id and
 * member map, or sets m_state to dissolved, kicked off or begun. update, called by the lobby each
 * frame, polls for team data once per UPDATE_INTERVAL while a team id is set, the state is None
 * and no poll is pending. dissolveTeam and quitTeam clear local state at once, without waiting for
 * the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 队伍：创建、加入、踢人、退出、解散、开始组队战斗；大厅打开时定时向服务器取队伍数据
/// 请求都走 NetManager.call：15 创建，16 加入/踢人/退出/解散/取数据（content 的 op 区分），17 开始
/// </summary>
public class TeamManager : Singleton<TeamManager> {

	public enum TEAM_STATE {
		TEAM_STATE_None,
		TEAM_STATE_Be_KickOff,		//被踢出
		TEAM_STATE_End,				//队伍已不在服务器上
		TEAM_STATE_Dissolve,		//队长解散
		TEAM_STATE_HasBegin,		//战斗已开始，房间在 TempNetData.pairJsonData
	}

	//服务器返回的 code
	public enum ERROR_CODE {
		ERROR_CODE_None = 0,
		ERROR_CODE_TeamID_error = 1,
		ERROR_CODE_Team_full = 2,
		ERROR_CODE_Net_Error = 3,
	}

	/// <summary>
	/// bSuccess is true only for a reply with code 0. errorCode is that reply's code, or Net_Error
	/// when the request failed.
	/// </summary>
	public delegate void TeamCallback(bool bSuccess, ERROR_CODE errorCode);

	//TeamBaseData.state
	private const int STATE_DISSOLVED = 1;
	private const int STATE_BEGUN = 2;
	/// <summary>
	/// Slot count for getTeamMembers; a member whose index falls outside 0–4 is left out of that
	/// list.
	/// </summary>
	private const int MAX_MEMBERS = 5;
	private const float UPDATE_INTERVAL = 1.0f;

	private TEAM_STATE m_state = TEAM_STATE.TEAM_STATE_None;
	/// <summary>
	/// Keyed by user id; each accepted reply replaces the whole map rather than editing it.
	/// </summary>
	private Dictionary<int, TeamMemModel> m_mapMembers = new Dictionary<int, TeamMemModel>();
	/// <summary>
	/// Server timestamp that is sent back with each poll. It is set only from join and kick replies
	/// and is zero after reset.
	/// </summary>
	private long m_updateTime;
	private float m_lastUpdate;
	/// <summary>
	/// True while a poll is pending, so update never has two in flight.
	/// </summary>
	private bool m_bUpdating = false;

	public TEAM_STATE Team_State { get { return m_state; } }
	public bool IsCaptain { get; private set; }
	public int RoomType { get; private set; }
	public string TeamId { get; private set; }
	/// <summary>
	/// Set when onTeamData takes a new member map and cleared when getTeamMembers is read, so the
	/// lobby can tell fresh data.
	/// </summary>
	public bool DataChanged { get; private set; }

	/// <summary>
	/// This is Unity's per-frame Update, separate from the lowercase update. Once TempNetData shows
	/// the game running, it puts the state back to None so that update can poll again.
	/// </summary>
	void Update () {
		//已进入战斗
		if (m_state == TEAM_STATE.TEAM_STATE_HasBegin && Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game) {
			m_state = TEAM_STATE.TEAM_STATE_None;
		}
	}

	/// <summary>
	/// 5 个位置，0 为队长，空位 userId 为 0
	/// </summary>
	public List<TeamMemModel> getTeamMembers() {
		List<TeamMemModel> list = new List<TeamMemModel>();
		for (int i = 0; i < MAX_MEMBERS; ++i) {
			list.Add(new TeamMemModel());
		}
		// A member with index 2 replaces slot 2; slots with no member keep a fresh TeamMemModel.
		foreach (TeamMemModel model in m_mapMembers.Values) {
			if (model.index >= 0 && model.index < MAX_MEMBERS) {
				list[model.index] = model;
			}
		}
		// Reading the list counts as consuming the change.
		DataChanged = false;
		return list;
	}

	public void createTeam(TeamCallback callback) {
		JsonObject param = new JsonObject();
		param.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
		param.encode("roomType", (int)Singleton<AgeManager>.Instance.arenaType);
		Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_CREATE_TEAM, param, string.Empty, delegate(NetData netData) {
			CreateTeamContent content = read<CreateTeamContent>(netData);
			// reset runs only on success, so a failed create leaves any current team as it was.
			if (content != null && content.code == 0) {
				reset();
				IsCaptain = true;
				// The room type comes from the local arena setting, not from the reply.
				RoomType = (int)Singleton<AgeManager>.Instance.arenaType;
				onTeamData(content.data, netData);
			}
			// The callback runs in every case, including a failed request.
			callback(content != null && content.code == 0, errorCode(content));
		});
	}

	public void joinTeam(string teamId, TeamCallback callback) {
		JsonObject param = request("join", teamId);
		param.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
		Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_JOIN_TEAM, param, string.Empty, delegate(NetData netData) {
			JoinTeamContent content = read<JoinTeamContent>(netData);
			if (content != null && content.code == 0) {
				reset();
				RoomType = content.data.roomType;
				m_updateTime = content.data.updateTime;
				onTeamData(content.data, netData);
			}
			callback(content != null && content.code == 0, errorCode(content));
		});
	}

	public void kickOffMember(int userId) {
		JsonObject param = request("kick", TeamId);
		param.encode("userId", userId);
		// There is no callback here: a failure is silent, and a success shows up only through the
		// new member map.
		Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_KICKOFF, param, string.Empty, delegate(NetData netData) {
			KickOffDataContent content = read<KickOffDataContent>(netData);
			if (content != null && content.code == 0) {
				m_updateTime = content.data.updateTime;
				onTeamData(content.data, netData);
			}
		});
	}

	public void startTeamBattle(bool again) {
		JsonObject param = new JsonObject();
		param.encode("groupId", TeamId);
		param.encode("again", again);
		// The loading view is hidden here only when the request fails or the code is nonzero.
		UIManager.showLoading(true);
		Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_TEAM_START, param, string.Empty, delegate(NetData netData) {
			StartBattleContent content = read<StartBattleContent>(netData);
			if (content != null && content.code == 0) {
				onTeamData(content.data, netData);
			} else {
				UIManager.showLoading(false);
			}
		});
	}

	public void dissolveTeam() {
		// request() reads TeamId before reset below clears it, so the server still gets the id;
		// the reply is only read for logging.
		Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_DISSOLVE, request("dissolve", TeamId), string.Empty, delegate(NetData netData) {
			read<DissolveTeamContent>(netData);
		});
		reset();
	}

	public void quitTeam() {
		Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_QUIT_TEAM, request("quit", TeamId), string.Empty, delegate(NetData netData) {
			read<QuitTeamContent>(netData);
		});
		reset();
	}

	/// <summary>
	/// 大厅打开时每帧调用：定时取队伍数据
	/// </summary>
	public void update() {
		// For example, after a poll at Time.time 10.0 the next one can go at 11.0 at the earliest.
		if (string.IsNullOrEmpty(TeamId) || m_state != TEAM_STATE.TEAM_STATE_None || m_bUpdating || Time.time - m_lastUpdate < UPDATE_INTERVAL) {
			return;
		}
		m_lastUpdate = Time.time;
		m_bUpdating = true;
		// Captured so the callback can drop a reply that arrives after the player left or switched
		// teams.
		string teamId = TeamId;
		JsonObject param = request("data", teamId);
		param.encode("updateTime", m_updateTime);
		Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_JOIN_TEAM, param, string.Empty, delegate(NetData netData) {
			// Cleared before anything else, so even a failed or stale reply frees the next poll.
			m_bUpdating = false;
			TeamDataContent content = read<TeamDataContent>(netData);
			if (content == null || teamId != TeamId || m_state != TEAM_STATE.TEAM_STATE_None) {
				return;
			}
			// Code 1 means the team is gone; other nonzero codes are ignored and polling goes on.
			if (content.code == (int)ERROR_CODE.ERROR_CODE_TeamID_error) {
				m_state = TEAM_STATE.TEAM_STATE_End;
			} else if (content.code == 0) {
				onTeamData(content.data, netData);
			}
		});
	}

	public void reset() {
		m_state = TEAM_STATE.TEAM_STATE_None;
		m_mapMembers = new Dictionary<int, TeamMemModel>();
		m_updateTime = 0;
		IsCaptain = false;
		// An empty TeamId stops update from polling.
		TeamId = string.Empty;
		DataChanged = false;
	}

	private JsonObject request(string op, string teamId) {
		JsonObject param = new JsonObject();
		param.encode("op", op);
		param.encode("groupId", teamId);
		return param;
	}

	private T read<T>(NetData netData) where T : TeamBaseContent {
		if (!netData._isSuccess) {
			return null;
		}
		Debugger.Log("team reply " + netData._data);
		return JsonMapper.ToObject<T>(netData._data);
	}

	private ERROR_CODE errorCode(TeamBaseContent content) {
		// Codes outside 0–3 are still cast, for example 7 gives (ERROR_CODE)7, which has no name.
		return content == null ? ERROR_CODE.ERROR_CODE_Net_Error : (ERROR_CODE)content.code;
	}

	private void onTeamData(TeamBaseData data, NetData netData) {
		// The id is taken even when the reply then turns out to be dissolved or a kick.
		TeamId = data.groupId;
		// Dissolve is checked before membership, so it wins when both apply.
		if (data.state == STATE_DISSOLVED) {
			m_state = TEAM_STATE.TEAM_STATE_Dissolve;
			return;
		}
		if (!data.m_mapMembers.ContainsKey(Singleton<UserDataManager>.Instance.getUserId())) {
			m_state = TEAM_STATE.TEAM_STATE_Be_KickOff;
			return;
		}
		//大厅按 userId 比较每个位置，只刷新变了的
		m_mapMembers = data.m_mapMembers;
		DataChanged = true;
		// Unless the battle has begun, nothing more is done; the members are already stored above.
		if (data.state != STATE_BEGUN) {
			return;
		}
		// The raw text is parsed again, because the whole reply is what gets stored as pair data.
		JsonData reply = JsonMapper.ToObject(netData._data);
		// Read as an IDictionary so that a missing "room" gives false instead of a
		// KeyNotFoundException from the indexer. Without a room the state stays None and polling
		// continues.
		if (((IDictionary)reply["data"]).Contains("room")) {
			//房间与配桌回复同样格式
			Singleton<TempNetData>.Instance.pairJsonData = reply;
			Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;
			Singleton<GameValues>.Instance.TeamBattle = true;
			m_state = TEAM_STATE.TEAM_STATE_HasBegin;
		}
	}
}
