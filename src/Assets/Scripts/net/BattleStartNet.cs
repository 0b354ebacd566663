 /*
  * Takes the player from the start screen to a match. It registers the device and nickname unless
  * a stored user id already matches. It then sends the pairing request together with a time-check
  * request, and opens the socket through NetManager on a successful pairing reply. Failures and
  * most error codes call connectionFailed, which hides loading and sets isCanSendMsg back to true,
  * and recreate the start screen when no UI is up. startPair writes into pairObj, which register
  * allocates, so checkRegister must run first; requestRegister does this. Round-trip times for
  * pairing and the time check are bucketed by sendDelay and reported as analytics events.
  */
 using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Text;
using System;
using System.Web;

/// <summary>
/// 开始游戏连接
/// </summary>
public class BattleStartNet :Singleton<BattleStartNet> {

	bool isRegister = false;
	/// <summary>
	/// 注册需要的参数
	/// </summary>
	object[] registerObj;
	object[] pairObj;
	object[] checkTimeObj;

	/// <summary>
	/// 原始注册连接
	/// </summary>
	string url = NetConfig.HttpUrl + "/watch.jsp";
	/// <summary>
	/// 构造注册连接
	/// </summary>
	string RegisterUrl = NetConfig.HttpUrl + "/arrow/operation?content=%7Bhardid:%22{0}%22,nickName:%22{1}%22,icon:{2}%7D&key={3}&protocolVer={4}&checkout=%22{5}%22";
	/// <summary>
	/// 构造匹配连接
	/// </summary>
	string PairUrl = NetConfig.HttpUrl + "/arrow/operation?content=%7BuserId:{0},w:{1},h:{2},roomType:{7},skinId:{8}%7d&key={3}&protocolVer={4}&user={5}&checkout={6}&lang={9}";
	string checkTimeUrl = NetConfig.HttpUrl + "/arrow/operation?key={0}&protocolVer={1}&checkout={2}";
	StringBuilder _netDataBuilder;

	/// <summary>
	/// 设置是否在5s后在出现连接
	/// </summary>
	bool canConnectSocket = false;
	
	/// <summary>
	/// 开始匹配延迟时间
	/// </summary>
	long delayTime = 0;
	long checkTimeDelayTime = 0;

	string _RegisterUrl;
	string _PairUrl;

	/// <summary>
	/// 设置是否可以发送连接信息
	/// </summary>
	public bool isCanSendMsg = true;

	string nullStr = string.Empty;

	public BattleStartNet ()
	{
	}

	/// <summary>
	/// 注册
	/// </summary>
	private void register(){

		// Slot order follows RegisterUrl: device id, nickname, icon, register key, protocol
		// version, checkout. int.Parse throws FormatException when a key is not an integer string.
		// The content objects in these URLs use percent-encoded braces so string.Format does not
		// read them as placeholders.
		registerObj = new object[]{SystemInfo.deviceUniqueIdentifier, string.Empty, 1, int.Parse(NetConfig.RegisterKey), NetConfig.httpProtocolVer, NetConfig.checkout};
		// Slots: 0 userId, 1 width, 2 height, 3 key, 4 protocol version, 5 user, 6 checkout, 7
		// room type, 8 skin, 9 language. startPair refills every slot except 3, 4 and 6 on each
		// call.
		pairObj = new object[]{string.Empty, Singleton<TempNetData>.Instance.width, Singleton<TempNetData>.Instance.height, int.Parse(NetConfig.PairKey), NetConfig.httpProtocolVer, string.Empty, NetConfig.checkout, 0, 0, string.Empty};

		checkTimeObj = new object[]{NetConfig.CheckTimeKey, NetConfig.httpProtocolVer, NetConfig.checkout};
		isRegister = true;

		//判断是否是测试玩家
		if (Singleton<GameValues>.Instance.isTestPlayer) {
			// For test players, slot 0 holds the current millisecond timestamp in place of the
			// device id.
			long timestamp = NetUtil.GetTimeStamp();
			registerObj[0] = timestamp.ToString();
		}

	}

	/// <summary>
	/// 发送注册请求
	/// </summary>
	public void requestRegister(string nickName){
        Debugger.Log("requestRegister === isCanSendMsg=="+isCanSendMsg);
        UIManager.showLoading(true);
		checkRegister ();
		// Stays false until connectionFailed or one of the handled error codes resets it. The
		// success path that opens the socket leaves it false.
		isCanSendMsg = false;
		int userId = Singleton<UserDataManager>.Instance.getUserId ();

		UmengUtils.m_builder.SendMessageByID (GAEventType.ChHECKPROCESS,"开始注册");
		Debugger.Log("ChHECKPROCESS----------  开始注册");
		//判断当前时候已经注册
		if (nickName == Singleton<UserDataManager>.Instance.getNickName () && userId != -1) {
			UmengUtils.m_builder.SendMessageByID (GAEventType.ChHECKPROCESS,"注册回调 已经注册");
			Debugger.Log("ChHECKPROCESS----------  注册回调 已经注册");
			Singleton<TempNetData>.Instance.userId = userId;
			Debugger.Log("已经注册，直接开始匹配");
			startPair(userId);
			return;
		}
		registerObj [1] = HttpUtility.UrlEncode (nickName);
		//判断是否是测试玩家
		if (Singleton<GameValues>.Instance.isTestPlayer) {
			registerObj [2] = -1;
		}
		// _RegisterUrl is only logged and copied into error reports. The request itself goes
		// through NetManager.call with the param object below.
		_RegisterUrl = string.Format(RegisterUrl , registerObj);
		Debugger.Log ("requestRegister --url=="+_RegisterUrl);
		JsonObject param = new JsonObject ();
		param.encode ("hardid", SystemInfo.deviceUniqueIdentifier);
		// The nickname is also URL-encoded inside the param object.
		nickName = HttpUtility.UrlEncode (nickName);
		param.encode ("nickName", nickName);
		param.encode ("icon", 1);

		Singleton<NetManager>.Instance.call (NetConfig.HttpTaskType.HttpTaskType_REGISTER, param, string.Empty, responseRegister);



	}
	/// <summary>
	/// 响应注册
	/// </summary>
	/// <param name="netData">Net data.</param>
	private void responseRegister(NetData netData){
		UmengUtils.m_builder.SendMessageByID (GAEventType.ChHECKPROCESS,"注册回调");
		Debugger.Log("ChHECKPROCESS----------  注册回调");
        //判断是否发送失败
        if (!netData._isSuccess)
        {
            connectionFailed();
            Debugger.Log("responseRegister 连接失败 1");
            //出现缓冲数据
            if (netData._errorCode == 0)
            {
                _PairUrl = string.Empty;
            }
			UmengUtils.m_builder.SendMessageByID (GAEventType.ERROENET,"http_" + 101 + "errorcode= " + netData._errorCode + "msg: " + netData._data.ToString () +"url: "+_RegisterUrl);

			// The start screen is created only when it is not already open, so repeated failures
			// do not stack copies.
			GameObject startUI = UIManager.GetUI(UIType.UI_Start);

			if (startUI == null)
			{
				UIManager.CreateUI(UIType.UI_Start);
			}

            return;
        }
		Debugger.Log ("== register json ==="+netData._data.ToString ());
        JsonData okJD = JsonMapper.ToObject(netData._data);
		//判断是否成功
		if (((IDictionary)okJD).Contains ("data"))
        {
			// The data value is cast to int as the user id and saved in both TempNetData and
			// UserDataManager. A later requestRegister with the same stored nickname therefore
			// skips straight to pairing.
			int userId = (int)okJD["data"];
			Singleton<TempNetData>.Instance.userId = userId;
			Singleton<UserDataManager>.Instance.setUserId (userId);
			Debugger.Log ("注册回调数据 ==="+netData._data.ToString ());
			startPair(userId);

			//更新昵称信息
			Singleton<UserDataManager>.Instance.setNickName (Singleton<TempNetData>.Instance.nickName);
		}else
        {
            Debugger.Log("responseRegister 连接失败 2 code=="+netData._data);

			UmengUtils.m_builder.SendMessageByID (GAEventType.ERROENET,"http_" + 102 + " msg:" + okJD.ToJson () + "errorcode= " + netData._errorCode);
            connectionFailed();
			GameObject startUI = UIManager.GetUI(UIType.UI_Start);
			
			if (startUI == null)
			{
				UIManager.CreateUI(UIType.UI_Start);
			}
        }

	}

	/// <summary>
	/// 开始匹配
	/// </summary>
	public void startPair(int userId){
		UmengUtils.m_builder.SendMessageByID (GAEventType.ChHECKPROCESS,"开始配桌");
		Debugger.Log("ChHECKPROCESS----------  开始配桌");
		// The user id fills both the content object ({0}) and the user query parameter ({5}).
		pairObj [0] = userId;
		pairObj [5] = userId;
		pairObj [1] = Singleton<TempNetData>.Instance.width;
		pairObj [2] = Singleton<TempNetData>.Instance.height;
		pairObj [7] = (int)Singleton<AgeManager> .Instance.arenaType;
		pairObj [8] = Singleton<UserDataManager>.Instance.getSkinId ();
		pairObj [9] = Singleton<UserDataManager>.Instance.GetLanguage ();
		_PairUrl = string.Format(PairUrl, pairObj);
		Debugger.Log ("开始匹配  url =="+_PairUrl);
		Singleton<NetManager>.Instance.postHttpTask(_PairUrl , nullStr, responsePair);
		// Taken right after posting. responsePair measures pairing delay from here, while
		// sendCheckTime records its own start time.
		delayTime = NetUtil.GetTimeStamp ();
		//开始发送对时任务
		sendCheckTime ();
	}

	/// <summary>
	/// 响应匹配
	/// </summary>
	/// <param name="netData">Net data.</param>
	private void responsePair(NetData netData){
		UmengUtils.m_builder.SendMessageByID (GAEventType.ChHECKPROCESS,"配桌回调");
		Debugger.Log("ChHECKPROCESS----------  配桌回调");
		//发送延迟信息
		sendDelay (GAEventType.NETDELAY, delayTime);
		Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;
		if (!netData._isSuccess) {
			Debugger.Log("responsePair 连接失败 1");
			connectionFailed();
			//出现缓冲数据
			if(netData._errorCode == 0){
				_PairUrl = string.Empty;
			}
			UmengUtils.m_builder.SendMessageByID (GAEventType.ERROENET,"http_" + 103 + "errorcode= " + netData._errorCode + "msg: " + netData._data.ToString ()+"url: "+_PairUrl);
			Singleton<TestManager>.Instance.showNetLog (Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"));
			GameObject startUI = UIManager.GetUI(UIType.UI_Start);
			
			if (startUI == null)
			{
				UIManager.CreateUI(UIType.UI_Start);
			}
			return;
		} 
		Debugger.Log ("匹配回调数据 ==  "+netData._data);
		// Quoted nested objects are unwrapped before parsing. The result stays in
		// TempNetData.pairJsonData and is also quoted in the report for unknown codes.
		Singleton<TempNetData>.Instance.pairJsonData = LitJson.JsonMapper.ToObject(NetUtil.replaceString(netData._data));
		JsonData jd = Singleton<TempNetData>.Instance.pairJsonData;
		//判断是否成功

		if (((IDictionary)jd).Contains("code"))
		{
			// -22 clears the stored user id and registers again with the stored nickname. -1 and
			// -503 show a tip and bring back the start screen. 5000 shows the server message when
			// present. 0 opens the socket only when data is present. Any other code is a failure.
			int errorCode = (int)jd["code"];
			if(errorCode == -22){
				// Set back to true before requestRegister, which clears it again and restarts the
				// flow from registration.
				isCanSendMsg = true;
				Singleton<UserDataManager>.Instance.setUserId(-1);
				requestRegister(Singleton<UserDataManager>.Instance.getNickName());
			}else if(errorCode == -1){
				UIManager.showLoading(false);
				isCanSendMsg = true;
				//显示开始界面
				if(UIManager.GetStackTopUIType () == UIType.UI_Null){
					UIManager.CreateUI(UIType.UI_Start);
				}
				Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID ("off_server_again"),new Vector3(0,Screen.height / 10f * 2f,0));
				
			}else if(errorCode == -503){
				UIManager.showLoading(false);
				isCanSendMsg = true;
				//显示开始界面
				if(UIManager.GetStackTopUIType () == UIType.UI_Null){
					UIManager.CreateUI(UIType.UI_Start);
				}
				Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID ("server_tips_number_full"),new Vector3(0,Screen.height / 10f * 2f,0));				
			}
			else if(errorCode == 5000){
				// With a message present, this path returns without connectionFailed, so it resets
				// loading and isCanSendMsg itself.
				if(((IDictionary)jd).Contains("message")){
					string _message = jd["message"].ToString();
					if(_message != null){
						Singleton<TestManager>.Instance.showNetLog(_message);
						UIManager.showLoading(false);
						isCanSendMsg = true;
						return;
					}
				}
				connectionFailed();
				//显示开始界面
				if(UIManager.GetStackTopUIType () == UIType.UI_Null){
					UIManager.CreateUI(UIType.UI_Start);
				}
				Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID ("server_tips_number_full"),new Vector3(0,Screen.height / 10f * 2f,0));
			}
			else if(errorCode == 0){
				if(((IDictionary)jd).Contains("data")){
					Debugger.Log ("start socket");
					UmengUtils.m_builder.SendMessageByID (GAEventType.ChHECKPROCESS,"开始socket服务器");
					Debugger.Log("ChHECKPROCESS----------  start_socket");
					
					Singleton<NetManager>.Instance.onConnectSocket();
				}
			}else
			{
				Debugger.Log("responsePair 连接失败 2 data=="+netData._data);
				connectionFailed();
				UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 104 + " msg:" + Singleton<TempNetData>.Instance.pairJsonData.ToJson() + "errorcode= " + netData._errorCode);
				//显示开始界面
				if(UIManager.GetStackTopUIType () == UIType.UI_Null){
					UIManager.CreateUI(UIType.UI_Start);
				}
			}
			
		} else {
			// A reply without a code key counts as a failure.
			connectionFailed();
			Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID ("off_server_again"),new Vector3(0,Screen.height / 10f * 2f,0));
			//显示开始界面
			if(UIManager.GetStackTopUIType () == UIType.UI_Null){
				UIManager.CreateUI(UIType.UI_Start);
			}
		}
	}
	
	/// <summary>
	/// 发送注册和匹配异常
	/// </summary>
	private void connectionFailed(){
		isCanSendMsg = true;
		UIManager.showLoading(false);

	}

	/// <summary>
	/// 检测是否注册
	/// </summary>
	private void checkRegister(){
		if (!isRegister) {
			register();
		}
	}

	/// <summary>
	/// 发送db延迟信息
	/// </summary>
	private void sendDelay(string key, long sendTime){
		 // A fresh builder on each call keeps labels from piling up. The elapsed time picks one
		 // bucket and the network type is appended: 220 ms over Wi-Fi is reported as "200 - 250
		 // Wifi".
		 _netDataBuilder = new StringBuilder ();
		long elapsed = NetUtil.GetTimeStamp()- sendTime;
		if (elapsed < 100) {
			_netDataBuilder.Append("小于100 ");
		}else if(elapsed < 150){
			_netDataBuilder.Append("100 - 150 ");
		}else if(elapsed < 200){
			_netDataBuilder.Append("150 - 200 ");
		}else if(elapsed < 250){
			_netDataBuilder.Append("200 - 250 ");
		}else if(elapsed < 300){
			_netDataBuilder.Append("250 - 300 ");
		}else if(elapsed < 350){
			_netDataBuilder.Append("300 - 350 ");
		}else if(elapsed < 400){
			_netDataBuilder.Append("350 - 400 ");
		}else if(elapsed < 600){
			_netDataBuilder.Append("400 - 600 ");
		}else if(elapsed < 1000){
			_netDataBuilder.Append("600 - 1000 ");
		}else {
			_netDataBuilder.Append("大于1000 ");
		}

		NetworkReachability reachability = Application.internetReachability;
		if (reachability == NetworkReachability.NotReachable) {
			_netDataBuilder.Append("没有网络");
		}else if(reachability == NetworkReachability.ReachableViaCarrierDataNetwork){
			_netDataBuilder.Append("数据网络");
		}else if(reachability == NetworkReachability.ReachableViaLocalAreaNetwork){
			_netDataBuilder.Append("Wifi");
		}
		Debugger.Log (_netDataBuilder.ToString ());
		UmengUtils.m_builder.SendMessageByID(key, _netDataBuilder.ToString ());
	}

	/// <summary>
	/// 发送对时任务
	/// </summary>
	private void sendCheckTime(){
		// Set just before posting; responseCheckTime measures the round trip from this value.
		checkTimeDelayTime = NetUtil.GetTimeStamp ();
		string checkTime = string.Format (checkTimeUrl, checkTimeObj);
		Singleton<NetManager>.Instance.postHttpTask (checkTime , nullStr, responseCheckTime);
	}
	
	/// <summary>
	/// 响应对时任务
	/// </summary>
	/// <param name="netData">Net data.</param>
	private void responseCheckTime(NetData netData){

		if (!netData._isSuccess) {
			return;
		} 

		//解析服务区下发的数据
		JsonData dataJD = JsonMapper.ToObject(netData._data);
		// Only the presence of data matters and its value is not read. Failed replies send no
		// report.
		if (((IDictionary)dataJD).Contains ("data")) {
			Debugger.Log ("对时任务回调==="+netData._data);
			//发送对时任务请求消耗时间
			sendDelay(GAEventType.CHECKTIME, checkTimeDelayTime);
		}
	}


}
