using UnityEngine;
using System.Collections;

public class LoadLevelOnTimer : MonoBehaviour {
	//The load time for whatever scene you set up.
	public float timer = 3f;

    public string scenename = "TitleScreenScene";

	

	// Use this for initialization
	void Start () {
		// Started by name, so the coroutine can also be stopped by the string "Load".
		StartCoroutine ("Load");
	
	}
	
	//this is where we are setting our Waitforseconds time, after which we will load our very first scene.
	IEnumerator Load() {
		yield return new WaitForSeconds(timer);
		GameStateFsm.SwitchScene (scenename);
	
	}
}
