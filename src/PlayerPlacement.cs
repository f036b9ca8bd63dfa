/*
 * Moves the tagged Player to the home or work entrance when its Start runs, if LeftHome or
 * LeftWork was called earlier. The methods are public so SendMessage can reach them. The flags are
 * read only in Start, so they affect placement only when set before it runs.
 */
using UnityEngine;

public class PlayerPlacement : MonoBehaviour {
    GameObject Player;
    GameObject HouseSpawn;
    GameObject WorkSpawn;

    private bool hasLeftHome = false;
	private bool hasLeftWork = false;

    // Use this for initialization
    void Start () {
        Player = GameObject.FindGameObjectWithTag("Player");

        HouseSpawn = GameObject.Find("Home Enterance");
        WorkSpawn = GameObject.Find("Work Enterance");

		if (hasLeftHome)
			Player.transform.position = HouseSpawn.transform.position;

		// Checked after home, so if both flags are set the player ends up at the work entrance.
		if (hasLeftWork)
			Player.transform.position = WorkSpawn.transform.position;
		
	}

	public void LeftHome(){
		hasLeftHome = true;	
	}

	public void LeftWork(){
		hasLeftWork = true;
	}
	
	
}
