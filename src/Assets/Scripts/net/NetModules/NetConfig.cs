/// <summary>
/// Holds static network settings: the HTTP and WebSocket server addresses, the task loop type
/// strings and loop names, protocol version numbers, an enum of HTTP task codes, and request keys
/// kept as strings beside one integer key for upstream move data. The fields are mutable statics,
/// so any code can change them at run time.
/// </summary>
public class NetConfig
{
	public NetConfig ()
	{
	}
	
	
	#region 新桥接SDK
	
	public static string HttpUrl = "http://game-server.example";
	public static string SocketUrl = "ws://game-server.example:9000";
	
	public static string HttpTaskLoopType = "OT_ActiveHttpTaskLoop";
	public static string SocketTaskLoopType = "OT_BridgeWsTaskLoop";
	
	public static string HttpName = "Arrow_Http";
	public static string SocketName = "Arrow_Ws";
	
	public static int httpProtocolVer = 4;
	public static int webSocketProtocolVer = 3;
	
	public enum HttpTaskType : int 
	{
            HttpTaskType_REGISTER = 10,
            HttpTaskType_PAIR = 12,
            HttpTaskType_CREATE_TEAM = 15,
            HttpTaskType_JOIN_TEAM = 16,
            HttpTaskType_KICKOFF = 16,
            HttpTaskType_QUIT_TEAM = 16,
            HttpTaskType_DISSOLVE = 16,
            HttpTaskType_TEAM_START = 17,
            HttpTaskType_SOCKET_CONNECT = 19
	}
	
	#endregion
	
	public static string checkout = "1";//协议加密
	public static string RegisterKey = "10"; 
	public static string PairKey = "12"; 
	public static string RankingKey = "13";  
	public static string CheckTimeKey = "14";
        public static int UpMoveDataKey = 21; //上行数据
}
