using UnityEngine;

public class WorkScore : MonoBehaviour {

	public int stamped = 0;
	public int missed = 0;
	public string format = "Stamped: {0}\r\nMissed: {1}";

	// Use this for initialization
	void Start () {
		// Set once on start; later changes to the counts are not shown.
		GetComponent<GUIText>().text = string.Format(format,stamped, missed);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
