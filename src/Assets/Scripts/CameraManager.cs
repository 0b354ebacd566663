/*
 * Follows the player with an orthographic camera and widens its view in two steps. Start records
 * the starting size and derives both zoom targets from it. Update pumps the network manager when
 * online; once a player exists, it places the camera over the player and grows the size toward the
 * target picked by setSniper. setSniper also writes the widened screen size to TempNetData, and
 * resetCamera restores size, state and counter.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class CameraManager : MonoBehaviour {
    // 主机主角的transform
    private Transform transformPlayer = null;
    private ECameraState state = ECameraState.None;

    public  Camera m_camera;

    private float sizeInit;
    private float scale1 = 1.25f;
    private float scale2 = 1.5f;

    private int number = 0;
	
    void Start () {
        sizeInit = m_camera.orthographicSize;
        // The field initialisers are overwritten here with multiples of the starting size: a size
        // of 4 gives targets 5 and 6.
        scale1 = sizeInit * 1.25f;
        scale2 = sizeInit * 1.5f;

        Singleton<NetManager>.Instance.onStart();
    }

	// Update is called once per frame
	void Update () {
        if (Singleton<GameValues>.Instance.OnNet)
        {
            Singleton<NetManager>.Instance.onUpdate();
        }

        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            return;
        }

        if (Singleton<GameValues>.Instance.player == null)
        {
            return;
        }
        // 赋值操作只是为了防止为空时实时再赋值
        if (transformPlayer == null)
        {
            // Unity's == reports a destroyed Transform as null, so a replaced player is picked up
            // again on the next frame.
            transformPlayer = Singleton<GameValues>.Instance.player.transform;
        }
        if (transformPlayer == null)
        {
            // 此时游戏还未开始
            return;
        }

        GetComponent<Transform>().position = new Vector3(transformPlayer.position.x, transform.position.y, transformPlayer.position.z - 2.0f);

        // 变为sniper
        if (state == ECameraState.Change2Sniper && m_camera.orthographicSize < scale1)
        {
            // Grows by one unit per second, so going from 4 to 5 takes about a second, then clamps
            // to the target.
            m_camera.orthographicSize += Time.deltaTime;
            if (m_camera.orthographicSize >= scale1)
            {
                m_camera.orthographicSize = scale1;
            }
        }
        else if (state == ECameraState.Change2Sniper2 && m_camera.orthographicSize < scale2)
        {
            m_camera.orthographicSize += Time.deltaTime;
            if (m_camera.orthographicSize >= scale2)
            {
                m_camera.orthographicSize = scale2;
            }
        }
    }

    IEnumerator createStart()
    {
        yield return null;

        if (UIManager.GetStackTopUIType() == UIType.UI_Null)
        {
            UIManager.showLoading(false);

            Singleton<NetManager>.Instance.stopUpdateWs();

            UIManager.CreateUI(UIType.UI_Start);
        }

        yield return null;
    }

    void FixedUpdate()
    {}

    // 变为sniper
    public void setSniper()
    {

        if (this.number > 2 || this.number < 0)
        {
            this.number = 0;
        }

        // The counter goes 1, 2, 3, then wraps, and the third call changes nothing. The fourth
        // call counts 1 again, but the size only grows, so it stays at the second target until
        // resetCamera.
        this.number++;
        if (this.number == 1)
        {
            this.state = ECameraState.Change2Sniper;
            // Stores the screen size scaled by the zoom ratio: a 1080-pixel width becomes 1350
            // when the ratio is 1.25.
            Singleton<TempNetData>.Instance.width = (int)(Screen.width* scale1 / sizeInit);
            Singleton<TempNetData>.Instance.height = (int)(Screen.height* scale1 / sizeInit);
        }
        else if (this.number == 2)
        {
            this.state = ECameraState.Change2Sniper2;
            Singleton<TempNetData>.Instance.width = (int)(Screen.width * scale2 / sizeInit);
            Singleton<TempNetData>.Instance.height = (int)(Screen.height * scale2 / sizeInit);
        }
    }

    public void resetCamera()
    {
        this.state = ECameraState.None;
        this.m_camera.orthographicSize = this.sizeInit;
        this.number = 0;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debugger.Log("OnApplicationPause");
    }
}
