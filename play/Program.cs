using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: builds the scene, then runs the game and passes each command of standard input on,
/// until the input ends or the game quits. Add --mobile for the touch controls.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        SceneBuilder.Build(Array.IndexOf(args, "--mobile") >= 0);
        EngineHost.Run(1f);
        Command(new[] { "show" });
        Console.WriteLine("Commands: click <path> <method>, key <KeyCode> [seconds], wait <seconds>, collide <path> <path>, touch <x> <y>, release, show");

        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                Command(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("Cannot do that: " + e.Message);
            }
        }
    }

    static void Command(string[] words)
    {
        switch (words[0])
        {
            case "click":
                Find(words[1]).SendMessage(words[2], words.Length > 3 ? int.Parse(words[3]) : null);
                break;
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(words[1], true);
                EngineHost.Press(key);
                EngineHost.Frame(EngineHost.FrameTime);
                EngineHost.Run(words.Length > 2 ? float.Parse(words[2]) - EngineHost.FrameTime : 0);
                EngineHost.Release(key);
                break;
            case "wait":
                EngineHost.Run(float.Parse(words[1]));
                break;
            case "collide":
                Find(words[1]).SendMessage("OnCollisionEnter", new Collision(Find(words[2])));
                break;
            case "touch":
            case "release":
                GameJoystick joystick = UnityEngine.Object.FindObjectsOfType<GameJoystick>()[0];
                PointerEventData touch = new PointerEventData();
                if (words[0] == "release")
                    joystick.OnPointerUp(touch);
                else
                {
                    touch.position = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
                    joystick.OnPointerDown(touch);
                }
                break;
            case "show":
                foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
                    Console.WriteLine(Path(label.transform) + ": " + label.text);
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// GameObject.Find's path, where "Name[2]" picks the third active child of that name.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        GameObject found = GameObject.Find(parts[0]);
        for (int i = 1; i < parts.Length && found != null; i++)
        {
            string[] name = parts[i].TrimEnd(']').Split('[');
            int skip = name.Length > 1 ? int.Parse(name[1]) : 0;
            Transform parent = found.transform;
            found = null;
            foreach (Transform child in parent)
            {
                if (child.name == name[0] && child.gameObject.activeInHierarchy && skip-- == 0)
                {
                    found = child.gameObject;
                    break;
                }
            }
        }
        if (found == null)
            throw new ArgumentException("no active object at " + path);
        return found;
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
