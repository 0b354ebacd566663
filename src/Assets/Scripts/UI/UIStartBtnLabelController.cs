/*
 * Each frame, moves obj by offset while the button is pressed and puts it back at its start
 * position when the button is normal or disabled. This gives a pressed look to the button's child.
 */
using UnityEngine;

public class UIStartBtnLabelController : MonoBehaviour 
{
    private UIButtonColor.State _btnState;
    private UIButton _btn;

    private Vector3 startPos;
    public Vector3 offset = new Vector3(0, -6f, 0);
    public GameObject obj;

	// Use this for initialization
	void Start () {
        _btn = gameObject.GetComponent<UIButton>();
        // obj must be assigned before Start. The start position is captured once, so later moves
        // of obj by other code are overwritten.
        startPos = obj.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        if (_btn && obj)
        {
            switch (_btn.state)
            {
                case UIButtonColor.State.Normal:
                case UIButtonColor.State.Disabled:
                    obj.transform.localPosition = startPos;
                    break;
                // Example: start (0,10,0) pressed becomes (0,4,0) with the default offset. Hover
                // leaves the current position untouched.
                case UIButtonColor.State.Pressed:
                    obj.transform.localPosition = startPos + offset;
                    break;
                case UIButtonColor.State.Hover:
                    break;
                default:
                    break;
            }
        }
	}
}
