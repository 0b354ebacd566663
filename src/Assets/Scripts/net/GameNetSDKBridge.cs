/*
 * Drains the queued WebSocket results of one named task loop on each call and turns each result
 * into a callback on that loop's SocketListener. Each task is fetched by id, and its type string
 * picks the callback. Connection errors and closes by the other side may first trigger a reconnect
 * by rerunning the task loop. The reconnect counter and the receive buffer are fields shared by
 * all tasks handled here.
 */
using System.Text;
using UnityEngine;
using LitJson;

public class GameNetSDKBridge : U2NetSDKBridge
{
    /// <summary>
    /// Codes for HTTP methods, numbered 0 for GET through 3 for DELETE.
    /// </summary>
    public const int HTTP_GET = 0;
    public const int HTTP_POST = 1;
    public const int HTTP_PUT = 2;
    public const int HTTP_DELETE = 3;

    /// <summary>
    /// Length of the last data payload copied into m_Buffer.
    /// </summary>
    private int m_nContentLength;
	
	protected override void _updateWs(string taskLoopName)
	{
        SocketListener socketListener = null;
        if(m_SocketListenerMap.ContainsKey(taskLoopName))
            socketListener = m_SocketListenerMap[taskLoopName];
        // With no listener while the loop is active, the method returns before popping anything,
        // so the queued tasks wait for a later call; with no listener and an inactive loop, tasks
        // are still popped but no callback runs.
        if (null==socketListener && U2NetSDKBridge.u2_isTaskLoopActive(taskLoopName))
        {
            Debugger.Log("[u2] no socket listener for '" + taskLoopName + "', and task loop is active.");
            return;
        }

        // 收取 WebSocket 数据
        int nRecvTaskCount = U2NetSDKBridge.u2_getRecvTaskCount(taskLoopName);
		for(int i=0; i < nRecvTaskCount; i++)
		{
			StringBuilder sbTaskId = new StringBuilder(STRINGBUILDER_MAX);  
			U2NetSDKBridge.u2_frontWebSocketRecvTask(taskLoopName, sbTaskId, STRINGBUILDER_MAX);
			
			string sTaskId = sbTaskId.ToString();
			
			StringBuilder sbTaskType = new StringBuilder(STRINGBUILDER_MAX);  
			U2NetSDKBridge.u2_frontWebSocketRecvTask_type(taskLoopName, sTaskId, sbTaskType, STRINGBUILDER_MAX);	
			
			string sTaskType = sbTaskType.ToString();
            if (sTaskType == ("OT_WsOpenRST"))
			{
                if (null != socketListener)
				{
					Debugger.Log("[u2] OT_WsOpenRST");
                    // The listener sees how many reconnect attempts led to this open, and only
                    // then does the counter go back to zero.
                    socketListener.onSocketOpend(taskLoopName, this.m_nWsReconnectCount);     
					this.m_nWsReconnectCount = 0;
				}				
			}
			else if (sTaskType == ("OT_WsConnectErrorRST"))
			{
                if (null != socketListener)
				{
					if (m_nWsReconnectCount < WS_RECONNECT_MAX)
					{
                        // The counter is incremented before the call, so the first attempt passes
                        // 1; once it reaches WS_RECONNECT_MAX, or the listener returns false, the
                        // error callback runs instead.
                        if (socketListener.preSocketTryReconnect(taskLoopName, ("WsConnectError"), ++m_nWsReconnectCount))
						{
							Debugger.Log("[u2] ws reconnect, times = " + m_nWsReconnectCount + ", reason = WsConnectError");
							runTaskLoop(taskLoopName);
							// continue skips the u2_popRecvTask call at the bottom of the loop for
							// this task.
							continue;
						}
					}
					
					Debugger.Log("[u2] OT_WsConnectErrorRST");
                    socketListener.onSocketConnectError(taskLoopName);
					
				}
			}
			else if(sTaskType == ("OT_WsCloseSelfRST"))
			{
                if (null != socketListener)
				{
					Debugger.Log("[u2] OT_WsCloseSelfRST");
                    socketListener.onSocketClosedBySelf(taskLoopName);
				}
				
			}
			else if (sTaskType == ("OT_WsCloseTimeoutRST"))
			{
                if (null != socketListener)
				{
					Debugger.Log("[u2] OT_WsCloseTimeoutRST");
                    socketListener.onSocketClosedByTimeout(taskLoopName);
				}				
			}
			else if (sTaskType == ("OT_WsCloseElseRST"))
			{
                if (null != socketListener)
				{
					
					// The close reason arrives as UTF-8 bytes in the task content.
					int nContentLength = U2NetSDKBridge.u2_frontWebSocketRecvTask_content(taskLoopName, sTaskId, m_Buffer, BUFFER_MAX);
					string sReason = Encoding.UTF8.GetString(m_Buffer, 0, nContentLength);
					if (m_nWsReconnectCount < WS_RECONNECT_MAX)
					{
                        if (socketListener.preSocketTryReconnect(taskLoopName, sReason, ++m_nWsReconnectCount))
						{
							Debugger.Log("[u2] ws reconnect, times = " + m_nWsReconnectCount + ", reason = " + sReason);
							runTaskLoop(taskLoopName);
							continue;
						}
					}
					
					Debugger.Log("[u2] OT_WsCloseElseRST, reason = " + sReason);
                    socketListener.onSocketClosedByElse(taskLoopName, sReason);		
					
				}				
			}
			else if (sTaskType == ("OT_WsOverstockRiseRST"))
			{
                if (null != socketListener)
				{
					Debugger.Log("[u2] OT_WsOverstockRiseRST");
                    socketListener.onSocketOverstockRise(taskLoopName);
				}				
			}
			else if (sTaskType == ("OT_WsOverstockDropRST"))
			{
                if (null != socketListener)
				{
					Debugger.Log("[u2] OT_WsOverstockDropRST");
                    socketListener.onSocketOverstockDrop(taskLoopName);
				}				
			}
			else
			{				
                if (null != socketListener)
				{
					
					// The listener receives the shared m_Buffer, which the next data task
					// overwrites, so it must use or copy the bytes before returning.
					m_nContentLength = U2NetSDKBridge.u2_frontWebSocketRecvTask_content(taskLoopName, sTaskId, m_Buffer, BUFFER_MAX);
					socketListener.onSocketRecieveData(taskLoopName, m_Buffer, m_nContentLength);
				
				}				
			}
			
			U2NetSDKBridge.u2_popRecvTask(taskLoopName);
		}
	}
}
