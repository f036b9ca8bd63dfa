/*
 * Central UI holder: character profiles, resource sliders, the money text, and the dialog and rent
 * panels. Dialog shows a message with an optional speaker portrait and name. Update closes open
 * panels on Fire1 and loads DeathScene once food and energy are both nearly gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour {
    static public GUIManager Instance;

    public Character Player;
    public Character Boss;
    public Character Landlord;
    public Character GuildLeader;
    public Character Merchant;
    public Character WoANotification;

    public Slider FoodBarSlider;
    public Slider EnergyBarSlider;
    public Slider HappyBarSlider;

    public Text MoneyBar;

    public GameObject DialogPanel;
    public Text DialogText;
    bool dialogShowing = false;

    public GameObject BottomPanel;
    public GameObject NotificationPanel;

    public GameObject RentNotice;

    void Awake()
    {
        // Set in Awake so that Start and state-entry code in the same scene can already use
        // Instance.
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        DialogPanel.SetActive(false);
        Clock.Instance.ReloadClock();
	    }
	
	// Update is called once per frame
	void Update () {
        // One Fire1 press closes both the dialog and the rent notice if both are showing.
        if(DialogPanel.activeSelf && Input.GetButtonDown("Fire1"))
        {
            DialogPanel.SetActive(false);
        }

        // The sliders hold resource / 100, so this fires once Food and Energy are both at or below
        // 10.
        if(FoodBarSlider.value <= 0.1f && EnergyBarSlider.value <= 0.1f)
        {
            Application.LoadLevel("DeathScene");
        }

        if (RentNotice.activeSelf && Input.GetButtonDown("Fire1"))
        {
            RentNotice.SetActive(false);
        }
	}

    public void Dialog(string Message, Character speaker = null)
    {
        DialogPanel.SetActive(true);
        if (speaker != null)
        {
            // FindChild requires a child named "Image" under DialogPanel. With no speaker, the
            // sprite is cleared so no portrait from an earlier dialog stays visible.
            DialogPanel.transform.FindChild("Image").GetComponent<Image>().sprite = speaker.PortraitImage;
            DialogText.text = speaker.Name + ": " + Message;
        }
        else
        {
            DialogPanel.transform.FindChild("Image").GetComponent<Image>().sprite = null;
            DialogText.text = Message;
        }
    }
}
