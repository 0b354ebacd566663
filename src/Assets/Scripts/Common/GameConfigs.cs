/// <summary>
/// Static tuning values; ArenaHeighScore gates the high arena in ConditionManager.
/// </summary>
public class GameConfigs
{
    public static int ArenaShowNumber = 3;      //第一个竞技场玩几局后显示竞技场切换
    public static int ArenaHeighScore = 10000;  //解锁高级竞技场：初级竞技场分数
}
