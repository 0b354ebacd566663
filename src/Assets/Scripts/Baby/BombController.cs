/*
 * Passes trigger hits and callbacks from a projectile's child objects to the ArrowController on
 * the parent or grandparent. A child named "bomb" forwards only wall contacts.
 */
using UnityEngine;

public class BombController : MonoBehaviour {

    void OnTriggerEnter(Collider other){
        // The "bomb" child ignores everything that is not tagged Wall or Walls.
        if (transform.name == "bomb") {
            if (other.transform.tag == "Wall" || other.transform.tag == "Walls") {
                if(transform.parent.GetComponent<ArrowController>()!= null)
                {
                    transform.parent.GetComponent<ArrowController>().OnTriggerEnter(other);
                }
            }
            return;
        }
		// Tries the parent first and then the grandparent, depending on how deep this child sits.
		if(transform.parent.GetComponent<ArrowController>()!= null)
		{
			transform.parent.GetComponent<ArrowController>().OnTriggerEnter(other);
		}else if(transform.parent.parent.GetComponent<ArrowController>()!= null)
		{
			transform.parent.parent.GetComponent<ArrowController>().OnTriggerEnter(other);
		}
    }
	// Use this for initialization
	void Start () {
	
	}
	
	public void onBombCallBack()
	{
	}
	/// <summary>
	/// The circle callback goes to the parent's controller and the cross callback to the
	/// grandparent's.
	/// </summary>
	public void onBombCircleCallBack()
	{
		transform.parent.GetComponent<ArrowController>().onBombCircleCallBack();
	}
	public void onBombCrossCallBack()
	{
		transform.parent.parent.GetComponent<ArrowController>().onBombCrossCallBack();
	}
}
