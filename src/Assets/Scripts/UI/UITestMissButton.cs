/*
 * Debug toggle, hidden unless Debugger.ifShowSkill is set. Each press flips whether the input
 * object is active and sets the label to the action the next press will take.
 */
using UnityEngine;

public class UITestMissButton : MonoBehaviour
{
    [SerializeField]
    private UIButton button;
    [SerializeField]
    private UILabel label;
    [SerializeField]
    private GameObject input;
    // Use this for initialization
    void Start()
    {
        if (!Debugger.ifShowSkill)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void buttoncallback()
    {
        if (input.activeSelf)
        {
            input.SetActive(false);
            label.text = "显示";
        }
        else
        {
            input.SetActive(true);
            label.text = "隐藏";
        }
    }
}
