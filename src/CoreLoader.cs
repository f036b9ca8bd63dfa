/*
 * Spawns the Core prefab once and keeps it across scene loads; the static field stops later scenes
 * from making copies.
 */
using UnityEngine;

public class CoreLoader : MonoBehaviour {
    static GameObject core;

	// Use this for initialization
	void Start () {
	    if(core == null)
        {
            core = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Core"));
            DontDestroyOnLoad(core);
        }
	}
}
