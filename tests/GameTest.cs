using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from fresh PlayerPrefs and the scene that play/ builds.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "stickman-test-" + Guid.NewGuid() + ".json");
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.FilePath);
        Assert.Empty(EngineHost.exceptions);
    }

    protected static Game Game { get { return Game.instance; } }
    protected static CharacterInformation Player { get { return Game.instance.players[0]; } }

    protected static void Launch(bool mobile = false)
    {
        EngineHost.Reset();
        SceneBuilder.Build(mobile);
        EngineHost.Run(1f);
    }

    protected static void Click(string path, string method, object argument = null)
    {
        Program.Find(path).SendMessage(method, argument);
    }

    protected static string Label(string path)
    {
        return Program.Find(path).GetComponent<UILabel>().text;
    }

    protected static void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    protected static void Key(KeyCode key, float seconds = 0)
    {
        EngineHost.Press(key);
        EngineHost.Frame(EngineHost.FrameTime);
        EngineHost.Run(seconds);
        EngineHost.Release(key);
    }

    /// <summary>The endless match from the menu, through the count down.</summary>
    protected static void StartEndless()
    {
        Click("Scene/Menu", "LoadEndless");
        Click("Scene/Ingame", "ShowSelectWeapon");
        Wait(3.5f);
    }

    protected static float Health(CharacterInformation fighter)
    {
        return fighter.GetComponent<CharacterHealth>().sprHealthBar.fillAmount;
    }
}
