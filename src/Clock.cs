/*
 * Runs an in-game clock as a TimeSpan that starts at day 0, 06:00 and shows it on screen. Each
 * frame it adds real frame time times a rate, counted as game minutes, then writes 12-hour time,
 * am/pm and a weekday into Text components found under a "Clock" object. The static accessors read
 * the Instance set in Awake. AdvanceTimeBy sets a target time, and Update runs at rate 100 until
 * Time passes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Clock : MonoBehaviour {
    
    private Text timerText;
    private Text timerAm;
    private Text Calendar;
    private GameObject clockObject;
    public TimeSpan Time = new TimeSpan(0,6,0,0);
    public float TimeRate = 1f;
    public TimeSpan AdvanceTo = default(TimeSpan);
    public static float DeltaTime() {
        return UnityEngine.Time.deltaTime*Instance.TimeRate;
    }
    public static TimeSpan CurrentTime() {
        return Instance.Time;
    }
    public static TimeSpan CurrentDay() {
        // Drops the time of day, e.g. 1.14:30 becomes 1.00:00:00.
        return new TimeSpan((int)Instance.Time.TotalDays,0,0,0);
    }
    public static void AdvanceTimeBy(TimeSpan time) {
        Instance.AdvanceTo = Instance.Time.Add(time);
    }
    public static bool IsAdvancing() {
        // AdvanceTo starts at zero, so this is false until a target is set, and Time may pass the
        // target by up to one frame's step.
        return Instance.AdvanceTo>Instance.Time;
    }
    public static Clock Instance;
    void Awake() {
        Instance = this;
    }
    // Use this for initialization
    void Start () {
        ReloadClock();
    }
	public void ReloadClock () {
        // Expects a scene object named "Clock" holding a Text, with children named "day and night"
        // and "Calendar".
        clockObject = GameObject.Find("Clock");
        timerText = clockObject.GetComponent<Text>();
        timerAm = clockObject.transform.FindChild("day and night").GetComponent<Text> ();
        Calendar = clockObject.transform.FindChild ("Calendar").GetComponent<Text> ();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKey(KeyCode.F)||IsAdvancing()) {
           TimeRate = 100f;
        } else {
            TimeRate = 2f;
        }
        // At rate 2, one real second adds two game minutes.
        Time = Time.Add(TimeSpan.FromMinutes(UnityEngine.Time.deltaTime * TimeRate));
        // Maps hours 0 and 12 to 12, e.g. 13 becomes 1.
        int hours = Time.Hours%12==0?12:Time.Hours%12;
        timerText.text = String.Format("{0:00} : {1:00} ", hours, Time.Minutes);
        if (Time.Hours < 12) {
            timerAm.text = "am";
        } else {
            timerAm.text = "pm";
        }
        // Day 0 counts as Monday.
        if (Time.Days%7 == 0) {
            Calendar.text = "Monday";
        } else if (Time.Days%7 == 1) {
            Calendar.text = "Tuesday";
        } else if (Time.Days%7 == 2) {
            Calendar.text = "Wednesday";
        } else if (Time.Days%7 == 3) {
            Calendar.text = "Thursday";
        } else if (Time.Days%7 == 4) {
            Calendar.text = "Friday";
        } else if (Time.Days%7 == 5) {
            Calendar.text = "Saturday";
        }  else if (Time.Days%7 == 6) {
            Calendar.text = "Sunday";
        }
        
    }
}
