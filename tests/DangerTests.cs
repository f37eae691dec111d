/*
 * Tests attacks and what follows them by driving a Play session with text commands and reading the
 * save through PlayerData and BearData. Enter writes a save on the title: tutorial state, added
 * friendship, full needs, life, and fresh life and exit times. It then resets the static touch and
 * attack flags, lets a hook overwrite any of this, and enters the room. Attack seeds Unity's
 * random generator so the number and type of attacks repeat, taps the bear, waits frame by frame
 * for the attack to begin, then clicks the guard a given number of frames after its start. All
 * timing counts 30 frames a second.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;
using Keys = SaveDataManager.SaveKeys;
using Saved = SaveDataManager.PlayerData;
using Stats = SaveDataManager.BearData;
using PS = PlayerState.CurrentPlayerState;

/// <summary>Attacks, the guard, life and aid kits, hospital, death, revive and rebirth.</summary>
public class DangerTests
{
    // Random.InitState seeds (draws: attack count, then per attack its type and the threat roll).
    const int MostAttacks = 8, Claw = 1, Bite = 0; // 8: first draw 0.91; 1: RightHandAttack; 0: BiteAttack

    /// <summary>Saved data set on the title, then into the room (tutorial done, just left).</summary>
    static void Enter(Play play, float friendship = 0f, int life = 100, bool tutorial = true, double hoursAway = 0, Action setup = null)
    {
        // The settings are written after a second on the title, and EnterRoom then loads them.
        play.Run("wait 1");
        // Step 10 with the finished flag when tutorial is true; otherwise step 0 and unfinished.
        SaveDataManager.CommonData.SetDoneTutorialStep(tutorial ? 10 : 0);
        SaveDataManager.CommonData.SetTutorialFinished(tutorial);
        // Adds to the saved friendship instead of setting it.
        Stats.AddCurrentFriendShip(friendship);
        // All needs start full, so no need sets off an attack on its own; a hook can lower them.
        Needs(1f, 1f, 1f);
        Saved.SetCurrentLife(life);
        // The life time is stamped now, so no recovery for time away is added on entry.
        Saved.SetLastLifeTime();
        // Converts hours to the minutes Ago takes: 0 means the player just left, and 48 hours
        // means two days.
        Ago(Keys.eKey.LastExitTime, hoursAway * 60);
        BearManager.isTachable = true;
        BearAttackManager.isAttack = false;
        // The hook runs last, so its values replace those set above.
        setup?.Invoke();
        play.EnterRoom(false);
    }

    static void Needs(float feel, float eat, float sleep)
    {
        Stats.SetCurrentFeel(feel);
        Stats.SetCurrentEat(eat);
        Stats.SetCurrentSleep(sleep);
    }

    /// <summary>
    /// One DateTime tick is 100 ns, so a minute is 60e7 ticks and 2 minutes back subtracts 1.2e9.
    /// Unlike the seconds used in the care tests, this helper takes minutes.
    /// </summary>
    static void Ago(Keys.eKey key, double minutes) =>
        PlayerPrefs.SetString(Keys.GetKey(key), (DateTime.Now.Ticks - (long)(minutes * 60e7)).ToString());

    static GameUIManager UI => Singleton<GameUIManager>.Instance;
    /// <summary>
    /// The room's player state, which these tests see as Default, GetAttack, BeInHospital or Death.
    /// </summary>
    static PS Player => Singleton<PlayerStateMangaer>.Instance.CurrentState();
    /// <summary>
    /// Life and the hit count are read from the save on every access.
    /// </summary>
    static int Life => Saved.GetCurrentLife();
    static int Hits => Saved.GetCurrentGetAttackNumber();

    /// <summary>Taps the bear and clicks the guard the given frames after each of its attacks begins (0: no tap).</summary>
    static string Attack(Play play, int seed, int tapFrame = 0, int secondTap = 0)
    {
        // Seeding before the tap fixes the draws listed at the top of the class.
        Random.InitState(seed);
        string output = play.Run("tap Bear(Clone)");
        while (!BearAttackManager.isAttack) output += play.Run("wait 0.0333");
        foreach (int frame in new[] { tapFrame, secondTap })
        {
            // A frame of 0 means no guard click.
            if (frame == 0) continue;
            // The time still to wait so the click lands frame/30 s after the attack began: frame
            // 30 with 0.1 s already gone waits 0.9 s and lands at 1.0 s.
            float wait = frame / 30f - (Time.time - BearAttackManager.startAttackTime);
            // The invariant culture keeps the decimal point a dot whatever the machine's locale.
            output += play.Run("wait " + wait.ToString(CultureInfo.InvariantCulture), "click GuardButton");
        }
        return output;
    }

    [Fact]
    public void TapOnAnIdleBearStartsAnAttackThatRunsInAndWalksHome()
    {
        using var play = new Play();
        Enter(play);
        // Seed Claw gives a single right-hand attack.
        Random.InitState(Claw);
        string output = play.Run("tap Bear(Clone)");
        Assert.Equal(PS.GetAttack, Player);
        // The Feel button stays locked while the attack lasts.
        Assert.False(UI.buttons[0].interactable);
        // Ten seconds cover the run in, the attack and the walk back.
        output += play.Run("wait 10");
        Assert.Contains("Change State To :Run", output);
        Assert.Contains("Change State To :RightHandAttack", output);
        Assert.Contains("Change State To :Walk", output);
        Assert.True(UI.guardButton.gameObject.activeSelf);
        Assert.Equal(BearState.CurrentBearState.Idle, Singleton<BearStateManager>.Instance.CurrentState());
        Assert.DoesNotContain(Singleton<BearManager>.Instance.bearAnimator.Parameters, p => p.Key == "Walk" && p.Value is true);
        // The bear is back on its start line, at z 0 to one decimal.
        Assert.Equal(0f, Singleton<GameManager>.Instance.bear.transform.position.z, 1);
        Assert.Equal(PS.Default, Player);
        Assert.True(UI.buttons[0].interactable);
        // An unguarded claw takes 45 of the 100 life and counts one hit.
        Assert.Equal((55, 1), (Life, Hits));
    }

    [Theory]
    [InlineData(0.34f, 1)]
    [InlineData(0.35f, 2)]
    [InlineData(0.49f, 2)]
    [InlineData(0.5f, 3)]
    [InlineData(0.74f, 3)]
    [InlineData(0.75f, 4)]
    [InlineData(1f, 0)]
    public void AttackCountFollowsTheSavedFriendship(float friendship, int attacks)
    {
        using var play = new Play();
        // Friendship below 0.35 gives 1 attack, 0.35 up to 0.5 gives 2, 0.5 up to 0.75 gives 3,
        // and 0.75 or more gives 4; full friendship gives none.
        Enter(play, friendship, life: 1000);
        Random.InitState(MostAttacks);
        // Thirty seconds let every attack of the run finish.
        string output = play.Run("tap Bear(Clone)", "wait 30");
        Assert.Equal(attacks, Hits);
        // With no attack the bear only growls and the guard button never appears; when there is
        // any attack, this pair must not hold.
        Assert.Equal(attacks == 0, output.Contains("Change State To :Growl") && !UI.guardButton.gameObject.activeSelf);
        Assert.Equal(PS.Default, Player);
    }

    [Theory]
    [InlineData(0.01f, 0.01f, 0.01f, 0f, true)]
    [InlineData(0.02f, 0f, 0f, 0f, false)]
    [InlineData(0f, 0.02f, 0f, 0f, false)]
    [InlineData(0f, 0f, 0.02f, 0f, false)]
    [InlineData(0f, 0f, 0f, 1f, false)]
    public void ReturnWithEveryNeedAtTheFloorAttacks(float feel, float eat, float sleep, float friendship, bool attacks)
    {
        using var play = new Play();
        // Only the first row has every need at 0.01 and no friendship; raising any one need to
        // 0.02, or friendship to 1, keeps the bear calm on entry.
        Enter(play, friendship, setup: () => Needs(feel, eat, sleep));
        Assert.Equal(attacks, Player == PS.GetAttack);
        // The warning message appears with that attack.
        Assert.Equal(attacks, UI.warningMessage.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(Claw, 30, 0, true)]   // 1.0 s: claw window 0.9875..1.175
    [InlineData(Claw, 35, 0, true)]
    [InlineData(Claw, 29, 0, false)]
    [InlineData(Bite, 29, 0, true)]   // 0.967 s: bite window 0.9375..1.125
    [InlineData(Bite, 33, 0, true)]
    [InlineData(Bite, 28, 0, false)]
    [InlineData(Bite, 20, 31, false)] // only the first tap counts
    [InlineData(Claw, 0, 0, false)]
    public void GuardBlocksOnlyInsideTheWindow(int seed, int tapFrame, int secondTap, bool blocked)
    {
        using var play = new Play();
        Enter(play);
        // Frame 35 is 1.167 s, inside the claw window; frame 33 is 1.1 s and frame 28 is 0.933 s
        // against the bite window. In the two-tap row the tap at 0.667 s is too early, and the one
        // at 1.033 s is ignored.
        string output = Attack(play, seed, tapFrame, secondTap);
        // Waits until 1.5 s after the attack began, past the end of both windows (1.175 and 1.125
        // s), so the hit or block has settled.
        output += play.Run("wait " + (1.5f - (Time.time - BearAttackManager.startAttackTime)).ToString(CultureInfo.InvariantCulture));
        // A claw deals 45 damage and a bite 35.
        int damage = seed == Claw ? 45 : 35;
        Assert.Equal(blocked ? 100 : 100 - damage, Life);
        Assert.Equal(blocked ? 0 : 1, Hits);
        Assert.Equal(blocked, output.Contains("[sound] Guard"));
        Assert.Equal(!blocked, output.Contains("[sound] Attack"));
        // The success or miss text is shown, scaled above one half.
        Assert.True((blocked ? UI.successText : UI.missText).localScale.x > 0.5f);
        // A hit leaves a bleed floor of damage/200, which is 0.225 for a claw and 0.175 for a
        // bite; a block leaves none.
        Assert.Equal(blocked ? 0f : damage / 200f, BleedBehavior.minBloodAmount, 3);
        Assert.True(blocked ? BleedBehavior.BloodAmount == 0f : BleedBehavior.BloodAmount > damage / 200f);
    }

    [Theory]
    [InlineData(40, 3, 70, 2, "Heal")]
    [InlineData(80, 3, 100, 2, "Heal")]
    [InlineData(100, 3, 100, 3, "Error")]
    [InlineData(40, 0, 40, 0, "Error")]
    public void AidKitGivesThirtyUpToFullAndIsSpent(int life, int kits, int lifeAfter, int kitsAfter, string sound)
    {
        using var play = new Play();
        // kits - 3 is added, so the rows start from three kits: 3 adds nothing and 0 removes all
        // three.
        Enter(play, life: life, setup: () => Saved.AddCurrentAidKit(kits - 3));
        string output = play.Run("click AidKit");
        // 40 + 30 gives 70 and 80 + 30 stops at 100; at full life, as with no kit, the kit is kept
        // and an error sounds.
        Assert.Equal((lifeAfter, kitsAfter), (Life, Saved.GetCurrentAidKit()));
        Assert.Contains("[sound] " + sound, output);
        // The gauge and the kit counter text show the same values.
        Assert.Equal(lifeAfter, UI.playerLifeGauge.valueCurrent);
        Assert.Equal(kitsAfter.ToString(), UI.aidKitsNum.text);
    }

    [Theory]
    [InlineData(40, 3.5, 43)]
    [InlineData(99, 10, 100)]
    public void LifeRecoversOneAMinuteAlsoWhileAway(int life, double minutesAway, int expected)
    {
        using var play = new Play();
        Enter(play, life: life);
        // The life stamp is backdated, and the restart makes entry count the time away.
        Ago(Keys.eKey.LastLifeTime, minutesAway);
        play.Restart();
        play.EnterRoom(false);
        // Only whole minutes count: 3.5 minutes gives 40 + 3 = 43, and 99 + 10 stops at 100.
        Assert.Equal(expected, Life);
        // With the stamp two minutes back, a minute of play brings the gauge to expected + 2,
        // which is 45 in the first row and still 100 in the second.
        Ago(Keys.eKey.LastLifeTime, 2);
        play.Run("wait 60");
        Assert.Equal(Math.Min(100, expected + 2), UI.playerLifeGauge.valueCurrent);
    }

    [Fact]
    public void LifeAtZeroGoesToHospitalAndTheAdChecksOut()
    {
        using var play = new Play();
        Enter(play, life: 30);
        // Life 30 against an unguarded bite of 35 reaches zero; after three seconds, another tap
        // and four more seconds, the player is in hospital.
        string output = Attack(play, Bite) + play.Run("wait 3", "tap Bear(Clone)", "wait 4");
        Assert.Equal(PS.BeInHospital, Player);
        // The attack ends: the guard button slides away.
        Assert.Equal(-200f, ((RectTransform)UI.guardButton.transform).anchoredPosition.y, 1);
        Assert.Contains("[analytics] checkInHospital {currentFriendShip=0}", output);
        Assert.True(UI.inHospitalPanel.gameObject.activeInHierarchy);
        // A two-hour stay that has just begun, showing 02:00:00 or a few seconds under.
        Assert.Matches("^(02:00:00|01:59:5.)$", UI.inHospitalTime.text);
        Assert.True(SoundManager.Instance.MusicSource[(int)SoundManager.Music.Hospital].isPlaying);
        Assert.Equal(1, Saved.GetCurrentInHospitalNumber());
        // The bear cannot be touched while the player is in hospital.
        Assert.False(BearManager.isTachable);
        Assert.Equal(1, Hits);

        // Checks out through the rewarded ad.
        output = play.Run("click CheckOutByAd", "wait 3");
        Assert.Contains("[ad] rewarded show (Hospital Android)", output);
        Assert.Contains("[analytics] checkOutHospital {currentFriendShip=0}", output);
        Assert.Equal(PS.Default, Player);
        Assert.False(UI.inHospitalPanel.gameObject.activeInHierarchy);
        // Life is full again; eat is left at 0.21 instead of the full 1 the save began with, and
        // the hospital flag is cleared.
        Assert.Equal(100, Life);
        Assert.Equal(0.21f, Stats.GetCurrentEat(), 2);
        Assert.False(Saved.GetIsHospital());
    }

    [Theory]
    [InlineData(119, true)]
    [InlineData(121, false)]
    public void HospitalChecksOutOnItsOwnAfterTwoHours(int minutesIn, bool stillIn)
    {
        using var play = new Play();
        Enter(play, life: 0, setup: () =>
        {
            Saved.SetIsHospital(true);
            // The check-in is backdated by minutesIn: 119 leaves one minute of the two hours, and
            // 121 is past them.
            Ago(Keys.eKey.inHospitalTime, minutesIn);
        });
        Assert.Equal(stillIn, UI.inHospitalPanel.gameObject.activeInHierarchy);
        Assert.Equal(stillIn ? 0 : 100, Life);
        // One minute left shows as 00:01:00 or just under it.
        if (stillIn) Assert.Matches("^00:0(1:00|0:5.)$", UI.inHospitalTime.text);
    }

    [Fact]
    public void ReturnAfterADayDiesAndTheAdRevives()
    {
        using var play = new Play();
        Enter(play, friendship: 0.5f);
        // The debug panel writes an exit date two days back as yyyy-MM-dd text, and the restart
        // makes entry read it.
        play.Run("click DebugOpen", "type LastExitTime " + DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"), "click SetLastExitTime");
        play.Restart();
        play.EnterRoom(false);
        // Friendship 0.5, the tutorial done and over a day away mean death on entry, with the game
        // music stopped.
        Assert.Equal(PS.Death, Player);
        Assert.False(SoundManager.Instance.MusicSource[(int)SoundManager.Music.Game].isPlaying);
        play.Run("wait 5");
        Assert.Contains("[sound] GameOver", play.Output);
        // Friendship is reported as a whole percent, so 0.5 gives 50.
        Assert.Contains("[analytics] death {currentFriendShip=50}", play.Output);
        var dead = Singleton<GameManager>.Instance.deadTimeline;
        // The death timeline's first track is bound to the bear's animator.
        Assert.Same(Singleton<BearManager>.Instance.bearAnimator, dead.GetGenericBinding(dead.playableAsset.outputs[0].sourceObject));
        // The timeline has started, and the first room piece is hidden.
        Assert.True(dead.time > 0 && !Singleton<RoomManager>.Instance.roomItems[0].activeSelf);
        Assert.True(UI.deathPanel.gameObject.activeInHierarchy);
        Assert.Equal((0, 1), (Life, Saved.GetCurrentDeathNumber()));
        Assert.True(Saved.GetIsDead());

        // Revives through the rewarded ad.
        string revived = play.Run("click ReviveByAd", "wait 3");
        Assert.Contains("[ad] rewarded show (Revive Android)", revived);
        Assert.Contains("[analytics] revive {currentFriendShip=50}", revived);
        Assert.Equal(PS.Default, Player);
        Assert.True(SoundManager.Instance.MusicSource[(int)SoundManager.Music.Game].isPlaying);
        Assert.False(UI.deathPanel.gameObject.activeInHierarchy);
        // Revival keeps friendship at 0.5 and refills life, whereas the rebirth test below sets
        // friendship to 0.
        Assert.Equal((0.5f, 100), (Stats.GetCurrentFriendShip(), Life));
        Assert.False(Saved.GetIsDead());
    }

    [Fact]
    public void StartingAgainAfterDeathIsARebirth()
    {
        using var play = new Play();
        // 48 hours away with friendship 0.5 means death on entry; the hook fills counters the
        // rebirth must clear.
        Enter(play, friendship: 0.5f, hoursAway: 48, setup: () =>
        {
            Saved.SetCurrentPettingNumber(7);
            Saved.SetCurrentGetAttackNumber(5);
            Saved.SetCurrentInHospitalNumber(2);
            Saved.SetCurrentDeathNumber(1);
        });
        Assert.Equal(PS.Death, Player);
        // Back from the background without the ad: the room reloads in the same process.
        play.Run("wait 5", "pause", "resume", "wait 5");
        Assert.False(Saved.GetIsDead());
        Assert.Equal((0f, 100), (Stats.GetCurrentFriendShip(), Life));
        // Every counter written by the hook is back to zero.
        Assert.Equal((0, 0, 0, 0), (Saved.GetCurrentPettingNumber(), Hits,
            Saved.GetCurrentInHospitalNumber(), Saved.GetCurrentDeathNumber()));
        Assert.Equal(1, Saved.GetCurrentNumberStart()); // the reloaded room counts its start
        Assert.Equal(PS.Default, Player);
        // Feel 0.6 is above the 0.35 at which a pet is answered with an attack, so the stroke
        // shows the reborn bear can be petted.
        Stats.SetCurrentFeel(0.6f);
        Assert.Contains("Change State Idle to Pet", play.Run("wait 1", "stroke 40"));
    }

    [Theory]
    [InlineData(0.5f, true, 24.1, true)]
    [InlineData(0.5f, true, 23.9, false)]
    [InlineData(1f, true, 48, false)]
    [InlineData(0.5f, false, 48, false)]
    public void OnlyAnUnfinishedBondDiesAfterADay(float friendship, bool tutorial, double hoursAway, bool dies)
    {
        using var play = new Play();
        // Death needs friendship below full, the tutorial done and more than 24 hours away: 24.1
        // hours dies and 23.9 does not, while friendship 1 or an unfinished tutorial survives 48
        // hours.
        Enter(play, friendship, tutorial: tutorial, hoursAway: hoursAway);
        Assert.Equal(dies, Player == PS.Death);
        // The saved dead flag agrees with the state.
        Assert.Equal(dies, Saved.GetIsDead());
    }
}
