/*
 * Tests that the world scene brings up a networked session: hosting, a client that finds no host,
 * the menu-to-session flow, the database bootstrap and a restored character. Tests reset
 * MenuCommunicator's static settings before opening a scene, because those settings decide whether
 * the scene hosts or joins, and at what address. Time is advanced with EngineHost, and the asserts
 * read singletons such as Wallet, Level, RoomManager and NoyahSave that the session fills in.
 */
using Dravirel.Economy;
using Dravirel.MONNetwork;
using Dravirel.RPG;
using Dravirel.Rooms;
using Dravirel.Time;
using Mirror;
using Dravirel.UI.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SessionTests
    {
        [Fact]
        public void J3_HostStartsAndSpawnsTheHeroAsTheLocalPlayer()
        {
            Sandbox.NewDataDir();
            MenuCommunicator.Reset();
            Scenes.Open(Scenes.World);
            EngineHost.RunSeconds(2f);
            // At 2 s the server is not up yet, and at 7.5 s it is, so hosting begins between the
            // two.
            Assert.False(NetworkServer.active);

            EngineHost.RunSeconds(5.5f);

            Assert.True(NetworkServer.active);
            Assert.True(NetworkClient.active);
            var hero = NetworkClient.localPlayer;
            Assert.NotNull(hero);
            Assert.True(hero.isLocalPlayer);
            // The local player's object also carries the MONPlayerLoad and Wallet singletons.
            Assert.Same(hero.gameObject, MONPlayerLoad.Instance.gameObject);
            Assert.Same(hero.gameObject, Wallet.Instance.gameObject);
            Assert.True(TimeCounter.Instance.timerIsReady);
        }

        [Fact]
        public void J3_FromTheMenuTheChosenWorldAndHeroGoIntoTheSession()
        {
            const string menu = "Canvas/Menu/";
            Sandbox.NewDataDir();
            MenuCommunicator.Reset();
            Scenes.Open(Scenes.Menu);
            // One step builds the menu scene before its controller is found.
            EngineHost.Step();
            var ui = Object.FindObjectOfType<UIController_Menu>();
            LineReader.Run(":click " + menu + "Play/SinglePlayer");
            // The hero's name, and later the world's name, are written straight into the fields
            // before their Create buttons are clicked.
            ui.characterName.text = "Mira";
            LineReader.Run(":click " + menu + "Heroes/Ninn");
            LineReader.Run(":click " + menu + "Heroes/Create");
            LineReader.Run(":click " + menu + "Heroes/List/HeroCard(Clone)");
            LineReader.Run(":click " + menu + "Heroes/Continue");
            ui.worldName.text = "Ardenia";
            LineReader.Run(":click " + menu + "Worlds/Create");
            LineReader.Run(":click " + menu + "Worlds/List/WorldCard(Clone)");
            LineReader.Run(":click " + menu + "Worlds/Start");
            // Start switches to the world scene at once, before any time runs.
            Assert.Equal(Scenes.World, SceneManager.GetActiveScene().name);

            EngineHost.RunSeconds(8f);

            Assert.NotNull(NetworkClient.localPlayer);
            Assert.Equal("Mira", NoyahSave.Instance.currentCharacter.name);
            Assert.Equal("Ardenia", NoyahSave.Instance.currentWorld.name);
            // A new hero starts at level 1.
            Assert.Equal(1, Level.Instance.current);
            // A new hero starts in the tutorial.
            Assert.Contains(RoomManager.Instance.FindRoomById("tutorial"), RoomManager.Instance.roomsLoaded);
        }

        [Fact]
        public void J3_AClientThatReachesNoHostIsShownTheDisconnectScreen()
        {
            Sandbox.NewDataDir();
            MenuCommunicator.Reset();
            // The scene joins as a client to an address where no host answers; after 6 s the
            // disconnect screen is shown and the manager holds that address.
            MenuCommunicator.isHost = false;
            MenuCommunicator.address = "10.0.0.9";
            Scenes.Open(Scenes.World);

            EngineHost.RunSeconds(6f);

            Assert.False(NetworkServer.active);
            Assert.Null(NetworkClient.localPlayer);
            Assert.Equal("10.0.0.9", Object.FindObjectOfType<MONNetworkManager>().networkAddress);
            Assert.True(GameObject.Find("Canvas/DisconnectedScreen").activeSelf);
        }

        [Fact]
        public void J3_TheBootstrapLoadsTheItemBuffEntityAndSkillDatabases()
        {
            Sandbox.NewDataDir();
            Scenes.Open(Scenes.World);

            // The databases are read right after Scenes.Open with no step, so the bootstrap must
            // have loaded them while the scene opened.
            Assert.Equal("Wooden Sword", Dravirel.Item.GlobalItemManager.Get("wooden_sword").defaultTitle);
            Assert.Equal(5f, Dravirel.Buff.GlobalBuffManager.Get("burning").duration);
            Assert.Equal(10f, Dravirel.DefinitiveCombat.GlobalSkillManager.Get("slash").damage);
            Assert.Equal(5, Dravirel.Entity.GlobalEntityManager.GlobalEntities["Slime"].maxInWorld);
        }

        [Fact]
        public void J3_TheSavedCharacterIsRestoredAndANewHeroGoesToTheTutorial()
        {
            // The callback sets the saved character's level and money before the world loads them.
            World.Open(c => { c.currentLevel = 5; c.money = 250; });

            Assert.Equal(5, Level.Instance.current);
            Assert.Equal(250, Wallet.Instance.money);
            var tutorial = RoomManager.Instance.FindRoomById("tutorial");
            Assert.Contains(tutorial, RoomManager.Instance.roomsLoaded);
            // The restored hero starts on the tutorial's first spawn point, compared on x.
            Assert.Equal(tutorial.spawnPoints[0].transform.position.x, Passport.Instance.transform.position.x);
            Assert.False(Passport.Instance.traveling);
        }
    }
}
