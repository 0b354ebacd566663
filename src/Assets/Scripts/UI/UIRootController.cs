using UnityEngine;

public class UIRootController : MonoBehaviour
{
	
	void Awake ()
    {
        // Both heights equal the screen height, so the UI root is sized to the device's own pixel
        // height.
        UIRoot uiRoot = GetComponent<UIRoot>();
        uiRoot.minimumHeight = Screen.height;
        uiRoot.maximumHeight = Screen.height;
	}


	
	// Use this for initialization
	void Start ()
    {
	
	}

	// Update is called once per frame
	void Update ()
    {
	}
}
