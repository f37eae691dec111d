/*
 * Covers the room's services: reward items that trade an ad view for a kit or a sleep boost, ads
 * and the back key, settings and language kept across relaunches, support links, and what pausing
 * and resuming save and schedule. Enter seeds the random source and resets the touch flag before
 * Play.EnterFinishedGame applies the optional save edits, so each test starts with needs at half
 * and no time away. Checks read printed ad, analytics, sound and link lines beside save data and
 * scene objects.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;
using Obj = UnityEngine.Object;

/// <summary>Reward items, ads, settings, language, support links, leaving and coming back.</summary>
public class ServicesTests
{
    /// <summary>Into the room: tutorial done, needs at half, just left, then <paramref name="save"/>.</summary>
    private static void Enter(Play play, Action save = null)
    {
        BearManager.isTachable = true;
        UnityEngine.Random.InitState(8);
        play.EnterFinishedGame(save);
    }

    /// <summary>
    /// Null when no message window is open.
    /// </summary>
    private static string Message => Obj.FindObjectOfType<MessageWindow>()?.messageText.text;
    private static bool Playing(SoundManager.Music m) => SoundManager.Instance.MusicSource[(int)m].isPlaying;

    [Fact]
    public void RewardItemDropsAndOkPlaysTheVideoForAKit()
    {
        using var play = new Play();
        // One kit under the start (the reward below brings it to 3) makes a kit drop due; it
        // appears between 5 and 7 s in.
        Enter(play, () => SaveDataManager.PlayerData.AddCurrentAidKit(-1));
        play.Run("wait 5");
        Assert.Null(Obj.FindObjectOfType<AidKit>());
        play.Run("wait 2");
        Assert.NotNull(Obj.FindObjectOfType<AidKit>());

        play.Run("tap FirstAidKit(Clone)");
        Assert.Equal("Watch a short video to get a first aid kit?", Message);
        string shown = play.Run("click OkButton");
        Assert.Contains("[ad] rewarded show (Items Android)", shown);
        Assert.Contains("[analytics] getRewardItem {itemName=AidKit}", shown);
        Assert.Equal(3, SaveDataManager.PlayerData.GetCurrentAidKit());
        Assert.NotNull(GameObject.Find("AidKitIcon(Clone)"));
        Assert.Null(Obj.FindObjectOfType<AidKit>());
        Assert.True(Playing(SoundManager.Music.Game));
    }

    [Theory]
    [InlineData(2, 0.1f, "AidKit")]
    [InlineData(3, 0.1f, "EnergyCan")]
    [InlineData(3, 0.3f, null)]
    public void KitsBelowThreeComeFirstThenTheCanForLowSleep(int kits, float sleep, string item)
    {
        using var play = new Play();
        Enter(play, () =>
        {
            // Shifts the starting three kits to the case's count.
            SaveDataManager.PlayerData.AddCurrentAidKit(kits - 3);
            SaveDataManager.BearData.SetCurrentSleep(sleep);
        });
        play.Run("wait 8");
        var kit = Obj.FindObjectOfType<AidKit>();
        var can = Obj.FindObjectOfType<EnergyCan>();
        // Two kits give a kit even with low sleep; three kits with sleep 0.1 give the can; with
        // sleep 0.3 nothing drops within 8 s.
        Assert.Equal(item, kit != null ? "AidKit" : can != null ? "EnergyCan" : null);
        if (item == null) return;

        // The can adds 0.5 sleep; the range allows 0.02 of decay while tapping.
        float gain = can != null ? 0.5f : 0f;
        // The cast gives both branches of the conditional one type.
        play.Run("tap " + (kit != null ? kit : (Component)can).gameObject.name, "click OkButton");
        Assert.Equal(3, SaveDataManager.PlayerData.GetCurrentAidKit());
        Assert.InRange(SaveDataManager.BearData.GetCurrentSleep(), sleep - 0.02f + gain, sleep + gain);
    }

    [Fact]
    public void ClosingGivesNothingAndTheNextItemWaits60sOneAtATime()
    {
        using var play = new Play();
        Enter(play, () => SaveDataManager.PlayerData.AddCurrentAidKit(-1));
        play.Run("wait 20");
        // Twenty seconds still hold a single item: drops come one at a time.
        Assert.Single(Obj.FindObjectsOfType<AidKit>());

        play.Run("tap FirstAidKit(Clone)");
        // Closing declines the offer: no ad, still 2 kits, and the next drop takes about 60 s,
        // absent at 55 and present by 61.
        string shown = play.Run("click CloseButton", "wait 55");
        Assert.DoesNotContain("[ad] rewarded show", shown);
        Assert.Equal(2, SaveDataManager.PlayerData.GetCurrentAidKit());
        Assert.Null(Obj.FindObjectOfType<AidKit>());
        play.Run("wait 6");
        Assert.NotNull(Obj.FindObjectOfType<AidKit>());
    }

    [Fact]
    public void NoItemDropsWhileTheBearIsNotIdle()
    {
        using var play = new Play();
        Enter(play, () => SaveDataManager.PlayerData.AddCurrentAidKit(-1));
        // A sleeping bear gets no drop over 15 s; clicking Sleep again wakes it, and one arrives
        // within 11 s.
        play.Run("click Sleep", "wait 15");
        Assert.Null(Obj.FindObjectOfType<AidKit>());
        play.Run("click Sleep", "wait 11");
        Assert.NotNull(Obj.FindObjectOfType<AidKit>());
    }

    [Fact]
    public void BannerAtStartInterstitialAfterLightsOffBackKeyQuits()
    {
        using var play = new Play();
        Enter(play);
        Assert.Contains("[ad] banner show bottom", play.Output);
        // The interstitial lands between 4.5 and 5.5 s after lights off.
        Assert.DoesNotContain("[ad] interstitial show", play.Run("click Sleep", "wait 4.5"));
        Assert.Contains("[ad] interstitial show", play.Run("wait 1"));
        Assert.Contains("[ad] banner destroy", play.Run("key Escape"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SettingsToggleSoundMusicAndRemindersSavedAcrossARestart()
    {
        using var play = new Play();
        Enter(play);
        var s = Obj.FindObjectOfType<SettingsManager>();
        play.Run("click Settings");
        Assert.NotNull(GameObject.Find("SettingPanel"));
        Assert.DoesNotContain("to Pet", play.Run("stroke 40"));
        Assert.NotEqual(s.disableColor, s.SEButton.color);

        // SE is muted first, so the panel's close sound is not played.
        string shown = play.Run("click SE", "click Music", "click Notification", "click SettingsClose");
        Assert.DoesNotContain("[sound] Close", shown);
        Assert.False(Playing(SoundManager.Music.Game));
        // Sound mute, music mute and notify, in that order.
        Assert.Equal(new[] { true, true, false }, new[] { SaveDataManager.CommonData.GetSoundMute(), SaveDataManager.CommonData.GetMusicMute(), SaveDataManager.CommonData.GetNotify() });
        Assert.Contains("to Pet", play.Run("stroke 40"));

        play.Restart();
        play.Run("wait 2", "click Start", "wait 4", "click Settings");
        Assert.True(SoundManager.isMuteSE);
        // After the relaunch all three buttons show the disabled colour.
        Assert.All(new[] { s.SEButton, s.musicButton, s.NotificationButton }, b => Assert.Equal(s.disableColor, b.color));
        Assert.Contains("[sound] Game", play.Run("click Music"));
        Assert.True(Playing(SoundManager.Music.Game));
    }

    [Fact]
    public void LanguageChangesTheNextRewardMessageAndLastsToTheNextLaunch()
    {
        using var play = new Play();
        Enter(play, () => SaveDataManager.PlayerData.AddCurrentAidKit(-1));
        play.Run("click Settings", "click LangJa", "click SettingsClose", "wait 7", "tap FirstAidKit(Clone)");
        Assert.Equal("動画を見て救急箱をもらいますか？", Message);

        play.Restart();
        Assert.Contains("クマと暮らしています！", play.Run("wait 2", "click Start", "wait 4", "click Camera"));
        // Deleting all data also drops the language choice, so the next launch shares in English.
        play.Run("click DebugOpen", "click DeleteAllData");
        play.Restart();
        play.EnterFinishedGame();
        Assert.Contains("I'm living with a bear!", play.Run("click Camera"));
    }

    [Theory]
    [InlineData("LangEn", "Unlocks when friendship reaches 30.")]
    [InlineData("LangJa", "なかよし度が30になると解放されます。")]
    [InlineData("LangZhCN", "亲密度达到30时解锁。")]
    [InlineData("LangZhTW", "親密度達到30時解鎖。")]
    [InlineData("LangKo", "친밀도 30 달성 시 해제돼요.")]
    public void EachLanguageButtonPicksItsColumn(string button, string locked)
    {
        using var play = new Play();
        Enter(play);
        // Ko then Ja are clicked before the case's button, so each case switches language; Item02
        // is still locked on this save, which brings up the locked message.
        play.Run("click Settings", "click LangKo", "click LangJa", "click " + button, "click SettingsClose", "click Feel", "wait 1", "click Item02");
        Assert.Equal(locked, Message);
    }

    [Fact]
    public void SupportLinksOpenTheirPagesAndTheMailCarriesTheDevice()
    {
        using var play = new Play();
        Enter(play);
        string shown = play.Run("click Settings", "click Twitter", "click Facebook", "click ArtistTwitter", "click Rating", "click MoreGames", "click Support");
        // Substring(7) removes the "[open] " prefix; TrimEnd drops a trailing carriage return.
        string[] urls = shown.Split('\n').Where(l => l.StartsWith("[open] ")).Select(l => l.Substring(7).TrimEnd()).ToArray();
        Assert.Equal(new[] { "https://twitter.example/studio_games", "https://facebook.example/studio.games", "https://twitter.example/artist_account",
            "https://play.example/store/apps/details?id=com.studio.bear", "https://play.example/store/apps/developer?id=Studio" }, urls.Take(5));
        Assert.StartsWith("mailto:support@studio.example?subject=My%20Pet%20Bear&body=", urls[5]);
        // No spaces means the body is percent-encoded; the +6 below skips "&body=".
        Assert.DoesNotContain(" ", urls[5]);
        string body = Uri.UnescapeDataString(urls[5].Substring(urls[5].IndexOf("&body=") + 6));
        Assert.Contains("\nDevice   : " + SystemInfo.deviceModel + "\nOS       : " + SystemInfo.operatingSystem +
            "\nVer      : " + Application.version + "\nLanguage : " + Application.systemLanguage + "\n", body);
    }

    [Fact]
    public void LeavingSavesTheTimeAndRemindersComingBackReloadsWithTheTimeAway()
    {
        using var play = new Play();
        Enter(play);
        var bear = Obj.FindObjectOfType<Bear>();
        long before = SaveDataManager.GetLastExitTime();
        // Pausing stores the exit time and schedules three reminders for these stats.
        play.Run("wait 1", "pause", "pause");
        Assert.True(SaveDataManager.GetLastExitTime() > before);
        Assert.Equal(3, NotificationManager.Scheduled.Count);
        // Expected eat after the reload: the current value less 0.0027 × 120 = 0.324.
        float eat = SaveDataManager.BearData.GetCurrentEat() - 0.0027f * 120;

        // Moves the exit ten minutes back before resuming, so the reload applies time away.
        PlayerPrefs.SetString(SaveDataManager.SaveKeys.GetKey(SaveDataManager.SaveKeys.eKey.LastExitTime), (DateTime.Now.Ticks - TimeSpan.TicksPerMinute * 10).ToString());
        play.Run("resume", "wait 2");
        // Resuming reloads the room, so a new Bear replaces the one held.
        Assert.NotSame(bear, Obj.FindObjectOfType<Bear>());
        Assert.InRange(SaveDataManager.BearData.GetCurrentEat(), eat - 0.02f, eat + 0.001f);
    }

    [Theory]
    [InlineData(0.54f, 0.37f, false, true, "hungry 1000, day 86400, sleepy 1000")]
    [InlineData(0.2f, 0.2f, false, true, "day 86400")]
    [InlineData(0.54f, 0.63f, true, true, "day 86400, good sleep 1000")]
    [InlineData(0.54f, 0.37f, false, false, "")]
    public void RemindersFollowTheStatsAndTheSetting(float eat, float sleep, bool sleeping, bool notify, string expected)
    {
        using var play = new Play();
        Enter(play);
        SaveDataManager.BearData.SetCurrentEat(eat);
        SaveDataManager.BearData.SetCurrentSleep(sleep);
        SaveDataManager.BearData.SetIsSleeping(sleeping);
        SaveDataManager.CommonData.SetNotify(notify);
        play.Run("pause");
        string[] kinds = { "hungry", "day", "sleepy", "good sleep" };
        // Each entry becomes its first matching kind plus the third field rounded to tens, so a
        // delay of 997 reads 1000.
        var got = NotificationManager.Scheduled.Select(n => kinds.First(n.Contains) + " " +
            (int)Math.Round(int.Parse(n.Split(' ')[2]) / 10.0) * 10);
        Assert.Equal(expected, string.Join(", ", got));
    }

    [Fact]
    public void TheDebugExitDateIsKeptOnPauseAndQuit()
    {
        using var play = new Play();
        Enter(play);
        // The exit date set from the debug panel must survive the pause and quit that follow.
        play.Run("click DebugOpen", "type LastExitTime 2020-01-01", "click SetLastExitTime", "pause", "quit");
        Assert.Equal(new DateTime(2020, 1, 1).Ticks, SaveDataManager.GetLastExitTime());
    }
}
