/*
 * Wraps the native u2netsdk library so the game can run named task loops that carry HTTP requests
 * and WebSocket traffic. The single bridge instance calls start once, then creates and runs loops
 * by name and posts work into them. Native code queues the results, and updatehttp and updateweb
 * drain each loop's receive queue on the caller's thread. HTTP results are matched back to
 * callbacks by the task GUID that the native post returned. WebSocket events are dispatched by
 * their type string to the SocketListener registered for that loop. The manager state gates the
 * update and lifecycle methods, so they do nothing before u2_init or after u2_destroy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Result of one HTTP task as handed to its callback. On success aContent and nContentLen are set,
/// on failure szErrorStr is set, and lResultCode is read in both cases.
/// </summary>
public class HttpResponse
{
    public bool bSuc;
    public long lResultCode;
    /// <summary>
    /// Points at the bridge's shared m_httpBuffer rather than a copy. Only the first nContentLen
    /// bytes belong to this response, and the next successful response read by _updateHttp
    /// overwrites them.
    /// </summary>
    public byte[] aContent;
    public int nContentLen;

    public string szReqTaskGuid = string.Empty;
    public string szErrorStr = string.Empty;
}

public class U2NetSDKBridge
{
    private const string dllFileName = "u2netsdk";

    /// http task
    public static string ActiveHttpTaskLoop = "OT_ActiveHttpTaskLoop";
    /// <summary>
    /// These two strings are the only loop types _checkTaskLoopType accepts. createTaskLoop also
    /// passes them unchanged to u2_createTaskLoop as the native type.
    /// </summary>
    public static string BridgeWsTaskLoop = "OT_BridgeWsTaskLoop";

    /// <summary>
    /// Values passed as httpType to u2_postHttpTask and u2_postImmediateHttpTask.
    /// </summary>
    public const int HTTP_GET = 0;
    public const int HTTP_POST = 1;
    public const int HTTP_PUT = 2;
    public const int HTTP_DELETE = 3;
    public enum eTaskLoopType
    {
        TaskLoopType_Unknown = 0,
        TaskLoopType_Http = 1,
        TaskLoopType_WebSocket = 2,
        TaskLoopType_Socket = 3,
    }
    /// <summary>
    /// Maps each loop name created through createTaskLoop to its type. The update methods choose
    /// which loops to drain from this map, so a loop that is not recorded here is never polled.
    /// </summary>
    protected Dictionary<string, eTaskLoopType> m_TaskLoopMap = new Dictionary<string, eTaskLoopType>();

    /// <summary>
    /// Pending HTTP callbacks keyed by the task GUID a post returned; _invokeHttpCallback removes
    /// an entry when its response is dispatched.
    /// </summary>
    protected Dictionary<string, HttpCallback> m_CallbackMap = new Dictionary<string, HttpCallback>();
    /// <summary>
    /// Capacity of both byte receive buffers; it is passed as the length limit on every content
    /// read.
    /// </summary>
    protected static int BUFFER_MAX = 65536;
    /// <summary>
    /// Capacity of every StringBuilder out-parameter, used for GUIDs, event type names and error
    /// strings.
    /// </summary>
    protected static int STRINGBUILDER_MAX = 4096;
    protected byte[] m_httpBuffer = new byte[BUFFER_MAX];
    /// <summary>
    /// WebSocket receive buffer, reused for every message and close reason and passed directly to
    /// the listener.
    /// </summary>
    protected byte[] m_Buffer = new byte[BUFFER_MAX];


    protected Dictionary<string, SocketListener> m_SocketListenerMap = new Dictionary<string, SocketListener>();
    /// <summary>
    /// Number of automatic reconnect attempts allowed before a connect error or close is reported
    /// to the listener.
    /// </summary>
    protected int WS_RECONNECT_MAX = 1;

    public bool isInWebScoket;


    // 全局生命周期
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_init(string gameName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_destroy();
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_pause();
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_resume();

    // 消息循环
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_createTaskLoop(string type, string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_runTaskLoop(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_quitTaskLoop(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_destroyTaskLoop(string taskLoopName);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_pauseTaskLoop(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_resumeTaskLoop(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_getTaskLoopQueueSize(string taskLoopName, out int queueSize);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_clearTaskLoopQueue(string taskLoopName);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern bool u2_isTaskLoopActive(string taskLoopName);

    /// http task
    // 请求推送
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_postHttpTask(string taskLoopName, int httpType, string url, string content, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_postImmediateHttpTask(string taskLoopName, int httpType, string url, string content, StringBuilder outbuffer, int len);
    // 请求获取
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontHttpRecvTask(string taskLoopName, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern bool u2_frontHttpRecvTask_success(string taskLoopName, string taskGuid);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern long u2_frontHttpRecvTask_resultCode(string taskLoopName, string taskGuid);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontHttpRecvTask_error(string taskLoopName, string taskGuid, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontHttpRecvTask_content(string taskLoopName, string taskGuid, byte[] outbuffer, int len);

    /// websocket task
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_setWebSocketUrl(string taskLoopName, string url);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_postWebSocketTask(string taskLoopName, string content, bool isBinary);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontWebSocketRecvTask(string taskLoopName, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontWebSocketRecvTask_type(string taskLoopName, string taskGuid, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontWebSocketRecvTask_content(string taskLoopName, string taskGuid, byte[] outbuffer, int len);

    /// queue
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_popRecvTask(string taskLoopName);    // clear current front task.
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_getRecvTaskCount(string taskLoopName);

    /// network check / speed check
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_networkCheck(string delayServerUrl, string reportServerUrl, string reportToken);

    // stat.
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_createStatPrototype(string type, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_addStatPrototypeItem(string guid, string key);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_createStat(string type, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_addStatItem(string guid, string key, string value);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_reportStat(string guid);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_reportDirectly(string table, string data);

    protected enum eManagerState
    {
        MgrState_Uninited = 0,
        MgrState_Inited,
        MgrState_WillDestroy,
    }
    /// <summary>
    /// Starts as MgrState_Uninited, the default enum value. start moves it to Inited and
    /// onApplicationQuit moves it back.
    /// </summary>
    protected eManagerState m_eMgrState;

    /// <summary>
    /// Counts reconnect attempts since the last successful open. One field is shared by all
    /// WebSocket loops, and it is reset to 0 when a loop reports OT_WsOpenRST.
    /// </summary>
    protected int m_nWsReconnectCount;

    /// <summary>
    /// Makes this object the single static bridge. A second construction asserts and leaves
    /// s_NetSdkBridge pointing at the first instance.
    /// </summary>
    public U2NetSDKBridge()
    {
        if (null == s_NetSdkBridge)
        {
            s_NetSdkBridge = this;
        }
        else
        {
            Debugger.Assert(false);
            onApplicationQuit();
        }
    }

    private static U2NetSDKBridge s_NetSdkBridge;

    /// <summary>
    /// Initialises the native library only from the Uninited state, so repeat calls are ignored;
    /// the u2_init return code is not checked.
    /// </summary>
    public void start(string gameName)
    {
		if (m_eMgrState == eManagerState.MgrState_Uninited)
        {
            u2_init(gameName);
            m_eMgrState = eManagerState.MgrState_Inited;
        }
    }

    /// <summary>
    /// Per-frame pump that drains every HTTP loop in m_TaskLoopMap. Callbacks run inside this
    /// enumeration, so one that creates or destroys a loop makes the next MoveNext throw
    /// InvalidOperationException.
    /// </summary>
    public void updatehttp()
    {
        if (eManagerState.MgrState_Inited != m_eMgrState)
        {
            return;
        }
        Dictionary<string, eTaskLoopType>.Enumerator iter = m_TaskLoopMap.GetEnumerator();
        while (iter.MoveNext())
        {
            if (eTaskLoopType.TaskLoopType_Http == iter.Current.Value)
            {
                _updateHttp(iter.Current.Key);
            }
        }
        iter.Dispose();
    }

    /// <summary>
    /// Per-frame pump for WebSocket loops with the same enumeration rule; listener callbacks run
    /// inside it.
    /// </summary>
    public void updateweb()
    {
        if (eManagerState.MgrState_Inited != m_eMgrState)
        {
            return;
        }
        Dictionary<string, eTaskLoopType>.Enumerator iter = m_TaskLoopMap.GetEnumerator();
        while (iter.MoveNext())
        {
            if (eTaskLoopType.TaskLoopType_WebSocket == iter.Current.Value)
            {
                _updateWs(iter.Current.Key);
            }
        }
        iter.Dispose();
    }

    /// <summary>
    /// Acts only when Inited. It destroys the native library and clears s_NetSdkBridge so another
    /// bridge can be constructed. The loop, callback and listener maps are left unchanged.
    /// </summary>
    public void onApplicationQuit()
    {
        if (m_eMgrState == eManagerState.MgrState_Inited)
        {
            u2_destroy();
            m_eMgrState = eManagerState.MgrState_Uninited;
            s_NetSdkBridge = null;
        }
    }

    /// <summary>
    /// Forwards app pause and resume to the native library only while Inited.
    /// </summary>
    public void onApplicationPause(bool isPause)
    {
        if (m_eMgrState != eManagerState.MgrState_Inited)
        {
            return;
        }
        if (isPause)
        {
            u2_pause();
        }
        else
        {
            u2_resume();
        }
    }

    public void onApplicationFocus(bool isPause)
    {
        if (m_eMgrState != eManagerState.MgrState_Inited)
        {
            return;
        }
    }

    /// <summary>
    /// Exact, case-sensitive comparison against the two loop constants; any other string gives
    /// Unknown. A null argument throws NullReferenceException at Equals.
    /// </summary>
    protected eTaskLoopType _checkTaskLoopType(string taskLoopType)
    {
        if (taskLoopType.Equals(ActiveHttpTaskLoop))
        {
            return eTaskLoopType.TaskLoopType_Http;
        }

        if (taskLoopType.Equals(BridgeWsTaskLoop))
        {
            return eTaskLoopType.TaskLoopType_WebSocket;
        }

        return eTaskLoopType.TaskLoopType_Unknown;
    }

    /// <summary>
    /// A name already in the map returns before the type check, so the first type registered for a
    /// name is kept. An unknown type is logged and no native loop is made. The native return code
    /// is ignored, and the name is recorded whatever it was.
    /// </summary>
    public void createTaskLoop(string taskLoopType, string taskLoopName)
    {
        if (m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            return;
        }
        eTaskLoopType realType = _checkTaskLoopType(taskLoopType);
        if (eTaskLoopType.TaskLoopType_Unknown == realType)
        {
            Debugger.Log("[u2] unknown task loop type.");
            return;
        }
        u2_createTaskLoop(taskLoopType, taskLoopName);
        
        m_TaskLoopMap.Add(taskLoopName, realType);
    }

    /// <summary>
    /// Only loops recorded by createTaskLoop are destroyed. Removing the entry stops the update
    /// methods from polling the loop.
    /// </summary>
    public void destroyTaskLoop(string taskLoopName)
    {
        if (!m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            return;
        }
        u2_destroyTaskLoop(taskLoopName);
        m_TaskLoopMap.Remove(taskLoopName);
    }

    /// <summary>
    /// Like quit, pause and resume below, this ignores names not in m_TaskLoopMap. _updateWs also
    /// calls it to reconnect a WebSocket loop.
    /// </summary>
    public void runTaskLoop(string taskLoopName)
    {
        if (!m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            return;
        }
		u2_runTaskLoop (taskLoopName);
    }

	public void quitTaskLoop(string taskLoopName)
	{
        Debugger.Log("u2 quit");
        if (!m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            return;
        }
		u2_quitTaskLoop (taskLoopName);
    }

    public void pauseTaskLoop(string taskLoopName)
    {
        Debugger.Log("u2 post");
        if (!m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            return;
        }
        u2_pauseTaskLoop(taskLoopName);
	}

    public void resumeTaskLoop(string taskLoopName)
    {
        Debugger.Log("u2 resume");
        if (!m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            return;
        }
        u2_resumeTaskLoop(taskLoopName);
    }

    /// <summary>
    /// Leaves queueSize at 0 for a loop that was never created here.
    /// </summary>
    public void getTaskLoopQueueSize(string taskLoopName, out int queueSize)
    {
        queueSize = 0;
        if (!m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            return;
        }
        u2_getTaskLoopQueueSize(taskLoopName, out queueSize);
    }

    /// <summary>
    /// Activity is checked by the native library, not by m_TaskLoopMap. An inactive loop returns an
    /// empty GUID and registers no callback. Otherwise the GUID is whatever native code wrote into
    /// sb, and the callback is stored under it.
    /// </summary>
    public string postHttpTask(string taskLoopName, int httpReqType, string url, string content, HttpCallback callback)
    {
        if (!u2_isTaskLoopActive(taskLoopName))
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder(STRINGBUILDER_MAX);
        u2_postHttpTask(taskLoopName, httpReqType, url, content, sb, STRINGBUILDER_MAX);
        string reqTaskGuid = sb.ToString();
        _registerHttpCallback(reqTaskGuid, callback);
        return reqTaskGuid;
    }

    /// <summary>
    /// Same flow as postHttpTask but through the native immediate post; responses arrive through
    /// the same _updateHttp path.
    /// </summary>
    public string postImmediateHttpTask(string taskLoopName, int httpReqType, string url, string content, HttpCallback callback)
    {
        if (!u2_isTaskLoopActive(taskLoopName))
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder(STRINGBUILDER_MAX);
        u2_postImmediateHttpTask(taskLoopName, httpReqType, url, content, sb, STRINGBUILDER_MAX);
        string reqTaskGuid = sb.ToString();
        _registerHttpCallback(reqTaskGuid, callback);
        return reqTaskGuid;
    }

    /// <summary>
    /// No GUID or callback is kept; any replies reach the loop's SocketListener through _updateWs.
    /// </summary>
    public void postWsTask(string taskLoopName, string content, bool isBinary)
    {
        if (!u2_isTaskLoopActive(taskLoopName))
        {
            return;
        }
        u2_postWebSocketTask(taskLoopName, content, isBinary);
    }

    /// <summary>
    /// Passed straight to native code, with no check against m_TaskLoopMap or loop activity.
    /// </summary>
    public void setWsUrl(string taskLoopName, string url)
    {
        u2_setWebSocketUrl(taskLoopName, url);
    }

    /// <summary>
    /// The first listener for a loop name wins; a later call for the same name is logged and
    /// ignored.
    /// </summary>
    public void setWsCallBackListener(string taskLoopName, SocketListener listener)
    {
        if (m_SocketListenerMap.ContainsKey(taskLoopName))
        {
            Debugger.Log("[u2] Socket listener of '" + taskLoopName + "' already exists.");
            return;
        }
        m_SocketListenerMap.Add(taskLoopName, listener);
    }

    /// <summary>
    /// The count is read once, so tasks that arrive during the loop wait for the next call. Each
    /// pass reads the front task's GUID, fills an HttpResponse from the success or error accessors,
    /// pops the task and dispatches it.
    /// </summary>
    protected virtual void _updateHttp(string taskLoopName)
    {
		int recvCount = u2_getRecvTaskCount(taskLoopName);
		for (int i = 0; i < recvCount; i++)
        {
            HttpResponse sResp = new HttpResponse();
            StringBuilder sb = new StringBuilder(STRINGBUILDER_MAX);
            int bufferLen = u2_frontHttpRecvTask(taskLoopName, sb, STRINGBUILDER_MAX);
            string reqTaskGuid = sb.ToString();


            if (u2_frontHttpRecvTask_success(taskLoopName, reqTaskGuid))
            {
                sResp.bSuc = true;
                sResp.szReqTaskGuid = reqTaskGuid;
                // Content is copied into the shared m_httpBuffer, limited to BUFFER_MAX, and the
                // returned length is kept as nContentLen.
                int contentLen = u2_frontHttpRecvTask_content(taskLoopName, reqTaskGuid, m_httpBuffer, BUFFER_MAX);
                sResp.aContent = m_httpBuffer;
                sResp.nContentLen = contentLen;
                sResp.lResultCode = u2_frontHttpRecvTask_resultCode(taskLoopName, reqTaskGuid);
            }
            else
            {
                sResp.bSuc = false;
                sResp.szReqTaskGuid = reqTaskGuid;
                sResp.lResultCode = u2_frontHttpRecvTask_resultCode(taskLoopName, reqTaskGuid);
                StringBuilder sbErr = new StringBuilder(STRINGBUILDER_MAX);
                int errLen = u2_frontHttpRecvTask_error(taskLoopName, reqTaskGuid, sbErr, STRINGBUILDER_MAX);
                sResp.szErrorStr = sbErr.ToString();
            }
            // The pop happens before the callback, so a callback that throws does not leave the
            // task at the front to be delivered again.
            u2_popRecvTask(taskLoopName);
            _invokeHttpCallback(sResp);
        }

    }

    /// <summary>
    /// Without a listener, an active loop keeps its queue for a later call. An inactive loop is
    /// still drained, and its events are popped without being dispatched.
    /// </summary>
    protected virtual void _updateWs(string taskLoopName)
    {
        SocketListener listener = null;
        if (m_SocketListenerMap.ContainsKey(taskLoopName))
        {
            listener = m_SocketListenerMap[taskLoopName];
        }
        if (null == listener)
        {
            if (u2_isTaskLoopActive(taskLoopName))
            {
                Debugger.Log("[u2] no socket listener for '" + taskLoopName + "', and task loop is active.");
                return;
            }
        }
        // The count is read once per call, as in _updateHttp.
        int recvCount = u2_getRecvTaskCount(taskLoopName);
        for (int i = 0; i < recvCount; i++)
        {
            StringBuilder sbGuid = new StringBuilder(STRINGBUILDER_MAX);
            u2_frontWebSocketRecvTask(taskLoopName, sbGuid, STRINGBUILDER_MAX);
            string taskGuid = sbGuid.ToString();
            StringBuilder sbType = new StringBuilder(STRINGBUILDER_MAX);
            u2_frontWebSocketRecvTask_type(taskLoopName, taskGuid, sbType, STRINGBUILDER_MAX);
            string taskType = sbType.ToString();
            // Each known type string selects a listener event; any other type is treated as a data
            // message below.
            if (taskType == "OT_WsOpenRST")
            {
                if (null != listener)
                {
                    Debugger.Log("[u2] OT_WsOpenRST");
                    // The listener receives the number of reconnect attempts that led to this
                    // open, and then the counter is reset.
                    listener.onSocketOpend(taskLoopName, m_nWsReconnectCount);
					m_nWsReconnectCount = 0;
                }
            }
            else if (taskType == "OT_WsConnectErrorRST")
            {
                if (null != listener)
                {
                    bool isReconnecting = false;
                    // With WS_RECONNECT_MAX 1: a count of 0 becomes 1, and if the listener agrees
                    // the loop is rerun. The next connect error sees 1 < 1 fail and reports
                    // onSocketConnectError.
                    if (m_nWsReconnectCount < WS_RECONNECT_MAX)
                    {
                        // The pre-increment raises the count before the listener is asked, and it
                        // stays raised even if the listener declines.
                        if (listener.preSocketTryReconnect(taskLoopName, "WsConnectError", ++m_nWsReconnectCount))
                        {
                            Debugger.Log("[u2] ws reconnect, times = " + m_nWsReconnectCount + ", reason = WsConnectError");
                            // Reruns the loop; the result of the attempt arrives later as a new
                            // event on this queue.
                            runTaskLoop(taskLoopName);
                            isReconnecting = true;
                        }
                    }
                    if (!isReconnecting)
                    {
                        Debugger.Log("[u2] OT_WsConnectErrorRST");
                        listener.onSocketConnectError(taskLoopName);
                    }
                }
            }
            else if (taskType == "OT_WsCloseSelfRST")
            {
                if (null != listener)
                {
                    Debugger.Log("[u2] OT_WsCloseSelfRST");
                    listener.onSocketClosedBySelf(taskLoopName);
                }
            }
            else if (taskType == "OT_WsCloseTimeoutRST")
            {
                if (null != listener)
                {
                    Debugger.Log("[u2] OT_WsCloseTimeoutRST");
                    listener.onSocketClosedByTimeout(taskLoopName);
                }
            }
            else if (taskType == "OT_WsCloseElseRST")
            {
                if (null != listener)
                {
                    // The close reason is the message content, decoded as UTF-8 from the first
                    // dataLen bytes.
                    int dataLen = u2_frontWebSocketRecvTask_content(taskLoopName, taskGuid, m_Buffer, BUFFER_MAX);
                    string errStr = Encoding.UTF8.GetString(m_Buffer, 0, dataLen);
                    bool isReconnecting = false;
                    // Same reconnect budget and counter as the connect-error branch, with the
                    // decoded reason passed to the listener.
                    if (m_nWsReconnectCount < WS_RECONNECT_MAX)
                    {
                        if (listener.preSocketTryReconnect(taskLoopName, errStr, ++m_nWsReconnectCount))
                        {
                            Debugger.Log("[u2] ws reconnect, times = " + m_nWsReconnectCount + ", reason = " + errStr);
                            runTaskLoop(taskLoopName);
                            isReconnecting = true;
                        }
                    }
                    if (!isReconnecting)
                    {
                        Debugger.Log("[u2] OT_WsCloseElseRST, reason = " + errStr);
                        listener.onSocketClosedByElse(taskLoopName, errStr);
                    }
                }
            }
            else if (taskType == "OT_WsOverstockRiseRST")
            {
                if (null != listener)
                {
                    Debugger.Log("[u2] OT_WsOverstockRiseRST");
                    listener.onSocketOverstockRise(taskLoopName);
                }
            }
            else if (taskType == "OT_WsOverstockDropRST")
            {
                if (null != listener)
                {
                    Debugger.Log("[u2] OT_WsOverstockDropRST");
                    listener.onSocketOverstockDrop(taskLoopName);
                }
            }
            else
            {
                // Payload messages go to the listener as the shared m_Buffer plus a length; the
                // bytes are overwritten by the next message read.
                if (null != listener)
                {
                    int dataLen = u2_frontWebSocketRecvTask_content(taskLoopName, taskGuid, m_Buffer, BUFFER_MAX);
                    listener.onSocketRecieveData(taskLoopName, m_Buffer, dataLen);
                }
            }
            // The task is popped whether or not a listener handled it.
            u2_popRecvTask(taskLoopName);
        }
    }

    /// <summary>
    /// A duplicate GUID is logged and keeps the first callback; the new one is dropped.
    /// </summary>
    protected void _registerHttpCallback(string reqTaskGuid, HttpCallback callback)
    {
        if (m_CallbackMap.ContainsKey(reqTaskGuid))
        {
            Debugger.Log("[u2] duplication http task id = " + reqTaskGuid);
            return;
        }
        m_CallbackMap.Add(reqTaskGuid, callback);
    }

    protected void _removeHttpCallback(string reqTaskGuid)
    {
        if (m_CallbackMap.ContainsKey(reqTaskGuid))
        {
            m_CallbackMap.Remove(reqTaskGuid);
        }
    }

    /// <summary>
    /// Responses whose GUID has no entry are dropped silently. The entry is removed before
    /// invoking, so each callback runs at most once and may post new tasks. A stored null callback
    /// is only logged.
    /// </summary>
    protected void _invokeHttpCallback(HttpResponse resp)
    {
        if (m_CallbackMap.ContainsKey(resp.szReqTaskGuid))
        {
            HttpCallback callback = m_CallbackMap[resp.szReqTaskGuid];
            _removeHttpCallback(resp.szReqTaskGuid);
            if (null == callback)
            {
                Debugger.Log("[u2] no http callback, req task guid = " + resp.szReqTaskGuid);
            }
            else
            {
                callback.Invoke(resp);
            }
        }
    }
    
}
