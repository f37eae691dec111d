// The start: a console program that does the engine's part and no more. It registers the scenes
// and prefabs, builds Title, runs frames and feeds the game the player's commands from standard
// input, one a line (README.md lists them).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>A fresh engine with the saved data read again, as when the app is launched.</summary>
    public static void Start()
    {
        // Order matters here. Prefabs are registered before the scenes and before Title is loaded.
        // Otherwise the title's Resources.Load of the bear prefab finds nothing, and the title
        // bear's timeline and button are skipped.
        Engine.Reset();
        PlayerPrefs.Reload();
        Prefabs.Register();
        Scenes.Register();
        Engine.LoadScene("Title");
    }
}

public static class Commands
{
    /// <summary>Runs one command line; false once the game has ended.</summary>
    public static bool Run(string line)
    {
        TextWriter o = Engine.Output;
        // The line splits into at most three words, so the last one keeps its inner spaces. Runs
        // of spaces are dropped. For example, "type NameInput  Big Bear" gives ["type",
        // "NameInput", "Big Bear"].
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing, and the loop keeps reading.
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        switch (w[0])
        {
            case "wait":
                // The invariant culture makes "0.5" parse as half a second whatever the machine's
                // locale is.
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                var button = Active(w[1])?.GetComponent<Button>();
                // There are three outcomes: no object or no Button by that name, a click the
                // button refused, or a click that went through. A frame then follows in every
                // case.
                o.WriteLine(button == null ? "no button " + w[1] : button.Click() ? "clicked " + w[1] : "not clickable " + w[1]);
                Engine.Step();
                break;
            case "type":
                var field = Active(w[1])?.GetComponent<InputField>();
                if (field == null) o.WriteLine("no input field " + w[1]);
                else field.text = w.Length > 2 ? w[2] : "";
                break;
            case "tap":
                Tap(w[1]);
                break;
            case "stroke":
                Stroke(int.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "key":
                // Key names match case-insensitively, so "space" and "Space" both parse. Two
                // frames pass after the press.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                Engine.Step();
                Engine.Step();
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                // Resuming steps one frame so the unpaused game runs at once; pausing steps none.
                Engine.Step();
                break;
            case "remote":
                // A key given with no value is pushed with the empty string.
                RemoteSettings.Push(w[1], w.Length > 2 ? w[2] : "");
                Engine.Step();
                break;
            case "task":
                RunTask(w[1]);
                break;
            case "show":
                Show();
                break;
            case "prefs":
                foreach (var p in PlayerPrefs.All()) o.WriteLine(p.Key + " = " + p.Value);
                break;
            case "quit":
                Engine.Quit();
                break;
            default:
                o.WriteLine("unknown command " + w[0]);
                break;
        }
        // This turns false once the game has asked to quit, which ends Main's read loop.
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// When several objects share the name, the last one in FindObjectsOfType's order wins. Null
    /// means none matched.
    /// </summary>
    private static GameObject Active(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name);

    private static void Tap(string name)
    {
        var target = Active(name);
        if (target == null) { Engine.Output.WriteLine("nothing named " + name); return; }
        var touch = target.GetComponent<BearTouch>();
        // On the bear, a tap is a press, one frame, then a release, so the touch code sees them on
        // separate frames. Any other object just gets OnTouch and OnTap messages, and needs no
        // receiver for either.
        if (touch != null)
        {
            touch.OnTapStart();
            Engine.Step();
            touch.OnTapUp();
        }
        else
        {
            target.SendMessage("OnTouch", null, SendMessageOptions.DontRequireReceiver);
            target.SendMessage("OnTap", null, SendMessageOptions.DontRequireReceiver);
        }
        // One more frame passes in both cases.
        Engine.Step();
    }

    /// <summary>One swipe a frame over the bear, then the finger lifts.</summary>
    private static void Stroke(int times)
    {
        var touch = UnityEngine.Object.FindObjectOfType<BearTouch>();
        if (touch == null) { Engine.Output.WriteLine("no bear"); return; }
        // The finger goes down once. There is one swipe and one frame per count, then a lift and a
        // final frame. With a count of 0, only the press and lift happen.
        touch.OnTapStart();
        for (int i = 0; i < times; i++)
        {
            touch.OnSwipe();
            Engine.Step();
        }
        touch.OnTapUp();
        Engine.Step();
    }

    private static void RunTask(string name)
    {
        // The type is looked up by simple name in the assembly holding BearTouch, and must derive
        // from Task. The first match is used.
        var type = typeof(BearTouch).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Task).IsAssignableFrom(t));
        var bear = UnityEngine.Object.FindObjectOfType<Bear>();
        // A missing task is reported before a missing bear.
        if (type == null || bear == null) { Engine.Output.WriteLine(type == null ? "no task " + name : "no bear"); return; }
        // The task needs a parameterless constructor. It is bound to the bear, started, and
        // updated exactly once; the status of that one update is printed.
        var task = (Task)Activator.CreateInstance(type);
        task.Bind(bear.gameObject);
        task.OnStart();
        Engine.Output.WriteLine(name + ": " + task.OnUpdate());
        Engine.Step();
    }

    private static void Show()
    {
        TextWriter o = Engine.Output;
        o.WriteLine("scene: " + Engine.CurrentScene);
        var player = UnityEngine.Object.FindObjectOfType<PlayerStateMangaer>();
        var bear = UnityEngine.Object.FindObjectOfType<BearStateManager>();
        if (player != null) o.WriteLine("player: " + player.CurrentState());
        if (bear != null) o.WriteLine("bear: " + bear.CurrentState());
        var animator = UnityEngine.Object.FindObjectOfType<Bear>()?.GetComponent<Animator>();
        // Only animator parameters whose value is the boolean true are listed.
        if (animator != null) o.WriteLine("bear flags: " + string.Join(", ", animator.Parameters.Where(p => p.Value is true).Select(p => p.Key)));
        // Values print with up to three decimals in invariant form, for example 0.12345 as "0.123"
        // and 0.5 as "0.5".
        o.WriteLine(string.Format(CultureInfo.InvariantCulture, "friendship {0:0.###} feel {1:0.###} eat {2:0.###} sleep {3:0.###}",
            SaveDataManager.BearData.GetCurrentFriendShip(), SaveDataManager.BearData.GetCurrentFeel(),
            SaveDataManager.BearData.GetCurrentEat(), SaveDataManager.BearData.GetCurrentSleep()));
        var ui = UnityEngine.Object.FindObjectOfType<GameUIManager>();
        if (ui != null)
            o.WriteLine("gauges: friendship " + ui.friendShipGauge.valueCurrent + " feel " + ui.feelGauge.valueCurrent +
                " eat " + ui.eatGauge.valueCurrent + " sleep " + ui.sleepGauge.valueCurrent + " life " + ui.playerLifeGauge.valueCurrent);
        o.WriteLine("life " + SaveDataManager.PlayerData.GetCurrentLife() + " aid kits " + SaveDataManager.PlayerData.GetCurrentAidKit() +
            " name " + SaveDataManager.BearData.GetBearName());
        // "Open" means any object named …Panel or …Box, or starting with MessageWindow.
        var open = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(g => g.name.EndsWith("Panel") || g.name.EndsWith("Box") || g.name.StartsWith("MessageWindow")).Select(g => g.name);
        o.WriteLine("open: " + string.Join(", ", open));
        foreach (var window in UnityEngine.Object.FindObjectsOfType<MessageWindow>())
            o.WriteLine("message: " + window.messageText.text);
        // Legacy Text and TextMeshPro labels are merged and empty ones skipped. Newlines become
        // spaces so each label stays on one output line.
        foreach (var (name, text) in UnityEngine.Object.FindObjectsOfType<Text>().Select(t => (t.name, t.text))
            .Concat(UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Select(t => (t.name, t.text))).Where(t => !string.IsNullOrEmpty(t.text)))
            o.WriteLine("text " + name + ": " + text.Replace('\n', ' '));
        var sound = UnityEngine.Object.FindObjectOfType<SoundManager>();
        if (sound != null)
            o.WriteLine("music: " + string.Join(", ", sound.MusicSource.Where(s => s != null && s.isPlaying).Select(s => s.clip?.name ?? s.name)) +
                " (last asked: " + sound.currentMusic + ")");
        o.WriteLine(string.Format(CultureInfo.InvariantCulture, "blood {0:0.##}", BleedBehavior.BloodAmount));
    }
}

public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        // Commands are read until standard input ends or a command ends the game.
        while ((line = Console.ReadLine()) != null)
            if (!Commands.Run(line)) break;
    }
}
