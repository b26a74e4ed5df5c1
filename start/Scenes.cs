using Project.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scenes that Unity keeps as data, written as code: each builder makes the objects of its scene and
/// sets their serialized fields as Unity's loader would, before any Awake runs.
/// </summary>
public static class Scenes
{
    public const string Boot = "Boot";
    public const string Menu = "MainMenu";
    public const string World = "MONWorld";

    public static void Register()
    {
        SceneManager.Register(Boot, BuildBoot);
        SceneManager.Register(Menu, MenuScene.Build);
        // The game-over view's Exit loads the menu under this name.
        SceneManager.Register("DoozyUI", MenuScene.Build);
        SceneManager.Register(World, WorldScene.Build);
        ChunkScene.Register();
    }

    /// <summary>The first scene: the licence check.</summary>
    public static void BuildBoot()
    {
        new GameObject("SteamDRM").AddComponent<SteamDRM>();
        WorldMisc.Boot();
    }

    /// <summary>Registers the scenes and loads one at once, as the player does at its start; for tests and tries.</summary>
    public static void Open(string scene)
    {
        EngineHost.Reset();
        // A new run: no action held from the last one (its frame numbers would come round again).
        Rewired.ReInput.Reset();
        // Nor any message listener or message of the last run's objects.
        com.ootii.Messages.MessageDispatcher.ClearListeners();
        com.ootii.Messages.MessageDispatcher.ClearMessages();
        Register();
        SceneManager.LoadNow(scene);
    }
}
