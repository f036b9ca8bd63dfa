using UnityEngine;

// A box on the conveyor: it waits for the stamp in its direction while it moves to the left.
public class Box : MonoBehaviour {
	public bool stamped = false;
	public char direction;
	public int speed = 10;
	private char[] directions = {'U', 'D', 'L', 'R'};

	// Use this for initialization
	void Start () {
		direction = directions[Random.Range (0, directions.Length)];
	}

	// Update is called once per frame, moving speed units per clock unit
	void Update () {
		transform.position += Vector3.left * speed * Clock.DeltaTime ();
	}

	// sent by BoxSpawn when the matching direction is pressed
	void do_stamp() {
		stamped = true;
	}
}
