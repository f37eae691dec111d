/*
 * Exercises the bear's care loop end to end by sending text commands such as "wait", "click" and
 * "stroke" to a Play session, then reading the results back from saved data, singleton managers
 * and the UI. Each test first calls Room. Room writes a finished tutorial, the three needs, the
 * light and fresh timestamps into the save, lets an optional hook overwrite them, resets static
 * flags and restarts into the room so the game loads that save. The static properties re-read live
 * values on every access, so a value stored before a command can be compared with one read after
 * it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using S = BearState.CurrentBearState;
using K = SaveDataManager.SaveKeys.eKey;
using B = SaveDataManager.BearData;

/// <summary>Pet, feed, toys, light and sleep, cleaning up, needs over time.</summary>
public class CareTests
{
    static float Feel => B.GetCurrentFeel();
    static float Eat => B.GetCurrentEat();
    static float Sleep => B.GetCurrentSleep();
    static float Friendship => B.GetCurrentFriendShip();
    /// <summary>
    /// The player state is turned into a string so tests can compare it directly with "Default" or
    /// "GetAttack".
    /// </summary>
    static S Bear => BearStateManager.Instance.CurrentState();
    static string Player => PlayerStateMangaer.Instance.CurrentState().ToString();
    static GameUIManager UI => GameUIManager.Instance;
    static GameObject Food => FoodManager.Instance.food;

    // A save with the tutorial done, these needs and light, cleaned and left just now; then into the room.
    static void Room(Play play, float feel, float eat, float sleep, bool light = true, Action save = null)
    {
        // The save is written only after a second on the title; the Restart below then starts the
        // game again from it.
        play.Run("wait 1");
        // Step 10 together with the finished flag marks the tutorial as complete, so the room
        // opens without it.
        SaveDataManager.CommonData.SetDoneTutorialStep(10);
        SaveDataManager.CommonData.SetTutorialFinished(true);
        B.SetCurrentFeel(feel); B.SetCurrentEat(eat); B.SetCurrentSleep(sleep);
        // The assignment sets the static light flag and passes the same value to the save, so the
        // running scene and the save agree.
        SaveDataManager.RoomData.SetIsLighting(RoomManager.isLighting = light);
        // Both stamps are set to now, so the room starts undamaged and no time away is charged
        // beyond the one tick the room starts with.
        SaveDataManager.RoomData.SetLastCleanUpTime();
        SaveDataManager.SetLastExitTime();
        // The hook runs after the defaults above, so it can overwrite them, as the cleaning test
        // does by backdating LastCleanUpTime by 601 s.
        save?.Invoke();
        // These flags are static fields and survive a restart, so they are reset here before the
        // room is loaded again.
        BearManager.isTachable = true;
        BearStateManager.isAnimationPlaying = RewardManager.isAdPlaying = false;
        play.Restart();
        // Two seconds on the title, the Start button, then four seconds for the room to come up
        // before a test looks at it.
        play.Run("wait 2", "click Start", "wait 4");
    }

    /// <summary>
    /// The range is inclusive; with the default 0.003, an expected 0.957 accepts anything from
    /// 0.954 to 0.96.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.003f) =>
        Assert.InRange(actual, expected - tolerance, expected + tolerance);

    /// <summary>
    /// Stores the moment s seconds before now as a DateTime tick count under the key's save name;
    /// 601 puts the last clean-up just over ten minutes back.
    /// </summary>
    static void SecondsAgo(K key, double s) =>
        PlayerPrefs.SetString(SaveDataManager.SaveKeys.GetKey(key), DateTime.Now.AddSeconds(-s).Ticks.ToString());

    [Fact]
    public void PettingGivesFeelAndPetThenIdle()
    {
        using var play = new Play();
        Room(play, 0.5f, 0.5f, 0.5f);
        float feel = Feel;
        // Forty strokes are enough for one Pet state and its sound, and the bear is back to Idle
        // when the command returns.
        Assert.Contains("Change State Idle to Pet\n[sound] Pet", play.Run("stroke 40"));
        Assert.Equal(S.Idle, Bear);
        Assert.InRange(Feel - feel, 0.024f, 0.031f);
    }

    [Theory]
    [InlineData(0.5f, true, 31)]     // feel on the 32nd stroke, friendship on the 102nd
    [InlineData(0.5f, true, 101)]
    [InlineData(0.5f, true, 102)]
    [InlineData(0.5f, false, 102)]   // a rested bear in the dark: nothing
    [InlineData(0.32f, true, 32)]    // feel at most 0.35 with this pet's 0.03: attacks back
    public void PettingCountsStrokesAndLowFeelAttacksBack(float feel, bool light, int strokes)
    {
        using var play = new Play();
        Room(play, feel, 0.5f, 0.9f, light);
        float before = Feel;
        play.Run("stroke " + strokes);
        // Only 102 or more strokes in the light complete one counted petting; the 101 row and the
        // dark 102 row both expect none.
        int pettings = light && strokes >= 102 ? 1 : 0;
        // A rise of more than 0.02 marks a pet: 32 or more strokes in the light must produce one,
        // while 31 strokes or darkness must not.
        Assert.Equal(light && strokes >= 32, Feel > before + 0.02f);
        Assert.Equal(pettings, SaveDataManager.PlayerData.GetCurrentPettingNumber());
        // Friendship is one petting's addStrokeFriendShipPoints or zero, compared to five
        // decimals.
        Assert.Equal(pettings * BearManager.addStrokeFriendShipPoints, Friendship, 5);
        // Only the 0.32 row is below 0.35, and it alone expects the player to be under attack
        // after the strokes.
        Assert.Equal(feel < 0.35f ? "GetAttack" : "Default", Player);
    }

    [Fact]
    public void FeedingDropsFoodTheBearEatsThenCooldown()
    {
        using var play = new Play();
        Room(play, 0.5f, 0.5f, 0.5f);
        // Opens the food menu; after half a second no cooldown bar is showing, so every food can
        // be chosen.
        play.Run("click Eat", "wait 0.5");
        Assert.All(UI.foodTimeLockBars, bar => Assert.False(bar.activeSelf));
        float eat = Eat;
        play.Run("click Meat");
        // Meat drops the food object named "4(Clone)"; the Vegetable below drops "1(Clone)".
        Assert.Equal("4(Clone)", Food.name);
        play.Run("wait 1");
        Assert.Equal(S.Eat, Bear);
        // Polls in 0.05 s steps for at most 100 steps (5 s), so a bear that never returns to Idle
        // ends the loop and fails the asserts that follow instead of hanging.
        for (int i = 0; i < 100 && Bear != S.Idle; i++) play.Run("wait 0.05");
        Assert.True(Food == null);
        // A meat meal raises eat by about 0.3 and adds 0.01 friendship.
        Assert.InRange(Eat - eat, 0.29f, 0.301f);
        Assert.Equal(0.01f, Friendship, 5);
        // Slot 3 holds Meat's cooldown as minutes and seconds; the pattern accepts anything from
        // 02:00 to 03:59 left.
        Assert.Matches("^0[23]:[0-5][0-9]$", UI.foodTimeLockTimes[3].text);
        play.Run("click Vegetable", "wait 0.5", "click Meat");   // within 3.75 s of the meal; Meat's cooldown
        // Neither click has dropped food: the Vegetable click falls inside the post-meal window,
        // and Meat is still cooling down.
        Assert.True(Food == null);
        // By now the short window after the meal has passed, and Vegetable was never eaten, so
        // this click drops food.
        play.Run("click Vegetable");
        Assert.Equal("1(Clone)", Food.name);
    }

    [Fact]
    public void ANearlyFullBearOnlyLooksAtTheFood()
    {
        using var play = new Play();
        Room(play, 0.5f, 0.96f, 0.5f);   // 0.957 after the first tick: at least 0.95
        play.Run("click Eat", "click Meat", "wait 1");
        // At eat 0.957 the bear takes the LookAt state instead of Eat.
        Assert.Equal(S.LookAt, Bear);
        play.Run("wait 3");
        // Three seconds later it is back to Idle, the food is gone and no friendship was given.
        Assert.True(Bear == S.Idle && Food == null && Friendship == 0);
        // Eat stays where the first tick left it, because nothing was eaten.
        Near(0.957f, Eat);
    }

    [Fact]
    public void AReadyToyPlaysRaisesFeelAndFriendshipThenCooldown()
    {
        using var play = new Play();
        Room(play, 0.5f, 0.5f, 0.5f);
        // Opens the toy box; the first toy's cooldown bar is hidden, so that toy is ready.
        play.Run("click Feel", "wait 0.5");
        Assert.False(UI.timeLockBars[0].activeSelf);
        float feel = Feel;
        play.Run("click Item01", "wait 1");
        var teddy = GameManager.Instance.bear.playItems[0];
        // While the teddy plays, its object is shown and the Feel button, buttons[0], is locked.
        Assert.Equal((S.PlayWithTeddy, true, false), (Bear, teddy.activeSelf, UI.buttons[0].interactable));
        play.Run("wait 3.5");
        Assert.Equal((S.Idle, false, true), (Bear, teddy.activeSelf, UI.buttons[0].interactable));
        // One toy session adds about 0.09 to 0.1 feel and 0.01 friendship.
        Assert.InRange(Feel - feel, 0.09f, 0.1f);
        Assert.Equal(0.01f, Friendship, 5);
        // The first toy's cooldown reads under two minutes, and a click during it leaves the bear
        // idle.
        Assert.Matches("^0[01]:[0-5][0-9]$", UI.timeLockTimes[0].text);
        play.Run("click Item01", "wait 1");
        Assert.Equal(S.Idle, Bear);
    }

    [Fact]
    public void ToyBadgeHighFeelAndUnlockMessages()
    {
        using var play = new Play();
        // The hook records toy 1 as owned and as new; the badge on the main menu counts it.
        Room(play, 1f, 0.5f, 0.5f, save: () => { SaveDataManager.ItemData.AddOwnToys(1); SaveDataManager.ItemData.AddNewOwnToys(1); });
        Assert.True(UI.newItemBudge.activeSelf && UI.newItemsNum.text == "1");
        play.Run("click Feel", "wait 0.5");
        // The new-item badge sits on slot 1, the owned second toy.
        Assert.True(UI.newItemBudges[1].activeSelf);
        // Slot 2, the third toy, is still locked, so its time text shows the localised
        // not-unlocked title instead of a cooldown.
        Assert.Equal(I2.Loc.ScriptLocalization.Get("NotUnlockedTitle"), UI.timeLockTimes[2].text);
        play.Run("click Item02", "wait 0.5");
        Assert.Equal(S.PlayWithTire, Bear);
        // Playing with the new toy empties the saved new-toy list and hides both badges.
        Assert.Empty(SaveDataManager.ItemData.GetNewOwnToys());
        Assert.False(UI.newItemBudge.activeSelf || UI.newItemBudges[1].activeSelf);
        play.Run("wait 4");
        Assert.Equal(0f, Friendship);   // feel 0.99 after the first tick: at least 0.98
        Near(1f, Feel, 0.006f);
        // Item03's window is closed with OkButton before Item05 opens its own, so only the rank
        // message is still on screen.
        play.Run("click Item03", "wait 0.5", "click OkButton", "click Item05", "wait 0.5");
        var messages = UnityEngine.Object.FindObjectsOfType<MessageWindow>().Select(m => m.messageText.text);
        Assert.Equal(new[] { "Unlocks at rank C." }, messages);
        // The message of the closed Item03 window survives only in the session output.
        Assert.Contains("Unlocks when friendship reaches 60.", play.Output);
    }

    [Fact]
    public void LightsOffSleepsATiredBearLightsOnWakesIt()
    {
        using var play = new Play();
        Room(play, 0.5f, 0.5f, 0.5f);
        // Switching the light off with sleep at 0.5 puts the bear to sleep; no interstitial ad
        // comes with the click itself.
        Assert.DoesNotContain("interstitial", play.Run("click Sleep", "wait 1"));
        Assert.Equal((S.Sleep, SoundManager.Music.Sleep), (Bear, SoundManager.Instance.currentMusic));
        // Both the sleeping flag and the light are saved, which lets a restart resume them, as the
        // next theory checks.
        Assert.True(B.GetIsSleeping() && !SaveDataManager.RoomData.GetIsLighting());
        float sleep = Sleep;
        // The first tick in the dark shows the interstitial and raises sleep by one tick's amount
        // instead of lowering it.
        Assert.Contains("[ad] interstitial show", play.Run("wait 5"));
        Assert.Equal(sleep + BearManager.decreaseSleepByMinite, Sleep, 4);
        // Pressing Sleep again turns the light back on, wakes the bear and returns to game music.
        play.Run("click Sleep", "wait 1");
        Assert.Equal((S.Idle, SoundManager.Music.Game, false), (Bear, SoundManager.Instance.currentMusic, B.GetIsSleeping()));
    }

    [Theory]
    [InlineData(0.85f, "switch off", "Idle")]   // rested (0.8): stays awake
    [InlineData(0.5f, "asleep", "Sleeping")]     // restarts in the dark
    [InlineData(0.96f, "asleep", "Idle")]        // slept enough (0.95): wakes
    [InlineData(0.5f, "awake", "Idle")]
    public void SleepNeedsATiredBearAndResumesAfterARestart(float sleep, string start, string state)
    {
        using var play = new Play();
        // Only the "switch off" row starts in the light; the others start dark, and the hook sets
        // the saved sleeping flag for "asleep".
        Room(play, 0.5f, 0.5f, sleep, start == "switch off", () => B.SetIsSleeping(start == "asleep"));
        // At 0.85 the bear is rested enough that switching the light off leaves it Idle.
        if (start == "switch off") play.Run("click Sleep", "wait 0.5");
        Assert.Equal(state, Bear.ToString());
        // The saved flag follows the state and is set only while the bear is Sleeping.
        Assert.Equal(state.StartsWith("Sleep"), B.GetIsSleeping());
    }

    [Fact]
    public void CleaningAPieceRestoresItAndAddsFriendship()
    {
        using var play = new Play();
        // Dark room, sleep 0.9 so the bear is not tired, and the last clean-up 601 s back, which
        // leaves every piece damaged.
        Room(play, 0.5f, 0.5f, 0.9f, false, () => SecondsAgo(K.LastCleanUpTime, 601));
        var room = RoomManager.Instance;
        Assert.True(room.roomItems.All(i => i.name.Contains("Damaged")));
        Assert.All(UI.cleanUpPoints, p => Assert.False(p.gameObject.activeSelf));   // hidden in the dark
        // In the dark, Sleep turns the light on, and the clean-up points appear with it.
        play.Run("click Sleep");
        Assert.All(UI.cleanUpPoints, p => Assert.True(p.gameObject.activeSelf));
        play.Run("click CleanSofa", "click CleanRoomBase", "wait 0.5");
        Assert.Equal("Sofa(Clone)", room.roomItems[0].name);
        // Cleaning swaps the sofa for its undamaged prefab, and the floor piece, roomItems[3],
        // gets roomBaseMaterial back.
        Assert.Same(room.roomBaseMaterial, room.roomItems[3].GetComponent<Renderer>().sharedMaterial);
        Assert.False(UI.cleanUpPoints[0].gameObject.activeSelf);
        // Two pieces cleaned give twice the clean-up friendship.
        Assert.Equal(2 * BearManager.addCleanUpFriendShipPoints, Friendship, 5);
        // After cleaning, GetPastTime is back under a second, where it was over 600 before.
        Assert.InRange(RoomManager.GetPastTime(), 0f, 1f);
        // 599 s is just under the 601 s that damaged the room, so after the restart no piece is
        // damaged.
        SecondsAgo(K.LastCleanUpTime, 599);
        play.Restart();
        play.Run("wait 2", "click Start", "wait 4");
        Assert.DoesNotContain(RoomManager.Instance.roomItems, i => i.name.Contains("Damaged"));
    }

    // The room starts with one tick; this measures the next.
    [Theory]
    [InlineData(true, 0.256f, 0.5f, false, false)]
    [InlineData(true, 0.253f, 0.5f, true, false)]     // at most 0.25 after the tick: hungry
    [InlineData(true, 0.5f, 0.2535f, false, true)]    // yawns
    [InlineData(false, 0.5f, 0.2535f, false, false)]  // sleep rises in the dark
    [InlineData(true, 0.2f, 0.2f, true, false)]       // hunger first
    public void EachTickMovesNeedsAndIdleAnimation(bool light, float eat, float sleep, bool hungry, bool yawn)
    {
        using var play = new Play();
        Room(play, 0.5f, eat, sleep, light);
        float f = Feel, e = Eat, s = Sleep;
        // Five seconds make one tick, which matches the time-away test's 100 ticks for 500 s.
        play.Run("wait 5");
        // Feel and eat each drop by one tick's amount, compared to four decimals.
        Assert.Equal(f - BearManager.decreaseFeelByMinite, Feel, 4);
        Assert.Equal(e - BearManager.decreaseEatByMinite, Eat, 4);
        // Sleep falls by one tick in the light and rises by the same amount in the dark.
        Assert.Equal(s + (light ? -1 : 1) * BearManager.decreaseSleepByMinite, Sleep, 4);
        // Collects the animator's boolean parameters that are currently set, to see whether Hungry
        // or Yawn is playing.
        var flags = BearManager.Instance.bearAnimator.Parameters.Where(p => p.Value is true).Select(p => p.Key).ToList();
        // Yawn needs the light: the same low sleep in the dark sets no flag.
        Assert.Equal((hungry, yawn), (flags.Contains("Hungry"), flags.Contains("Yawn")));
    }

    [Fact]
    public void TimeAwayScalesTheTicksWithinZeroAndOne()
    {
        using var play = new Play();
        Room(play, 0.8f, 0.1f, 0.9f, false, () => { B.SetIsSleeping(true); SecondsAgo(K.LastExitTime, 500); });
        // 500 s away is 100 ticks, then one tick at the start; asleep, sleep rises.
        Near(0.8f - 101 * BearManager.decreaseFeelByMinite, Feel);
        // Eat, 0.1 minus 101 ticks, stops at 0; sleep, 0.9 plus 101 ticks, stops at 1.
        Assert.Equal((0f, 1f), (Eat, Sleep));
    }

    [Theory]
    [InlineData(0.5f, 0.2f, 0.5f, "Hungry", 10)]
    [InlineData(0.2f, 0.5f, 0.5f, "Feeling", 15)]
    [InlineData(0.5f, 0.5f, 0.2f, "Sleep", 20)]
    public void ANeedLowPastItsLimitMakesTheBearAttack(float feel, float eat, float sleep, string cause, int calmFor)
    {
        using var play = new Play();
        Room(play, feel, eat, sleep);
        // calmFor seconds pass without an attack: 10 for hunger, 15 for feel, 20 for sleep.
        play.Run("wait " + calmFor);
        Assert.Equal("Default", Player);
        // Then polls in 0.1 s steps, for at most 10 s, until the player is attacked.
        for (int t = 0; t < 100 && Player == "Default"; t++) play.Run("wait 0.1");
        Assert.Equal("GetAttack", Player);
        // The attack state names the need that caused the attack.
        var state = BearStateManager.Instance.CurrentAttackState();
        Assert.Equal(cause, state.ToString());
        // One more step lets the warning message appear.
        play.Run("wait 0.1");
        Assert.True(UI.warningMessage.gameObject.activeSelf);
        var gauges = new[] { UI.eatGauge, UI.feelGauge, UI.sleepGauge };   // Hungry, Feeling, Sleep: the one warned blinks
        // (int)state - 1 maps Hungry, Feeling and Sleep to gauges 0, 1 and 2; only the warned
        // gauge has a foreground alpha below 1.
        for (int i = 0; i < 3; i++)
            Assert.Equal(i == (int)state - 1, gauges[i].GetComponent<EnergyBarToolkit.FilledRendererUGUI>().spritesForeground[0].color.a < 1);
    }
}
