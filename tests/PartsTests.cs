/*
 * Checks smaller parts of the game through the same Play session and its output log. The promo
 * monitor reads remote_settings.txt from the save folder and takes later changes from "remote"
 * commands; Png and Remote build its input files, and Room enters the room with needs high enough
 * to start no attack. Behaviour-tree tasks run either by name through "task" or bound straight to
 * an object through RunOn. The remaining tests cover the title screen, buttons, toy collisions,
 * the clamped camera, the dolly curve, death-panel effects and analytics events.
 */
using System;
using System.IO;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Basic.UnityNavMeshAgent;
using UnityEngine;
using Xunit;
using BearData = SaveDataManager.BearData;
using Common = SaveDataManager.CommonData;
using Lives = SaveDataManager.PlayerData;

/// <summary>Promo monitor, behaviour-tree tasks, small scene parts, analytics.</summary>
public class PartsTests
{
    /// <summary>
    /// The page the monitor should open; tests look for it after "[open]" in the output.
    /// </summary>
    private const string Page = "https://example.com/app";

    /// <summary>
    /// Returns the first object found with the component, or null when there is none.
    /// </summary>
    private static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    // A PNG header: all that the texture loader reads.
    private static string Png(Play play, string name, int w, int h)
    {
        // Twenty-four bytes: the fixed header fills the first sixteen, and the sizes follow.
        var d = new byte[24];
        new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(d, 0);
        // Each size goes into a single byte, so only values up to 255 come through; the tests use
        // 64, 32 and 16.
        d[19] = (byte)w; d[23] = (byte)h;
        // Written into the session's save folder, next to the settings file that points at it.
        string path = Path.Combine(play.SaveFolder, name + ".png");
        File.WriteAllBytes(path, d);
        return path;
    }

    // Into the room after the tutorial, with needs that start no attack.
    private static void Room(Play play)
    {
        play.Run("wait 1");
        Common.SetTutorialFinished(true);
        Common.SetDoneTutorialStep(10);
        // Feel, sleep and eat all at 0.6, so no need is low enough to set off an attack.
        Needs(0.6f, 0.6f);
        // The exit time is set to now under the plain key, so no time away is charged.
        PlayerPrefs.SetString("LastExitTime", DateTime.Now.Ticks.ToString());
        // Start is clicked after the single second above, without the two-second wait the other
        // helpers use.
        play.Run("click Start", "wait 4");
    }

    private static void Needs(float feelAndSleep, float eat)
    {
        BearData.SetCurrentFeel(feelAndSleep);
        BearData.SetCurrentEat(eat);
        BearData.SetCurrentSleep(feelAndSleep);
    }

    /// <summary>
    /// Writes three lines: the enable line given by the test, the icon path to a 64 by 32 header,
    /// and the app page, each in key=value form.
    /// </summary>
    private static void Remote(Play play, string enable) => File.WriteAllLines(Path.Combine(play.SaveFolder, "remote_settings.txt"),
        new[] { enable, "promo_icon_url=" + Png(play, "icon", 64, 32), "promo_app_url=" + Page });

    /// <summary>
    /// The monitor's current texture, which is null until an icon has loaded.
    /// </summary>
    private static Texture Icon() => Find<MonitorLoader>().GetComponent<Renderer>().sharedMaterial.mainTexture;

    [Fact]
    public void MonitorLoadsIconOpensPageAndReloadsOnUpdate()
    {
        using var play = new Play();
        Remote(play, "promo_enable=true");
        Room(play);
        // The icon loaded from the file is 64 wide.
        Assert.Equal(64, Icon().width);
        Assert.Contains("[open] " + Page, play.Run("tap Monitor"));

        // "remote" changes one setting while the room runs; the monitor reloads the 16 by 16 icon
        // and opens the new page.
        play.Run("remote promo_icon_url " + Png(play, "other", 16, 16), "remote promo_app_url https://example.com/other");
        Assert.Equal(16, Icon().width);
        Assert.Contains("[open] https://example.com/other", play.Run("tap Monitor"));
    }

    [Theory]
    [InlineData("promo_enable=false", false)]
    [InlineData("#no enable key", true)]
    public void MonitorIconLoadsUnlessDisabled(string enable, bool loads)
    {
        using var play = new Play();
        Remote(play, enable);
        Room(play);
        // promo_enable=false stops the load, while a file with no enable key loads as if enabled.
        Assert.Equal(loads, Icon() != null);
        // The tap opens the page in both cases.
        Assert.Contains("[open] " + Page, play.Run("tap Monitor"));
        // An update loads the icon only while the promo is enabled.
        play.Run("remote promo_app_url " + Page);
        Assert.Equal(loads, Icon() != null);
    }

    [Fact]
    public void EachBearTaskRunsOnTheBearWithItsStatus()
    {
        using var play = new Play();
        Room(play);
        var bear = Find<Bear>();
        var agent = bear.GetComponent<UnityEngine.AI.NavMeshAgent>();
        // In the room's start state each of these tasks reports Success.
        foreach (var t in new[] { "IsSleeping", "BearIdle", "BearSleep", "BearRun", "BearWalk", "BearEat", "BearScratch", "BearStand", "ChangeBearState", "SetBearObject" })
            Assert.Contains(t + ": Success", play.Run("task " + t));
        // With the light on and the bear idle, these conditions report Failure.
        foreach (var t in new[] { "IsUnLighting", "IsAttack", "IsEating", "IsPetting" }) Assert.Contains(t + ": Failure", play.Run("task " + t));
        // The animator records a set trigger as the string "trigger"; the tasks have set Run,
        // Sleep and Walk, sorted here for the compare.
        var set = bear.GetComponent<Animator>().Parameters.Where(p => (p.Value as string) == "trigger").Select(p => p.Key);
        Assert.Equal(new[] { "Run", "Sleep", "Walk" }, set.OrderBy(k => k));
        // StopImmediately disables the NavMeshAgent, and ActivateNavMeshAgent enables it again.
        Assert.Contains("StopImmediately: Success", play.Run("task StopImmediately"));
        Assert.False(agent.enabled);
        Assert.Contains("ActivateNavMeshAgent: Success", play.Run("task ActivateNavMeshAgent"));
        Assert.True(agent.enabled);
    }

    private static TaskStatus RunOn(Task task, GameObject owner)
    {
        // Binds the task to owner, starts it and returns the status of one update.
        task.Bind(owner);
        task.OnStart();
        return task.OnUpdate();
    }

    [Fact]
    public void ConditionsFollowTheRoomAndTasksFailWithoutComponents()
    {
        using var play = new Play();
        Room(play);
        var bear = Find<Bear>().gameObject;
        var p = bear.GetComponent<BearParams>();
        // BearParams holds the values the conditions read: sleep at 1 turns IsSleeping from its
        // Success at 0.6 into Failure.
        p.sleep = 1f;
        Assert.Contains("IsSleeping: Failure", play.Run("task IsSleeping"));
        // This press turns the light off; the second press below turns it back on.
        play.Run("click Sleep", "wait 0.5");
        Assert.False(RoomManager.isLighting);
        Assert.Contains("IsUnLighting: Success", play.Run("task IsUnLighting"));
        play.Run("click Sleep", "wait 0.5");
        // Every need at 0.01 or below: a come-back attack.
        p.feel = p.eat = p.sleep = 0f;
        Assert.Contains("IsAttack: Success", play.Run("task IsAttack"));

        // A bare object with none of the bear's components.
        var plain = new GameObject("Plain");
        // Each of these tasks fails when its owner lacks the components it drives.
        foreach (var t in new Task[] { new BearIdle(), new BearSleep(), new StopImmediately(), new ActivateNavMeshAgent() })
            Assert.Equal(TaskStatus.Failure, RunOn(t, plain));
        var setBear = new SetBearObject();
        setBear.Bind(plain);
        // The shared variable is taken before OnStart, so the assert shows that OnStart fills this
        // same variable with the scene's bear.
        var shared = setBear.bear;
        setBear.OnStart();
        Assert.Same(bear, shared.Value);
    }

    [Fact]
    public void ButtonsSoundAndSetStateAndTheToyCollidesOnce()
    {
        using var play = new Play();
        Room(play);
        // Menu buttons play a sound and move the game state: Feel to Petting, and closing the item
        // box back to None.
        Assert.Contains("[sound] Button", play.Run("click Feel"));
        Assert.Equal(GameStateManager.CurrentState.Petting, GameStateManager.Instance.currentState);
        Assert.Contains("[sound] Close", play.Run("click ItemBoxClose"));
        Assert.Equal(GameStateManager.CurrentState.None, GameStateManager.Instance.currentState);

        // The starter toy shows while it plays; a collision on it counts once.
        play.Run("click Feel", "wait 0.6", "click Item01", "wait 0.5");
        // ItemID doubles as the index into the bear's playItems.
        var toy = Find<Bear>().playItems[(int)ItemManager.ItemID.Item01];
        Assert.True(toy.activeSelf);
        // Sends two collisions to the toy, but only one change to PlayWithItem01 may appear in the
        // output.
        toy.SendMessage("OnCollisionEnter");
        toy.SendMessage("OnCollisionEnter");
        Assert.Equal(BearState.CurrentBearState.PlayWithItem01, BearStateManager.Instance.CurrentState());
        Assert.Single(play.Output.Split('\n'), l => l.Contains("to PlayWithItem01"));
        // Five seconds end the toy play.
        play.Run("wait 5");
        Assert.Equal(BearState.CurrentBearState.Idle, BearStateManager.Instance.CurrentState());

        // A message window's button removes it.
        play.Run("click Feel", "wait 0.6", "click Item02", "wait 0.1");
        // Here the Item02 click opens a message window instead of starting play, and OkButton then
        // removes it.
        Assert.NotNull(Find<MessageWindow>());
        play.Run("click OkButton", "wait 0.1");
        Assert.Null(Find<MessageWindow>());
    }

    [Fact]
    public void TitleTextBlinksAndBearPlaysOnATemporaryCopy()
    {
        using var play = new Play();
        var text = Find<TMPro.TextMeshProUGUI>();
        play.Run("wait 1");
        // The title text fades: at 1 s its alpha is about a quarter, and at 2 s it is nearly full.
        Assert.InRange(text.color.a, 0.24f, 0.3f);
        play.Run("wait 1");
        Assert.InRange(text.color.a, 0.95f, 1f);

        // A second click within about a second still leaves a single bear.
        play.Run("click TitleBear", "wait 1", "click TitleBear");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Bear>());
        // The copy is removed 2.5 s later, and a click after that makes a new one.
        play.Run("wait 2.5");
        Assert.Null(Find<Bear>());
        play.Run("click TitleBear");
        Assert.NotNull(Find<Bear>());
    }

    [Theory]
    [InlineData(40f, 0f, 0f, 20f, 0f, 0f)]
    [InlineData(0f, -50f, 0f, 0f, 330f, 0f)]
    [InlineData(0f, 0f, 10f, 0f, 0f, 0f)]
    [InlineData(10f, 0f, 0f, 10f, 0f, 0f)]
    public void CameraAnglesStayWithinTheClamp(float x, float y, float z, float ex, float ey, float ez)
    {
        using var play = new Play();
        Room(play);
        var camera = Find<ClampCamera>().transform;
        // x 40 comes back as 20 and y -50 as 330, which is -30; z is forced to 0, and x 10 is
        // kept.
        camera.rotation = Quaternion.Euler(x, y, z);
        play.Run("wait 0.1");
        Vector3 e = camera.eulerAngles;
        // Angles are compared modulo 360: (a - b + 540) % 360 - 180 brings the difference into
        // -180..180, so 359.8 against 0 gives -0.2, which is inside 0.5.
        Assert.Equal(new[] { ex, ey, ez }, new[] { e.x, e.y, e.z }, (a, b) => Math.Abs((a - b + 540f) % 360f - 180f) < 0.5f);
    }

    [Fact]
    public void SpaceMovesTheDollyAlongItsCurve()
    {
        using var play = new Play();
        Room(play);
        var dolly = Find<CurveMove>().transform;
        play.Run("wait 1");
        // Before Space is pressed, the dolly rests at x -2.
        Assert.Equal(-2f, dolly.position.x, 3);
        play.Run("key Space", "wait 0.93");
        // Half-way the four weights are 1/8, 3/8, 3/8, 1/8.
        Assert.InRange(dolly.position.x, -7.8f, -7.2f);
        play.Run("wait 1.5");
        // 1.5 s later it is near the far end of the curve, with x between 1.5 and 2.
        Assert.InRange(dolly.position.x, 1.5f, 2f);
    }

    [Fact]
    public void DeathPanelBleedsScreenshotCallsBackCanvasFades()
    {
        using var play = new Play();
        Room(play);
        // Blood is reset first, so any rise comes only from the panel.
        BleedBehavior.minBloodAmount = BleedBehavior.BloodAmount = 0f;
        GameUIManager.Instance.ShowDeathPanel(true);
        play.Run("wait 0.04");
        // Within 0.04 s the panel raises blood to about 0.7.
        Assert.InRange(BleedBehavior.BloodAmount, 0.69f, 0.7f);

        bool called = false;
        // The callback has already run when StartCoroutine returns, and the file lands in the save
        // folder.
        GameUIManager.Instance.StartCoroutine(ScreenshotCaptor.Capture("shot.png", () => called = true));
        Assert.True(called && File.Exists(Path.Combine(play.SaveFolder, "shot.png")));

        var group = GameUIManager.Instance.canvasGroup;
        // Fades to 0 over one second: after 1.1 s alpha is exactly 0, and a half-second fade-in
        // then reaches exactly 1.
        group.FadeOut(1f);
        play.Run("wait 0.5");
        // DOTween's default ease (OutQuad) is three quarters done half-way.
        Assert.InRange(group.alpha, 0.2f, 0.3f);
        play.Run("wait 0.6");
        Assert.Equal(0f, group.alpha);
        group.FadeIn(0.5f);
        play.Run("wait 0.6");
        Assert.Equal(1f, group.alpha);
    }

    [Fact]
    public void ProgressEventsAreRecordedWithTheirData()
    {
        using var play = new Play();
        // The debug TutorialFinished button runs the whole tutorial through, logging one event for
        // each step from 1 to 10 and then tutorialFinished.
        string tutorial = play.Run("wait 2", "click Start", "wait 4", "click DebugOpen", "click TutorialFinished");
        Assert.Contains("[analytics] startGame", play.Output);
        for (int step = 1; step <= 10; step++) Assert.Contains("[analytics] tutorial {steps=" + step + "}", tutorial);
        Assert.Contains("[analytics] tutorialFinished", tutorial);

        play.Restart();
        // After the restart, a fresh exit time and friendship 0.456 are written before entering.
        PlayerPrefs.SetString("LastExitTime", DateTime.Now.Ticks.ToString());
        BearData.AddCurrentFriendShip(0.456f);
        // Eat 0.3 is low enough for the bear to eat the vegetable.
        Needs(0.6f, 0.3f);
        // The friendship event reports a whole percent, so 0.456 rounds to 46.
        Assert.Contains("[analytics] currentFriendShip {currentFriendShip=46}", play.Run("wait 2", "click Start", "wait 4", "click Eat", "click Vegetable", "wait 4"));
        // Adds the difference needed to reach 0.99.
        BearData.AddCurrentFriendShip(0.99f - BearData.GetCurrentFriendShip());
        // The meat meal's 0.01 friendship, seen in the feeding test, brings the total to 1, which
        // logs gameComplete and no friendship event.
        string complete = play.Run("click Meat", "wait 4");
        Assert.Contains("[analytics] gameComplete", complete);
        Assert.DoesNotContain("currentFriendShip", complete);
    }
}
