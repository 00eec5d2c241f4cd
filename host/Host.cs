// The program's start, doing the engine's part and no more: it registers the scene builders, keeps
// PlayerPrefs in a file, loads Menu, runs frames of 1/60 s of game clock and feeds the commands
// read from standard input (tap, key NAME, click NAME, wait SECONDS, show).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float FrameLength = 1f / 60f;

    public static void Main(string[] args)
    {
        Start(Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt"), args.Length > 0 ? int.Parse(args[0]) : (int?)null);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// A fresh engine with the scene builders, PlayerPrefs kept in the given file, and Menu loaded.
    /// </summary>
    public static void Start(string prefsFile, int? seed)
    {
        Engine.Reset();
        PlayerPrefs.FilePath = prefsFile;
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        Scenes.Register();
        Physics2D.IgnoreLayerCollision(0, 9);
        SceneManager.LoadScene("Menu");
        Engine.Frame(FrameLength);
    }

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string argument = words.Length > 1 ? words[1].Trim() : "";
        if (command == "tap")
        {
            Engine.PressMouse();
            Engine.Frame(FrameLength);
        }
        else if (command == "key" && Enum.TryParse(argument, true, out KeyCode key))
        {
            Engine.PressKey(key);
            Engine.Frame(FrameLength);
        }
        else if (command == "click")
        {
            GameObject go = GameObject.Find(argument);
            Button button = go == null ? null : go.GetComponent<Button>();
            if (button == null)
            {
                Console.WriteLine("no button " + argument);
                return;
            }
            button.onClick.Invoke();
            Engine.Frame(FrameLength);
        }
        else if (command == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            for (int i = 0; i < Math.Round(seconds / FrameLength); i++)
            {
                Engine.Frame(FrameLength);
            }
        }
        else if (command == "show")
        {
            Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                Console.WriteLine(text.name + ": " + text.text);
            }
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (t.name.EndsWith("Panel"))
                {
                    Console.WriteLine("panel " + t.name);
                }
            }
        }
        else if (command != "")
        {
            Console.WriteLine("unknown command: " + line.Trim());
        }
    }
}
