using UnityEngine;

public class UISkinReturnBtn : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
    {
        // Same fit for a 1280x720 layout. A 1920x1080 screen gives 1.5.
        var scalerX = Screen.width / 1280f;
        var scalerY = Screen.height / 720f;
        float scaler = Mathf.Min( scalerX , scalerY);

        transform.localScale = Vector3.one * scaler;
	}


	// Update is called once per frame
	void Update ()
    {
	}
}
