using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the game afresh with its own prefs file, and fails if a script threw on the way.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A file of its own per test, so no test sees another test's saved progress or options.
    /// </summary>
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        PlayerPrefs.FilePath = prefs;
        // a new run of the game: the scripts' singletons start empty, as in a new process
        foreach (Type t in typeof(Player).Assembly.GetTypes())
            t.GetField("instance", BindingFlags.Static | BindingFlags.Public)?.SetValue(null, null);
        // A fixed seed, so random choices such as spawners, colours and clips repeat from run to
        // run.
        UnityEngine.Random.InitState(7);
        Game.Boot();
    }

    /// <summary>
    /// Trimmed, since commands that print nothing leave only blank lines when joined.
    /// </summary>
    protected static string Run(params string[] lines) => string.Join("\n", lines.Select(Game.Run)).Trim();

    protected static T Find<T>(string name) => Game.Find(name).GetComponent<T>();

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static void ToMainMenu() => Run("event Splash PlaySound", "event Splash StartGame", "wait 0.1");

    // a scene change through the loading screen, as every button does it
    protected static void Open(string scene)
    {
        MainGameManager.instance.LoadScene(scene);
        // The loading screen lasts between 2.6 and 3.1 s.
        Game.Wait(3.1f);
        Assert.Equal(scene, Scene);
    }

    public void Dispose()
    {
        // Deleted before the error check, so the file is removed even when the check fails.
        File.Delete(prefs);
        Assert.Empty(Engine.errors);
    }
}
