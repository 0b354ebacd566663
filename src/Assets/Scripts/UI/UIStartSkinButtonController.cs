/*
 * Scales this button against a 1280x720 reference using the smaller axis ratio. Scales its hover
 * and pressed sizes to match, then pins it near the bottom-right corner.
 */
using UnityEngine;

public class UIStartSkinButtonController : MonoBehaviour
{
    void Start()
    {
        float scaleX = Screen.width / 1280f;
        float scaleY = Screen.height / 720f;
        float scale = Mathf.Min(scaleX, scaleY);
        transform.localScale = Vector3.one * scale;

        UIButtonScale uiBtnScale = GetComponent<UIButtonScale>();
        if (uiBtnScale)
        {
            uiBtnScale.hover = uiBtnScale.hover * scale;
            uiBtnScale.pressed = uiBtnScale.pressed * scale;
        }

        // Example: 1280x720 gives scale 1, so the position is (640-70, -360+70) = (570, -290).
        transform.localPosition = new Vector3(Screen.width / 2f-70*scale,  -Screen.height / 2f + 70*scale, 1);
    }

	
	// Update is called once per frame
	void Update ()
    {
	}
}
