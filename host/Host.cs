// Does the engine's part: loads the scenes named on the command line, runs the frames and feeds typed input to Rewired.
using System;
using System.Globalization;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    const string Help = "commands: P ACTION | P ACTION down | P ACTION up | P AXIS VALUE | P mouse X Z | wait SECONDS | show   (P: player 0-3)";

    public static void Main(string[] args)
    {
        // With no arguments the lobby scene is loaded.
        Start(args.Length > 0 ? args : new[] { "Scenes/Lobby" });
        // Each line of standard input is one command, read until input ends.
        for (string line; (line = Console.ReadLine()) != null;) Command(line);
    }

    public static void Start(params string[] scenes)
    {
        Engine.Reset();
        ReInput.Reset();
        // Builders must be registered before LoadScene looks them up by name.
        Scenes.Register();
        // The first scene replaces what was loaded and the rest are added, so Start("Scenes/Main",
        // "Scenes/Arena") builds both together.
        for (int i = 0; i < scenes.Length; i++) SceneManager.LoadScene(scenes[i], i == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive);
    }

    public static void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A player is found only for two or more words whose first is 0 to 3, so "7 Jump" gives
        // the help text.
        var player = words.Length > 1 && int.TryParse(words[0], out var id) ? ReInput.players.GetPlayer(id) : null;
        // One frame is 0.02 s, so "wait 1" runs 50 frames.
        if (words.Length == 2 && words[0] == "wait" && Number(words[1], out var seconds))
            for (int frame = 0; frame < Math.Round(seconds / 0.02f); frame++) Engine.RunFrame();
        else if (words.Length == 1 && words[0] == "show") Show();
        else if (player == null) Console.WriteLine(Help);
        else if (words.Length == 4 && words[1] == "mouse" && Number(words[2], out var x) && Number(words[3], out var z))
        {
            // The host's X and Z become screen x and y, which the top-down camera maps to world x
            // and z.
            Input.mousePosition = new Vector3(x, z, 0);
            player.controllers.lastActive = new Rewired.Controller { type = ControllerType.Mouse };
        }
        else if (words.Length == 3 && Number(words[2], out var value)) player.SetAxis(words[1], value);
        else if (words.Length == 3 && words[2] is "down" or "up") player.SetButton(words[1], words[2] == "down");
        else if (words.Length == 2)
        {
            // A bare action is a tap: pressed for the frame run next and released after it.
            player.SetButton(words[1], true);
            Engine.RunFrame();
            player.SetButton(words[1], false);
        }
        else Console.WriteLine(Help);
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses with a dot whatever the system locale.
    /// </summary>
    static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    static void Show()
    {
        // Line breaks become " | " so each text prints on one output line.
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine(text.name + ": " + text.text.Replace("\n", " | "));
        foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>()) Console.WriteLine(text.name + ": " + text.text);
        // Only enabled Player components are listed.
        foreach (var crab in UnityEngine.Object.FindObjectsOfType<Player>().Where(p => p.enabled))
            Console.WriteLine($"{crab.name}: health {crab.healthPoints} size {crab.crabCurrentSize} points {crab.playerPoints} shell {(crab.shell ? crab.shell.shellType : "none")} at {crab.transform.position}");
    }
}
