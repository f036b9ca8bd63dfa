/*
 * Starts in a tutorial state. On entry it queues a go-to-work notice, a rent notice and a guild
 * meeting. After more than 85 units of Clock time, it adds a single pet-feeding notice due one
 * hour after the current time.
 */
using UnityEngine;
using System;
using MeEngine.FsmManagement;

public class EventManager : MeFsm
{

  
    // Use this for initialization
    void Start () {
        SwapState<TutorialState>();
	}

    // Will trigger specific events based on how much gametime has elapsed
    private class TutorialState : MeFsmState<EventManager>
    {

        float timeElapsed = 0;
        bool petNotice = false;

        protected override void EnterState()
        {
            Notification alarm = new GoToWorkNotification();
            NotificationManager.AddNewNotification(alarm);

            // Unlike the pet notice, these due times are fixed TimeSpans rather than offsets from
            // Clock.CurrentTime, so rent falls due at 24 hours and the meeting at 18 hours.
            PayRent rentDay = new PayRent(new TimeSpan(24, 0, 0), "Pay $500 rent to the landlord.");
            NotificationManager.AddNewNotification(rentDay);

            GuildMeeting meeting = new GuildMeeting(new TimeSpan(18, 0, 0), "Be online for the Guild Meeting.");
            NotificationManager.AddNewNotification(meeting);
        }

        void Update()
        {
            timeElapsed += Clock.DeltaTime();
            

                if (timeElapsed > 85)
                {
                    if (!petNotice)
                    {
                        // Setting the flag first means the pet notice is queued only once, even
                        // though Update keeps running past 85.
                        petNotice = true;
                        AttendToPetNotification pet = new AttendToPetNotification(Clock.CurrentTime().Add(new TimeSpan(1, 0, 0)), "Your pet dragon is getting hungry. Log into WoA to feed him!");
                        NotificationManager.AddNewNotification(pet);
                    }
                }
        }
    }

}
