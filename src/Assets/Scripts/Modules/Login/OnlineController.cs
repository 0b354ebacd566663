/*
 * Keeps an NGUI toggle matched to the online setting: Start presets it from saved data, and
 * onClick copies a changed value into GameValues and saved data.
 */
using UnityEngine;

public class OnlineController : MonoBehaviour {

    private UIToggle m_UIToggle;
	
	// Use this for initialization
	void Start () {
	    m_UIToggle = GetComponent<UIToggle>();
        m_UIToggle.startsActive = Singleton<UserDataManager>.Instance.getOnline();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void onClick()
    {
		if (Singleton<GameValues>.Instance.OnNet == m_UIToggle.value)
		{
			return;
		}
		
        Singleton<GameValues>.Instance.OnNet = m_UIToggle.value;
		Singleton<UserDataManager>.Instance.setOnline(Singleton<GameValues>.Instance.OnNet);
    }
}
