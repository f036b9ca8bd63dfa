/*
 * Defines timed notifications, each with a due time, a completion check and hooks for completion
 * and expiry, plus a manager that keeps them sorted by due time with one text line each. Every
 * frame the manager walks a snapshot of the list. A notification that reports completion runs
 * OnCompletion; otherwise one whose due time has passed runs OnExpiration. Either way it is
 * removed. Hooks may queue follow-ups, such as a last-chance work notice or the next guild
 * meeting, which the snapshot leaves for the next frame.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;

/// <summary>
/// Because IsCompleted defaults to false, a subclass that does not override it can only expire.
/// </summary>
public abstract class Notification
{
    public Notification(TimeSpan dueDate, string message)
    {
        DueDate = dueDate;
        Message = message;
    }

    public string Message { get; protected set; }

    /// <summary>
    /// A public field, because AddNewNotification moves it forward to avoid clashing keys.
    /// </summary>
    public TimeSpan DueDate;

    // Return true to clear notification from the list
    public virtual bool IsCompleted()
    {
        return false;
    }
    public virtual void OnCompletion() { }

    public virtual void OnExpiration() { }
}

public class GoToWorkNotification : Notification
{
    /// <summary>
    /// Due eight hours after Clock.CurrentDay.
    /// </summary>
    public GoToWorkNotification() : base(Clock.CurrentDay().Add(new TimeSpan(8, 0, 0)), "Go to work.") { }

    public override bool IsCompleted()
    {
        // The completion check sees the due time has passed in the same frame that the expiry
        // check would, so this completes only if the player is at work in the first frame at or
        // after 8:00; otherwise it expires.
        if (DueDate <= Clock.CurrentTime() && GameStateFsm.IsAtWork())
        {
            return true;
        }

        return false;
    }

    public override void OnExpiration()
    {
        // Enum arithmetic moves down one level, for example Good (3) to Ok (2). Clamping keeps it
        // at Fired (0) or above.
        ResourceManager.EmploymentStanding.Value -= 1;

        if (ResourceManager.EmploymentStanding.Value == JobStanding.Fired)
        {
            GUIManager.Instance.Dialog("Your repeated truancy is unacceptable! That's the last straw. You're FIRED!!", GUIManager.Instance.Boss);
        }
        else
        {
            GUIManager.Instance.Dialog("You're late for work again! Get here quick or there will be trouble!", GUIManager.Instance.Boss);
            // The last-chance notice is due twelve hours after Clock.CurrentDay and is only queued
            // while the player is still employed.
            WorkLastChanceNotification final = new WorkLastChanceNotification();
            NotificationManager.AddNewNotification(final);
        }
    }
}

public class WorkLastChanceNotification : Notification
{
    public WorkLastChanceNotification() : base(Clock.CurrentDay().Add(new TimeSpan(12, 0, 0)), "GET TO WORK OR YOU'LL BE FIRED!") { }

    public override bool IsCompleted()
    {
        if (DueDate <= Clock.CurrentTime() && GameStateFsm.IsAtWork())
        {
            return true;
        }

        return false;
    }

    public override void OnExpiration()
    {
        GUIManager.Instance.Dialog("If you think you can skip work and get away with it, you are wrong! You're FIRED!!", GUIManager.Instance.Boss);
        // Sets Fired directly instead of stepping down, whatever the standing was before.
        ResourceManager.EmploymentStanding.Value = JobStanding.Fired;
    }
}

public class AttendToPetNotification : Notification
{
    public AttendToPetNotification(TimeSpan time, string message) : base(time, message) { }

    public override bool IsCompleted()
    {
        // Completes in any frame where the game state is active, even long before the due time.
        return GameStateFsm.IsInGameState();
    }

    public override void OnCompletion()
    {
        GUIManager.Instance.Dialog("Your pet dragon is so happy to see you he lights your shoes on fire.", GUIManager.Instance.WoANotification);
        // PetHealth is clamped at Healthy, so a healthy pet stays at 3.
        ResourceManager.PetHealth.Value += 1;
    }

    public override void OnExpiration()
    {
        ResourceManager.PetHealth.Value -= 1;
        // From Healthy (3), three expirations in a row are needed to reach Dead (0).
        if (ResourceManager.PetHealth.Value == Health.Dead)
        {
            GUIManager.Instance.Dialog("You're pet dragon has died of neglect. :(", GUIManager.Instance.WoANotification);
        }
        else
        {
            GUIManager.Instance.Dialog("You neglected your pet dragon. You can almost hear him wimpering..", GUIManager.Instance.WoANotification);
        }
    }
}

public class GuildMeeting : Notification
{
    public GuildMeeting(TimeSpan time, string message) : base(time, message) { }

    public override bool IsCompleted()
       {
           // Same timing rule as the work notice: the meeting only counts if the game state is
           // active in the first frame once it is due.
           if( (Clock.CurrentTime() >= DueDate) && GameStateFsm.IsInGameState())
           {
               return true;
           }
           return false;
       }

    public override void OnCompletion()
    {
        GUIManager.Instance.Dialog("I'm glad you made it to the meeting. It's always good to see you. ;)", GUIManager.Instance.GuildLeader);
        // Add another guild meeting for later
        GuildMeeting nextMeeting = new GuildMeeting(Clock.CurrentDay().Add(new TimeSpan(UnityEngine.Random.Range(29,32), 0, 0)), "Be online for the Guild Meeting.");
        NotificationManager.AddNewNotification(nextMeeting);
    }

    public override void OnExpiration()
    {
        ResourceManager.GuildStanding.Value -= 1;

        // Guild standing reuses the JobStanding scale, and Fired stands for removal from the
        // guild.
        if (ResourceManager.GuildStanding.Value == JobStanding.Fired)
        {
            GUIManager.Instance.Dialog("I'm sorry to do this, but you've missed too many meetings.. I'm going to have to kick you from the guild. I really am sorry.. :(", GUIManager.Instance.GuildLeader);
        }
        else
        {
            GUIManager.Instance.Dialog("I missed you at the guild meeting today. It's important we discuss strategies together. Try to make it to the next one, Ok? ;)", GUIManager.Instance.GuildLeader);
            GuildMeeting nextMeeting = new GuildMeeting(Clock.CurrentDay().Add(new TimeSpan(UnityEngine.Random.Range(29,32), 0, 0)), "Be online for the Guild Meeting.");
            NotificationManager.AddNewNotification(nextMeeting);
        }
    }
}

public class PayRent : Notification
{
    public PayRent(TimeSpan time, string message) : base(time, message) { }

    public override bool IsCompleted()
    {
        // Completes whenever ResourceManager.PaidRent is true, whether before or after the due
        // time.
        return (ResourceManager.PaidRent);
    }

    public override void OnCompletion()
    {
        GUIManager.Instance.Dialog("Thanks for the payment! I admit to being plesently surprised. The apartment is yours. For another month at least..", GUIManager.Instance.Landlord);
    }

    public override void OnExpiration()
    {
        // HomeState reads this flag on entry to show the belongings in the hallway instead of the
        // room.
        ResourceManager.HasAppartment = false;
        GUIManager.Instance.Dialog("No payment equals no appartment. I don't know why I expected you to be responsible for once in your life. Hand over your keys.", GUIManager.Instance.Landlord);
    }
}

// This classs manages the notifications that pop up on the screen
public class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so every static member needs a NotificationManager in the loaded scene.
    /// </summary>
    public static NotificationManager Instance;

    private Transform UIAnchor;

    /// <summary>
    /// SortedList needs unique keys, which is why AddNewNotification moves a clashing due time
    /// forward.
    /// </summary>
    private SortedList<TimeSpan, Notification> NotificationList = new SortedList<TimeSpan, Notification>();
    /// <summary>
    /// Links each notification to its text object so removal can destroy the right one.
    /// </summary>
    private Dictionary<Notification, GameObject> NotificationGUIDict = new Dictionary<Notification, GameObject>();

    public static void ShowNotificationPanel(bool show)
    {
        Instance.UIAnchor.gameObject.SetActive(show);
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        UIAnchor = GameObject.Find("NotificationPanel").transform;
    }

    public static void AddNewNotification(Notification notification)
    {
        // Moves forward in 10-minute steps until the key is free: with 8:00 and 8:10 already
        // taken, a third 8:00 notice becomes 8:20.
        while (Instance.NotificationList.ContainsKey(notification.DueDate))
        {
            notification.DueDate = notification.DueDate.Add(new TimeSpan(0, 10, 0));
        }

        Instance.NotificationList.Add(notification.DueDate, notification);

    // Instantiate a notification text prefab, set its text to the notification's message and place it in the list by due date.
        GameObject noteText = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UI/Notification"));
        Instance.NotificationGUIDict.Add(notification, noteText);
        string dayPart = "?";
        if (notification.DueDate.Hours < 12)
        {
            dayPart = "AM";
        }
        else
        {
            dayPart = "PM";
        }

        // TimeSpan.Hours ignores whole days, so only the clock time is shown. 13:05 shows as
        // "1:05PM" and 0:30 as "12:30AM".
        int hours = notification.DueDate.Hours % 12;
        if(hours == 0)
        {
            hours = 12;
        }
        noteText.GetComponent<Text>().text = string.Format("{0:0}:{1:00}{2} - {3}", hours, notification.DueDate.Minutes, dayPart, notification.Message);

         noteText.transform.SetParent(Instance.UIAnchor);
         // The sibling index equals the position in the sorted list, so the text lines appear in
         // due-time order.
         noteText.transform.SetSiblingIndex(Instance.NotificationList.IndexOfValue(notification));
    }

    /// <summary>
    /// Drops the notification from the list and the GUI dictionary and destroys its text object.
    /// </summary>
    static void RemoveNotification(Notification notification)
    {
        // The notification is found by value, because its key may have been moved from its
        // original due time.
        Instance.NotificationList.RemoveAt(
        Instance.NotificationList.IndexOfValue(notification)
            );

        Destroy(Instance.NotificationGUIDict[notification]);
        Instance.NotificationGUIDict.Remove(notification);
    }

    void Update()
    {
        // The list is copied because removal and hooks that add notifications change
        // NotificationList while it is being walked.
        List<Notification> currentNotifications = NotificationList.Values.ToList();
        foreach(Notification notif in currentNotifications)
        {
            // Completion is checked first, so a notification that is both complete and overdue in
            // the same frame counts as completed.
            if (notif.IsCompleted())
            {
                notif.OnCompletion();
                RemoveNotification(notif);
            }
            else if(notif.DueDate <= Clock.CurrentTime())
            {
                notif.OnExpiration();
                RemoveNotification(notif);
            }
      }
    }
}
