using UnityEngine;

public class BoxCController : MonoBehaviour {

	public float BoxDisableTime = 0.5f;
	
	// Use this for initialization
	void Start () {
		// The colliders stay active only for BoxDisableTime seconds after Start, so hits register
		// only in that window.
		Invoke("boxdisabled", BoxDisableTime);
	}
	void boxdisabled()
	{
		// Only BoxCollider and SphereCollider are disabled. Any other collider stays active.
		BoxCollider bc =  GetComponent<BoxCollider>();
		if(bc!=null)
			bc.enabled = false;
		SphereCollider sc =  GetComponent<SphereCollider>();
		if(sc!=null)
			sc.enabled = false;
	}
	// Update is called once per frame
	void Update () {
	
	}
}
