/*
 * Drives player registration over HTTP and reports round-trip delay buckets for a check-time
 * request. requestRegister builds the URL argument arrays once through checkRegister and blocks
 * repeat requests with isCanSendMsg. It then either reuses a stored user id or sends a register
 * call through NetManager, whose reply responseRegister handles. sendCheckTime and
 * responseCheckTime time a request and pass the elapsed value to sendDelay, which buckets it and
 * sends it as an analytics event.
 */
using System;
using System.Collections;
using System.Web;
using LitJson;
using System.Text;
using UnityEngine;


public class TeamRegisterNet
{
	private string url = NetConfig.HttpUrl + "/watch.jsp";

	private bool isRegister = false;
	/// <summary>
	/// String.Format fills {0}–{5} from the six registerObj entries in order: device id,
	/// URL-encoded nickname, icon, register key, protocol version and checkout.
	/// </summary>
	private string RegisterUrl = NetConfig.HttpUrl+ "/arrow/operation?content=%7Bhardid:%22{0}%22,nickName:%22{1}%22,icon:{2}%7D&key={3}&protocolVer={4}&checkout=%22{5}%22";

	private object[] registerObj;

	/// <summary>
	/// Placeholders {0}–{9} match the ten entries that register puts in pairObj.
	/// </summary>
	private string PairUrl = NetConfig.HttpUrl + "/arrow/operation?content=%7BuserId:{0},w:{1},h:{2},roomType:{7},skinId:{8}%7d&key={3}&protocolVer={4}&user={5}&checkout={6}&lang={9}";

	private object[] pairObj;

	/// <summary>
	/// The three placeholders come from checkTimeObj: key, protocol version and checkout.
	/// </summary>
	private string checkTimeUrl = NetConfig.HttpUrl + "/arrow/operation?key={0}&protocolVer={1}&checkout={2}";

	private object[] checkTimeObj;

	private StringBuilder _netDataBuilder;

	private long delayTime = 0;
	/// <summary>
	/// Timestamp taken when sendCheckTime posts; sendDelay subtracts it from the current time.
	/// </summary>
	private long checkTimeDelayTime = 0;
	/// <summary>
	/// Set to false while a register request is in flight; only connectionFailed sets it back to
	/// true.
	/// </summary>
	public bool isCanSendMsg = true;


	private EventHandler registerCallBack;


	private string _RegisterUrl;
	private string _PairUrl;

	private string nullStr = string.Empty;

	public TeamRegisterNet()
	{
	}

	/// <summary>
	/// Int32.Parse throws FormatException if a key is not an integer string. Test players send a
	/// timestamp in place of the device id in registerObj[0].
	/// </summary>
	private void register()
	{
		registerObj = new object[]{SystemInfo.deviceUniqueIdentifier, string.Empty, 1, Int32.Parse (NetConfig.RegisterKey), NetConfig.httpProtocolVer, NetConfig.checkout};
        pairObj = new object[]{string.Empty, Singleton<TempNetData>.Instance.width, Singleton<TempNetData>.Instance.height, Int32.Parse (NetConfig.PairKey), NetConfig.httpProtocolVer, string.Empty, NetConfig.checkout, 0, 0,string.Empty};
		checkTimeObj = new object[]{NetConfig.CheckTimeKey,NetConfig.httpProtocolVer,NetConfig.checkout};

		isRegister = true;
		if (Singleton<GameValues>.Instance.isTestPlayer)
		{
			long timestamp = NetUtil.GetTimeStamp();
			registerObj[0] = timestamp.ToString();
		}
	}


	/// <summary>
	/// The handler is stored before the gate check, so a blocked call still replaces the handler
	/// that a pending response will invoke.
	/// </summary>
	public void requestRegister(string nickName, EventHandler handler)
	{
		registerCallBack = handler;
        Debugger.Log("requestRegister === isCanSendMsg=="+ isCanSendMsg);
		if(!isCanSendMsg)
		{
			return;
		}
        UIManager.showLoading(true);
		checkRegister ();
		isCanSendMsg = false;


        int userId = Singleton<UserDataManager> .Instance.getUserId();
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "开始注册");

        Debugger.Log("ChHECKPROCESS----------  开始注册");
        // A matching nickname and a stored id other than -1 skip the network. This path returns
        // without calling connectionFailed, so isCanSendMsg stays false and the loading UI stays
        // shown.
        if(nickName==Singleton<UserDataManager>.Instance.getNickName() && userId!= -1 )
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "注册回调 已经注册");
            Debugger.Log("ChHECKPROCESS----------  注册回调 已经注册");
            Singleton<TempNetData>.Instance.userId = userId;
            Debugger.Log("已经注册，直接开始匹配");
			registerCallBack.Invoke ();
            return;
        }


		// Only the URL arguments get the encoded nickname; the JSON payload below sends the raw
		// value.
		registerObj[1] = HttpUtility.UrlEncode(nickName);
		if (Singleton<GameValues>.Instance.isTestPlayer)
		{
			// Test players get -1 as the icon in the URL arguments, while the JSON payload still
			// sends 1.
			registerObj[2] = -1;
		}

        // _RegisterUrl is used here only for logging and the failure report; the request itself
        // goes through NetManager.call with the JSON data.
        _RegisterUrl = String.Format(RegisterUrl, registerObj);
        Debugger.Log("requestRegister --url==" + _RegisterUrl);

        JsonObject data = new JsonObject();
        data.encode("hardid", SystemInfo.deviceUniqueIdentifier);
        data.encode("nickName", nickName);
        data.encode("icon", 1);

        Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_REGISTER, data, string.Empty, responseRegister);
    }


    private void responseRegister(NetData netData)
    {
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "注册回调");
        Debugger.Log("ChHECKPROCESS----------  注册回调");
        if (!netData._isSuccess)
		{
			// Reopens the gate so the player can retry after a failed request.
			connectionFailed();
			Debugger.Log("responseRegister 连接失败 1");
            // An error code of 0 also clears _PairUrl.
            if (netData._errorCode == 0)
            {
                _PairUrl = string.Empty;
            }
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 101 + "errorcode= " + netData._errorCode+ "url: "+ _RegisterUrl);
            return;
		}
		Debugger.Log("== register json ==="+netData._data.ToString());

        JsonData dataJson = JsonMapper.ToObject(netData._data);
		if (((IDictionary)dataJson).Contains("data"))
		{
            // Expects "data" to hold an integer user id, which is stored both in TempNetData and
            // in UserDataManager.
            int userId = (int)dataJson["data"];
            Singleton<TempNetData>.Instance.userId = userId;
            Singleton<UserDataManager> .Instance.setUserId(userId);
            Debugger.Log("注册回调数据 ===" + netData._data.ToString());
			// The handler runs before the temporary nickname is saved, so it still sees the
			// previous nickname in UserDataManager.
			registerCallBack.Invoke ();

            Singleton<UserDataManager>.Instance.setNickName(Singleton<UserDataManager>.Instance.GetTempNickName());



        }
        else
		{
            Debugger.Log("responseRegister 连接失败 2 code=="+netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 102 + " msg:" + dataJson.ToJson()+"errorcode= "+netData._errorCode);
            connectionFailed();
        }
        
    }




	/// <summary>
	/// Reopens the request gate and hides the loading UI; it is the shared exit for every failure
	/// path.
	/// </summary>
	private void connectionFailed()
	{
		isCanSendMsg = true;
        UIManager.showLoading(false);
    }



	private void checkRegister()
	{
		if (!isRegister)
		{
			register ();
		}
	}

	public delegate void EventHandler();


	/// <summary>
	/// Example: an elapsed value of 120 falls into the "100 - 150 " bucket. The network type label
	/// is then appended, and the combined text is logged and sent under the given event key.
	/// </summary>
	private void sendDelay(string key,long sendTime)
	{
		_netDataBuilder = new StringBuilder ();
        long elapsed = NetUtil.GetTimeStamp ()-sendTime;
        if (elapsed < 100)
        {
            _netDataBuilder.Append ("小于100 ");
        }
        else if(elapsed < 150)
        {
			_netDataBuilder.Append ("100 - 150 ");
        }
        else if(elapsed < 200)
        {
			_netDataBuilder.Append ("150 - 200 ");
        }
        else if(elapsed < 250)
        {
			_netDataBuilder.Append ("200 - 250 ");
        }
        else if(elapsed < 300)
        {
			_netDataBuilder.Append ("250 - 300 ");
        }
        else if(elapsed < 350)
        {
			_netDataBuilder.Append ("300 - 350 ");
        }
        else if(elapsed < 400)
        {
			_netDataBuilder.Append ("300 - 400 ");
        }
        else if(elapsed < 600)
        {
			_netDataBuilder.Append ("400 - 600 ");
        }
        else if(elapsed < 1000)
        {
			_netDataBuilder.Append ("600 - 1000 ");
        }
        else
        {
			_netDataBuilder.Append ("大于1000 ");
        }

        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:_netDataBuilder.Append ("没有网络");break;
            case NetworkReachability.ReachableViaCarrierDataNetwork: _netDataBuilder.Append ("数据网络");break;
            case NetworkReachability.ReachableViaLocalAreaNetwork: _netDataBuilder.Append ("Wifi");break;
        }

		Debugger.Log (_netDataBuilder.ToString ());
		UmengUtils.m_builder.SendMessageByID(key, _netDataBuilder.ToString());
	}




	/// <summary>
	/// Requires register to have run first. Otherwise checkTimeObj is null and String.Format throws
	/// ArgumentNullException.
	/// </summary>
	private void sendCheckTime()
	{
		checkTimeDelayTime = NetUtil.GetTimeStamp();
		string url = String.Format(checkTimeUrl, checkTimeObj);

		Singleton<NetManager>.Instance.postHttpTask(url, nullStr, responseCheckTime);
	}

	/// <summary>
	/// A failed request is ignored. Only a reply containing "data" triggers the delay report.
	/// </summary>
	private void responseCheckTime(NetData netData)
	{
		if (!netData._isSuccess)
		{
			return;
		}
		
		JsonData dataJson = JsonMapper.ToObject(netData._data);
		if(((IDictionary)dataJson).Contains("data"))
		{
			Debugger.Log ("对时任务回调==="+netData._data);
			sendDelay(GAEventType.CHECKTIME, checkTimeDelayTime);
		}
	}



}
