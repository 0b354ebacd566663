/*
 * Scales this button and its hover and pressed sizes by the smaller of the width/1280 and
 * height/720 ratios. Its position is left as placed.
 */
using UnityEngine;

public class UIStartRoleButtonController : MonoBehaviour
{
    void Start()
    {
        float scaleX = Screen.width / 1280f;
        float scaleY = Screen.height / 720f;
        // Example: 1280x1024 gives ratios 1 and about 1.42, so the scale is 1 and the width limits
        // the size.
        float scale = Mathf.Min(scaleX, scaleY);
        transform.localScale = Vector3.one * scale;

        UIButtonScale uiBtnScale = GetComponent<UIButtonScale>();
        if (uiBtnScale)
        {
            uiBtnScale.hover = uiBtnScale.hover * scale;
            uiBtnScale.pressed = uiBtnScale.pressed * scale;
        }
    }


	// Update is called once per frame
	void Update ()
    {
	}
}
