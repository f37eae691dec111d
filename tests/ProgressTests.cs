/*
 * Plays the game's progress paths through Play: friendship gains and the toys they unlock, the
 * ending and its rated result, rank saving and reset, naming and sharing. Enter writes needs,
 * friendship and the five counters into the save while the title is showing, then clicks into the
 * room so the room loads them. SetCounters alone feeds the rating checks. Own and New read the
 * owned toy indices and those still flagged new. Results are read from save data, UI objects and
 * the text Play collects.
 */
using System.IO;
using System.Linq;
using Cinemachine;
using Cinemachine.Timeline;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;
using static SaveDataManager;
using R = ResultManager.Rating;

public class ProgressTests
{
    static GameUIManager UI => GameUIManager.Instance;

    // At the title: tutorial done, fair needs, friendship and the five counters saved; then the room.
    static void Enter(Play play, float friendship, params int[] counters)
    {
        // The flag is static and outlives a Play, so it is set back to true in case an earlier
        // test left it false.
        BearManager.isTachable = true;
        // Seeds UnityEngine.Random so any random choice made in the room comes out the same on
        // every run.
        Random.InitState(7);
        play.Run("wait 2");
        CommonData.SetDoneTutorialStep(10); CommonData.SetTutorialFinished(true);
        BearData.SetCurrentFeel(0.6f); BearData.SetCurrentEat(0.5f); BearData.SetCurrentSleep(0.9f);
        BearData.AddCurrentFriendShip(friendship);
        SetCounters(counters.Length == 5 ? counters : new int[5]);
        // Marking the exit as now leaves the room almost no time away to apply, so the needs stay
        // near the values set above.
        SetLastExitTime();
        play.Run("click Start", "wait 4");
        Assert.Equal("Room", Engine.CurrentScene);
    }

    /// <summary>
    /// Order is starts, pettings, attacks, hospital visits, deaths, matching Names and the result
    /// lines. Entering the room adds one start, so 20 here shows as "Times played: 21".
    /// </summary>
    static void SetCounters(int[] c)
    {
        PlayerData.SetCurrentNumberStart(c[0]);
        PlayerData.SetCurrentPettingNumber(c[1]);
        PlayerData.SetCurrentGetAttackNumber(c[2]);
        PlayerData.SetCurrentInHospitalNumber(c[3]);
        PlayerData.SetCurrentDeathNumber(c[4]);
    }

    /// <summary>
    /// Returns null when no object has that exact name; FindObjectsOfType skips inactive objects by
    /// default, so a hidden one reads as missing.
    /// </summary>
    static GameObject Named(string name) =>
        Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;

    static int[] Own => ItemData.GetOwnToys();
    static int[] New => ItemData.GetNewOwnToys();

    [Fact]
    public void FriendshipGainShowsTheHeartAndUnlocksToysWithBadges()
    {
        using var play = new Play();
        Enter(play, 0.295f);
        play.Run("click Eat", "wait 1", "click Meat");
        GameObject heart = null;
        // Polls in 0.1 s steps for at most 5 s, stopping as soon as the heart clone exists.
        for (int i = 0; i < 50 && heart == null; i++) { play.Run("wait 0.1"); heart = Named("HeartExp(Clone)"); }
        Assert.NotNull(heart);
        float friendship = BearData.GetCurrentFriendShip();
        // 0.295 plus the meat's 0.01 gives 0.305, and the gauge holds (int)(0.305 × 1000) = 305.
        Assert.Equal(0.305f, friendship, 3);
        Assert.Equal((int)(friendship * 1000f), UI.friendShipGauge.valueCurrent);
        play.Run("wait 0.5");
        Assert.InRange(heart.transform.localScale.x, 1f, 3f);
        Assert.InRange(heart.GetComponent<Image>().color.a, 0.01f, 0.99f);
        play.Run("wait 2");
        // Unity's == treats a destroyed object as null, while Assert.Null would see the live C#
        // reference.
        Assert.True(heart == null);

        // 30 passed: Item02 is owned and new; Item03 (60) is not yet.
        Assert.Equal(new[] { 0, 1 }, Own);
        Assert.Equal(new[] { 1 }, New);
        Assert.True(UI.newItemBudge.activeSelf && UI.newItemBudges[1].activeSelf && !UI.newItemBudges[2].activeSelf);
        Assert.Equal("1", UI.newItemsNum.text);

        // 0.305 plus 0.29 is 0.595, so the fish only has to add a little to cross the next
        // threshold and unlock toy 2.
        BearData.AddCurrentFriendShip(0.29f);
        play.Run("click Fish", "wait 4");
        Assert.Equal(new[] { 0, 1, 2 }, Own);
        Assert.Equal("2", UI.newItemsNum.text);

        // Opening Item02 clears its badge; its play's friendship does not make it new again.
        play.Run("click FoodBoxClose", "click Feel", "wait 1", "click Item02");
        Assert.Equal(new[] { 2 }, New);
        Assert.Equal("1", UI.newItemsNum.text);
        Assert.False(UI.newItemBudges[1].activeSelf);
        // Waits out the toy's play; friendship passes 0.61, yet toy 1, already opened, stays out
        // of New.
        play.Run("wait 6");
        Assert.True(BearData.GetCurrentFriendShip() > 0.61f);
        Assert.Equal(new[] { 2 }, New);
    }

    [Fact]
    public void FriendshipOnePlaysTheEndingThenTheRatedResultOnce()
    {
        using var play = new Play();
        // 21 starts (3), 7 pettings (3), no attack (10), 1 hospital (5), no death (10): 31, A.
        Enter(play, 0.995f, 20, 7, 0, 1, 0);
        // 0.995 plus the meat's 0.01 reaches 1, which ends the game in the state checked next.
        play.Run("click Eat", "wait 1", "click Meat", "wait 4");
        Assert.Equal(PlayerState.CurrentPlayerState.Complete, PlayerStateMangaer.Instance.CurrentState());
        Assert.True(CommonData.GetCompleteGame() && CommonData.GetCompleteGameRank() == "A");
        // Friendship thresholds give toys 1 and 2, and the A rating adds 3, 4 and 5, all flagged
        // new.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Own);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, New);

        var director = GameManager.Instance.completeTimeline;
        Assert.Equal(PlayState.Playing, director.state);
        Object Bound(string track) => director.GetGenericBinding(director.playableAsset.outputs.First(o => o.streamName == track).sourceObject);
        Assert.Same(BearManager.Instance.bearAnimator, Bound("Animation Track"));
        string[] pieces = { "Sofa", "Curtain", "Bed", "RoomBase" };
        for (int i = 0; i < 4; i++) Assert.Same(RoomManager.Instance.roomItems[i], Bound("Activation " + pieces[i]));
        Transform face = GameObject.FindWithTag("BearFace").transform;
        var track = (CinemachineTrack)director.playableAsset.outputs.First(o => o.streamName == "Cinemachine Track").sourceObject;
        foreach (var clip in track.GetClips())
        {
            CinemachineVirtualCamera cam = ((CinemachineShot)clip.asset).VirtualCamera.Resolve(director);
            Assert.Same(face, cam.LookAt);
            Assert.Same(clip.displayName == "DollyCamera" ? face : null, cam.Follow);
        }
        Assert.False(UI.resultPanel.gameObject.activeSelf);

        // The result panel opens within ten seconds of the ending; the returned text holds that
        // span's output, stamp sound included.
        string shown = play.Run("wait 10");
        Assert.True(UI.resultPanel.gameObject.activeSelf);
        Assert.Equal(new[] { "Times played: 21", "Times petted: 7", "Times attacked: 0", "Hospital visits: 1", "Deaths: 0" },
            UI.resultPointStrings.Select(t => t.text));
        Assert.True(UI.resultRating.text == "A" && UI.resultMark.gameObject.activeSelf);
        Assert.Contains("[sound] Stamp", shown);

        // A later gain at 1 does not end the game again.
        BearManager.Instance.AddFriendShipPoint(0.01f);
        play.Run("wait 1");
        Assert.Equal(PlayState.Paused, director.state);
        Assert.Single(play.Output.Split('\n'), l => l.StartsWith("[analytics] gameComplete"));

        // Closing the result loads the room again: out of the ending, clothes on, the rank button.
        play.Run("click ResultClose", "wait 4");
        Assert.Equal(PlayerState.CurrentPlayerState.Default, PlayerStateMangaer.Instance.CurrentState());
        Assert.NotEqual(BearState.CurrentBearState.Ending, BearStateManager.Instance.CurrentState());
        Assert.True(SoundManager.Instance.MusicSource[(int)SoundManager.Music.Game].isPlaying);
        Assert.True(GameManager.Instance.bear.clothes[0].activeSelf);
        play.Run("click RankBudge");
        Assert.True(UI.resultPanel.gameObject.activeSelf);
    }

    [Fact]
    public void AfterCompletionClothesAndRankShowAndTheResetStartsOver()
    {
        using var play = new Play();
        Enter(play, 0.5f, 3, 2, 4, 2, 1);
        UI.ShowResetMessageWindow();
        Assert.Empty(Object.FindObjectsOfType<MessageWindow>());
        Assert.False(UI.rankButton.gameObject.activeSelf || GameManager.Instance.bear.clothes[0].activeSelf);

        CommonData.SetCompleteGame(true);
        CommonData.SetCompleteGameRank("C");
        PlayerData.SetCurrentLife(40);
        play.Restart();
        play.Run("wait 2", "click Start", "wait 4");
        Assert.True(GameManager.Instance.bear.clothes[0].activeSelf);
        Assert.True(UI.rankButton.gameObject.activeSelf && UI.rankButtonString.text == "C");
        Assert.NotNull(Named("FingerPointer(Clone)"));

        play.Run("click RankBudge", "wait 3", "click StartOver", "wait 0.5");
        Assert.Equal(I2.Loc.ScriptLocalization.Get("ResetGameMsg"), Object.FindObjectOfType<MessageWindow>().messageText.text);
        play.Run("click OkButton", "wait 4");
        // The reset clears completion and friendship; life returns to 100 from the 40 saved
        // earlier.
        Assert.False(CommonData.GetCompleteGame() || BearData.GetCurrentFriendShip() != 0f);
        // Precision 1 rounds both sides to one decimal place, so any eat value that rounds to 0.2
        // passes.
        Assert.Equal(0.21f, BearData.GetCurrentEat(), 1);
        Assert.Equal(100, PlayerData.GetCurrentLife());
        // Starts read 1 because the room loaded after the reset counts as a start.
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, new[] { PlayerData.GetCurrentNumberStart(), PlayerData.GetCurrentPettingNumber(),
            PlayerData.GetCurrentGetAttackNumber(), PlayerData.GetCurrentInHospitalNumber(), PlayerData.GetCurrentDeathNumber() });
        Assert.False(GameManager.Instance.bear.clothes[0].activeSelf);
    }

    [Fact]
    public void NamingTheBearSavesShowsAndKeepsTheName()
    {
        using var play = new Play();
        Enter(play, 0.1f);
        play.Run("click EditNameButton", "wait 0.5");
        Assert.True(UI.inputBearNamePanel.gameObject.activeSelf && !BearManager.isTachable);
        play.Run("type BearNameInput Kuma", "click NameOK");
        Assert.Equal(("Kuma", "Kuma"), (UI.bearName.text, BearData.GetBearName()));
        Assert.True(!UI.inputBearNamePanel.gameObject.activeSelf && BearManager.isTachable);
        play.Run("click EditNameButton");
        Assert.Equal("Kuma", UI.bearNameText.text);
        play.Run("click NameClose");
        Assert.True(BearManager.isTachable);

        play.Restart();
        play.Run("wait 2", "click Start", "wait 4");
        Assert.Equal("Kuma", UI.bearName.text);
    }

    [Fact]
    public void CameraSharesAScreenshotWithTheLocalizedMessage()
    {
        using var play = new Play();
        Enter(play, 0.1f);
        string shot = Path.Combine(play.SaveFolder, "screenshot.png");
        Assert.Contains("[share] " + shot + " I'm living with a bear! #MyPetBear", play.Run("click Camera"));
        Assert.True(File.Exists(shot));
        play.Run("click Settings", "click LangKo", "click SettingsClose");
        Assert.Contains("[share] " + shot + " 곰과 함께 살고 있어요! #나의반려곰", play.Run("click Camera"));
    }

    // The five counters | their scores | the rating. Rows 1-9 cross each table's thresholds; the
    // rest sit on the rating bounds (S > 45, A+ > 40, A > 30, B > 25, C > 15, D > 7).
    static readonly string[] Scores =
    {
        "0 0 0 0 0|0 0 10 10 10|B", "4 2 1 1 1|0 0 5 5 5|D", "5 3 3 2 2|1 1 5 3 3|D",
        "14 6 4 3 3|1 1 3 3 1|D", "15 7 5 4 4|3 3 3 1 0|D", "29 14 6 5 4|3 3 1 1 0|D",
        "30 15 10 6 4|5 5 1 0 0|D", "49 29 11 6 4|5 5 0 0 0|D", "50 30 11 6 4|10 10 0 0 0|C",
        "50 30 0 0 0|10 10 10 10 10|S", "50 15 0 0 0|10 5 10 10 10|APlus", "50 3 0 0 0|10 1 10 10 10|APlus",
        "50 0 0 0 0|10 0 10 10 10|A", "5 0 0 0 0|1 0 10 10 10|A", "0 3 1 0 0|0 1 5 10 10|B",
        "0 0 0 0 1|0 0 10 10 5|C", "5 0 1 0 4|1 0 5 10 0|C", "5 3 1 6 4|1 1 5 0 0|E", "5 3 11 6 4|1 1 0 0 0|E",
    };

    static readonly string[] Names = { "starts", "petting", "getAttack", "inHospital", "death" };
    static int[] Ints(string s) => s.Split(' ').Select(int.Parse).ToArray();

    [Fact]
    public void TheFiveScoresGiveTheRatingAndItsToys()
    {
        using var play = new Play();
        Enter(play, 0.1f);
        foreach (string[] row in Scores.Select(r => r.Split('|')))
        {
            int[] scores = Ints(row[1]);
            var rating = System.Enum.Parse<R>(row[2]);
            SetCounters(Ints(row[0]));
            // Clearing both toy keys and adding toy 0 back means each row's unlocks are checked
            // from the starting toy alone.
            PlayerPrefs.DeleteKey(SaveKeys.GetKey(SaveKeys.eKey.OwnToys));
            PlayerPrefs.DeleteKey(SaveKeys.GetKey(SaveKeys.eKey.NewOwnToys));
            ItemData.AddOwnToys(0);
            int from = play.Output.Length;
            Assert.Equal(rating, ResultManager.Instance.CheckTotalScore());
            string[] log = play.Output.Substring(from).Split('\n').Select(l => l.Trim()).ToArray();
            // For the row 50 15 0 0 0 the scores 10, 5, 10, 10 and 10 sum to 45, not above 45, so
            // the rating is APlus.
            Assert.Contains("totalScore " + scores.Sum(), log);
            for (int i = 0; i < 5; i++) Assert.Contains(Names[i] + " " + scores[i], log);

            // Better ratings compare as greater values: APlus and S unlock toys 3 to 6, B and A 3
            // to 5, C 3 and 4, D or E only 3.
            int[] toys = rating >= R.APlus ? new[] { 3, 4, 5, 6 } : rating >= R.B ? new[] { 3, 4, 5 }
                : rating == R.C ? new[] { 3, 4 } : new[] { 3 };
            Assert.Equal(new[] { 0 }.Concat(toys), Own);
            Assert.Equal(toys, New);
        }
    }

    [Fact]
    public void OnlyAnEqualOrBetterRankIsSaved()
    {
        using var play = new Play();
        Enter(play, 0.1f);
        int[] rankB = new int[5], rankE = { 5, 3, 11, 6, 4 };
        foreach (var (saved, counters, expected) in new (string, int[], string)[]
        {
            (null, rankE, "E"), ("X", rankE, "E"), ("C", rankB, "B"), ("B", rankB, "B"), ("S", rankE, "S"),
        })
        {
            if (saved == null) PlayerPrefs.DeleteKey(SaveKeys.GetKey(SaveKeys.eKey.LastCompleteRank));
            else CommonData.SetCompleteGameRank(saved);
            SetCounters(counters);
            // SetResult rates the counters and stores the rank; the cases show a saved rank kept
            // when the new one is worse and replaced otherwise.
            ResultManager.Instance.SetResult();
            Assert.Equal(expected, CommonData.GetCompleteGameRank());
        }
    }
}
