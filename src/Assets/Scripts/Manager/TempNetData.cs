 using UnityEngine;

/// <summary>
/// 定义网络数据临时变量
/// </summary>
public class TempNetData : Singleton<TempNetData> {

	/// <summary>
	/// 用户昵称
	/// </summary>
	public string nickName = string.Empty;

	/// <summary>
	/// 房间id
	/// </summary>
	public int roomId = -1;

	/// <summary>
	/// 玩家列表
	/// </summary>
	public HerosList herosList;

	/// <summary>
	/// 用户Id
	/// </summary>
	public int userId;

	/// <summary>
	/// 实体id
	/// </summary>
	public long entityId;

	/// <summary>
	/// 习得技能id
	/// </summary>
	public int learnSkillId = -1;

	/// <summary>
	/// 习得的技能类型
	/// </summary>
	public int learnSkillType  = -1;

	public float moveX;

	public float moveY;

	/// <summary>
	/// 是否在游戏中
	/// </summary>
	public bool isInGame = false;

	/// <summary>
	/// 是否开始游戏
	/// </summary>
	public bool isStartGame = false;

	/// <summary>
	/// 对手发送的数据
	/// </summary>
	public LitJson.JsonData pairJsonData = null;

	/// <summary>
	/// -1 means no eaten object is pending.
	/// </summary>
	public int eatObjId = -1;

	public int eatObjType = -1;

	public float eatObjX = -1000;

	public float eatObjY = -1000;
	/// <summary>
	/// 服务器下发网络数据模型
	/// </summary>
	public NetData netData = new NetData();

	/// <summary>
	/// 游戏状态
	/// </summary>
	public  GameState gameState = GameState.E_Game_Node;

	/// <summary>
	/// 关闭连接类的类型
	/// </summary>
	public CloseType closeType = CloseType.E_Type_None;

	/// <summary>
	/// 自己制造的伤害值
	/// </summary>
	public float myHurt = 0;

	/// <summary>
	/// 敌人id
	/// </summary>
	public long enemyId = 0;

	/// <summary>
	/// 接收到的伤害值
	/// </summary>
	public float enemyHurt = 0;

	/// <summary>
	/// 技能执行时间
	/// </summary>
	public long skillTime = 0;

	public long startTime = 0;
	public long enterRoomTime = 0;
	public long serverTime = 0;
	public long jsonTime = 0;
	public long uploadTime = 0;

	public long flow = 0;

	public bool isInitFood = false;

	/// <summary>
	/// Captured when the singleton is constructed; clear() reads the screen size again in case it
	/// changed.
	/// </summary>
	public int width = UnityEngine.Screen.width;
	public int height = UnityEngine.Screen.height;
	/// <summary>
	/// 用于获取用户的昵称
	/// </summary>
	public byte[] tempNameBuffer = new byte[101];

	/// <summary>
	/// 履历中摧毁奖励信息
	/// </summary>
	public int incExp = -1;

	/// <summary>
	/// 暂时当键，和分数用
	/// </summary>
	public int currentSkillLevel;

	public int score;

	public bool isCanSendTime = true;

	/// <summary>
	/// 发送对时任务的时间
	/// </summary>
	public long sendTime;

	/// <summary>
	/// 接收对时任务返回的时间
	/// </summary>
	public long receiveTime;

	/// <summary>
	/// 接收该注册时的时间
	/// </summary>
	public long receiveNetDataTime;

	/// <summary>
	/// 判断是否下发斗数奖励
	/// </summary>
	public bool isSendCheckProcess = true;

	public SocketHeroData myHero;

	/// <summary>
	/// 斗数
	/// </summary>
	public int fightNum;
	/// <summary>
	/// 强斗数
	/// </summary>
    public int topFightNum;

	/// <summary>
	/// 前斗数
	/// </summary>
	public int fightStartNum = -1;

	public int topFightStartNum = -1;

	/// <summary>
	/// 两帧发送数据的时间设置
	/// </summary>
	public float framePerMilliseconds = 30f;

    public TempNetData()
	{
	}

	/// <summary>
	/// 清空
	/// </summary>
	public void clear(){
		isSendCheckProcess = true;
		herosList = null;
		pairJsonData = null;
		eatObjId = -1;
		eatObjType = -1;
		skillTime = 0;
		enemyHurt = 0;
		enemyId = 0;
		myHurt = 0;
		width = UnityEngine.Screen.width;
		height = UnityEngine.Screen.height;
		// Writes through the shared singleton instance, not through this.
		Singleton<TempNetData>.Instance.score = 0;
		netData._isSuccess = false;
		myHero = null;
		fightNum = 0;
		// Start counts go back to -1 while running counts go back to 0, so "not yet recorded"
		// stays different from a real zero.
		fightStartNum = -1;
		topFightNum = 0;
		topFightStartNum = -1;
		incExp = -1;
		learnSkillType = -1;
		roomId = -1;
		entityId = 0;
	}

}
