using Doozy.Engine.UI;
using Dravirel.Game;
using Dravirel.UI;
using Dravirel.UI.Structures;
using Project.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The Photon-era lobby, the scene "Lobby": the master canvas with LobbyManager (connect to a region, create an
/// online or a single-player room, the room list as a pool of GameRoom entries with their password keyboard),
/// WorldCreator (new world, single or multiplayer saves), the saved worlds' slots (WorldButton), and the Doozy graph's node that loads the chunk world
/// ("World") once a room is entered (Play, or the event PasswordCorrect).
/// </summary>
public static class PhotonLobby
{
    public const string Name = "Lobby";
    /// <summary>The room list's pool: LobbyManager's refresh walks 100 slots.</summary>
    public const int Rooms = 100;

    public static void Build()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = new GameObject("MasterCanvas");
        canvas.tag = "MasterCanvas";
        var lobby = canvas.AddComponent<LobbyManager>();

        var creator = MenuUi.Child(canvas.transform, "Worlds").AddComponent<WorldCreator>();
        creator.LobbyManager = lobby;
        creator.worldNameInput = MenuUi.Field(creator.transform, "Name");
        creator.worldDescriptionInput = MenuUi.Field(creator.transform, "Description");
        creator.worldPasswordInput = MenuUi.Field(creator.transform, "Password");
        MenuUi.Button(creator.transform, "Create", creator.CreateWorld);
        MenuUi.Button(creator.transform, "SinglePlayer", creator.SetSinglePlayer);
        MenuUi.Button(creator.transform, "MultiPlayer", creator.SetMultiPlayer);

        // The buttons' persistent calls, with the arguments the scene gives them.
        var play = MenuUi.Child(canvas.transform, "Play");
        MenuUi.Button(play.transform, "Connect", () => lobby.Connect("sa"));
        MenuUi.Button(play.transform, "Offline", () => lobby.CreateSinglePlayerRoom("Game Room"));
        MenuUi.Button(play.transform, "Host", () => lobby.CreateRoom("Game Room", "Match"));
        MenuUi.Button(play.transform, "Start", () => SceneManager.LoadScene(ChunkScene.Name));
        PhotonLobbySession.Build(play.transform);

        // The saved worlds' slots: Load picks a saved world (its seed), Create is for an empty slot.
        var slots = MenuUi.Child(canvas.transform, "Slots");
        for (int i = 0; i < 3; i++)
        {
            var slot = MenuUi.Child(slots.transform, "Slot" + i).AddComponent<WorldButton>();
            slot.index = i;
            slot.LobbyManager = lobby;
            slot.textMesh = MenuUi.Text(slot.transform, "Name");
            slot.createBtn = MenuUi.Button(slot.transform, "Create").gameObject;
            slot.loadBtn = MenuUi.Button(slot.transform, "Load", slot.SelectWorld).gameObject;
        }

        var rooms = MenuUi.Child(canvas.transform, "Rooms");
        for (int i = 0; i < Rooms; i++)
        {
            var entry = MenuUi.Child(rooms.transform, "Room" + i);
            entry.AddComponent<Project.Testing.Scenes.DoozyUI.Rooms.VirtualKeyboard.KeyboardPopUp>().refered = MenuUi.Field(entry.transform, "Password");
            var room = entry.AddComponent<GameRoom>();
            room.nameTxt = MenuUi.Text(entry.transform, "Name");
            room.descriptionTxt = MenuUi.Text(entry.transform, "Description");
            room.pingTxt = MenuUi.Text(entry.transform, "Ping");
            room.currentPlayersTxt = MenuUi.Text(entry.transform, "Players");
            MenuUi.Button(entry.transform, "Join", room.Join);
            MenuUi.Button(entry.transform, "Enter", room.Authenticate);
            lobby.gameRooms.Add(room);
        }

        KeyboardPopup();
        // The hero choice that the next scene's network manager reads (CharacterSelector loads "World" from here).
        new GameObject("CharacterSelector").AddComponent<CharacterSelector>().heroPrefab = PhotonNetworkScene.Hero();
        MenuUi.OnEvent(canvas.transform, "PasswordCorrect", () => SceneManager.LoadScene(ChunkScene.Name));
    }

    /// <summary>Doozy's popup "Keyboard": its input field and title (Labels 0 and 1) and the virtual keyboard.</summary>
    static void KeyboardPopup()
    {
        if (UIPopupDatabase.GetPrefab("Keyboard") != null) return;
        var assets = new GameObject("LobbyAssets");
        assets.SetActive(false);
        Object.DontDestroyOnLoad(assets);
        var popup = MenuUi.Child(assets.transform, "Keyboard");
        var ui = popup.AddComponent<UIPopup>();
        var input = MenuUi.Field(popup.transform, "Input");
        ui.Data.Labels.Add(input.gameObject);
        ui.Data.Labels.Add(MenuUi.Text(popup.transform, "Title").gameObject);
        var keyboard = popup.AddComponent<VirtualKeyboard>();
        keyboard.input = input;
        keyboard.Keys = MenuUi.Child(popup.transform, "Keys");
        UIPopupDatabase.Add("Keyboard", popup);
    }
}
