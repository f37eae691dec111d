using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a save folder of its own, and plays host commands.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter output = new StringWriter();

    public Play()
    {
        Directory.CreateDirectory(SaveFolder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
        Engine.Output = output;
        Game.Start();
    }

    /// <summary>Launches the app again on the same save.</summary>
    public void Restart() => Game.Start();

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var c in commands) Commands.Run(c);
        return output.ToString().Substring(from);
    }

    public string Output => output.ToString();

    /// <summary>From the title into the room, with the tutorial finished through the debug panel.</summary>
    public void EnterRoom(bool finishTutorial = true)
    {
        Run("wait 2", "click Start", "wait 4");
        Assert.Equal("Room", Engine.CurrentScene);
        if (finishTutorial) SaveDataManager.CommonData.SetTutorialFinished(true);
    }

    /// <summary>Into the room on a save whose tutorial is done, just left, needs at half, then <paramref name="save"/>.</summary>
    public void EnterFinishedGame(Action save = null)
    {
        Run("wait 2");
        SaveDataManager.CommonData.SetDoneTutorialStep((int)TutorialManager.Steps.Done10);
        SaveDataManager.CommonData.SetTutorialFinished(true);
        SaveDataManager.SetLastExitTime();
        SaveDataManager.BearData.SetCurrentFeel(0.5f);
        SaveDataManager.BearData.SetCurrentEat(0.5f);
        SaveDataManager.BearData.SetCurrentSleep(0.5f);
        save?.Invoke();
        Run("click Start", "wait 4");
        Assert.Equal("Room", Engine.CurrentScene);
    }

    public void Dispose()
    {
        Engine.Output = Console.Out;
        try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
    }
}
