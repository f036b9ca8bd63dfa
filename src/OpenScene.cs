/*
 * Button handler that loads the scene named in SceneToLoad through GameStateFsm, so the matching
 * state is entered after the load.
 */
using UnityEngine;

public class OpenScene : MonoBehaviour {
    public string SceneToLoad;

    public void ButtonPressed() {
        GameStateFsm.SwitchScene(SceneToLoad);
    }
}
