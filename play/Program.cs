using System;
using System.Collections.Generic;
using System.Linq;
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
        Console.WriteLine("Commands: click <path> [seconds], key <KeyCode> [seconds], wait <seconds>, collide <path> <path>, touch <x> <y>, release, show");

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
                Click(words[1], words.Length > 2 ? float.Parse(words[2]) : 0);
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
                GameJoystick joystick = Find("Scene/Controller/Joystick").GetComponent<GameJoystick>();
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
    /// Presses the button at that path, found only while it shows; a held button is let go after
    /// the seconds.
    /// </summary>
    public static void Click(string path, float seconds = 0)
    {
        SceneButton button = Find(path).GetComponent<SceneButton>();
        if (button == null)
            throw new ArgumentException("no button at " + path);
        button.target.SendMessage(button.method);
        if (string.IsNullOrEmpty(button.release))
            return;
        EngineHost.Frame(EngineHost.FrameTime);
        EngineHost.Run(seconds - EngineHost.FrameTime);
        button.target.SendMessage(button.release);
    }

    /// <summary>
    /// An active object by its path from a root. Names match without their spaces, and
    /// "Name[2]" picks the third of that name.
    /// </summary>
    public static GameObject Find(string path)
    {
        IEnumerable<Transform> level = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            string[] name = part.TrimEnd(']').Split('[');
            Transform match = level.Where(t => t.name.Replace(" ", "") == name[0]).ElementAtOrDefault(name.Length > 1 ? int.Parse(name[1]) : 0);
            if (match == null)
                throw new ArgumentException("no active object at " + path);
            found = match.gameObject;
            level = match.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy);
        }
        return found;
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
