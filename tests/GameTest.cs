using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example at scene 0 with the high score kept in a folder of its own, and keeps the log.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "photo-game-tests", Guid.NewGuid().ToString());
        PhotoManager.firstPhoto = null;
        Console.SetOut(log);
        Program.Start();
    }

    /// <summary>Runs the commands and returns what `show` prints after them.</summary>
    protected static string Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
        return Program.Show();
    }

    protected static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    protected static GameObject Find(string name) => Array.Find(All<GameObject>(), g => g.name == name);

    /// <summary>Clicks the pixel where the view camera sees the world point.</summary>
    protected static void Click(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Program.Run($"click {screen.x} {screen.y}");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
