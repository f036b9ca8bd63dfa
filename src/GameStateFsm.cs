/*
 * Picks the FSM state from the name of the loaded scene. Each state shows or hides GUIManager
 * panels on entry and drains Energy and Food every frame. SwitchScene only loads the level;
 * OnLevelWasLoaded, and Start for the first scene, then choose the state. The static queries let
 * notifications ask whether the player is in the game or at work.
 */
using UnityEngine;
using MeEngine.FsmManagement;

public class GameStateFsm : MeFsm
{
    /// <summary>
    /// Assigned in Start, so the static queries only work after a GameStateFsm has started.
    /// </summary>
    private static GameStateFsm Instance;

    public float EnergyDrainRate = 0.2f;

    public float FoodDrainRate = 0.1f;

    public static bool IsInGameState()
    {
        return Instance.IsCurrentState<GameState>();
    }

    public static bool IsAtWork()
    {
        return Instance.IsCurrentState<WorkState>();
    }

    // Use this for initialization
    private void Start()
    {
        Instance = this;
        SwitchState(Application.loadedLevelName);
    }

    private static void SwitchState(string loadedScene)
    {
        // An unknown scene name matches no case and leaves the current state as it is.
        switch (loadedScene)
        {
            case "TitleScreenScene":
                Instance.SwapState<TitleScreenState>();
                break;
            case "HomeScene":
                Instance.SwapState<HomeState>();
                break;
            case "FoodScene":
                Instance.SwapState<FoodState>();
                break;
            case "WorkScene":
                Instance.SwapState<WorkState>();
                break;
            case "GameScene":
                Instance.SwapState<GameState>();
                break;
        }
    }

    public static void SwitchScene(string sceneToLoad)
    {

        // The state swaps once the level has loaded, so EnterState finds the new scene's objects.
        Application.LoadLevel(sceneToLoad);
    }

    /// <summary>
    /// Runs after each Application.LoadLevel, so the new state's EnterState can find the objects of
    /// the new scene.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        SwitchState(Application.loadedLevelName);
    }

    private class HomeState : MeFsmState<GameStateFsm>
    {
        GameObject RoomBelongings, HallwayBelongings;

        protected override void EnterState()
        {
            GUIManager.Instance.BottomPanel.SetActive(true);
            GUIManager.Instance.NotificationPanel.SetActive(true);
            // Show Rent notice if hasn't paid
            GUIManager.Instance.RentNotice.SetActive(!ResourceManager.PaidRent);

            // Show the player's belongings if they have a home, otherwise show their possessions in the hallway
            RoomBelongings = GameObject.Find("RoomBelongings");
            // Both objects must exist in the scene; exactly one of them is shown, depending on
            // HasAppartment.
            HallwayBelongings = GameObject.Find("HallBelongings");
            RoomBelongings.SetActive(ResourceManager.HasAppartment);
            HallwayBelongings.SetActive(!ResourceManager.HasAppartment);
        }

        void Update()
        {
            if (!Clock.IsAdvancing())
            {
                // Drain is scaled by Clock time: with DeltaTime 5 and a rate of 0.2, Energy drops
                // by 1. At home, draining happens only while Clock.IsAdvancing returns false.
                ResourceManager.Energy.Value -= ParentFsm.EnergyDrainRate * Clock.DeltaTime();
                ResourceManager.Food.Value -= ParentFsm.FoodDrainRate * Clock.DeltaTime();
            }
        }
    }

    private class GameState : MeFsmState<GameStateFsm>
    {
        protected override void EnterState()
        {
            GUIManager.Instance.BottomPanel.SetActive(false);
            GUIManager.Instance.NotificationPanel.SetActive(false);
        }

        void Update()
        {
            // In game and at work, both resources drain without checking Clock.IsAdvancing.
            ResourceManager.Energy.Value -= ParentFsm.EnergyDrainRate * Clock.DeltaTime();
            ResourceManager.Food.Value -= ParentFsm.FoodDrainRate * Clock.DeltaTime();
        }
    }

    private class WorkState : MeFsmState<GameStateFsm>
    {
        protected override void EnterState()
        {
            GUIManager.Instance.BottomPanel.SetActive(true);
            GUIManager.Instance.NotificationPanel.SetActive(true);
        }

        void Update()
        {
            ResourceManager.Energy.Value -= ParentFsm.EnergyDrainRate * Clock.DeltaTime();
            ResourceManager.Food.Value -= ParentFsm.FoodDrainRate * Clock.DeltaTime();
        }
    }

    private class FoodState : MeFsmState<GameStateFsm>
    {
        protected override void EnterState()
        {
            GUIManager.Instance.BottomPanel.SetActive(true);
            GUIManager.Instance.NotificationPanel.SetActive(true);
        }

        void Update()
        {
            if (!Clock.IsAdvancing())
            {
                // In the food scene only Energy drains, so Food can only be changed from outside
                // this state.
                ResourceManager.Energy.Value -= ParentFsm.EnergyDrainRate * Clock.DeltaTime();
            }
        }
    }

    private class TitleScreenState : MeFsmState<GameStateFsm>
    {
        protected override void EnterState()
        {
            GUIManager.Instance.NotificationPanel.SetActive(false);
            GUIManager.Instance.BottomPanel.SetActive(false);
            NotificationManager.ShowNotificationPanel(false);
        }

        /// <summary>
        /// Restores the notification panel that EnterState hid, so every scene after the title
        /// shows it again.
        /// </summary>
        protected override void ExitState()
        {
            NotificationManager.ShowNotificationPanel(true);
        }
    }
}
