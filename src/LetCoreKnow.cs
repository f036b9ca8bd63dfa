/*
 * When the scene starts, finds the persistent Core instance and, according to the inspector flags,
 * sends it LeftHome and/or LeftWork. DontRequireReceiver keeps this from logging an error if
 * nothing on Core handles the message.
 */
using UnityEngine;

public class LetCoreKnow : MonoBehaviour {
    public GameObject Core;
    public bool LeftHouse;
    public bool LeftWork;

    // Use this for initialization
    void Start()
    {
        // "Core(Clone)" is the name Unity gives an instance of a prefab named Core.
        Core = GameObject.Find("Core(Clone)");
        if (LeftHouse)
        {
            Core.SendMessage("LeftHome", SendMessageOptions.DontRequireReceiver);
        }

        if (LeftWork)
        {
            Core.SendMessage("LeftWork", SendMessageOptions.DontRequireReceiver);
        }
    }
}
