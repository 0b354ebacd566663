/// <summary>
/// Arena progress for every arena plus one counter, stored by UserDataManager as a single JSON
/// string in PlayerPrefs.
/// </summary>
public class UserArenaData
{
    public UserArenaOne[] arenaList;
    /// <summary>
    /// Stays 0 until eHeigh first unlocks, is set to 1 then, and goes above 1 after
    /// setArenaHeighFirstUnlock.
    /// </summary>
    public int heighFirstUnlock;
}

/// <summary>
/// One slot of arenaList, found by the integer value of an EArenaType.
/// </summary>
public class UserArenaOne
{
    public bool unlock;
    public int maxonlineScore;
    public int maxofflineScore;
    public int killonline;
    public int killoffline;
    public int killonlineover;
    public int killofflineover;
    public int maxHPonline;
    public int maxHPoffline;
    public int gameNumber;
}
