/*
 * Scales this object by screen height over 720, capped at 1, so it shrinks on short screens but
 * never grows. Any UIButtonScale sizes use the same factor.
 */
using UnityEngine;

public class UIStartTitleScaler : MonoBehaviour
{

	void Start ()
	{
		float maxRatio =1;
		float ratioHeight= Screen.height / 720f;

		float ratio = Mathf.Min(ratioHeight ,maxRatio);

		transform.localScale = Vector3.one * ratio;

		UIButtonScale buttonScale = GetComponent<UIButtonScale> ();
		if (buttonScale) {
			buttonScale.hover = buttonScale.hover * ratio;
			buttonScale.pressed = buttonScale.pressed * ratio;
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
