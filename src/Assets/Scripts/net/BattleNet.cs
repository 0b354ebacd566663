 /*
  * Sends the local player's position and pending one-shot combat events over the WebSocket, and
  * polls the ranking over HTTP. requestUpMove throttles sends, while getUpData fills a reused
  * envelope and a fresh args object from TempNetData fields. It then resets those fields, so each
  * event goes up in one message. setRoomId must run first, because it sets the room id and builds
  * the ranking URL. startRankingList then polls every half second, with at most one request in
  * flight.
  */
 using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using System.Web;

/// <summary>
/// 战斗网络连接
/// </summary>
public class BattleNet : Singleton<BattleNet> {

	/// <summary>
	/// {5} sits between %22 pairs, so checkout is sent inside double quotes.
	/// </summary>
	string RankingBaseUrl = NetConfig.HttpUrl + "/arrow/rank?roomId={0}&uid={1}&eid={2}&nick={3}&protocolVer={4}&checkout=%22{5}%22";
	object[] rankingObj = new object[]{0, 0, 0, string.Empty, NetConfig.httpProtocolVer, NetConfig.checkout};
	string RankingUrl;

	bool isRegister = false;

	/// <summary>
	/// 上行数据
	/// </summary>
	JsonData dataJD;

	/// <summary>
	/// 参数集
	/// </summary>
	JsonData argsJD;

	int _roomId;

	/// <summary>
	/// 设置是否出现 刷新评分榜
	/// </summary>
	bool isCanSendRanking = true;

	public BattleNet()
	{
	}

	/// <summary>
	/// 注册
	/// </summary>
	private void register(){
		isRegister = true;
		checkDataJD (2);
	}

	/// <summary>
	/// 检测数据段
	/// </summary>
	private void checkDataJD(int type = 1){
		// The envelope is built once, so the type passed on the first call fixes protocl for good.
		// The 1 values are placeholders that getUpData overwrites, except timestamp.
		if (dataJD == null) {
			dataJD = new JsonData ();
			dataJD ["roomId"] = 1;
			dataJD ["entityId"] = 1;
			if(type == 1){
				dataJD["protocl"] = NetConfig.httpProtocolVer;

			}else if(type == 2){
				dataJD ["protocl"] = NetConfig.webSocketProtocolVer;

			}
			dataJD ["x"] = 1;
			dataJD ["y"] = 1;
			dataJD ["w"] = 1;
			dataJD ["h"] = 1;
			dataJD ["timestamp"] = 1;
			dataJD ["version"] = "1.0";
			dataJD ["taskId"] = "arrow";
		}
	}

	/// <summary>
	/// 发送更新移动的请求
	/// </summary>
	/// <param name="entityId">实体id</param>
	/// <param name="x">x</param>
	/// <param name="y">y</param>
	public void requestUpMove(long entityId, float x, float y){
		long now = NetUtil.GetTimeStamp();
		if (Singleton<TempNetData>.Instance.gameState != GameState.E_Game_In_Game) {
			return;
		}
		// With the default 30 ms, a call 20 ms after the last send is dropped unless checkMustSend
		// finds a pending event. lastSendTime moves only on an actual send.
		if (now - lastSendTime < (Singleton<TempNetData>.Instance.framePerMilliseconds) && !checkMustSend()) {
			return;
		} 
		lastSendTime = now;
		string data = getUpData (entityId, x, y);
		Singleton<TempNetData>.Instance.flow += data.Length;
		Singleton<NetManager>.Instance.postWsTask (data,false); /// 连接WebSocket的方法

		#region 对时的部分
		// Debug-only timing. sendTime is set only while isCanSendTime is true, and uploadTime
		// measures building plus posting. sendCount restarts once more than a second has passed
		// since countStartTime.
		if (Debugger.ifShowGUI) {
			if(Singleton<TempNetData>.Instance.isCanSendTime){
				Singleton<TempNetData>.Instance.sendTime = now;
				Singleton<TempNetData>.Instance.isCanSendTime = false;
			}
			Singleton<TempNetData>.Instance.uploadTime = NetUtil.GetTimeStamp() - now;
			sendCount ++;
			if(now - countStartTime > 1000){
				sendCount = 0;
				countStartTime = now;
			}

		}

		#endregion

	}

	long countStartTime = 0;
	int sendCount = 0;

	long lastSendTime = 0;


	/// <summary>
	/// 获取上行数据
	/// </summary>
	/// <returns>The up data.</returns>
	/// <param name="entityId">Entity identifier.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	private string getUpData(long entityId, float x, float y){
		// checkRegister reaches checkDataJD(2) first, so the envelope always carries the WebSocket
		// protocol version.
		checkRegister ();
		checkDataJD (2);
		dataJD ["roomId"] = _roomId;
		dataJD ["entityId"] = entityId;
		// Positions go up as integers in hundredths, truncated toward zero: x = 1.237 gives 123.
		// The args values below keep two decimals the same way, so 1.239 becomes 1.23.
		dataJD ["x"] = (int)( x * 100);
		dataJD ["y"] = (int)( y * 100);
		dataJD ["w"] = Singleton<TempNetData>.Instance.width;
		dataJD ["h"] = Singleton<TempNetData>.Instance.height;
		// args is rebuilt on every call, so one-shot keys such as skillType and incExp never carry
		// over to the next message.
		argsJD = new JsonData ();
		argsJD ["skillMoveX"] = (double)((int)(Singleton<TempNetData>.Instance.moveX * 100) / 100f);
		argsJD ["skillMoveY"] = (double)((int)(Singleton<TempNetData>.Instance.moveY * 100) / 100f);
		argsJD ["skillTime"] = Singleton<TempNetData>.Instance.skillTime;
		argsJD ["hpMax"] = (double)Singleton<EnemyManager>.Instance.getPlayerMaxHP();
		argsJD ["moving"] = Singleton<EnemyManager>.Instance.getIsMoving()? 1 : 0;
		argsJD ["skillId"] = Singleton<TempNetData>.Instance.learnSkillId;

		//技能学习
		if (Singleton<TempNetData>.Instance.learnSkillId != -1) {
			// Only Normal or Rare types are sent and cleared; any other type stays set.
			// learnSkillId is reset by clearData either way.
			if(Singleton<TempNetData>.Instance.learnSkillType == (int)EAreaType.E_Nomal || Singleton<TempNetData>.Instance.learnSkillType == (int)EAreaType.E_Rare){
				argsJD["skillType"] = Singleton<TempNetData>.Instance.learnSkillType;
				Singleton<TempNetData>.Instance.learnSkillType = -1;
			}
		}
		//发送摧毁宝箱的奖励
		if (Singleton<TempNetData>.Instance.incExp > 0) {
			argsJD ["incExp"] = Singleton<TempNetData>.Instance.incExp;
			Singleton<TempNetData>.Instance.incExp = -1;
		}
		//设置攻击属性
		argsJD ["attEntityId"] = Singleton<TempNetData>.Instance.enemyId;
		argsJD ["skillErp"] = (double)((int)(Singleton<TempNetData>.Instance.enemyHurt * 100)  / 100f);
		argsJD ["skillRefHp"] = (double)((int)(Singleton<TempNetData>.Instance.myHurt * 100) / 100f);

		argsJD ["eatObjId"] = Singleton<TempNetData>.Instance.eatObjId;
		argsJD ["eatObjType"] = Singleton<TempNetData>.Instance.eatObjType;
		argsJD ["roomType"] = (int)Singleton<AgeManager> .Instance.arenaType;

		JsonData jd = Singleton<BabyManager>.Instance.getMyBabiesJsonData ();
		if (jd != null) {
			argsJD ["babies"] = jd;
		}
		// The reset comes after every event value has been copied into args, so each event is sent
		// exactly once.
		clearData ();
		dataJD ["args"] = argsJD;
		return dataJD.ToJson ();
	}

	/// <summary>
	/// 清除数据
	/// </summary>
	private void clearData(){
		Singleton<TempNetData>.Instance.learnSkillId = -1;
		Singleton<TempNetData>.Instance.enemyId = 0;
		Singleton<TempNetData>.Instance.enemyHurt = 0;
		Singleton<TempNetData>.Instance.myHurt = 0;
		Singleton<TempNetData>.Instance.eatObjType = -1;
		Singleton<TempNetData>.Instance.eatObjId = -1;
	}
	
	/// <summary>
	/// 检查时候必须发送
	/// </summary>
	/// <returns><c>true</c>, if must send was checked, <c>false</c> otherwise.</returns>
	private bool checkMustSend(){
		// Any of these six fields away from its reset value means an event is waiting, which lets
		// requestUpMove skip the throttle.
		if (Singleton<TempNetData>.Instance.learnSkillId != -1 ||
			Singleton<TempNetData>.Instance.enemyId != 0 ||  
			Singleton<TempNetData>.Instance.enemyHurt != 0 ||
			Singleton<TempNetData>.Instance.myHurt != 0 ||
			Singleton<TempNetData>.Instance.eatObjType != -1 ||
			Singleton<TempNetData>.Instance.eatObjId != -1) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 响应推送移动信息
	/// </summary>
	/// <param name="netData">Net data.</param>
	private void responseUpMove(NetData netData){
		Singleton<TempNetData>.Instance.netData = netData;
	}


	/// <summary>
	/// 检测是否注册
	/// </summary>
	private void checkRegister(){
		if (!isRegister) {
			register();
		}
	}

	public void startRankingList(){
		// Cancelling first means a second call does not schedule a second repeating pull.
		cancleRankingList ();
		Debugger.Log ("startRankingList");
		InvokeRepeating ("onpullRankingList", 0, 0.5f);
	}

	public void cancleRankingList(){
		Debugger.Log ("cancleRankingList");
		CancelInvoke ("onpullRankingList");
	}

	string nullStr = string.Empty;

	/// <summary>
	/// 连接请求排行榜
	/// </summary>
	private void onpullRankingList(){
		// isCanSendRanking stays false until responseRanking runs, so the half-second timer never
		// queues a new request behind a slow reply.
		if (Singleton<BattleManager>.Instance.isSendSocketData () && isCanSendRanking) {
			isCanSendRanking = false;
			Singleton<NetManager> .Instance.postHttpTask (RankingUrl, nullStr, responseRanking);
		}
	}

	public void setRoomId(int roomId){
		_roomId = roomId;
		rankingObj [0] = roomId;
		rankingObj [1] = Singleton<TempNetData>.Instance.userId;
		rankingObj [2] = Singleton<TempNetData>.Instance.entityId;
		rankingObj [3] = HttpUtility.UrlEncode (Singleton<TempNetData>.Instance.nickName);
		RankingUrl = string.Format (RankingBaseUrl, rankingObj);
	}

	private void responseRanking(NetData netData){
		// Cleared before anything else, on failure as well as success, so polling always resumes
		// after a reply.
		isCanSendRanking = true;
		//返回失败
		if (!netData._isSuccess) {
			UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 105 + " msg:" + netData._data.ToString ());
			return;
		}
		// Quoted nested objects are unwrapped before parsing. Scores are updated only when a data
		// key exists.
		JsonData jd = LitJson.JsonMapper.ToObject(NetUtil.replaceString (netData._data));
		//判断data键是否存在
		if(((IDictionary)jd).Contains("data")){
			Singleton<GameValues>.Instance.updateScoresOnline(jd["data"]);
		}
	}
}
