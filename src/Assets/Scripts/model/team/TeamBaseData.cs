/*
 * Holds a team's shared fields and its members keyed by user id; TeamMemModel describes one member
 * and whether that member is captain.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class TeamMemModel
{
    public int skinId;
    public int userId;
    public int eid;
    public int index;

    public int leader = (int)ETeamLeaderState.Normal;
    public string nick = string.Empty;

    public bool isCaptain()
    {
        return leader == (int)ETeamLeaderState.Captain ? true : false;
    }

    public void reset()
    {
        // Clears identity and role but leaves index as it was.
        leader = (int)ETeamLeaderState.Normal;
        nick = string.Empty;
        skinId = 0;
        userId = 0;
        eid = 0;
    }
}

public class TeamBaseData
{
    public string groupId = string.Empty;
    public int leaderUserId;
    // 队伍编号，也就是第几支队伍（一般是0到6，最大为6）
    public int number;
    public long createTime;
	// （2,"开打队伍是开房时就创建了的"）
    public int state;

    private string m_strMembers = string.Empty;
    public Dictionary<int, TeamMemModel> m_mapMembers = new Dictionary<int, TeamMemModel>();

    /// <summary>
    /// Write-only: parses a JSON array of members and adds each non-null one with a positive userId
    /// not already present. The map is never cleared, so a repeated userId keeps its first entry.
    /// </summary>
    public string members { set {
            m_strMembers = value;
            TeamMemModel[] container = JsonMapper.ToObject<TeamMemModel[]>(m_strMembers);
            foreach (TeamMemModel model in container)
            {
                if (model != null && model.userId > 0 && !m_mapMembers.ContainsKey(model.userId))
                {
                    m_mapMembers.Add(model.userId, model);
                }
            }
        }
    }
}
