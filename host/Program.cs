/*
 * Registers the game, loads the scene named by CNBGameStart.LoadingScene, then reads standard
 * input and dispatches each line's first word to an EngineHost call. Numbers in commands are
 * parsed with the invariant culture. The loop stops on an engine quit request, end of input or a
 * line reading quit, and EngineHost.Quit is then called once.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine's part of the program: loads the first scene, runs frames and feeds input, one command a line.
public static class Program
{
    public static void Main()
    {
        CNBGameStart.Register();
        SceneManager.LoadScene(CNBGameStart.LoadingScene);
        string line;
        // The quit flag is tested before reading, so no further input line is consumed once the
        // engine asks to stop.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Repeated spaces are dropped, so "touch 10   20" still gives three words; a line of
            // only spaces gives none and is skipped.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "frames": EngineHost.RunFrames(int.Parse(words[1])); break;
                case "seconds": EngineHost.RunSeconds(Number(words[1])); break;
                case "click":
                    // The name is everything after the six characters of "click ", so names with
                    // spaces work: "click Start Game" looks for "Start Game".
                    if (!EngineHost.Click(line.Trim().Substring(6)))
                    {
                        Console.WriteLine("no active button, toggle or trigger named " + line.Trim().Substring(6));
                    }
                    break;
                case "touch": EngineHost.Touch(Number(words[1]), Number(words[2])); break;
                case "drag": EngineHost.Drag(Number(words[1]), Number(words[2])); break;
                case "release": EngineHost.Release(); break;
                // The word must match a KeyCode member name, as in "key Space".
                case "key": EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
                case "pause": EngineHost.Pause(); break;
                case "resume": EngineHost.Resume(); break;
                case "screen": Console.WriteLine(EngineHost.Screen()); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        EngineHost.Quit();
    }

    /// <summary>
    /// The invariant culture makes "0.5" read as one half whatever the machine's locale.
    /// </summary>
    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
