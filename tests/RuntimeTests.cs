/*
 * Checks what the room does on start with a prepared save, and two coroutines the managers lean
 * on: the UI lock and an animation that returns to a given state. Each test boots its own Play,
 * enters the room and reads back save values, gauges and printed output.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The room's start and the engine's part that the managers rest on.</summary>
public class RuntimeTests
{
    [Fact]
    public void RoomStartAppliesTimeAwayAndShowsTheSavedState()
    {
        using var play = new Play();
        play.Run("wait 1");
        SaveDataManager.BearData.SetCurrentFeel(0.8f);
        SaveDataManager.BearData.SetCurrentEat(0.8f);
        SaveDataManager.BearData.SetCurrentSleep(0.8f);
        SaveDataManager.CommonData.SetDoneTutorialStep((int)TutorialManager.Steps.Done10);
        SaveDataManager.CommonData.SetTutorialFinished(true);
        SaveDataManager.PlayerData.SetCurrentLife(40);
        // Ten minutes back in ticks, written to both the exit and life keys, so the room sees ten
        // minutes away.
        string tenMinutesAgo = (DateTime.Now.Ticks - TimeSpan.FromMinutes(10).Ticks).ToString();
        PlayerPrefs.SetString("LastExitTime", tenMinutesAgo);
        PlayerPrefs.SetString("LastLifeTime", tenMinutesAgo);
        int starts = SaveDataManager.PlayerData.GetCurrentNumberStart();

        string shown = play.Run("click Start", "wait 4", "show");

        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Bear>());
        // Expected feel after ten minutes away, with 600 as the elapsed seconds; the range allows
        // a little more decay during the waits.
        float feel = 0.8f - BearManager.decreaseFeelByMinite * 600 / BearManager.decreaseTime;
        Assert.InRange(SaveDataManager.BearData.GetCurrentFeel(), feel - 0.01f, feel + 0.001f);
        Assert.Equal((int)(SaveDataManager.BearData.GetCurrentFeel() * 100f), GameUIManager.Instance.feelGauge.valueCurrent);
        // Ten minutes away brings life from 40 to 50.
        Assert.Equal(50, SaveDataManager.PlayerData.GetCurrentLife());
        Assert.Equal(starts + 1, SaveDataManager.PlayerData.GetCurrentNumberStart());
        Assert.Contains("[ad] banner show", play.Output);
        Assert.True(shown.Contains("bear: Idle"), shown);
    }

    [Fact]
    public void UILockFreesButtonsAndBearAfterItsInterval()
    {
        using var play = new Play();
        play.EnterFinishedGame();
        var ui = GameUIManager.Instance;
        ui.StartCoroutine(ui.UILock(2f));
        play.Run("wait 0.1");
        Assert.False(BearManager.isTachable);
        Assert.Contains("not clickable", play.Run("click Eat"));
        // After the 2 s lock ends, the bear and buttons take input again.
        play.Run("wait 2.5");
        Assert.True(BearManager.isTachable);
        Assert.Contains("clicked Eat", play.Run("click Eat"));
    }

    [Fact]
    public void PlayedStateReturnsAfterItsClip()
    {
        using var play = new Play();
        play.EnterFinishedGame();
        var states = BearStateManager.Instance;
        states.StartCoroutine(states.PlayAnimationAndStateChange(Animator.StringToHash("Bark"), BearState.CurrentBearState.Idle));
        play.Run("wait 0.5");
        Assert.True(BearStateManager.isAnimationPlaying);
        // By 2.5 s the clip has finished and the state is set back to Idle.
        play.Run("wait 2");
        Assert.False(BearStateManager.isAnimationPlaying);
        Assert.Equal(BearState.CurrentBearState.Idle, states.CurrentState());
    }
}
