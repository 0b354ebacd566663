/*
 * Handles the panel for creating or joining a team. Start fills the localized labels and disables
 * the create, join and close buttons until startAnimationCallBack enables them. Both actions first
 * register the player under the temporary nickname through TeamRegisterNet. Its completion event
 * then asks TeamManager to create or join a team, with a loading indicator shown until the result
 * callback opens the team UI or a tip. Closing plays the panel's two slide tweens in reverse and
 * pops the panel when the first one finishes.
 */
using UnityEngine;
/// <summary>
/// Create team panel manager.
/// </summary>
public class CreateTeamPanelManager : MonoBehaviour {
	public UILabel teamIDLabel;
	public UIInput teamIDInput;
	public UIButton createBtn;
    public UIButton joinBtn;
	public UILabel panelTitleLabel;
	public UILabel createTitleLabel;
	public UILabel createInfoLabel;
	public UILabel createBtnLabel;
	public UILabel joinTitleLabel;
	public UILabel joinInfoLabel;
	public UILabel joinBtnLabel;
	public UIButton closeBtn;
	// Use this for initialization
	void Start () {
		initUI();
	}
	
	private void initUI()
	{
		// Buttons start disabled so that nothing can be pressed before startAnimationCallBack
		// runs.
		createBtn.isEnabled=false;
        joinBtn.isEnabled=false;
		closeBtn.isEnabled=false;
		if(panelTitleLabel)
		{
			panelTitleLabel.GetComponent<UILabel>().text=Singleton<LanguageManager>.Instance.getLanguageByTID("team");
		}
		if(createTitleLabel)//创建队伍
		{
			createTitleLabel.GetComponent<UILabel>().text=Singleton<LanguageManager>.Instance.getLanguageByTID("team_create");
		}
		if(createInfoLabel)
		{
			createInfoLabel.GetComponent<UILabel>().text=Singleton<LanguageManager>.Instance.getLanguageByTID("team_create_info");
		}
		if(joinTitleLabel)//加人队伍
		{
			joinTitleLabel.GetComponent<UILabel>().text=Singleton<LanguageManager>.Instance.getLanguageByTID("team_join");
		}
		if(joinInfoLabel)
		{
			joinInfoLabel.GetComponent<UILabel>().text=Singleton<LanguageManager>.Instance.getLanguageByTID("team_join_info");
		}
		if(createBtnLabel)
		{
			createBtnLabel.GetComponent<UILabel>().text=Singleton<LanguageManager>.Instance.getLanguageByTID("team_create_btn");
		}
		if(joinBtnLabel)
		{
			joinBtnLabel.GetComponent<UILabel>().text=Singleton<LanguageManager>.Instance.getLanguageByTID("team_join_btn");
		}
		
	}
	public void OnCreateTeamButton()
	{
		Singleton<AudioManager>.Instance.playButton();
		// OnNet is set before registration starts; the join handler also sets it when the ID is
		// empty.
		Singleton<GameValues>.Instance.OnNet=true;
		TeamRegisterNet register=new TeamRegisterNet();
		register.requestRegister(Singleton<UserDataManager>.Instance.GetTempNickName(),teamCreateEvent);
	}
	public void OnjoinButton()
	{
		Singleton<AudioManager>.Instance.playButton();
		Singleton<GameValues>.Instance.OnNet=true;
        // An empty ID shows tip 1 and sends no request.
        if (teamIDInput.value == string.Empty)
        {
            UIManager.CreateUI(UIType.UI_TeamEasyTips);
            UIManager.GetUI(UIType.UI_TeamEasyTips).GetComponent<TeamTipsEasy>().setTips(1);
        }
        else
        {
            TeamRegisterNet register = new TeamRegisterNet();
            register.requestRegister(Singleton<UserDataManager>.Instance.GetTempNickName(), teamJoinEvent);
        }
	}

	public void OnCloseButton()
	{
		Singleton<AudioManager>.Instance.playButton();
		closeBtn.gameObject.SetActive(false);
		// Both containers slide back, the second at once and the first after 0.1 s; only the first
		// one's finish pops the panel.
		TweenPosition moveContainer1 = gameObject.transform.FindChild("moveContainer1").GetComponent<TweenPosition>();
		TweenPosition moveContainer2 = gameObject.transform.FindChild("moveContainer2").GetComponent<TweenPosition>();
		if(moveContainer1!=null)
		{
			moveContainer1.delay=0.1f;
			moveContainer1.PlayReverse();
			EventDelegate.Callback temp=new EventDelegate.Callback(delegate() {
				UIManager.PopUI();
			});
			EventDelegate.Add(moveContainer1.onFinished, temp);
		}
		if(moveContainer2!=null)
		{
			moveContainer2.delay=0;
			moveContainer2.PlayReverse();
		}
	}
	private void teamJoinEvent()
	{
		Debugger.Log("-------------");
		Debugger.Log("teamJoinEvent");
		Debugger.Log("-------------");
        // The ID is read again after registration and upper-cased before joining; if it has been
        // cleared meanwhile, no join is sent and no loading indicator appears.
        if(teamIDInput.value!=string.Empty)
        {
            Singleton<TeamManager>.Instance.joinTeam(teamIDInput.value.ToUpper(), this.onJoinTeamCallback);
            UIManager.showLoading(true);
        }
        
	}
	private void teamCreateEvent()
	{
		Debugger.Log("---------------");
		Debugger.Log("teamCreateEvent");
		Debugger.Log("---------------");
		Singleton<TeamManager>.Instance.createTeam(this.onCreateTeamCallback);
		UIManager.showLoading(true);
	}
	/// <summary>
	/// Raises the create team callback event.
	/// </summary>
	/// <param name="bSuccess">If set to <c>true</c> b success.</param>
	/// <param name="errorCode">Error code.</param>
	protected void onCreateTeamCallback(bool bSuccess,TeamManager.ERROR_CODE errorCode)
	{
		// The loading indicator shown by teamCreateEvent is hidden on both outcomes.
		UIManager.showLoading(false);
		if(bSuccess)
		{	
			UIManager.CreateUI(UIType.UI_Team);//显示队伍界面
			UIManager.PopUI(UIType.UI_CreateTeam);//退出创建队伍以及加入队伍界面
		}else
		{
			UIManager.CreateUI(UIType.UI_TeamEasyTips);
			UIManager.GetUI(UIType.UI_TeamEasyTips).GetComponent<TeamTipsEasy>().setTips(6);
		}
	}
	protected void onJoinTeamCallback(bool bSuccess,TeamManager.ERROR_CODE errorCode)
	{
		UIManager.showLoading(false);
		if(bSuccess)
		{
			UIManager.CreateUI(UIType.UI_Team);//显示队伍界面
			UIManager.PopUI(UIType.UI_CreateTeam);//退出创建队伍以及加入队伍界面
		}else
		{
			UIClass teamTips= UIManager.CreateUI(UIType.UI_TeamEasyTips);
			if(teamTips!=null)
			{
				TeamTipsEasy tips=teamTips.obj.GetComponent<TeamTipsEasy>();
				if(tips)
				{
					// Only three error codes choose a tip; any other code shows the tips UI
					// without calling setTips.
					switch(errorCode)
					{
					case TeamManager.ERROR_CODE.ERROR_CODE_TeamID_error:
						tips.setTips(2);
						break;
					case TeamManager.ERROR_CODE.ERROR_CODE_Team_full:
						tips.setTips(3);
						break;
					case TeamManager.ERROR_CODE.ERROR_CODE_Net_Error:
						tips.setTips(6);
						break;
					default:
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Re-enables the three buttons that initUI disabled.
	/// </summary>
	public void startAnimationCallBack()
	{
		createBtn.isEnabled=true;
        joinBtn.isEnabled = true;
		closeBtn.isEnabled=true;
	}
}
