/*
 * Button handlers. Home and Food go through GameStateFsm.SwitchScene so the FSM state follows the
 * load. LoadGame only hides the splash screen, and Quit exits the application.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour {

    public GameObject WoaSplashScreen;

    public void LoadHome() {
        GameStateFsm.SwitchScene("HomeScene");
    }

    public void LoadGame()
    {
        WoaSplashScreen.SetActive(false);
    }

    public void Quit() {
        Application.Quit();
    }

    public void LoadFood() {

        GameStateFsm.SwitchScene("FoodScene");
    }

}
