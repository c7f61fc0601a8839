/*
 * Starts the game from the command line and runs a loop over typed commands. Main picks the data
 * folder, lets GameHost register the resources and the menu scene, loads that scene, and runs one
 * frame before the first prompt. Each input line then goes to Run, which maps the command word
 * onto EngineHost calls, with one frame run after each input change. After every line, Main prints
 * and clears the errors the game collected, and stops if the game asked to quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game on the engine stand-in and reads typed commands; "help" lists them.
/// </summary>
public static class Program
{
    const string Help =
        "frames N | seconds S          run the game\n" +
        "tap KEY | press KEY | release KEY      keyboard keys (Space, Return, Escape, UpArrow, A ...)\n" +
        "button NAME | hold NAME | let NAME     pad buttons (A, B, X, Y, Start, Back, Jump, Attack, LB, RB)\n" +
        "axis NAME VALUE                axes (Horizontal, Vertical, RT, LT)\n" +
        "click OBJECT                   sends OnClick to the active object with that name\n" +
        "show                           the active windows and their label texts\n" +
        "quit";

    public static int Main(string[] args)
    {
        // "--data" counts only as the first argument and only with a value after it; otherwise a
        // "game-data" folder under the temp path is used.
        string dataPath = args.Length > 1 && args[0] == "--data" ? args[1] : Path.Combine(Path.GetTempPath(), "game-data");
        Directory.CreateDirectory(dataPath);
        GameHost.Prepare(dataPath);
        EngineHost.LoadScene(GameHost.MenuScene);
        EngineHost.Frame();
        Console.WriteLine("Game started; data in " + dataPath + ". Type help for the commands.");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting on spaces with empty entries removed turns "  tap   Space " into ["tap",
            // "Space"]; a blank line gives no words and is skipped.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // A malformed command, such as a missing argument or an unparsable number or key,
            // throws; its message is printed and the loop goes on.
            try
            {
                if (!Run(words)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + e.Message);
            }
            // Game errors are printed after every line, even one whose command failed, and then
            // cleared so each shows once.
            foreach (Exception e in EngineHost.Errors) Console.WriteLine("game error: " + e.Message);
            EngineHost.Errors.Clear();
            if (EngineHost.QuitRequested)
            {
                Console.WriteLine("The game quit.");
                break;
            }
        }
        return 0;
    }

    static bool Run(string[] words)
    {
        // A command given without its argument gets null here, so int.Parse or Enum.Parse throws
        // and Main reports it; "axis" reads words[2] directly and throws when the value is
        // missing.
        string argument = words.Length > 1 ? words[1] : null;
        // Only the command word ignores case; button and axis names are passed on as typed.
        switch (words[0].ToLowerInvariant())
        {
            case "help":
                Console.WriteLine(Help);
                break;
            case "frames":
                EngineHost.RunFrames(int.Parse(argument));
                break;
            case "seconds":
                EngineHost.RunSeconds(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "tap":
                EngineHost.TapKey(Key(argument));
                EngineHost.Frame();
                break;
            case "press":
                EngineHost.PressKey(Key(argument));
                EngineHost.Frame();
                break;
            case "release":
                EngineHost.ReleaseKey(Key(argument));
                EngineHost.Frame();
                break;
            case "button":
                EngineHost.TapButton(argument);
                EngineHost.Frame();
                break;
            case "hold":
                EngineHost.PressButton(argument);
                EngineHost.Frame();
                break;
            case "let":
                EngineHost.ReleaseButton(argument);
                EngineHost.Frame();
                break;
            case "axis":
                EngineHost.SetAxis(argument, float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                EngineHost.Frame();
                break;
            case "click":
                // GameObject.Find only finds active objects, so hidden windows' buttons cannot be
                // clicked.
                GameObject target = GameObject.Find(argument);
                if (target == null)
                {
                    Console.WriteLine("no active object named " + argument);
                    break;
                }
                target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                EngineHost.Frame();
                break;
            case "show":
                Show();
                break;
            case "quit":
                // Returning false ends Main's loop directly, without the "The game quit." message.
                EngineHost.Quit();
                return false;
            default:
                Console.WriteLine("? unknown command; type help");
                break;
        }
        return true;
    }

    static KeyCode Key(string name)
    {
        // Key names ignore case, so "space" gives KeyCode.Space; an unknown name throws
        // ArgumentException.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static void Show()
    {
        Console.WriteLine("scene: " + Application.loadedLevelName);
        // Only active windows are listed, and only active labels with non-empty text are shown for
        // each.
        foreach (UIWindow window in UnityEngine.Object.FindObjectsOfType<UIWindow>())
        {
            List<string> texts = new List<string>();
            foreach (UILabel label in window.GetComponentsInChildren<UILabel>())
                if (!string.IsNullOrEmpty(label.text)) texts.Add(label.text);
            Console.WriteLine("  " + window.name + (texts.Count > 0 ? ": " + string.Join(" | ", texts) : ""));
        }
    }
}
