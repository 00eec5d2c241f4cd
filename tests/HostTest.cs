using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine through the host, with PlayerPrefs of its own, and reads what
/// the game prints.
/// </summary>
public abstract class HostTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string prefs = Path.GetTempFileName();

    protected HostTest()
    {
        File.Delete(prefs);
        Console.SetOut(output);
        Host.Start(prefs, 7);
    }

    /// <summary>
    /// Ends the program and starts it again on the same PlayerPrefs file.
    /// </summary>
    protected void Relaunch()
    {
        Host.Start(prefs, 7);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }

    /// <summary>
    /// Runs host commands and returns what they printed.
    /// </summary>
    protected string Run(params string[] commands)
    {
        return Printed(() =>
        {
            foreach (string command in commands)
            {
                Host.Run(command);
            }
        });
    }

    /// <summary>
    /// What the game printed while the action ran.
    /// </summary>
    protected string Printed(Action action)
    {
        int start = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(start);
    }

    protected static PlayerController Player
    {
        get { return Find("Player").GetComponent<PlayerController>(); }
    }

    protected static void PlacePlayer(float x, float y)
    {
        Player.transform.position = new Vector3(x, y, 0);
        Player._rb.velocity = Vector2.zero;
    }

    /// <summary>
    /// The nearest active T ahead of the player; while there is none, the player jumps to just
    /// before the last spawned obstacle, as a revive does.
    /// </summary>
    protected T Next<T>() where T : Component
    {
        for (int i = 0; i < 200; i++)
        {
            float x = Player.transform.position.x;
            T found = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OrderBy(
                System.Linq.Enumerable.Where(UnityEngine.Object.FindObjectsOfType<T>(), t => t.transform.position.x > x + 1), t => t.transform.position.x));
            if (found != null)
            {
                return found;
            }
            PlacePlayer(SpawnManager.instance.lastDequeuedObject.transform.position.x - 5, 0);
            Run("wait 0.05");
        }
        throw new InvalidOperationException("No " + typeof(T).Name + " spawned");
    }

    /// <summary>
    /// Keeps the player at one spot for the given seconds, clear of the obstacles ahead.
    /// </summary>
    protected void HoldAt(Vector3 spot, float seconds)
    {
        for (float t = 0; t < seconds; t += 0.5f)
        {
            PlacePlayer(spot.x, spot.y);
            Run("wait 0.5");
        }
    }

    protected static int Score()
    {
        return GameManager.instance.GetScore();
    }

    protected static LevelsPlayer LevelPlayer
    {
        get { return Find("Player").GetComponent<LevelsPlayer>(); }
    }

    protected static Ring TargetOf(Ring ring)
    {
        return ring.currentColorState == Player.currentColorState ? ring : ring.brotherRing;
    }

    /// <summary>
    /// Drops the player through the ring from above.
    /// </summary>
    protected void FallThrough(Ring ring)
    {
        Vector3 p = ring.transform.position;
        PlacePlayer(p.x - 1, p.y + 1);
        Run("wait 0.8");
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    protected static string TextOf(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    protected static bool Shown(string name)
    {
        return Find(name) != null;
    }

    protected static string Scene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }
}

/// <summary>
/// Starts the endless game from the menu; a test may place the player to reach an obstacle.
/// </summary>
public abstract class GameTest : HostTest
{
    protected GameTest()
    {
        Run("click PlayButton");
    }


}
