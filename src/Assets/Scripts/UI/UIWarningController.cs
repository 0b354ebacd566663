using UnityEngine;

/// <summary>
/// 文件介绍: 人物头顶上的警示线管理脚本
/// </summary>
public class UIWarningController : MonoBehaviour
{
	void Start () 
    {
        // One end event destroys every warning listening at that moment. OnDestroy unsubscribes so
        // no handler of a destroyed object stays registered.
        EventDispatcher.instance.AddEventListener(EventNameList.eEventUIWarningEnd, onCallBack);
	}

    private void onCallBack(object data)
    {
        Destroy(gameObject);
    }
	
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnDestroy()
    {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventUIWarningEnd, onCallBack);
    }
}
