using Doozy.Engine;
using Dravirel.UI;
using Dravirel.UI.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The main menu scene, as Unity's loader would build it: the save system (kept across scenes), the event
/// system, the play menu (host or join by address or through Steam), the world and hero lists of
/// UIController_Menu with the Doozy events that move between its views, the older world slots
/// (WorldButton, InstantiateWorldButtons) and the character selector. Prefabs sit under an inactive root,
/// as assets the scene refers to: they are copied, never woken themselves.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("NoyahSave").AddComponent<NoyahSave>();

        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var worldCard = MenuPrefabs.WorldCard(prefabs.transform);
        var heroCard = MenuPrefabs.HeroCard(prefabs.transform);
        var worldSlot = MenuPrefabs.WorldSlot(prefabs.transform);

        var canvas = new GameObject("Canvas");
        BuildPlayMenu(canvas.transform);
        BuildMenu(canvas.transform, worldCard, heroCard);
        BuildWorldSlots(canvas.transform, worldSlot);
        ChunkUiParts.Menu(canvas.transform);

        new GameObject("CharacterSelector").AddComponent<CharacterSelector>().heroPrefab = HeroAsset();
    }

    static GameObject heroAsset;

    /// <summary>
    /// The hero prefab that CharacterSelector hands on through SelectedCharacter: an asset, so it outlives the
    /// menu (kept under an inactive root that scene loads leave alone), made once per run of the player.
    /// </summary>
    static GameObject HeroAsset()
    {
        if (heroAsset == null)
        {
            var assets = new GameObject("MenuAssets");
            assets.SetActive(false);
            Object.DontDestroyOnLoad(assets);
            heroAsset = MenuUi.Child(assets.transform, "Hero");
        }
        return heroAsset;
    }

    /// <summary>PlayMenuController with its address field and one button for each way in.</summary>
    static void BuildPlayMenu(Transform canvas)
    {
        var menu = MenuUi.Child(canvas, "PlayMenu");
        var controller = menu.AddComponent<PlayMenuController>();
        controller.inputField = MenuUi.Field(menu.transform, "AddressField");
        MenuUi.Button(menu.transform, "HostIP", controller.HostIP);
        MenuUi.Button(menu.transform, "HostSteam", controller.HostSteam);
        MenuUi.Button(menu.transform, "JoinIP", controller.JoinIP);
        MenuUi.Button(menu.transform, "JoinSteam", controller.JoinSteam);
    }

    /// <summary>
    /// UIController_Menu's views: Play (ways in), Heroes (list, class pick, create, continue), Worlds (list,
    /// create, start; shown by the Doozy event OpenWorld) and Delete (both lists). The controller wires its
    /// own buttons in Init; Continue runs CheckHost; Start and the event LoadGame load the world scene, as the
    /// Doozy graph's load-scene node does; JoinIP and JoinSteam go straight to the game.
    /// </summary>
    static void BuildMenu(Transform canvas, GameObject worldCard, GameObject heroCard)
    {
        var root = MenuUi.Child(canvas, "Menu");
        var menu = root.AddComponent<UIController_Menu>();
        menu.worldPrefab = worldCard;
        menu.characterPrefab = heroCard;

        var play = MenuUi.Child(root.transform, "Play");
        menu.singlePlayer = MenuUi.Button(play.transform, "SinglePlayer");
        menu.hostIp = MenuUi.Button(play.transform, "HostIP");
        menu.hostSteam = MenuUi.Button(play.transform, "HostSteam");
        menu.joinIp = MenuUi.Button(play.transform, "JoinIP");
        menu.joinSteam = MenuUi.Button(play.transform, "JoinSteam");
        menu.ipInput = MenuUi.Field(play.transform, "IPInput");
        menu.codeInput = MenuUi.Field(play.transform, "CodeInput");

        var heroes = MenuUi.Child(root.transform, "Heroes");
        menu.characterContainer = MenuUi.Child(heroes.transform, "List");
        menu.characterName = MenuUi.Field(heroes.transform, "Name");
        menu.allure = MenuUi.Button(heroes.transform, "Allure");
        menu.ninn = MenuUi.Button(heroes.transform, "Ninn");
        menu.lance = MenuUi.Button(heroes.transform, "Lance");
        menu.vylat = MenuUi.Button(heroes.transform, "Vylat");
        menu.rhys = MenuUi.Button(heroes.transform, "Rhys");
        menu.createCharacter = MenuUi.Button(heroes.transform, "Create");
        MenuUi.Button(heroes.transform, "Continue", menu.CheckHost);

        var worlds = MenuUi.Child(root.transform, "Worlds");
        menu.worldContainer = MenuUi.Child(worlds.transform, "List");
        menu.worldName = MenuUi.Field(worlds.transform, "Name");
        menu.createWorld = MenuUi.Button(worlds.transform, "Create");
        MenuUi.Button(worlds.transform, "Start", () => GameEventMessage.SendEvent("LoadGame"));
        worlds.SetActive(false);

        var delete = MenuUi.Child(root.transform, "Delete");
        menu.worldDeleteContainer = MenuUi.Child(delete.transform, "Worlds");
        menu.characterDeleteContainer = MenuUi.Child(delete.transform, "Heroes");

        var graph = MenuUi.Child(root.transform, "Graph");
        MenuUi.OnEvent(graph.transform, "OpenWorld", () => worlds.SetActive(true));
        foreach (var name in new[] { "LoadGame", "JoinIP", "JoinSteam" })
            MenuUi.OnEvent(graph.transform, name, () => SceneManager.LoadScene(Scenes.World));
    }

    /// <summary>The older saved-world slots (PersistenceManager): three WorldButtons and the list of saved worlds.</summary>
    static void BuildWorldSlots(Transform canvas, GameObject worldSlot)
    {
        var slots = MenuUi.Child(canvas, "Slots");
        for (int i = 0; i < 3; i++)
        {
            var slot = MenuUi.Child(slots.transform, "Slot" + i);
            var button = slot.AddComponent<WorldButton>();
            button.index = i;
            button.textMesh = MenuUi.Text(slot.transform, "Name");
            button.createBtn = MenuUi.Button(slot.transform, "Create").gameObject;
            button.loadBtn = MenuUi.Button(slot.transform, "Load", button.SelectWorld).gameObject;
        }
        MenuUi.Child(canvas, "SavedWorlds").AddComponent<InstantiateWorldButtons>().worldPrefab = worldSlot;
    }
}
