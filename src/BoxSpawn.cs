/*
 * Runs a box-stamping minigame. Boxes are spawned on a random countdown and kept in a list in
 * spawn order. Each frame, the arrow keys or input axes are checked against the direction of the
 * first unstamped box. Boxes that move past left_side are removed from the front of the list and
 * counted as missed if they were never stamped. Each stamp adds to the score and to
 * ResourceManager.Money, and every ten stamps raise the conveyor and box speed by one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class BoxSpawn : MonoBehaviour {
	/// <summary>
	/// Used as Random.Range(int, int) bounds, so each countdown is a whole number from 100 to 119.
	/// </summary>
	private int min_time = 100;
	private int max_time = 120;
	private float spawn_countdown;
	private GameObject box_spawn;
	private GameObject box_fab;
	List<GameObject> boxes;
	private float left_side = -227.8f;
	private bool pressed = false;
	private char wait_for_dir = '0';
	private Text missed_text;
	private Text stamped_text;
	private int missed_count;
	private int stamped_count;
	public int speed = 1;
	public int boxspeed = 10;
    public AudioClip[] stamp_sounds;
    AudioSource Source;

	// Use this for initialization
	void Start () {
		spawn_countdown = get_new_countdown ();
		box_spawn = GameObject.Find ("BoxSpawn");
        Source = gameObject.GetComponent<AudioSource>();

		missed_text = GameObject.Find ("Missed").GetComponent<Text>();
		stamped_text = GameObject.Find ("Stamped").GetComponent<Text>();

		box_fab = Resources.Load("Prefabs/Box") as GameObject;
		boxes = new List<GameObject> ();
	}

	void missed() {
		missed_count++;
		missed_text.text = string.Format("Missed: {0}",  missed_count);
	}

	// Update is called once per frame
	void Update () {
		// The countdown is in tenths of clock time scaled by speed.
		spawn_countdown -= speed *Clock.DeltaTime() * 10;

		// The countdown drops by speed * DeltaTime * 10, so at speed 1 a draw of 110 lasts 11
		// units of Clock time.
		if (spawn_countdown <= 0) {
			spawn_countdown = get_new_countdown (); 
			spawn_box ();
		}

		if (boxes.Count > 0) {
			GameObject first = boxes[0];

			// This can be a different box from first: once the front box is stamped, the next
			// unstamped one becomes the target.
			GameObject next = boxes.Find (box => { return !box.GetComponent<Box>().stamped; });
			Box to_stamp = next != null ? next.GetComponent<Box>() : null;

			if (to_stamp) {
				wait_for_dir = to_stamp.direction;
			}

			// Only the front box is tested, so at most one box leaves per frame, and the test
			// relies on list order matching travel order.
			if (first.transform.position.x < left_side) {
				Destroy (first);
				// Destroy takes effect at the end of the frame, so the Box component can still be
				// read here.
				if (!first.GetComponent<Box>().stamped) {
					missed();
				}

				boxes.RemoveAt (0);
			}

			if (to_stamp != null) {

				// The pressed latch stops a held direction from stamping box after box; it is
				// cleared further down only once every direction is released.
				if (!pressed && (((Input.GetKey ("up") || Input.GetAxisRaw("Vertical") > 0)   && wait_for_dir == 'U')
	               || ((Input.GetKey ("down") || Input.GetAxisRaw("Vertical") < 0) && wait_for_dir == 'D')
					|| ((Input.GetKey ("left") || Input.GetAxisRaw("Horizontal") < 0) && wait_for_dir == 'L')
					|| ((Input.GetKey ("right") || Input.GetAxisRaw("Horizontal") > 0) && wait_for_dir == 'R'))) {
					pressed = true;
					to_stamp.SendMessage ("do_stamp");

					stamped_count++;
					stamped_text.text = string.Format("Stamped: {0}",  stamped_count);
	    	        ResourceManager.Money.Value++;

                    // Random.Range(0, 3) returns an index from 0 to 2, so stamp_sounds needs at
                    // least three clips.
                    Source.clip = stamp_sounds[Random.Range(0, 3)];
                    Source.Play();
				}
			}
		}

		if (!Input.GetKey ("up") && !Input.GetKey ("down") && !Input.GetKey ("left") && !Input.GetKey ("right")  && Input.GetAxisRaw("Vertical") == 0 && Input.GetAxisRaw("Horizontal") == 0) {
			Debug.Log(Input.GetAxisRaw("Vertical"));
			Debug.Log(Input.GetAxisRaw("Horizontal"));
			pressed = false;
		}

		// Integer division: 25 stamps gives setspeed(2), so the speed becomes 12.
		setspeed (stamped_count / 10);
	}

	// gets a new random countdown
	int get_new_countdown() {
		return Random.Range (min_time, max_time);
	}

	// spawns a new box at the top
	void spawn_box() {
		Vector3 pos = box_spawn.transform.position;
		// The integer overload returns -1 or 0, so a box is either lowered by one unit or left at
		// the spawn height.
		pos.y += Random.Range(-1, 1);

		boxes.Add (Instantiate(box_fab, pos, Quaternion.identity) as GameObject);
	}

	void setspeed(int val) {
		// Both conveyors and every existing Box are found and set on each call, which happens once
		// per frame.
		GameObject.Find ("conveyor").GetComponent<Conveyor> ().speed = 10 + val;
		GameObject.Find ("conveyor2").GetComponent<Conveyor> ().speed = 10 + val;
		foreach (Box b in FindObjectsOfType<Box> ()) {
			b.speed = 10 + val;
		}
		boxspeed = 10 + val;
	}
}
