/*
 * Runs the start screen. Start reads the saved nickname, arena, skin, scores and localized texts
 * into the NGUI widgets and gathers the four arena backgrounds and icons. It then calls initUI to
 * set score visibility, the arena arrows and the lock panel. The button handlers start an online
 * game (register request), an offline game, team creation, settings, rating or skin choice. The
 * arena arrows move arenaIndex within 1..4, save it through setArenaType and redraw through
 * updateUILockState and showBgByIndex. Update polls the gold count and the chosen skin every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginPanelManager : MonoBehaviour {

	public GameObject logo;
	public UIPanel loginPanel;
	public UILabel currentScore;
	public UILabel bestScore;
	public UIInput inputItem;
	public UILabel inputLabel;
	public UIButton startButton;
	public UIButton offlineButton;
	public UIButton settingButton;
	public UIButton rateButton;
	public UIButton testButton;
	public UIButton chooseSkinButton;
    public UIButton SkinButton;
	public UIPlayTween panelInAnim;
	public UILabel collectPercent;
	
	public GameObject testObj;

    public GameObject unlockobj;
    public GameObject lockobj;
    public UILabel howtoUnlockLabel;
    public UILabel nextArenaUnlockSkillLabel;
	
    public UIButton buttonLeft;			// 左切换按钮
    public UIButton buttonRight;		// 右切换按钮
    [SerializeField, Header("右箭头动画节点")]
    private GameObject rightAction;
	
	public UILabel teamBtnLabel;
	public UIButton teamBtn;
	public UILabel goldLabel;
	
	
	
	public GameObject titleBG;
	private GameObject curBg;
	private GameObject curArena;
	private GameObject arenaicon;
	private UILabel lock_con;
	
    private List<GameObject> bgList = new List<GameObject>();
    private List<GameObject> arenaList = new List<GameObject>();
	
	private Transform startlabel;
	private Transform offlinelabel;
	
	
	private float labely;
	
	
	private bool startPress = false; 
	private bool offlinePress = false;
	/// <summary>
	/// Distance the button labels drop from labely while pressed; the press handlers move them back
	/// to labely on release.
	/// </summary>
	private float m_y = 13;
	
	public UIButton adsBtn;

    /// <summary>
    /// Skin id last applied to chooseSkinButton's sprites; skinIconUpdate compares it with saved
    /// data to notice a change.
    /// </summary>
    private int curSkinID = 1;
    /// <summary>
    /// Shown arena, 1-based and cast straight to EArenaType; the arrow handlers keep it between
    /// minArenaIndex and arenaMaxIndex, and showBgByIndex maps 1 to list entry 0.
    /// </summary>
    private int arenaIndex = 1;
    private int arenaMaxIndex = 4;
    private int minArenaIndex = 1;
    public UILabel label_arenaname;

	
	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
		adsBtn.gameObject.SetActive(false);
		
		loginPanel.depth = 101;
		
		arenaicon = transform.Find("Container").Find("arena").gameObject;
		
		// Restores the saved arena before initUI reads arenaIndex to set arrows, label, background
		// and lock state.
		arenaIndex = (int)Singleton<UserDataManager>.Instance.getArenaType();
		
		inputItem.defaultText = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
		inputItem.value = Singleton<UserDataManager>.Instance.getNickName();

        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Start;
		
		// Cached here because updateLanguage and the press handlers use these labels, so they
		// depend on Start having run first.
		startlabel = startButton.transform.Find("StartLabel");
		offlinelabel = offlineButton.transform.Find("StartLabel");
		
		
		startlabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("online_game");
		offlinelabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("offline_game");
		
		// Must be found before initUI, because updateUILockState writes the lock progress text
		// into it.
		lock_con = lockobj.transform.Find("lock_con").GetComponent<UILabel>() ;
		howtoUnlockLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_howtounlock");
			
		teamBtnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_play");
		curSkinID = Singleton<UserDataManager>.Instance.GetSkinResID();
		
		// Sprite name is built from the id, e.g. skin 3 gives "char_3"; all three states get the
		// same sprite, so hover and press don't change the icon.
		string path = "char_" + curSkinID.ToString();
		chooseSkinButton.normalSprite = path;
		chooseSkinButton.hoverSprite = path;
		chooseSkinButton.pressedSprite = path;
		
		
		if (titleBG)
		{
			// Adds title_bg1..title_bg4 in order so that list entry i belongs to arena i+1;
			// nothing is added when titleBG is unassigned.
			for(int i = 0; i < 4; ++i)
			{
				string bgName = "title_bg"+ (i + 1);
				
				bgList.Add(titleBG.transform.FindChild(bgName).gameObject);
			}
		}

        if (arenaicon)
        {
            // Same order as bgList; showBgByIndex reads both lists with one index, so this list
            // needs at least as many entries as bgList.
            for (int i = 0; i < 4; ++i)
            {
                string bgName = "arena_icon" + (i + 1);

                arenaList.Add(arenaicon.transform.FindChild(bgName).gameObject);
            }
        }
		
		testObj.SetActive(Debugger.ifStartUIShowTesting);

		// Runs after both lists are filled, since its call to updateUILockState reaches
		// showBgByIndex.
		initUI();
		
		
		Singleton<GameValues>.Instance.isTestPlayer = Singleton<UserDataManager>.Instance.getTesting();

		if (Singleton<GameValues>.Instance.isTesting)
		{
			// In testing mode the online start is clicked automatically after one second and again
			// every second after that.
			InvokeRepeating("OnStartButtonClick", 1, 1);
		}

		if (chooseSkinButton != null)
		{
			// Both skin buttons share one callback, which tells them apart by GameObject name.
			UIEventListener.Get(chooseSkinButton.gameObject).onClick = ChooseSkinButtonCallBack;
		}
        if (SkinButton != null)
        {
            UIEventListener.Get(SkinButton.gameObject).onClick = ChooseSkinButtonCallBack;
            Transform obj = SkinButton.transform.FindChild("redot");
            // The red dot stays only while the new-skin flag is set in saved data.
            if (obj && !Singleton<UserDataManager>.Instance.getIsNewSkinUnlock())
            {
                obj.gameObject.SetActive(false);
            }
        }
    }
	
	/// <summary>
	/// Opens the skin panel for either button; when the click came from SkinButton it also clears
	/// the new-skin flag and hides the red dot, so the dot stays hidden on later visits.
	/// </summary>
	private void ChooseSkinButtonCallBack(GameObject obj)
	{
        Debugger.Log("==========================123 ");
		Singleton<AudioManager>.Instance.playButton();
		UIManager.CreateUI(UIType.UI_ChooseSkinPanel);
        if (SkinButton != null && obj.name == SkinButton.gameObject.name)
        {
            Debugger.Log("==========================789");
            if (Singleton<UserDataManager>.Instance.getIsNewSkinUnlock())
            {
                Transform redotObj = SkinButton.transform.FindChild("redot");
                if (redotObj)
                {
                    redotObj.gameObject.SetActive(false);
                }
                Singleton<UserDataManager>.Instance.setIsNewSkinUnlock(false);
            }
        }
    }

	/// <summary>
	/// Reapplies every localized text after a language change, reusing the labels cached in Start.
	/// </summary>
	public void updateLanguage()
	{
		inputItem.defaultText = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
		
		
		startlabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("online_game");
		offlinelabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("offline_game");
		teamBtnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_play");

		int cscore = Singleton<UserDataManager>.Instance.getFinalScore();
		int bscore = Singleton<UserDataManager>.Instance.getBestScore();
		
		// Score labels are rewritten only when a best score exists, matching initUI, which hides
		// them at zero.
		if (bscore != 0)
		{
			currentScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("currentscore") + cscore.ToString();
			bestScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("bestscore") + bscore.ToString();
		}


		if(Singleton<AgeManager>.Instance.getArenaUnlock(EArenaType.eHeigh))
		{
			label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		}
		else
		{
			label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		}
		
		
		howtoUnlockLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_howtounlock");
		
		
		// Lock texts are rebuilt only while the lock panel is visible.
		if(lockobj.activeSelf )
        {
            updateUILockState();
        }
		
	}
	
	/// <summary>
	/// Fills the screen from saved data once, after Start has cached its widgets.
	/// </summary>
	private void initUI()
	{
		int cscore = Singleton<UserDataManager>.Instance.getFinalScore();
		int bscore = Singleton<UserDataManager>.Instance.getBestScore();
		
		// A best score of 0 hides both score labels; otherwise each label shows its localized
		// prefix followed by the number.
		if (bscore == 0)
		{
			currentScore.gameObject.SetActive(false);	
			bestScore.gameObject.SetActive(false);	
		}
		else
		{
			currentScore.gameObject.SetActive(true);
			bestScore.gameObject.SetActive(true);
			
			currentScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("currentscore") + cscore.ToString();
			bestScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("bestscore") + bscore.ToString();
		}
		// Keeps AgeManager's arena in step with the restored index.
		Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;

		// The arena arrows appear only after at least GameConfigs.ArenaShowNumber games in arena
		// 1; before that both arrows stay hidden. At the ends one arrow hides, e.g. index 1 hides
		// left and 4 hides right.
		if (Singleton<UserDataManager>.Instance.arenaData.arenaList[1].gameNumber >= GameConfigs.ArenaShowNumber) 
		{
			if (arenaIndex == minArenaIndex)
			{
				buttonLeft.gameObject.SetActive(false);
			}
			if (arenaIndex == arenaMaxIndex)
			{
				buttonRight.gameObject.SetActive(false);
			}
			
			label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		}
		else
		{
			buttonLeft.gameObject.SetActive(false);
			buttonRight.gameObject.SetActive(false);
			label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		}

        updateUILockState();
		
		if (Singleton<UserDataManager>.Instance.getShowHeighGuide())
		{
			Debugger.Log("==========显示第一次新手引导==========");
		}
		
		updateTest();

		Vector3 setting_localPosition = settingButton.transform.parent.localPosition;
		Vector3 rate_localPosition = rateButton.transform.parent.localPosition;

	    // The rate button is placed 90 units right of the settings button, scaled by the smaller
	    // screen ratio to 1280x720: 1920x1080 gives 1.5 and 135 units, 1280x1024 gives 1 and 90.
	    // It takes the same y and z as the settings button.
	    var scaleX = Screen.width / 1280.0f;
	    var scaleY = Screen.height / 720.0f;
	    var scale = Mathf.Min(scaleX, scaleY);
        rateButton.transform.parent.localPosition =
            new Vector3(setting_localPosition.x + scale * 90, 
                        setting_localPosition.y, 
                        setting_localPosition.z);

        // Starts the right-arrow animation when the next arena's unlock flag is set.
        if (Singleton<UserDataManager>.Instance.getArenaUnlockRight(arenaIndex + 1))
        {
            rightAction.SetActive(true);
        }
	}
	
    // Update is called once per frame
    void Update()
    {
		// Polled every frame so gold and skin changes made in other panels show here.
		goldUpdate();
		
		skinIconUpdate();
    }
	
	private void DebugArenaData()
	{
		for (int i = 1; i < 5; i++)
		{
			Debugger.Log("===================="+((EArenaType)i)+"====================");
			
			Debugger.Log(((EArenaType)i) +" unlock "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].unlock);
			Debugger.Log(((EArenaType)i) +" gameNumber "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].gameNumber);
			Debugger.Log(((EArenaType)i) +" killoffline "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killoffline);
			Debugger.Log(((EArenaType)i) +" killonline "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killonline);
			Debugger.Log(((EArenaType)i) +" killofflineover "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killofflineover);
			Debugger.Log(((EArenaType)i) +" killonlineover "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killonlineover);
			Debugger.Log(((EArenaType)i) +" maxHPoffline "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxHPoffline);
			Debugger.Log(((EArenaType)i) +" maxHPonline "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxHPonline);
			Debugger.Log(((EArenaType)i) +" maxofflineScore "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxofflineScore);
			Debugger.Log(((EArenaType)i) +" maxonlineScore "+Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxonlineScore);
		}
		
		Debugger.Log("===================="+EArenaType.eALL+"====================");
	}
    /// <summary>
    /// Shows the arena's background, then toggles the unlocked and locked panels. For a locked
    /// arena 2, 3 or 4 it writes the unlock description and a progress line built with NGUI
    /// [RRGGBB]...[-] color tags. Any other locked index leaves those texts as they were.
    /// </summary>
    private void updateUILockState()
    {
		showBgByIndex(arenaIndex);
		
        if (Singleton<AgeManager>.Instance.getArenaUnlock((EArenaType)arenaIndex))
        {
            unlockobj.SetActive(true);
            lockobj.SetActive(false);
        }
        else
        {
			unlockobj.SetActive(false);
			lockobj.SetActive(true);
			
			if (nextArenaUnlockSkillLabel)
			{

				switch(arenaIndex)
				{
					case 2:
						nextArenaUnlockSkillLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHeighArenaDes");
						
						string desHO = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHeighArenaCondition");
						UserArenaData userDataHO = Singleton<UserDataManager>.Instance.GetArenaData();
						// Progress toward arena 2 is the higher of arena 1's best offline and
						// online scores, shown against GameConfigs.ArenaHeighScore.
						float maxScoreHO = userDataHO.arenaList[1].maxofflineScore;
						if (maxScoreHO < userDataHO.arenaList[1].maxonlineScore)
						{
							maxScoreHO = userDataHO.arenaList[1].maxonlineScore;
						}
						lock_con.text = "[575454]"+desHO+"   [-][35BF15]"+maxScoreHO+"[-][575454]/"+GameConfigs.ArenaHeighScore+"[-]";
						break;
					case 3:
						nextArenaUnlockSkillLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHotArenaDes");
						
						string desH = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(2));
                        UserArenaData userData = Singleton<UserDataManager>.Instance.GetArenaData();
                        string desHC = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHotArenaCondition");
                        // Progress toward arena 3 is arena 2's offline plus online kills, out of
                        // 200.
                        float killNumber = userData.arenaList[2].killoffline + userData.arenaList[2].killonline;
						lock_con.text = "[575454]"+desH+" "+desHC+"   [-][35BF15]"+killNumber+"[-][575454]/200[-]";
						break;
					case 4:
						nextArenaUnlockSkillLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockDarkArenaDes");
						
						string desD = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(3));
                        UserArenaData userDataD = Singleton<UserDataManager>.Instance.GetArenaData();
                        string desDC = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHotArenaCondition");
                        // Progress toward arena 4 is arena 3's offline plus online kills, out of
                        // 300.
                        float killNumberD = userDataD.arenaList[3].killoffline + userDataD.arenaList[3].killonline;
						lock_con.text = "[575454]"+desD+" "+desDC+"[-]   [35BF15]"+killNumberD+"[-][575454]/300[-]";
						break;
				}
			}
        }
    }
	
    public void onNameChange()
    {
        // Passes the typed name through NetUtil.replaceSpecialString and writes the result back
        // into the field.
        inputItem.value = NetUtil.replaceSpecialString(inputItem.value);
    }

    /// <summary>
    /// Starts an online game; an empty name field shows a tip instead and returns before anything
    /// else changes.
    /// </summary>
    public void OnStartButtonClick()
    {
		Singleton<AudioManager>.Instance.playButton();
		
        string tempString = inputItem.value;
		
        if (tempString.Length == 0)
        {
            GameObject go = Instantiate(Resources.Load("prefab/Tips/tips1")) as GameObject;
            go.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
            go.transform.localScale = Vector3.one * 1;
            // The tip starts at 2/10 of the screen height and, after a 1 s delay, moves up another
            // 1/10 over 0.3 s; at a height of 720 that is y 144 to 288.
            go.transform.localPosition = new Vector3(0, Screen.height / 10f * 2, 0);
			
			UILabel tipsLabel = go.GetComponent<UILabel>();
			tipsLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
			
			UISprite bgSprite = go.transform.Find("bg").GetComponent<UISprite>();
			// Makes the tip background 500 wider than the label text.
			bgSprite.width = tipsLabel.width + 500;
			
			
			TweenPosition tp = go.AddComponent<TweenPosition>();
			tp.from = go.transform.localPosition;
			tp.to = go.transform.localPosition + new Vector3(0, Screen.height / 10f * 1, 0);
			tp.duration = 0.3f;
			tp.delay = 1f;
			tp.PlayForward();
			return;
        }
		
		Singleton<GameValues>.Instance.OnNet = true;
		Singleton<UserDataManager>.Instance.setOnline(true);
		
		Singleton<SkillManager>.Instance.updateWeightCSV();
		
		
		// Test players get a random trimmed name instead of the typed one.
		if (Singleton<GameValues>.Instance.isTestPlayer)
		{
			Singleton<TempNetData>.Instance.nickName = Singleton<GameValues>.Instance.getRandomName().Trim();
		}
		else
		{
			Singleton<TempNetData>.Instance.nickName = tempString;
		}
		
		string oldname = Singleton<UserDataManager>.Instance.getNickName();
		
		// The saved nickname is written only when the stored one is blank.
		if (oldname.Trim().Length == 0)
		{
			Singleton<UserDataManager>.Instance.setNickName(Singleton<TempNetData>.Instance.nickName);
		}


        UmengUtils.m_builder.SendMessageByID(GAEventType.NETGAMENUMBER);

        Singleton<GameValues>.Instance.clear();
		
		// On the first game no register request is sent; the UI is cleared and playAgain starts
		// play directly. Otherwise the nickname is registered through BattleStartNet.
		if (Singleton<UserDataManager>.Instance.getIsFirstGame())
		{
			onHideLoginView(null);
		}
		else
		{
			if (Singleton<GameValues>.Instance.isTestPlayer)
			{
				Singleton<GameValues>.Instance.isTesting = true;
			}

        	Singleton<BattleStartNet>.Instance.requestRegister(Singleton<TempNetData>.Instance.nickName);	
		}
    }
	
    /// <summary>
    /// While pressed, the label drops by m_y below labely; on release it returns to labely.
    /// </summary>
    void OnStartButtonPress(GameObject go, bool state)
	{
		startPress = state;
		if (state) {
			startlabel.localPosition =  new Vector3(0, labely - m_y, 0);
		}else{
			startlabel.localPosition =  new Vector3(0 , labely , 0);
		}

	}
	
    void OnStartButtonHover(GameObject go, bool state)
	{
		Debugger.Log("OnStartButtonHover "+state);
	}
	
    void OnOfflineButtonPress(GameObject go, bool state)
	{
		offlinePress = state;
		if (state) {
			offlinelabel.localPosition =  new Vector3(0, labely - m_y, 0);
		}else{
			offlinelabel.localPosition =  new Vector3(0 , labely , 0);
		}

	}

	private void onHideLoginView(object data)
	{
		UIManager.PopAll ();
		Singleton<GameValues>.Instance.playAgain();
	}

    public void OnOfflineButton()
    {
		Singleton<AudioManager>.Instance.playButton();
		
		// Disables the offline button so it reacts once; nothing here enables it again.
		offlineButton.enabled = false;
		
		
		Singleton<GameValues>.Instance.OnNet = false;
		Singleton<UserDataManager>.Instance.setOnline(false);
		
		
		
		Singleton<SkillManager>.Instance.updateWeightCSV();
		
		
		// The typed name goes into both the session data and the saved data.
		Singleton<TempNetData>.Instance.nickName = inputItem.value;
		Singleton<UserDataManager>.Instance.setNickName(inputItem.value);
		
		// A map id is picked before playAgain and monster setup; randomMap runs only after the UI
		// is cleared, and only when this is not the first game.
		Singleton<MapRandomer>.Instance.randomMapId();

		Singleton<GameValues>.Instance.playAgain();
		
		Singleton<MonsterManager>.Instance.MonsterInit();
		
		UIManager.PopAll();
        UmengUtils.m_builder.SendMessageByID(GAEventType.GAMENUMBER);
		if(!Singleton<UserDataManager>.Instance.getIsFirstGame())
		{
			Singleton<MapRandomer>.Instance.randomMap ();
		}
    }
	
    public void OnSettingButton()
    {
		Singleton<AudioManager>.Instance.playButton();
		
		UIManager.CreateUI(UIType.UI_SettingPanel);
    }

    public void OnFreeAdButton()
    {
		Singleton<AudioManager>.Instance.playButton();
		
		UIManager.CreateUI(UIType.UI_FreeAd);
	}
	/// <summary>
	/// Opens team creation. It shows the same empty-name tip as the online start and, given a name,
	/// stores it as the temporary nickname first.
	/// </summary>
	public void OnTeamButton()
	{
		Singleton<AudioManager>.Instance.playButton();

		string tempString = inputItem.value;

		if (tempString.Length == 0)
		{
			GameObject go = Instantiate(Resources.Load("prefab/Tips/tips1")) as GameObject;
			go.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
			go.transform.localScale = Vector3.one * 1;
			go.transform.localPosition = new Vector3(0, Screen.height / 10f * 2, 0);
			
			UILabel tipsLabel = go.GetComponent<UILabel>();
			tipsLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
			
			UISprite bgSprite = go.transform.Find("bg").GetComponent<UISprite>();
			bgSprite.width = tipsLabel.width + 500;
			
			
			TweenPosition tp = go.AddComponent<TweenPosition>();
			tp.from = go.transform.localPosition;
			tp.to = go.transform.localPosition + new Vector3(0, Screen.height / 10f * 1, 0);
			tp.duration = 0.3f;
			tp.delay = 1f;
			tp.PlayForward();
			return;
		}

		Singleton<UserDataManager>.Instance.SetTempNickName (tempString);

		UIManager.CreateUI(UIType.UI_CreateTeam);
	}

    public void OnRateButton()
    {
		Singleton<AudioManager>.Instance.playButton();
		
		RateManager.OpenUrl();
    }

    public void OnTestButton()
    {
		// Flips the test flag, saves it, then updates the button from the saved value.
		Singleton<GameValues>.Instance.isTestPlayer = !Singleton<GameValues>.Instance.isTestPlayer;
		Singleton<UserDataManager>.Instance.setTesting(Singleton<GameValues>.Instance.isTestPlayer);
		updateTest();
    }

    public void OnChangeNameButton()
    {
		Singleton<AudioManager>.Instance.playButton();
		
		string name = Singleton<GameValues>.Instance.getRandomName();
		inputItem.value = name;
    }

    /// <summary>
    /// Reads the saved flag and sets the label, its shadow copy and the button sprite to match.
    /// </summary>
    void updateTest()
    {
        if (Singleton<UserDataManager>.Instance.getTesting())
        {
			testButton.transform.Find("SkillLabel").GetComponent<UILabel>().text = "testing";
			testButton.transform.Find("SkillLabel_shadow").GetComponent<UILabel>().text = "testing";
			
			testButton.normalSprite = "voice";
        }
        else
        {
			testButton.transform.Find("SkillLabel").GetComponent<UILabel>().text = "dont test";
			testButton.transform.Find("SkillLabel_shadow").GetComponent<UILabel>().text = "dont test";
			
			testButton.normalSprite = "mute";
        }
    }
	
	/// <summary>
	/// 场景切换按钮-左边
	/// </summary>
	public void OnButtonLeft()
	{
		Singleton<AudioManager>.Instance.playButton();
		
		// Does nothing at the first arena. After stepping left it hides the left arrow at arena 1
		// and shows the right arrow again on leaving the last arena (index becomes 3).
		if(arenaIndex == minArenaIndex)
		{
			return ;
		}

        // The right-arrow animation is hidden on every left step; only OnButtonRight and initUI
        // turn it back on.
        rightAction.SetActive(false);

        arenaIndex--;

        if (arenaIndex == minArenaIndex)
        {
            buttonLeft.gameObject.SetActive(false);
        }

        if (arenaIndex == arenaMaxIndex - 1)
        {
            buttonRight.gameObject.SetActive(true);
        }
		
		
		
		label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		
		Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;
        // The new arena is saved so that Start restores it next time.
        Singleton<UserDataManager>.Instance.setArenaType(Singleton<AgeManager>.Instance.arenaType);

        updateUILockState();
	}

	/// <summary>
	/// 场景切换按钮-右边
	/// </summary>
	public void OnButtonRight()
	{
		Singleton<AudioManager>.Instance.playButton();
		
		// Does nothing at the last arena. Stepping into a flagged arena records it through
		// setNewArenaUnlock and stops the animation.
		if(arenaIndex == arenaMaxIndex)
		{
			return;
		}

        if (Singleton<UserDataManager>.Instance.getArenaUnlockRight(arenaIndex + 1))
        {
            Singleton<UserDataManager>.Instance.setNewArenaUnlock(arenaIndex + 1);
            rightAction.SetActive(false);
        }

        arenaIndex++;

        // Restarts the animation when the arena after the new one is flagged too, e.g. stepping
        // 2→3 while arena 4 is flagged.
        if (arenaIndex < arenaMaxIndex && Singleton<UserDataManager>.Instance.getArenaUnlockRight(arenaIndex + 1))
        {
            rightAction.SetActive(true);
        }

        if (arenaIndex == arenaMaxIndex)
        {
            buttonRight.gameObject.SetActive(false);
        }

        // Reaching arena 2 means the player left arena 1, so the left arrow shows again.
        if(arenaIndex == (minArenaIndex + 1))
        {
            buttonLeft.gameObject.SetActive(true);
        }



        label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));

        Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;
        Singleton<UserDataManager>.Instance.setArenaType(Singleton<AgeManager>.Instance.arenaType);

        updateUILockState();

        // When getArenaHeighFirstUnlock reports true, setArenaHeighFirstUnlock is called after the
        // arena switch.
        if (Singleton<UserDataManager>.Instance.getArenaHeighFirstUnlock())
        {
            Singleton<UserDataManager>.Instance.setArenaHeighFirstUnlock();
        }
    }
	
	private void goldUpdate()
	{
		goldLabel.text = Singleton<UserDataManager>.Instance.GetGoldCoinCount().ToString();
	}
	
	private void skinIconUpdate()
	{
		// The sprite names are rebuilt only when the saved skin id differs from the cached one,
		// e.g. after a choice in the skin panel.
		if (curSkinID != Singleton<UserDataManager>.Instance.GetSkinResID())
		{
			curSkinID = Singleton<UserDataManager>.Instance.GetSkinResID();
			
			
			string path = "char_" + curSkinID.ToString();
			chooseSkinButton.normalSprite = path;
			chooseSkinButton.hoverSprite = path;
			chooseSkinButton.pressedSprite = path;
			
		}
	}
	
	
	/// <summary>
	/// index is 1-based; values outside the list, e.g. 0 or 5, leave the current background as it
	/// is. The previous background and icon are hidden before the new ones show, so one pair is
	/// visible at a time.
	/// </summary>
	private void showBgByIndex(int index)
	{
		int bgIndex = index - 1;
		
		if (bgIndex >= 0 && bgIndex < bgList.Count)
		{
			if (curBg)
			{
				curBg.SetActive(false);
			}
			
			curBg = bgList[bgIndex];
			curBg.SetActive(true);
			
			if (curArena)
			{
				curArena.SetActive(false);
			}
			curArena = arenaList[bgIndex];
			curArena.SetActive(true);
		}
	}
}
