/*
 * Scales this object by screen height against a 720-pixel reference, shifts it sideways to keep
 * its place, and scales any UIButtonScale sizes to match.
 */
using UnityEngine;

public class UIScalerSetting : MonoBehaviour
{
	float _container1Width = 650f;
	void Start ()
	{
		
		float ratioHeight = (float)Screen.height / 720;

		transform.localScale = Vector3.one * ratioHeight;

		// For example, at 1920x1080 the ratio is 1.5 and the offset is (1920-1280)/2 - (650*1.5 -
		// 650) = 320 - 325 = -5.
		float offsetX = (Screen.width - 1280f) / 2f - (_container1Width * ratioHeight - _container1Width);
		transform.localPosition = new Vector3 (offsetX, 0f, 0f);

		UIButtonScale buttonScale = GetComponent<UIButtonScale> ();
		if (buttonScale) {
			buttonScale.hover = buttonScale.hover * ratioHeight;
			buttonScale.pressed = buttonScale.pressed * ratioHeight;
		}
	}

	void Update ()
	{
		
	}
}
