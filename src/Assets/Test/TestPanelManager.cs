using UnityEngine;

public class TestPanelManager : MonoBehaviour {

	public UILabel label;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Destroys the whole panel object.
	/// </summary>
	public void OnCloseButton() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Replaces the text; it does not append.
	/// </summary>
	public void Log(string log) {
		label.text = log;
	}
}
