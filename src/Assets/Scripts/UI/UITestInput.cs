/*
 * Debug control, hidden unless Debugger.ifShowSkill is set. Its button parses the typed number and
 * switches the skill controller to that skill index at level type.
 */
using UnityEngine;

public class UITestInput : MonoBehaviour {

    [SerializeField]
    private UIInput input;
    [SerializeField]
    private UIButton button;
	// Use this for initialization
	void Start () 
    {
        if (!Debugger.ifShowSkill)
        {
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void buttoncallback()
    {
        Debugger.Log("buttoncallback");
        if (GameValues.Instance.m_skillController != null)
        {
            Debugger.Log("buttoncallback 1");
            string s = input.value;
            int index = -1;
            // int.TryParse sets index to 0 on failure, so non-numeric input passes 0, not the
            // initial -1.
            int.TryParse(s,out index);
            Debugger.Log("buttoncallback " + index);
            // Nothing runs when no skill controller is set, apart from the first log line.
            GameValues.Instance.m_skillController.switchSkillType(index,ELearnSkillType.eLevel);
        }
    }
}
