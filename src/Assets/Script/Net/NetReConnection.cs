/*
 * Runs a timed reconnect attempt. startReconnet marks the game as reconnecting, asks NetManager to
 * reopen the socket and starts a countdown of outTime seconds. OnUpdate, called each frame, counts
 * it down; on expiry it resets the game, returns to the start UI and records a reconnect failure.
 * onReconnectSuccess or stopReconnet end the countdown before that happens.
 */
using UnityEngine;

/// <summary>
/// 网络重连类
/// </summary>
public class NetReConnection : Singleton<NetReConnection>
{
    /// <summary>
    /// Countdown length in seconds; with 10 and a frame time of 0.02 s, failure is declared after
    /// about 500 frames.
    /// </summary>
    private float outTime = 10;
    private float _currentTime;
    public bool isReconneting = false;
    public NetReConnection()
    {

    }

    //网络断开后的重连操作
   public void  startReconnet()
    {
        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Reconnecting;
        Debugger.Log("-----startReconnet-------");

        Singleton<NetManager>.Instance.onConnectSocket();
        // A repeat call still retries the socket above but does not restart the countdown or show
        // the loading overlay again.
        if (isReconneting)
        {
            return;
        }
        isReconneting = true;
        _currentTime = outTime;
        UIManager.showLoading(true);
    }

    public void stopReconnet()
    {
        isReconneting = false;
    }

    public void OnUpdate()
    {
        if(isReconneting)
        { 
            _currentTime -= Time.deltaTime;
            Debugger.Log("_currentTime ====" + _currentTime);
            if(_currentTime < 0)
            {
                Debugger.Log("quit  重连失败");
                Singleton<GameValues>.Instance.resetAndPause();
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("off_server_again"),
                            new Vector3(0, Screen.height / 10f * 2, 0));
                UIManager.CreateUI(UIType.UI_Start);
                isReconneting = false;
                Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_ReCon_Fail;
                UIManager.showLoading(false);
                Debugger.Log("--------E_Type_ReCon_Fail");
            }
        }
    }

    public void onReconnectSuccess()
    {
        Debugger.Log("--------onReconnectSuccess");
        isReconneting = false;
        Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_None;
        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Game;
        EventDispatcher.instance.InvokeEvent(EventNameList.eEventUIWarningEnd, null);
        UIManager.showLoading(false);
       
    }
}
