using Project.Framework;
using TMPro;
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
        SceneManager.Register(Menu, BuildMenu);
    }

    /// <summary>The first scene: the licence check.</summary>
    public static void BuildBoot()
    {
        new GameObject("SteamDRM").AddComponent<SteamDRM>();
    }

    /// <summary>The main menu: host or join by address or through Steam.</summary>
    public static void BuildMenu()
    {
        var canvas = new GameObject("Canvas");
        var menu = new GameObject("PlayMenu");
        menu.transform.SetParent(canvas.transform);
        var field = new GameObject("AddressField");
        field.transform.SetParent(menu.transform);
        var controller = menu.AddComponent<PlayMenuController>();
        controller.inputField = field.AddComponent<TMP_InputField>();
    }

    /// <summary>Registers the scenes and loads one at once, as the player does at its start; for tests and tries.</summary>
    public static void Open(string scene)
    {
        EngineHost.Reset();
        Register();
        SceneManager.LoadNow(scene);
    }
}
