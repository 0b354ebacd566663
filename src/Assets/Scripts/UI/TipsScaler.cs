using UnityEngine;

public class TipsScaler : MonoBehaviour
{
 

	// Use this for initialization
	void Start ()
    {
        // Uniform scale from a 1136x640 layout by the tighter axis. 2272x1280 gives 2, and
        // 1136x1280 gives 1.
        var scalerX = Screen.width / 1136f;
        var scalerY = Screen.height / 640f;
        float scaler = Mathf.Min( scalerX , scalerY);
        transform.localScale = Vector3.one * scaler;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

 
}
