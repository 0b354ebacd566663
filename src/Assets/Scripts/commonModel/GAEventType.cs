//统计事件ID（友盟）
public class GAEventType
{
    /// <summary>
    /// Each value is the same text as its constant name, and that text is what callers pass as the
    /// event ID.
    /// </summary>
    public const string GAMENUMBER = "GAMENUMBER";                          //离线游戏次数
    public const string NETGAMENUMBER = "NETGAMENUMBER";                    //联网游戏次数
    public const string ARENANEWGAMER = "ARENANEWGAMER";                    //竞技场新玩家
    public const string FRISTDAYAITOPSCORE = "FRISTDAYAITOPSCORE";          //首日离线最高分
    public const string FRISTDAYBATTLETOPSCORE = "FRISTDAYBATTLETOPSCORE";  //首日联网最高分
    public const string ChHECKPROCESS = "ChHECKPROCESS";                    //联网流程
    public const string ERROENET = "ERROENET";                              //网络错误
    public const string NETDELAY = "NETDELAY";                              //网络延迟
    public const string CHECKTIME = "CHECKTIME";                            //对时
    public const string Online_DeadLevel = "Online_DeadLevel";              //联网死亡等级
    public const string Offline_DeadLevel = "Offline_DeadLevel";            //离线死亡等级
    public const string NETSCORE = "NETSCORE";                              //联网得分
    public const string NETEACHTIME = "NETEACHTIME";                        //联网每局时长
    public const string SCORE = "SCORE";                                    //离线得分
    public const string EACHTIME = "EACHTIME";                              //离线每局时长
}
