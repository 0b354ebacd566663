/*
 * Confirmation dialog for team actions. setTips shows the message for a mode (1 dissolve, 2 leave,
 * 3 go home) and records that mode.
 */
using UnityEngine;


public class TeamTipsSelected : MonoBehaviour {

	public UILabel Label_Dissolve;
	public UILabel Label_Leave;
	public UILabel Label_Gohome;
	public UILabel Label_Cancel;
	public UILabel Label_Confirm;

	public UIButton Button_Confirm;
	public UIButton Button_Cancel;

	/// <summary>
	/// Passed back to the callback so one handler can tell which question was answered. It stays 0
	/// if setTips is never called.
	/// </summary>
	private int mode;

	/// <summary>
	/// May be null. The buttons still close the dialog, but nothing is notified.
	/// </summary>
	private ButtonCallback buttonCallback;

	public void setButtonCallback(ButtonCallback cback) {

		buttonCallback = cback;
	}

	// Use this for initialization
	void Start () {
		initLanguage();

		UIEventListener.Get(Button_Confirm.gameObject).onClick = buttonClicked;
		UIEventListener.Get(Button_Cancel.gameObject).onClick = buttonClicked;
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Codes other than 1 to 3 are still stored as the mode, but no message is shown.
	/// </summary>
	public void setTips(int code) {
		mode = code;
		switch(code) {
		case 1:
			Label_Dissolve.gameObject.SetActive(true);
			break;
		case 2:
			Label_Leave.gameObject.SetActive(true);
			break;
		case 3:
			Label_Gohome.gameObject.SetActive(true);
			break;
		}
		
	}

	void initLanguage() {
		Label_Dissolve.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_selected_dissolve");
		Label_Leave.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_selected_leave");
		Label_Gohome.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_selected_gohome");

		Label_Cancel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("button_cancel");
		Label_Confirm.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("button_confirm");
	}

	/// <summary>
	/// Confirm reports 1 and cancel reports 0, always paired with the stored mode. In both cases
	/// the dialog pops itself after the callback returns.
	/// </summary>
	void buttonClicked(GameObject obj) {
		if(obj == Button_Confirm.gameObject) {
			if(buttonCallback != null) {
				buttonCallback(this.mode, 1);
			}

			UIManager.PopUI(UIType.UI_TeamSelectTips);

		} else if(obj == Button_Cancel.gameObject) {
			if(buttonCallback != null) {
				buttonCallback(this.mode, 0);
			}
			
			UIManager.PopUI(UIType.UI_TeamSelectTips);
			
		}
	}
}
