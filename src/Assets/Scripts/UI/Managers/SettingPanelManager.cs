/*
 * Drives the settings panel: toggle switches for music and sound effects, six language rows, and
 * an animated close. Start wires the click handlers, highlights the row for the current language
 * by sending it through the same handler a click would use, and syncs both toggles to
 * SoundManager. A language click highlights the new row, sets the language in LanguageManager and
 * UserDataManager, refreshes this panel's labels and the start panel's labels, then clears the old
 * row's highlight. Closing reverses two slide-in tweens and pops the panel when the first
 * container's tween finishes.
 */
using UnityEngine;

public class SettingPanelManager : MonoBehaviour {

	public GameObject closeButton;

	public GameObject languageParentNodes;

	public GameObject musicGroup;

	public GameObject soundGroup;

	public GameObject languageTile;

	/// <summary>
	/// The row currently shown as selected. selectLanguageCallback compares against it by name and
	/// restores its unselected look before replacing it. If the scene sets it to the row for the
	/// current language, the call from Start returns early and that row keeps its look from the
	/// scene.
	/// </summary>
	public GameObject defaultLanguageNode;

	/// <summary>
	/// Each toggle is expected to carry a UISprite tinted by state and a child named "button" that
	/// slides left or right as the knob.
	/// </summary>
	public GameObject musicButton;
	public GameObject soundButton;
	// Use this for initialization
	void Start () {
		// Three buttons are dereferenced here without the null checks used for the language rows
		// and toggles below, so they must be assigned in the scene.
		UIEventListener.Get(closeButton.gameObject).onClick = ButtonClose;

		UIEventListener.Get(musicButton.gameObject).onClick = MusicControllButtonCallBack;
		UIEventListener.Get(soundButton.gameObject).onClick = SoundEffectControllerButtonCallBack;

		if(languageParentNodes) {
			// Rows must be named "language1" to "language6". FindChild returning null for a
			// missing row would throw on .gameObject.
			for(int i=0; i<6;i++) {
					
				GameObject target =  languageParentNodes.transform.FindChild("language" + (i+1)).gameObject;
				UIEventListener.Get(target).onClick = selectLanguageCallback;
			}
		} else {
			Debugger.Log("languageParentNodes : is null");
		}

		// Row numbers match the mapping in selectLanguageCallback (1 English, 2 Portuguese, 3
		// Spanish, 4 Russian, 5 Simplified Chinese, 6 Traditional Chinese). Going through the
		// click handler also plays the click sound and stores the language again. Any other
		// language leaves no row highlighted here.
		if(Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.ChineseSimplified) {

			var obj = languageParentNodes.transform.FindChild("language" + 5).gameObject;
			selectLanguageCallback(obj);

		} else if(Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.English) {

			var obj = languageParentNodes.transform.FindChild("language" + 1).gameObject;
			selectLanguageCallback(obj);
		} else if(Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.Portuguese) {

			var obj = languageParentNodes.transform.FindChild("language" + 2).gameObject;
			selectLanguageCallback(obj);
		} else if(Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.Spanish) {

			var obj = languageParentNodes.transform.FindChild("language" + 3).gameObject;
			selectLanguageCallback(obj);
		} else if(Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.Russian) {

			var obj = languageParentNodes.transform.FindChild("language" + 4).gameObject;
			selectLanguageCallback(obj);
		} else if(Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.ChineseTraditional) {

			var obj = languageParentNodes.transform.FindChild("language" + 6).gameObject;
			selectLanguageCallback(obj);
		}

		// Draws the toggles from the stored settings without changing them, unlike the click
		// callbacks, which toggle first.
		if(musicButton) {
			updateMusicControllButtonState(musicButton);
		}

		if(soundButton) {
			updateSoundControllButtonState(soundButton);
		}
	}

	/// <summary>
	/// Rewrites the sound, music and language heading labels from their text IDs. It must run after
	/// the new language is set so the lookups return the new text.
	/// </summary>
	void updateLanguage() {

		if(Singleton<SoundManager>.Instance.getSound()) {
			soundGroup.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("sound");
		} else {
			soundGroup.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("sound");
		}

		if(Singleton<SoundManager>.Instance.getMusic()) {
			musicGroup.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("music");
		} else {
			musicGroup.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("music");
		}

		languageTile.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("language");
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void selectLanguageCallback(GameObject obj) {
		Debugger.Log("press Button " + obj.name);
		Singleton<AudioManager>.Instance.playButton();
		// A click on the row already selected does nothing beyond the click sound.
		if( defaultLanguageNode.name == obj.name) {
			return;
		}

		Transform bg_white = obj.transform.FindChild("bg_white");
		Transform bg_red = obj.transform.FindChild("bg_red");
		// A row missing either background child is ignored completely. The language stays the same
		// and defaultLanguageNode is not replaced.
		if(bg_white!=null && bg_red != null) {

			Transform redBg = obj.transform.FindChild("bg_red");
			if(redBg) {
				redBg.gameObject.SetActive(true);
			}

			Transform whiteBg = obj.transform.FindChild("bg_white");
			if(whiteBg) {
				whiteBg.gameObject.SetActive(false);
			}

			UILabel label = obj.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
			if(label) {
				// Selected rows show the red background with dark grey text. Unselected rows go
				// back to the white background with white text below.
				label.color = new Color(91.0f/255.0f, 93.0f/255.0f, 96.0f/255.0f);
			}
						

			// Names outside language1 to language6 still receive the highlight and become the
			// selected row, but the language is left as it was.
			if(obj.name == "language1") {
				
				Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.English);
				Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.English);

			} else if(obj.name == "language2") {
				Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.Portuguese);
				Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.Portuguese);
			} else if(obj.name == "language3") {
				Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.Spanish);
				Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.Spanish);
			} else if(obj.name == "language4") {
				Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.Russian);
				Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.Russian);
			} else if(obj.name == "language5") {
				Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.ChineseSimplified);
				Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.ChineseSimplified);
			} else if(obj.name == "language6") {
				Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.ChineseTraditional);
				Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.ChineseTraditional);
			}

			// Refreshes this panel first, then the start panel if it is open, so both show the
			// newly set language.
			updateLanguage();
			StartUIUpdateLanguage();

			// Restores the previous row's unselected look only when it also has both backgrounds.
			Transform defaultWhiteBg = defaultLanguageNode.transform.FindChild("bg_white");
			Transform defaultRedBg = defaultLanguageNode.transform.FindChild("bg_red");
			if(defaultWhiteBg!=null && defaultRedBg != null) {

				Transform redBg2 = defaultLanguageNode.transform.FindChild("bg_red");
				if(redBg2) {
					redBg2.gameObject.SetActive(false);
				}

				UILabel label2 = defaultLanguageNode.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
				if(label2) {
					label2.color = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
				}

				Transform whiteBg2 = defaultLanguageNode.transform.FindChild("bg_white");
				if(whiteBg2) {
					whiteBg2.gameObject.SetActive(true);
				}
			}

			// Stored after the old row is cleared, so the next click compares against and resets
			// this row.
			defaultLanguageNode = obj;

		}

	}

	/// <summary>
	/// Flips the stored setting first, then redraws the switch from the new value read back by
	/// updateSoundControllButtonState.
	/// </summary>
	public void SoundEffectControllerButtonCallBack(GameObject obj) {

		if(obj!=null) {
			Singleton<AudioManager>.Instance.playButton();

			Singleton<SoundManager>.Instance.changeSound();

			updateSoundControllButtonState(obj);
		}
	}

	/// <summary>
	/// The state is read from SoundManager, not passed in. Without a UISprite on obj, neither
	/// branch runs and nothing changes.
	/// </summary>
	public void updateSoundControllButtonState(GameObject obj) {

		var sprite = obj.GetComponent<UISprite>();
		if(sprite && Singleton<SoundManager>.Instance.getSound()) {

			Transform target = obj.transform.FindChild("button").transform;
			if(target) {
				// Only the knob's x changes, to +25 when on and -25 when off. y and z are kept.
				target.localPosition = new Vector3(25.0f, target.localPosition.y, target.localPosition.z);
			}
			sprite.color = new Color(96.0f/255.0f, 156.0f/255.0f, 1.0f);

		} else if(sprite && !Singleton<SoundManager>.Instance.getSound()) {

			Transform target = obj.transform.FindChild("button").transform;
			if(target) {
				target.localPosition = new Vector3(-25.0f, target.localPosition.y, target.localPosition.z);
			}
			sprite.color = new Color(196.0f/255.0f, 201.0f/255.0f, 211.0f/255.0f);

		}
	}

	/// <summary>
	/// Same flow as the sound toggle, but it flips and reads the music setting.
	/// </summary>
	public void MusicControllButtonCallBack(GameObject obj) {

		if(obj!=null) {
			Singleton<AudioManager>.Instance.playButton();
			Singleton<SoundManager>.Instance.changeMusic();
			updateMusicControllButtonState(obj);
		}
	}


	public void updateMusicControllButtonState(GameObject obj) {

		var sprite = obj.GetComponent<UISprite>();
		if(sprite && Singleton<SoundManager>.Instance.getMusic()) {

			Transform target = obj.transform.FindChild("button").transform;
			if(target) {
				target.localPosition = new Vector3(25.0f, target.localPosition.y, target.localPosition.z);
			}
			// The "on" tint for music is a darker blue than the sound toggle's. The "off" grey is
			// the same for both.
			sprite.color = new Color(57.0f/255.0f, 110.0f/255.0f, 225.0f/255.0f);

		} else if(sprite && !Singleton<SoundManager>.Instance.getMusic()) {

			Transform target = obj.transform.FindChild("button").transform;
			if(target) {
				target.localPosition = new Vector3(-25.0f, target.localPosition.y, target.localPosition.z);
			}
			sprite.color = new Color(196.0f/255.0f, 201.0f/255.0f, 211.0f/255.0f);

		}
	}

	/// <summary>
	/// Hides the clicked close button at once, so it cannot be pressed again while the panel slides
	/// out.
	/// </summary>
	public void ButtonClose(GameObject obj) {

		if(obj) {
			obj.SetActive(false);
		}

		Singleton<AudioManager>.Instance.playButton();

		// Container 1 is set to a 0.15 s delay plus 0.15 s duration, so it ends at 0.3 s, later
		// than container 2 at 0.05 + 0.2 = 0.25 s. The pop therefore hangs off the tween that
		// finishes last.
		TweenPosition moveTween1 = gameObject.transform.FindChild("moveContainer1").GetComponent<TweenPosition>();
		if(moveTween1) {
			moveTween1.duration = 0.15f;
			moveTween1.delay = 0.15f;
			moveTween1.PlayReverse();
			moveTween1.style = UITweener.Style.Once;
			// When the slide-out ends, the panel is popped and the start panel's text is refreshed
			// again.
			EventDelegate.Callback calllback = ()=> {
				Debugger.Log("move finished");
				UIManager.PopUI();
				StartUIUpdateLanguage();
			};
			EventDelegate.Add(moveTween1.onFinished, calllback);
		} 	

		TweenPosition moveTween2 = gameObject.transform.FindChild("moveContainer2").GetComponent<TweenPosition>();
		if(moveTween2) {
			moveTween2.duration = 0.2f;
			moveTween2.delay = 0.05f;
			moveTween2.style = UITweener.Style.Once;

			moveTween2.PlayReverse();
		}


	}

	/// <summary>
	/// Does nothing when the start UI is not open or has no LoginPanelManager.
	/// </summary>
	void StartUIUpdateLanguage() {
		GameObject startPanelUI = UIManager.GetUI(UIType.UI_Start);
		if(startPanelUI) {
			LoginPanelManager loginPanelManager = startPanelUI.GetComponent<LoginPanelManager>();
			if(loginPanelManager) {
				loginPanelManager.updateLanguage();
			}
		}
	}

}
