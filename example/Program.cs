// The engine's part for the game's scripts: loads a scene, steps frames, feeds typed input and prints the
// "screen". dotnet run --project example -- [SCENE] [SEED] < input
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "MainMenu";
        int seed = args.Length > 1 ? int.Parse(args[1]) : 1;
        Start(scene, seed);
        Console.WriteLine(Screen());
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                if (line.StartsWith("look ")) Console.WriteLine(Look(line.Substring(5).Trim()));
                else
                {
                    Run(line);
                    Console.WriteLine(Screen());
                }
            }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }

    /// <summary>Registers the scene builders, seeds Random and loads the scene.</summary>
    public static void Start(string scene, int seed = 1)
    {
        Host.Clear();
        Scenes.Register();
        UnityEngine.Random.InitState(seed);
        SceneManager.LoadScene(scene);
    }

    /// <summary>One command: "click NAME", or "N [KEY ...] [mouse DX DY]" for N frames with those held.</summary>
    public static void Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "click")
        {
            Click(words[1]);
            return;
        }
        int frames = int.Parse(words[0]);
        var held = new List<KeyCode>();
        float mouseX = 0, mouseY = 0;
        for (int i = 1; i < words.Length; i++)
        {
            if (words[i] == "mouse")
            {
                mouseX = float.Parse(words[++i], CultureInfo.InvariantCulture);
                mouseY = float.Parse(words[++i], CultureInfo.InvariantCulture);
            }
            else held.Add(Enum.Parse<KeyCode>(words[i]));
        }
        for (int i = 0; i < frames && !Host.QuitRequested; i++)
        {
            Host.SetInput(held, mouseX, mouseY);
            Host.Step();
        }
    }

    public static void Click(string buttonName)
    {
        Button button = Host.Objects.Where(go => go.name == buttonName && go.activeInHierarchy)
            .Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null) throw new ArgumentException("No button " + buttonName);
        button.onClick.Invoke();
    }

    /// <summary>One line per active root object: name, position and what a player would see of it.</summary>
    public static string Screen()
    {
        var lines = new List<string>();
        foreach (var go in Host.Objects.Where(o => o.transform.parent == null && o.activeSelf).ToList())
        {
            string line = go.name + " " + go.transform.position + Facing(go.transform) + Intensity(go.GetComponentInChildren<Light>());
            var bar = go.GetComponentInChildren<HealthBar>();
            if (bar != null && bar.transform.childCount > 0)
                line += " health " + bar.transform.GetChild(0).localScale.x.ToString("0.00", CultureInfo.InvariantCulture);
            var enemy = go.GetComponent<Master_Enemy_StateMachine>();
            if (enemy != null) line += " " + enemy.GetState();
            var player = go.GetComponent<Player_Controller>();
            if (player != null) line += " " + player.movementMode;
            var character = go.GetComponent<PlayerState_Context>();
            if (character != null && character.currentState != null) line += " " + character.currentState.name;
            lines.Add(line);
        }
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    /// <summary>"look NAME": the active root object NAME and its children, one line each, indented two spaces a
    /// level: name, position, facing, hidden (its children not listed), light, Animator parameters and layer weights.</summary>
    public static string Look(string name)
    {
        GameObject root = Host.Objects.FirstOrDefault(go => go.name == name && go.transform.parent == null && go.activeSelf);
        if (root == null) throw new ArgumentException("No object " + name);
        var lines = new List<string>();
        Tree(root.transform, "", lines);
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    static void Tree(Transform t, string indent, List<string> lines)
    {
        string line = indent + t.name + " " + t.position + Facing(t);
        if (!t.gameObject.activeSelf)
        {
            lines.Add(line + " hidden");
            return;
        }
        var animator = t.GetComponent<Animator>();
        lines.Add(line + Intensity(t.GetComponent<Light>()) + (animator == null ? "" : " " + animator.ParametersAndLayerWeights));
        for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), indent + "  ", lines);
    }

    /// <summary>" facing D", the yaw in whole degrees, when it isn't 0.</summary>
    static string Facing(Transform t)
    {
        int yaw = Mathf.RoundToInt(t.eulerAngles.y) % 360;
        return yaw == 0 ? "" : " facing " + yaw;
    }

    static string Intensity(Light light) => light == null ? "" : " light " + light.intensity.ToString("0.00", CultureInfo.InvariantCulture);
}
