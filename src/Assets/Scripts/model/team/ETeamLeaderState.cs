//队伍成员身份（服务器 leader 字段）
public enum ETeamLeaderState
{
    Normal = 0,     //队员
    Captain = 1,    //队长
}
