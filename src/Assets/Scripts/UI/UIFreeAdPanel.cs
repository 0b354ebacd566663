/*
 * Drives the panel offering a rewarded login video for gold. Start fills the fixed texts from
 * LanguageManager and then calls refreshUI, which reports a show event, asks AdsManager whether a
 * video can play and how many remain, and swaps the play button for a disabled sprite when it
 * cannot. OnPlayBtnClick asks AdsManager to show the video, and videoComplete receives the result
 * as text, credits it through AdsManager when true, plays the reward animation and refreshes
 * again.
 */
using UnityEngine;

public class UIFreeAdPanel : MonoBehaviour {

    public UILabel titleLabel;
    public UILabel desLabel;
    public UILabel goldLabel;
    public UILabel alertLabel;
    public UIButton playBtn;
    public UILabel btnLabel;
    public UISprite disableSp;

    public UIWidget actWidget;
    void Start()
    {
        initUI();
    }

    void initUI()
    {
        titleLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_title");

        desLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_desc1");
        goldLabel.text = "x" + AdsManager.VIDEO_REWARD.ToString();
        btnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_watch_button");

        // The animated reward widget has its own "Number" child label that shows the same reward
        // amount.
        UILabel jindouLabel = actWidget.transform.FindChild("Number").GetComponent<UILabel>();
        jindouLabel.text = AdsManager.VIDEO_REWARD.ToString();

        refreshUI();
    }

    void refreshUI()
    {
        // This report runs on every refresh, including after each video result and each failed
        // play attempt.
        InfocUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, (int)AdsManager.AD_VIDEO_STATE.AD_VIDEO_STATE_SHOW);

        bool ret = Singleton<AdsManager>.Instance.loginVideoIsCanShow();

        string alertText = Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_desc2");
        // Three cases: no video allowed shows tips2 and disables the button, allowed with videos
        // left enables it, and allowed with none left disables it.
        if(!ret)
        {
            alertText = "[3A4152FF]" + Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_tips2") + "[-]";
            playBtn.isEnabled = false;
        }else if(Singleton<AdsManager>.Instance.curVideoNum > 0)
        {
            playBtn.isEnabled = true;
        }else
        {
            playBtn.isEnabled = false;
        }

        // Zero remaining replaces the alert with tips1 even when ret was false. The chosen text is
        // then used as a format string, with the count filling {0}.
        if(Singleton<AdsManager>.Instance.curVideoNum <= 0)
        {
            alertText = "[3A4152FF]" + Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_tips1") + "[-]";
        }
        //变化的数字
        alertLabel.text = string.Format( alertText , Singleton<AdsManager>.Instance.curVideoNum.ToString());



        //按扭
        if (playBtn.isEnabled)
        {
            // The available state is reported only when the button ends up enabled.
            InfocUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, (int)AdsManager.AD_VIDEO_STATE.AD_VIDEO_STATE_AVAIBLE);
            playBtn.gameObject.SetActive(true);
            disableSp.gameObject.SetActive(false);
        }else
        {
            playBtn.gameObject.SetActive(false);
            disableSp.gameObject.SetActive(true);
        }
    }

    public void OnReturnBtnClick()
    {   
        Singleton<AudioManager>.Instance.playButton();
        UIManager.PopUI();
    }

    public void OnPlayBtnClick()
    {
        Singleton<AudioManager>.Instance.playButton();

        // On failure the panel is refreshed so the button and alert reflect the current state, and
        // no start event is reported.
        bool ret = Singleton<AdsManager>.Instance.showLoginVideo();
        if(!ret)
        {
            refreshUI();
            return;
        }

        InfocUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, (int)AdsManager.AD_VIDEO_STATE.AD_VIDEO_STATE_START);
    }

    public void videoComplete(string state)
    {
        // bool.Parse accepts only "true" or "false" in any letter case and throws FormatException
        // for any other string.
        bool ret = bool.Parse(state);
        if(ret)
        {
            //全部出完
            InfocUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, (int)AdsManager.AD_VIDEO_STATE.AD_VIDEO_STATE_COMPLETE);
            Singleton<AdsManager>.Instance.showLoginVideoComplete();
        }

        // The animation and refresh run whether or not the video completed.
        showRewardAnimation();
        refreshUI();
    }

    public void showRewardAnimation()
    {
        actWidget.gameObject.SetActive(true);
        TweenPosition pos = actWidget.GetComponent<TweenPosition>();
        TweenAlpha alpha = actWidget.GetComponent<TweenAlpha>();
        // Both tweens are optional. Without TweenPosition nothing hides actWidget again after it
        // is shown.
        if(pos)
        {
            pos.ResetToBeginning();
            pos.PlayForward();

            EventDelegate.Callback callback = delegate()
            {
                actWidget.gameObject.SetActive(false);
            };
            EventDelegate.Add(pos.onFinished, callback);
        }
        if(alpha)
        {
            alpha.ResetToBeginning();
            alpha.PlayForward();
        }
    }
}
