using System;
using UnityEngine;
using Xunit;

/// <summary>The ten-step tutorial and the debug panel.</summary>
public class TutorialTests
{
    static int Step => SaveDataManager.CommonData.GetDoneTutorialStep();
    static string Msg(int step) => I2.Loc.ScriptLocalization.Get($"TutorialSteps{step:00}Msg");
    static BearState.CurrentBearState Bear => BearStateManager.Instance.CurrentState();

    /// <summary>A new game with the statics the steps rely on as a fresh launch has them.</summary>
    static Play NewGame()
    {
        var play = new Play();
        TutorialSteps02.eatTimesCount = 3;
        BearManager.isTachable = true;
        SoundManager.isMuteSE = false;
        BearStateManager.isAnimationPlaying = false;
        BearAttackManager.isAttack = BearAttackManager.isBlockSucess = false;
        UnityEngine.Random.InitState(1);
        return play;
    }

    /// <summary>Into the room with that many tutorial steps saved as done.</summary>
    static Play AtStep(int done)
    {
        var play = NewGame();
        play.Run("wait 1");
        SaveDataManager.CommonData.SetDoneTutorialStep(done);
        play.EnterRoom(finishTutorial: false);
        return play;
    }

    [Fact]
    public void TutorialPlaysAllTenStepsFromCommands()
    {
        using var play = NewGame();
        play.EnterRoom(finishTutorial: false);
        Assert.Contains("message: " + Msg(1), play.Run("show"));
        Assert.Equal(BearState.CurrentBearState.Visit, Bear);

        // 1: the visit, the invite pointer, the scripted attack and the walk home.
        play.Run("click OkButton", "wait 1", "click FingerPointer(Clone)", "wait 10");
        Assert.Equal(1, Step);
        Assert.Equal(55, SaveDataManager.PlayerData.GetCurrentLife());

        // 2: three feedings; two are not enough.
        play.Run("click OkButton", "wait 1", "click Eat", "wait 1", "click Vegetable", "wait 5", "click Bone", "wait 5");
        Assert.Equal(1, Step);
        play.Run("click Fish", "wait 5");
        Assert.Equal(2, Step);

        // 3: stroking until feel attacks; time stands still until the guard.
        play.Run("click OkButton", "wait 1", "stroke 40", "wait 4");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(BearState.CurrentBearState.RightHandAttack, Bear);
        Assert.Contains("[sound] Guard", play.Run("click GuardButton", "wait 5"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, Step);

        // 4: the message; 5: the aid kit.
        play.Run("click OkButton", "wait 1");
        Assert.Equal(4, Step);
        play.Run("click OkButton", "wait 1", "click AidKit", "wait 1");
        Assert.Equal(5, Step);
        Assert.Equal(85, SaveDataManager.PlayerData.GetCurrentLife());
        Assert.Equal(2, SaveDataManager.PlayerData.GetCurrentAidKit());

        // 6: the first toy; 7: the light.
        play.Run("click OkButton", "wait 1", "click FoodBoxClose", "click Feel", "wait 1", "click Item01", "wait 10");
        Assert.Equal(6, Step);
        play.Run("click ItemBoxClose", "click OkButton", "wait 1", "click Sleep", "wait 4");
        Assert.Equal(BearState.CurrentBearState.Sleep, Bear);
        Assert.Equal(7, Step);

        // 8: the name; 9: the warnings (the gauges blink); 10: the end.
        play.Run("click OkButton", "wait 1", "type BearNameInput Kuma", "click NameOK", "wait 1");
        Assert.Equal("Kuma", SaveDataManager.BearData.GetBearName());
        Assert.Equal(8, Step);
        foreach (var gauge in new[] { GameUIManager.Instance.feelGauge, GameUIManager.Instance.eatGauge, GameUIManager.Instance.sleepGauge })
            Assert.InRange(gauge.GetComponent<EnergyBarToolkit.FilledRendererUGUI>().spritesForeground[0].color.a, 0.74f, 0.99f);
        play.Run("click OkButton", "wait 1");
        Assert.False(SaveDataManager.CommonData.GetTutorialFinished());
        play.Run("click OkButton", "wait 1");
        Assert.Equal(10, Step);
        Assert.True(SaveDataManager.CommonData.GetTutorialFinished());
        Assert.Contains("[analytics] tutorialFinished", play.Output);

        // Every step's own message and analytics, in order.
        int at = 0;
        for (int s = 1; s <= 10; s++)
        {
            at = play.Output.IndexOf("messageTxt : " + Msg(s), at, StringComparison.Ordinal);
            Assert.True(at >= 0, "step " + s + " message");
            Assert.Contains("[analytics] tutorial {steps=" + s + "}", play.Output);
        }
    }

    [Theory]
    [InlineData(0, 1, false)]  // a middle step: saved + 1, the next step starts
    [InlineData(9, 10, true)]  // the last step: 10 and the finished flag
    [InlineData(10, 10, true)] // past the end: no step runs, the count stays
    public void NextStepRaisesTheSavedStepAndFinishesAtTen(int saved, int after, bool finished)
    {
        using var play = AtStep(saved);
        // CurrentStep on load runs the saved step's successor, none after the tenth.
        Assert.Equal(saved < 10 ? 1 : 0, UnityEngine.Object.FindObjectsOfType<MessageWindow>().Length);
        if (saved < 10) Assert.Contains("messageTxt : " + Msg(saved + 1), play.Output);

        play.Run("wait 0.1");
        int from = play.Output.Length;
        TutorialManager.Instance.NextStep();
        play.Run("wait 0.1");
        string shown = play.Output.Substring(from);

        Assert.Equal(after, Step);
        Assert.Equal((TutorialManager.Steps)after, TutorialManager.Instance.currentDoneSteps);
        Assert.Equal(finished, SaveDataManager.CommonData.GetTutorialFinished());
        Assert.Contains("[analytics] tutorial {steps=" + after + "}", shown);
        Assert.Equal(finished, shown.Contains("[analytics] tutorialFinished"));
        Assert.Equal(after < 10, shown.Contains("messageTxt : " + Msg(Math.Min(after + 1, 10))));

        // Both hold over a restart: the next step again, or no step once finished.
        play.Restart();
        play.EnterRoom(finishTutorial: false);
        Assert.Equal(finished ? 0 : 1, UnityEngine.Object.FindObjectsOfType<MessageWindow>().Length);
    }

    [Fact]
    public void GuardPracticeStaysFrozenAfterAnEarlyTapUntilAGuardSucceeds()
    {
        using var play = AtStep(2);
        play.Run("click OkButton", "wait 1", "stroke 40", "wait 2");
        Assert.Equal(1f, Time.timeScale);

        // Too early: judged a miss, but the practice waits for a good guard.
        string early = play.Run("click GuardButton", "wait 3");
        Assert.Contains("block is failed", early);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(2, Step);

        Assert.Contains("[sound] Guard", play.Run("click GuardButton", "wait 5"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(100, SaveDataManager.PlayerData.GetCurrentLife());
        Assert.Equal(3, Step);
    }

    [Fact]
    public void DebugPanelEditsTheSaveAndTheGauges()
    {
        using var play = NewGame();
        play.EnterRoom(finishTutorial: false);
        var ui = GameUIManager.Instance;
        var debug = GameDebugger.Instance;

        play.Run("click DebugOpen");
        Assert.True(debug.debugWindow.activeSelf);
        Assert.False(debug.debugOpenButton.activeSelf);

        // Finishes the tutorial from its first step.
        play.Run("click TutorialFinished");
        Assert.Equal(10, Step);
        Assert.True(SaveDataManager.CommonData.GetTutorialFinished());

        // The stat fields add their value.
        play.Run("type FeelPoints 0.5", "click SetFeel", "type EatPoints 0.4", "click SetEat",
            "type SleepPoints 0.3", "click SetSleep", "type FriendShipPoints 0.2", "click AddFriendShip");
        Assert.Equal(0.5f, SaveDataManager.BearData.GetCurrentFeel(), 3);
        Assert.Equal(0.4f, SaveDataManager.BearData.GetCurrentEat(), 3);
        Assert.Equal(0.2f, SaveDataManager.BearData.GetCurrentFriendShip(), 3);
        // A value that is not a number: the click's exception is logged and feel stays.
        Assert.Contains("[exception] System.FormatException", play.Run("type FeelPoints abc", "click SetFeel"));
        Assert.Equal(0.5f, SaveDataManager.BearData.GetCurrentFeel(), 3);
        Assert.Equal(new[] { 200, 50, 40, 30 }, new[] { ui.friendShipGauge.valueCurrent, ui.feelGauge.valueCurrent,
            ui.eatGauge.valueCurrent, ui.sleepGauge.valueCurrent });
        play.Run("click ClearParams");
        Assert.Equal(0f, SaveDataManager.BearData.GetCurrentFeel() + SaveDataManager.BearData.GetCurrentEat()
            + SaveDataManager.BearData.GetCurrentSleep());

        // The counters, shown by the result panel.
        play.Run("type TotalStarts 7", "click SetTotalStarts", "type Pettings 11", "click SetPettings",
            "type GetAttacks 5", "click SetGetAttacks", "type InHospitals 2", "click SetInHospitals",
            "type Deaths 1", "click SetDeaths");
        ui.ShowResultPanel(true);
        string[] keys = { "ResultStartNumberTxt", "ResultPettingNumberTxt", "ResultGetAttackNumberTxt",
            "ResultInHospitalNumberTxt", "ResultDeathlNumberTxt" };
        int[] counts = { 7, 11, 5, 2, 1 };
        for (int i = 0; i < 5; i++)
            Assert.Equal(string.Format(I2.Loc.ScriptLocalization.Get(keys[i]), counts[i]), ui.resultPointStrings[i].text);
        ui.ShowResultPanel(false);

        // Lives and aid kits, with the life gauge and the kit count.
        SaveDataManager.PlayerData.SetCurrentLife(30);
        play.Run("click RecoverLives", "click AddAidKit");
        Assert.Equal(100, ui.playerLifeGauge.valueCurrent);
        Assert.Equal("4", ui.aidKitsNum.text);

        // The last exit date is kept over a pause, so the reload applies days away: the bear died.
        DateTime away = DateTime.Now.Date.AddDays(-3);
        play.Run("type LastExitTime " + away.ToString("yyyy-MM-dd"), "click SetLastExitTime", "pause", "resume", "wait 3");
        Assert.Equal(away.Ticks, SaveDataManager.GetLastExitTime());
        Assert.Equal(PlayerState.CurrentPlayerState.Death, PlayerStateMangaer.Instance.CurrentState());
        Assert.Equal(2, SaveDataManager.PlayerData.GetCurrentDeathNumber());

        // DeleteAllData empties the save; close hides the panel.
        play.Run("click DebugOpen", "click DeleteAllData", "click DebugClose");
        Assert.Empty(PlayerPrefs.All());
        Assert.False(GameDebugger.Instance.debugWindow.activeSelf);
        Assert.True(GameDebugger.Instance.debugOpenButton.activeSelf);
    }
}
