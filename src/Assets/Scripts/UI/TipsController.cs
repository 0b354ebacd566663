/*
 * Fills one tip prefab with either a defeat message or a skill description and widens the
 * background sprite to the label width plus addwidth. onFinish raises the skill or defeat event
 * from the stored type so that TipsManager can remove this tip and show the next queued one.
 */
using UnityEngine;
public class TipsController : MonoBehaviour {
    public UILabel label;
    public UILabel label1;
    public UISprite sprite;

    private int type; //1、技能 2、击败
    private float destroyTime = 5f;
    private float fadeOutTime = 0.5f;
    int addwidth=220;
	// Use this for initialization
	void Start () {

    }

    public void setDefeated(string name1,string name2) {
        type = 2;
        // With no player the tip is finished at once and the label is made fully transparent. The
        // defeat event then lets the manager dequeue and destroy it.
        if (!GameValues.Instance.player) {
            onFinish();
            label.color = new Color(0,0,0,0);
            return;
        }
        // The wording depends on whether the player is the first name. The second name is always
        // wrapped in an NGUI colour tag.
        if (name1 == GameValues.Instance.player.transform.name)
        {
            label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("you_defeat") + " " +"[1abcf1]"+ name2 + "[-]";
        }
        else {
            label.text =  "[1abcf1]" + name2 + "[-] " + Singleton<LanguageManager>.Instance.getLanguageByTID("defeat_you");
        }   
        sprite.width = label.width + addwidth;
    }

    public void setSkill(int skillId) {
        type = 1;

        int ContentID = Singleton<SkillManager>.Instance.m_SkillList[skillId].ContentID;

        string content = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_des_" + ContentID);
        if (content == string.Empty)
        {
            // A missing description only logs the key. The tip is still shown with an empty
            // content part.
            Singleton<TestManager>.Instance.showLog("skill_content_des_" + ContentID);
        }


        // This untagged text is set first only so label.width can be measured before deciding
        // whether to split into two lines.
        label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + ContentID) + ":" + content;
        if (label.width > Screen.width * 0.6f)
        {
            // Example: label width 900 on a 1000-pixel screen gives a limit of 600 and a ratio of
            // 1.5. With 60 characters, 50 of them content, the title prefix is 10, so index =
            // 60/1.5 - 10 = 30, and the first 30 content characters stay on line one.
            float widthRatio = (label.width / (Screen.width * 0.6f));
            int index = (int)(label.text.Length / widthRatio) - (label.text.Length - content.Length);

            // This replaces any inspector-assigned label1 with the child named "Label", which
            // carries the second line.
            label1 = transform.Find("Label").GetComponent<UILabel>();
            label1.gameObject.SetActive(true);

            string firstLine = content.Substring(0, index);
            string secondLine = content.Substring(index);

             label.text = "[1abcf1]" + Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + ContentID) + "[-]" + ":" + firstLine;
             label1.text = secondLine;

            sprite.width = label.width + addwidth;
            // Fixed height for the two-line layout. The one-line branch leaves the height as the
            // prefab sets it.
            sprite.height = 59;
        }
        else {
            label.text = "[1abcf1]" + Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + ContentID) + "[-]" + ":" + content;
           
            sprite.width = label.width + addwidth;
        }
        

    }

    public void onFinish() {

        // Any type other than 1, including the unset 0, raises the defeat event.
        if (type == 1)
        {
            EventDispatcher.instance.InvokeEvent(EventNameList.eEventTipsSkill);
        }
        else {
           
            EventDispatcher.instance.InvokeEvent(EventNameList.eEventTipsDefeat);
        }
    }
	// Update is called once per frame
	void Update () {
	    
	}

 
}
