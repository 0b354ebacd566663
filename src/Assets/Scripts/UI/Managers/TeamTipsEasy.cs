/*
 * Shows one short team notice chosen by code (1 empty, 2 error, 3 full, 4 kicked out, 5 dissolve
 * notice, 6 network exception), then pops itself three seconds later.
 */
using UnityEngine;

public class TeamTipsEasy : MonoBehaviour {

	public UILabel Label_Null;
	public UILabel Label_Erro;
	public UILabel Label_Full;
	public UILabel Label_Kickedout;
	public UILabel Label_Jiesan;

	public UILabel Label_NetException;

	// Use this for initialization
	void Start () {
		initLanguage();
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Only the matching label is activated. Any other code shows nothing, but the popup is still
	/// scheduled to close.
	/// </summary>
	public void setTips(int code) {
		switch(code) {
		case 1:
			Label_Null.gameObject.SetActive(true);
			break;
		case 2:
			Label_Erro.gameObject.SetActive(true);
			break;
		case 3:
			Label_Full.gameObject.SetActive(true);
			break;
		case 4:
			Label_Kickedout.gameObject.SetActive(true);
			break;
		case 5:
			Label_Jiesan.gameObject.SetActive(true);
			break;
		case 6:
			Label_NetException.gameObject.SetActive(true);
			break;
		}
		
		// Invoke finds the method by its name string, so renaming destroyme would stop the popup
		// from closing.
		Invoke("destroyme", 3.0f);
	}

	/// <summary>
	/// Runs in Start, so every label is translated regardless of whether setTips is called before
	/// or after it.
	/// </summary>
	void initLanguage() {
		Label_Null.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_null");
		Label_Erro.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_erro");
		Label_Full.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_full");
		Label_Kickedout.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_kickedout");
		Label_Jiesan.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_jiesan");
		Label_NetException.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_netexception");
	}

	void destroyme() {
		UIManager.PopUI(UIType.UI_TeamEasyTips);
	}
}
