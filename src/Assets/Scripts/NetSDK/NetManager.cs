/*
 * Connects the game to the native network SDK through GameNetSDKBridge, and every bridge call is
 * made under m_gameBrigeLock. onStart starts the SDK, creates and runs an HTTP task loop, creates
 * a websocket task loop, and starts a background thread. About every 10 ms that thread pumps HTTP
 * and, while the socket gate is open, flushes queued websocket sends and pumps receives. Socket
 * and HTTP callbacks only set locked flags, append to locked lists or cache parsed data. onUpdate
 * on the main thread then acts on those flags and hands each HTTP reply to the handler registered
 * under its request key.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System;
using System.Threading;
using System.Text;
public class NetManager : Singleton<NetManager>, SocketListener
{
    /// <summary>
    /// Set when the websocket thread is created; cleared again by quitTaskLoop and outPlayer.
    /// </summary>
    private bool isStart = false;
    /// <summary>
    /// Set once both task loops exist in startConnectNet; until then Awake, OnApplicationPause,
    /// onUpdate and the thread's websocket half do nothing.
    /// </summary>
    private bool bInit = false;
    /// <summary>
    /// Makes onStart run its SDK, loop and thread setup only once.
    /// </summary>
    private bool isInit = false;
	
	/// <summary>
	/// Gate for the websocket half of runNetSync. It is opened by onConnectSocket, Awake and
	/// resume, and closed on pause, timeout, remote close, connect error, server kick or
	/// quitTaskLoop.
	/// </summary>
	private bool m_bIsConnectSocekt = false;
	/// <summary>
	/// Raised by socket callbacks and consumed by onUpdate, which runs outPlayer on the main
	/// thread.
	/// </summary>
	private bool m_bOutPlayer = false;
	/// <summary>
	/// Raised when the socket opens during pairing; onUpdate consumes it to create heroes.
	/// </summary>
	private bool m_bSocketOpenSuc = false;
	
    public delegate void EventHandler(NetData data);
    private static object m_connectLock = new object();
    private static object m_outPlayerLock = new object();
    private static object m_openSocketLock = new object();
    private static object m_wsSendContentLock = new object();
    private static object m_httpRecvDataLock = new object();
    private static object m_gameBrigeLock = new object();
    /// <summary>
    /// Handlers keyed by the request key returned from the bridge; each runs at most once and is
    /// then removed.
    /// </summary>
    private Dictionary<string, EventHandler> m_mapCallbacks = new Dictionary<string, EventHandler>();
    /// <summary>
    /// Asks runNetSync to leave its loop; the loop clears it again as it exits.
    /// </summary>
    private bool m_bExitThread = false;
    public NetState netState = NetState.E_Connent_None;
    private Thread m_thrWs;
    private GameNetSDKBridge m_NetSdkBridge;
    /// <summary>
    /// Parallel to m_listIsBinary: the flag at index i belongs to the message at index i.
    /// </summary>
    private List<string> m_listWsSendContent = new List<string>();
    private List<Boolean> m_listIsBinary = new List<Boolean>();
    /// <summary>
    /// HTTP replies built by onHttpCallback, drained each frame by handleHttpRecvData.
    /// </summary>
    private List<NetData> m_listHttpRecvDatas = new List<NetData>();
    private  NetManager()
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge == null) { m_NetSdkBridge = new GameNetSDKBridge(); }
        }
    }
    void SocketListener.onSocketOpend(string taskLoopName, int reconnectCount)
    {
        Debugger.Log("hack---------------------连接服务器成功---------------------");
        // Only an open during pairing leads to hero creation; in reconnecting state only netState
        // changes.
        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_Paring)
        {
            lock (m_openSocketLock)
            {
                m_bSocketOpenSuc = true;
            }
        }
        else if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_Reconnecting)
        {
        }
        netState = NetState.E_Connent_Success;
        if (Debugger.ifLog)
        {
        }
    }

    /// <summary>
    /// A close started locally leaves the send gate and kick flag alone, unlike the timeout,
    /// remote-close and error callbacks below.
    /// </summary>
    void SocketListener.onSocketClosedBySelf(string taskLoopName)
    {
        Debugger.Log("hack---------------------连接服务器ClosedBySelf---------------------");
        Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
        netState = NetState.E_Connent_Close;
    }

    void SocketListener.onSocketClosedByTimeout(string taskLoopName)
    {
        Debugger.Log("hack---------------------连接服务器Timeout---------------------");
        Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
        netState = NetState.E_Connent_Close;
        lock (m_wsSendContentLock)
        {
            Debugger.Log("onSocketClosedByTimeout m_bIsConnectSocekt = false");
            m_bIsConnectSocekt = false;
        }
        lock (m_outPlayerLock)
        {
            m_bOutPlayer = true;
        }
    }

    void SocketListener.onSocketClosedByElse(string taskLoopName, string reason)
    {
        Debugger.Log("hack---------------------连接服务器ClosedByElse---------------------");
        Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
        netState = NetState.E_Connent_Close;
        lock (m_wsSendContentLock)
        {
            Debugger.Log("onSocketClosedByElse m_bIsConnectSocekt = false");
            m_bIsConnectSocekt = false;
        }
        lock (m_outPlayerLock)
        {
            m_bOutPlayer = true;
        }
    }

    void SocketListener.onSocketConnectError(string taskLoopName)
    {
        Debugger.Log("-------OT_WsConnectErrorRST------连接服务器失败---------------------");

        netState = NetState.E_Connent_Error;
        lock (m_wsSendContentLock)
        {
            Debugger.Log("onSocketConnectError m_bIsConnectSocekt = false");
            m_bIsConnectSocekt = false;
        }
        lock (m_outPlayerLock)
        {
            m_bOutPlayer = true;
        }
    }

    void SocketListener.onSocketOverstockRise(string taskLoopName)
    {
    }

    void SocketListener.onSocketOverstockDrop(string taskLoopName)
    {
    }

    /// <summary>
    /// Returning true lets the SDK retry every time it asks.
    /// </summary>
    bool SocketListener.preSocketTryReconnect(string taskLoopName, string reason, int reconnectCount)
    {
        return true;
    }

    void SocketListener.onSocketRecieveData(string taskLoopName, System.Byte[] content, int contentLen)
    {
        netState = NetState.E_Connent_Success;
        // Only packets whose first two bytes match these fixed values are handled, and the third
        // byte picks kick or hero list. Every other packet only refreshes netState and the receive
        // time.
        if (content[0] == 68 && content[1] == 97)
        {
            // A nonzero third byte clears session data, closes the send gate and schedules
            // outPlayer for the main thread.
            if (content[2] != 0)
            {
                Singleton<TempNetData>.Instance.clear();
                lock (m_wsSendContentLock)
                {
                    m_bIsConnectSocekt = false;
                }
                lock (m_outPlayerLock)
                {
                    m_bOutPlayer = true;
                }
            }
            else
            {
                // A zero third byte is parsed into a HerosList and queued in NetDataCache for the
                // game to consume.
                HerosList netData = NetByteClassData.getHerosListNew(content, contentLen);
                Singleton<NetDataCache>.Instance.InsertNetData(netData);
            }
        }
        // Stamps arrival in DateTime ticks (100 ns units) for every packet, matched or not.
        Singleton<TempNetData>.Instance.receiveNetDataTime = System.DateTime.Now.Ticks;
    }

    ~NetManager()
    {
        m_bExitThread = true;
    }

    /// <summary>
    /// Reopens the socket gate only once the task loops exist.
    /// </summary>
    void Awake()
    {
		if (!bInit)
		{
			return;
		}
        lock (m_connectLock)
        {
			m_bIsConnectSocekt = true;
        }
    }

    void OnApplicationQuit()
    {
        if (m_thrWs != null) { m_bExitThread = true; }
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.onApplicationQuit(); }
        }
    }

    void OnApplicationPause(bool isPause)
    {		
		if(!bInit)
		{
			return;
		}
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.onApplicationPause(isPause); }
        }
        Debug.Log("isPause is " + isPause);

        // Pause closes the gate so the thread stops websocket work. Resume first discards cached
        // data from before the pause, then reopens the gate.
        lock (m_connectLock)
        {
            if (isPause)
            {
                Debugger.Log("OnApplicationPause m_bIsConnectSocekt = false");
                m_bIsConnectSocekt = false;
            }
            else
            {
                Singleton<NetDataCache>.Instance.clearNetData();
                m_bIsConnectSocekt = true;
            }
        }

        onPause(isPause);
    }

    void onPause(bool isPause)
    {
        if (isPause)
        {
            Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_Pause;
        }
        else
        {
            Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_None;
        }
    }

    public void stopUpdateWs()
    {
        lock (m_connectLock)
        {
            Debugger.Log("stopUpdateWs m_bIsConnectSocekt = false");
            m_bIsConnectSocekt = false;
        }
    }



    private void initTaskLoop()
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.start("arrow.io"); }
        }
    }

    private void setWsCallBackListener(string strTaskName)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.setWsCallBackListener(strTaskName, this); }
        }
    }

    void createTaskLoop(string taskLoopType, string taskLoopName)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.createTaskLoop(taskLoopType, taskLoopName); }
        }
    }

    void destroyTaskLoop(string taskLoopName)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.destroyTaskLoop(taskLoopName); }
        }
    }

    void runTaskLoop(string taskLoopName)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.runTaskLoop(taskLoopName); }
        }
    }

    /// <summary>
    /// Closes the send gate before quitting the loop in the bridge, so the thread stops posting to
    /// it.
    /// </summary>
    public void quitTaskLoop(string taskLoopName)
    {
        Debugger.Log("quitTaskLoop " + taskLoopName);
        isStart = false;
        lock (m_wsSendContentLock)
        {
            Debugger.Log("quitTaskLoop m_bIsConnectSocekt = false");
            m_bIsConnectSocekt = false;
        }
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.quitTaskLoop(taskLoopName); }
        }
    }

    void pauseTaskLoop(string taskLoopName)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.pauseTaskLoop(taskLoopName); }
        }
    }

    public void resumeTaskLoop(string taskLoopName)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.resumeTaskLoop(taskLoopName); }
        }
    }

    /// <summary>
    /// Returns the bridge's request key, or an empty string when there is no bridge; callbacks are
    /// registered under that key.
    /// </summary>
    string sendHttpTask(int httpReqType, string url, string content, HttpCallback callback)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { return m_NetSdkBridge.postHttpTask(NetConfig.HttpName, httpReqType, url, content, callback); }
        }
        return string.Empty;
    }

    string postImmediateHttpTask(int httpReqType, string url, string content, HttpCallback callback)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { return m_NetSdkBridge.postImmediateHttpTask(NetConfig.HttpName, httpReqType, url, content, callback); }
        }
        return string.Empty;
    }

    /// <summary>
    /// Only queues the message; the background thread posts it on its next pass while the gate is
    /// open. Messages queued while the gate is closed wait until it reopens.
    /// </summary>
    public void postWsTask(string content, Boolean isBinary)
    {
        lock (m_wsSendContentLock)
        {
            m_listWsSendContent.Add(content);
            m_listIsBinary.Add(isBinary);
        }
    }

    void setWsUrl(string taskLoopName, string url)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.setWsUrl(taskLoopName, url); }
        }
    }

    void setWsCallBackListener(string taskLoopName, SocketListener listener)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.setWsCallBackListener(taskLoopName, listener); }
        }
    }

    void updateHttp()
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.updatehttp(); }
        }
    }

    void updateWebsocket()
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.updateweb(); }
        }
    }

    /// <summary>
    /// Order matters: the SDK is started before loops are created, and the loops must exist (bInit)
    /// before the thread does websocket work.
    /// </summary>
    public void onStart()
    {
        if (isInit)
        {
            return;
        }
        initTaskLoop();
        startConnectNet();
        createWsThread();
        isInit = true;

    }

    public void startConnectNet()
    {
        // The HTTP loop runs at once. The socket loop is only created here and is run by
        // onConnectSocket once its URL is known.
        createTaskLoop(NetConfig.HttpTaskLoopType, NetConfig.HttpName);
        runTaskLoop(NetConfig.HttpName);

        createTaskLoop(NetConfig.SocketTaskLoopType, NetConfig.SocketName);
        setWsCallBackListener(NetConfig.SocketName, this);
		bInit = true;
    }

    public void postHttpTask(string url, string content, EventHandler handler)
    {
        // The returned key ties the reply in onHttpCallback back to handler. If that key is
        // already registered, this handler is dropped.
        string httpKey = sendHttpTask(NetDll.HTTP_POST, url, content, onHttpCallback);
        RegisterNetCallBack(httpKey, handler);
    }

    /// <summary>
    /// Converts an SDK response into NetData. On success the first nContentLen bytes are decoded as
    /// UTF-8; on failure the error string becomes the data. Both cases keep the result code, and
    /// the result is queued under lock for the main thread.
    /// </summary>
    private void onHttpCallback(HttpResponse resp)
    {
        NetData netData = new NetData();
        netData._key = resp.szReqTaskGuid;
        if (resp.bSuc == true)
        {
            netData._isSuccess = true;
            netData._errorCode = resp.lResultCode;
            string content = Encoding.UTF8.GetString(resp.aContent, 0, resp.nContentLen);
            netData._data = content;
        }
        else
        {
            netData._isSuccess = false;
            netData._errorCode = resp.lResultCode;
            netData._data = resp.szErrorStr;
        }
        lock (m_httpRecvDataLock) { m_listHttpRecvDatas.Add(netData); }
    }

    private void createWsThread()
    {
        if (!isStart)
        {
            // isStart keeps this method from starting a second thread.
            m_thrWs = new Thread(runNetSync);
            m_thrWs.Start();
            isStart = true;
        }

    }

    /// <summary>
    /// Main-thread step that does nothing until startConnectNet has run.
    /// </summary>
    public void onUpdate()
    {
		if (!bInit)
		{
			return;
		}
        lock (m_outPlayerLock)
        {
            // Kick path: report the failure (pairing only), tear down via outPlayer, then clear
            // the flag.
            if (m_bOutPlayer)
            {
                UpCheckProcess(false);
                outPlayer();
                m_bOutPlayer = false;
            }
        }
        lock (m_openSocketLock)
        {
            if (m_bSocketOpenSuc)
            {
                m_bSocketOpenSuc = false;
                Singleton<BattleManager>.Instance.onCreateHeros();
                UpCheckProcess(true);
            }
        }
        Singleton<BattleManager>.Instance.onUpdate();
        Singleton<BattleManager>.Instance.onEnemysMove();
        handleHttpRecvData();
    }

    private void handleHttpRecvData()
    {
        // Copies and clears under the lock, so handlers run without holding it and can post new
        // requests.
        List<NetData> listNetData = new List<NetData>();
        lock (m_httpRecvDataLock)
        {
            foreach (var rcv in m_listHttpRecvDatas)
            {
                listNetData.Add(rcv);
            }
            m_listHttpRecvDatas.Clear();
        }

        foreach (var item in listNetData)
        {
            // A failed request shows a tip but still reaches its handler with _isSuccess false.
            if (!item._isSuccess)
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("off_server_again"),
                            new Vector3(0, Screen.height / 10f * 2, 0));
            }
            InvokeNetMsg(item);
        }

    }
    /// <summary>
    /// Each pass checks for exit, sleeps 10 ms and pumps HTTP, which gives at most about 100 passes
    /// a second. Websocket sends and receives happen only when the gate is open and the loops
    /// exist.
    /// </summary>
    private void runNetSync()
    {
        while (true)
        {
            if (m_bExitThread == true)
            {
                m_bExitThread = false;
                break;
            }
            Thread.Sleep(10);
            updateHttp();
            if (!m_bIsConnectSocekt)
            {
                continue;
            }
			if (!bInit)
			{
				continue;
			}
            sendWsTask();
            updateWebsocket();
        }
    }

    void sendWsTask()
    {
        List<string> listWsSendContent = new List<string>();
        List<Boolean> listIsBinary = new List<Boolean>();
        lock (m_wsSendContentLock)
        {
            foreach (var cnt in m_listWsSendContent)
            {
                listWsSendContent.Add(cnt);
            }
            m_listWsSendContent.Clear();

            foreach (var binary in m_listIsBinary)
            {
                listIsBinary.Add(binary);
            }
            m_listIsBinary.Clear();
        }
        // Posting happens outside m_wsSendContentLock, so callers of postWsTask are not blocked by
        // SDK calls. A message with no matching flag is sent as non-binary.
        for (int i = 0; i < listWsSendContent.Count; i++)
        {
            lock (m_gameBrigeLock)
            {
                if (m_NetSdkBridge != null)
                {
                    string content = listWsSendContent[i];
                    bool isBinary = (i >= listIsBinary.Count) ? false : listIsBinary[i];
                    m_NetSdkBridge.postWsTask(NetConfig.SocketName, content, isBinary);
                }
            }
        }
    }

    /// <summary>
    /// Reports the socket outcome only during pairing, as connect_socket__success or
    /// connect_socket__fail, through UmengUtils.
    /// </summary>
    void UpCheckProcess(bool isSuccess)
    {
        if (Singleton<TempNetData>.Instance.gameState != GameState.E_Game_Paring)
        {
            return;
        }
        string content = "connect_socket__";
        if (isSuccess)
        { content += "success"; }
        else
        {
            content += "fail";
        }
        Debugger.Log("ChHECKPROCESS----------  " + content);
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, content);
    }

    /// <summary>
    /// The first registration for a key wins; later ones for the same key are ignored.
    /// </summary>
    public void RegisterNetCallBack(string keyName, EventHandler handler)
    {
        if (!m_mapCallbacks.ContainsKey(keyName))
        {
            m_mapCallbacks.Add(keyName, handler);
        }
    }

    public void RemoveRegisterNet(string keyName)
    {
        if (m_mapCallbacks != null)
        {
            if (m_mapCallbacks.ContainsKey(keyName))
            {
                m_mapCallbacks.Remove(keyName);
            }
        }
    }

    /// <summary>
    /// Runs the handler registered under the reply key once, then unregisters it; replies with
    /// unknown keys are ignored.
    /// </summary>
    private bool InvokeNetMsg(NetData netData)
    {
        if (m_mapCallbacks != null)
        {
            if (m_mapCallbacks.ContainsKey(netData._key))
            {
                m_mapCallbacks[netData._key](netData);
                RemoveRegisterNet(netData._key);
            }
        }
        return false;
    }
    /// <summary>
    /// Opens the gate first, then requires BattleManager.initData to succeed. Otherwise it shows a
    /// tip, clears GameValues and returns without running the socket loop.
    /// </summary>
    public void onConnectSocket()
    {
        lock (m_connectLock)
        {
            m_bIsConnectSocekt = true;
        }
        if (!Singleton<BattleManager>.Instance.initData())
        {
            UIManager.showLoading(false);
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("off_server_again"),
                            new Vector3(0, Screen.height / 10f * 2, 0));
            Debugger.Log("BattleManager.Instance.initData fail");
            Singleton<GameValues>.Instance.clear();
            return;
        }
        JsonData wsTaskData = Singleton<TempNetData>.Instance.pairJsonData;
        // The socket URL is base/roomId/entityId, so room 12 and entity 3 give base/12/3. The base
        // is data.websocketUrl from the pairing reply, which is also saved to NetConfig.SocketUrl;
        // without it, the current NetConfig.SocketUrl is used.
        if (wsTaskData != null && ((IDictionary)wsTaskData).Contains("data"))
        {
            JsonData url = wsTaskData["data"];
            string strUrl = string.Empty;
            if (url != null && ((IDictionary)url).Contains("websocketUrl"))
            {
                NetConfig.SocketUrl = url["websocketUrl"].ToString();
                strUrl = NetConfig.SocketUrl + "/"
                    + Singleton<TempNetData>.Instance.roomId.ToString() + "/"
                    + Singleton<TempNetData>.Instance.entityId.ToString();
            }
            else
            {
                strUrl = NetConfig.SocketUrl + "/"
                    + Singleton<TempNetData>.Instance.roomId.ToString() + "/"
                    + Singleton<TempNetData>.Instance.entityId.ToString();
            }
            if (strUrl != string.Empty)
            {
                setWsUrl(NetConfig.SocketName, strUrl);
                runTaskLoop(NetConfig.SocketName);
            }
        }
        else
        {
            Debugger.Log("data url is null");
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("off_server_again"),
                            new Vector3(0, Screen.height / 10f * 2, 0));
            // With no pairing data, the start UI is created only if no UI is on the stack.
            if (UIManager.GetStackTopUIType() == UIType.UI_Null)
            {
                UIManager.CreateUI(UIType.UI_Start);
            }

        }
    }
    /// <summary>
    /// Logs the HTTP loop's queue size through TestManager only when more than 3 tasks are pending.
    /// </summary>
    public void getHttpSize()
    {
        int queueSize = 0;
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null) { m_NetSdkBridge.getTaskLoopQueueSize(NetConfig.HttpName, out queueSize); }
        }
        if (queueSize > 3)
        {
            Singleton<TestManager>.Instance.showLog("queueSize :" + queueSize);
        }
    }

    /// <summary>
    /// Tears down after a kick or lost connection: shows a tip, resets the game, replaces all UI
    /// with the start screen, re-allows sending, zeroes the receive time and quits the socket loop.
    /// </summary>
    public void outPlayer()
    {
        Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("off_server_again"),
                            new Vector3(0, Screen.height / 10f * 2, 0));
        Debugger.Log("netmanager quit player dead outPlayer");
        Singleton<GameValues>.Instance.resetAndPause();
        UIManager.PopAll();
        UIManager.CreateUI(UIType.UI_Start);
        UIManager.showLoading(false);
        Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
        Singleton<TempNetData>.Instance.receiveNetDataTime = 0;
        isStart = false;
        quitTaskLoop(NetConfig.SocketName);
    }

    /// <summary>
    /// Builds HttpUrl + "/arrow/operation?content=" + param JSON + tail and posts it. With a null
    /// param nothing is sent and an empty string is returned.
    /// </summary>
    public string call(NetConfig.HttpTaskType type, JsonObject param, string content, EventHandler handler)
    {
        string url = string.Empty;
        if (param != null)
        {
            url = NetConfig.HttpUrl;
            url += "/arrow/operation?content=";
            url += param.getJsonString();
            url += getHttpTail(type);
            string httpKey = sendHttpTask(NetDll.HTTP_POST, url, content, onHttpCallback);
            RegisterNetCallBack(httpKey, handler);
        }

        return url;
    }

    /// <summary>
    /// For example, type 5, protocol version 2, user 42 and checkout c give
    /// "&amp;key=5&amp;protocolVer=2&amp;user=42&amp;checkout=c".
    /// </summary>
    private string getHttpTail(NetConfig.HttpTaskType type)
    {
        string strTail = string.Format("&key={0}&protocolVer={1}&user={2}&checkout={3}",
            (int)type, NetConfig.httpProtocolVer, Singleton<UserDataManager>.Instance.getUserId(), NetConfig.checkout);
        return strTail;
    }

}
