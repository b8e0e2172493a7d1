/*
 * Base class for the game's xUnit tests. Each test gets a PlayerPrefs file of its own under the
 * temp folder and a fixed random seed. Helpers rebuild the scene, press buttons by path, hold keys
 * and advance simulated time through EngineHost. Parallel runs are turned off for the assembly,
 * since PlayerPrefs, Input, Time and Game.instance are static and shared between tests. Dispose
 * deletes the file and fails the test if EngineHost recorded any exception during it.
 */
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
        // Seed 7 makes every Random.Range result repeat from run to run, so counts such as kills
        // and coins stay fixed.
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.FilePath);
        Assert.Empty(EngineHost.exceptions);
    }

    protected const string Menu = "Scene/Menu/Panel/", HowToPlay = "Scene/Ingame/Panel/panelPregame/panelHowToPlay/",
        SelectWeapon = "Scene/Ingame/Panel/panelPregame/panelSelectWeapon/", Inplay = "Scene/Ingame/Panel/panelInplay/",
        PostGame = "Scene/Ingame/Panel/panelPostGame/", Paused = "Scene/Ingame/Panel/pausePanel/", Shop = "Scene/Shop/Panel/";

    protected static Game Game { get { return Game.instance; } }
    protected static CharacterInformation Player { get { return Game.instance.players[0]; } }

    protected static void Launch(bool mobile = false)
    {
        EngineHost.Reset();
        SceneBuilder.Build(mobile);
        EngineHost.Run(1f);
    }

    /// <summary>Presses the button at that path, as the start's click does.</summary>
    protected static void Click(string path, float seconds = 0)
    {
        Program.Click(path, seconds);
    }

    protected static void NotShown(string path)
    {
        // Program.Find throws ArgumentException for a path that is not shown, so the throw is the
        // check.
        Assert.Throws<ArgumentException>(() => Program.Find(path));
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
        // The key stays down for exactly one frame so GetKeyDown sees the press. It stays held
        // through the optional wait and is released afterwards.
        EngineHost.Frame(EngineHost.FrameTime);
        EngineHost.Run(seconds);
        EngineHost.Release(key);
    }

    /// <summary>The endless match from the menu, through the count down.</summary>
    protected static void StartEndless()
    {
        Click(Menu + "Endless");
        Click(HowToPlay + "Continue");
        // 3.5 seconds covers the count down before the fighters can move.
        Wait(3.5f);
    }

    protected static float Health(CharacterInformation fighter)
    {
        return fighter.GetComponent<CharacterHealth>().sprHealthBar.fillAmount;
    }
}
