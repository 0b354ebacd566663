/*
 * Scales this UI object evenly to fit a 1280x720 reference layout, using the smaller of the two
 * axis ratios, and scales any UIButtonScale hover and pressed sizes by the same factor. For
 * example, 1920x1200 gives min(1.5, 1.667) = 1.5.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{

	void Start ()
	{

		float ratioWidth = (float)Screen.width / 1280;
		float ratioHeight = (float)Screen.height / 720;

		float ratio = Mathf.Min (ratioWidth, ratioHeight);
		transform.localScale = Vector3.one * ratio;

		UIButtonScale buttonScale = GetComponent<UIButtonScale> ();
		if (buttonScale) {
			buttonScale.hover = buttonScale.hover * ratio;
			buttonScale.pressed = buttonScale.pressed * ratio;
		}
	}

	void Update ()
	{
	
	}
}
