/*
 * Tests that play the game scenes and check the job, guild and pet notifications. Each test reruns
 * itself in a fresh copy of the assemblies through Fresh, opens a scene and moves the clock. It
 * then reads the dialog text, the live notification texts and the standings in ResourceManager.
 * Online logs in through the Computer button, holds F until a clock time, then logs out.
 */
using System;
using UnityEngine;
using Xunit;

public class NotificationTests : Play {
    /// <summary>Logs into WoA, holds F until the time, then logs out.</summary>
    static void Online(TimeSpan until) {
        Program.Send("Computer", "ButtonPressed");
        Engine.Hold("F");
        while (Clock.CurrentTime() < until) Program.Wait(0.1f);
        Engine.Release("F");
        Program.Send("Logout", "ButtonPressed");
    }

    [Fact]
    public void J8_AtWorkAtEightClearsTheAlarm() {
        // In the outer run Fresh has already run this test inside the fresh copy and returns true,
        // so returning here keeps the test from running twice.
        if (Fresh()) return;
        Start("WorkScene");
        Skip(TimeSpan.FromMinutes(125));
        Assert.DoesNotContain("8:00AM - Go to work.", Notes());
        Assert.Equal(JobStanding.Good, ResourceManager.EmploymentStanding.Value);
        // Text returns null when no DialogText object exists, so this checks that no boss dialog
        // is shown.
        Assert.Null(Text("DialogText"));
    }

    [Fact]
    public void J8_LateCostsAStepThenMissingTheLastChanceFires() {
        if (Fresh()) return;
        Start("HomeScene");
        Skip(TimeSpan.FromMinutes(125));
        Assert.Equal(JobStanding.Ok, ResourceManager.EmploymentStanding.Value);
        Assert.StartsWith("Boss: You're late for work again!", Text("DialogText"));
        Assert.Contains("12:00PM - GET TO WORK OR YOU'LL BE FIRED!", Notes());
        // Four more hours carry the clock past the noon last chance named in the note asserted
        // above.
        Skip(TimeSpan.FromHours(4));
        Assert.Equal(JobStanding.Fired, ResourceManager.EmploymentStanding.Value);
        Assert.StartsWith("Boss: If you think you can skip work", Text("DialogText"));
    }

    [Fact]
    public void J8_AStepDownToFiredFiresWithoutALastChance() {
        if (Fresh()) return;
        Start("HomeScene");
        ResourceManager.EmploymentStanding.Value = JobStanding.Probation;
        Skip(TimeSpan.FromMinutes(125));
        Assert.Equal(JobStanding.Fired, ResourceManager.EmploymentStanding.Value);
        Assert.StartsWith("Boss: Your repeated truancy is unacceptable!", Text("DialogText"));
        Assert.DoesNotContain("12:00PM - GET TO WORK OR YOU'LL BE FIRED!", Notes());
    }

    [Fact]
    public void J9_OnlineAtTheMeetingThanksAndQueuesTheNextOnTheFollowingDay() {
        if (Fresh()) return;
        Start("HomeScene");
        // Skip takes a duration, unlike Online, which takes a target clock time.
        Skip(new TimeSpan(11, 50, 0));
        Online(new TimeSpan(18, 10, 0));
        Assert.StartsWith("Guild Leader: I'm glad you made it to the meeting.", Text("DialogText"));
        Skip(new TimeSpan(10, 40, 0));
        Online(new TimeSpan(1, 7, 30, 0));
        Assert.StartsWith("Guild Leader: I'm glad you made it to the meeting.", Text("DialogText"));
        Skip(TimeSpan.FromHours(15));
        Assert.Equal(JobStanding.Good, ResourceManager.GuildStanding.Value);
        // Only the ending is matched, because this test does not pin the hour of the queued
        // meeting.
        Assert.Contains(Notes(), n => n.EndsWith("AM - Be online for the Guild Meeting."));
    }

    [Fact]
    public void J9_MissedMeetingsLowerGuildStandingUntilKicked() {
        if (Fresh()) return;
        Start("HomeScene");
        // No Online call is made, so the meeting is missed.
        Skip(TimeSpan.FromHours(27));
        Assert.Equal(JobStanding.Probation, ResourceManager.GuildStanding.Value);
        Assert.StartsWith("Guild Leader: I missed you at the guild meeting today.", Text("DialogText"));
        Skip(TimeSpan.FromHours(24));
        Assert.Equal(JobStanding.Fired, ResourceManager.GuildStanding.Value);
        Assert.StartsWith("Guild Leader: I'm sorry to do this, but you've missed too many meetings..", Text("DialogText"));
        Assert.DoesNotContain(Notes(), n => n.EndsWith("Be online for the Guild Meeting."));
    }

    [Fact]
    public void J10_InWoABeforeThePetIsDueFeedsIt() {
        if (Fresh()) return;
        Start("GameScene");
        ResourceManager.PetHealth.Value = Health.Hungry;
        Engine.Hold("F");
        Program.Wait(1);
        Assert.Equal(Health.Healthy, ResourceManager.PetHealth.Value);
        Assert.StartsWith("WoA: Your pet dragon is so happy to see you", Text("DialogText"));
    }

    [Fact]
    public void J10_AMissedPetLosesHealthAndDiesAtDead() {
        if (Fresh()) return;
        Start("HomeScene");
        Skip(TimeSpan.FromHours(2.5));
        Assert.Equal(Health.Hungry, ResourceManager.PetHealth.Value);
        Assert.StartsWith("WoA: You neglected your pet dragon.", Text("DialogText"));
        ResourceManager.PetHealth.Value = Health.Starving;
        // The notification is due at the current time, so it fires within the next frames and
        // drops Starving to Dead.
        NotificationManager.AddNewNotification(new AttendToPetNotification(Clock.CurrentTime(), "Feed him."));
        Program.Wait(0.1f);
        Assert.Equal(Health.Dead, ResourceManager.PetHealth.Value);
        Assert.Equal("WoA: You're pet dragon has died of neglect. :(", Text("DialogText"));
    }
}
