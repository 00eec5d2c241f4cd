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
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Host.Run(command);
        }
        return output.ToString().Substring(start);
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
