/*
 * Checks the main menu scene. It covers creating, selecting and deleting heroes and worlds through
 * clicks, refusing empty names, and joining or hosting a session through MenuCommunicator. It also
 * checks that the save system and the chosen hero prefab outlive a scene change. Each test starts
 * from a fresh data directory and opens the menu with OpenMenu. Some tests record the names of
 * Doozy GameEventMessage events to see which ones the menu sent. Scene changes are observed by
 * registering a callback for the world scene on SceneManager, which sets a local string only when
 * that scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using Doozy.Engine;
using Dravirel.Framework;
using Dravirel.UI.Controllers;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        const string Menu = "Canvas/Menu/";

        /// <summary>Opens the menu behind the licence check and runs its first frame: the controller wires its buttons.</summary>
        static UIController_Menu OpenMenu()
        {
            // Resetting MenuCommunicator before the load clears host, address and Steam flags left
            // by earlier tests.
            MenuCommunicator.Reset();
            Scenes.Open(Scenes.Menu);
            EngineHost.Step();
            // FindObjectOfType gives null if the scene holds no menu controller.
            return Object.FindObjectOfType<UIController_Menu>();
        }

        static List<string> Events()
        {
            var sent = new List<string>();
            // Only events sent after this call are recorded, so creating the list after OpenMenu
            // leaves out anything raised while the menu loaded.
            Message.AddListener<GameEventMessage>(m => sent.Add(m.EventName));
            return sent;
        }

        /// <summary>
        /// The true argument includes inactive cards, and the names come back in hierarchy order. A
        /// card without a Name child throws.
        /// </summary>
        static string[] Names<T>(GameObject list) where T : Component
            => list.GetComponentsInChildren<T>(true).Select(v => v.transform.Find("Name").GetComponent<TMP_Text>().text).ToArray();

        [Fact]
        public void J2_CreateWorldAndHeroByClicksListsThem()
        {
            Sandbox.NewDataDir();
            var menu = OpenMenu();
            var sent = Events();

            LineReader.Run(":click " + Menu + "Play/SinglePlayer");
            menu.characterName.text = "Mira";
            LineReader.Run(":click " + Menu + "Heroes/Ninn");
            LineReader.Run(":click " + Menu + "Heroes/Create");
            LineReader.Run(":click " + Menu + "Heroes/Continue");
            menu.worldName.text = "Ardenia";
            LineReader.Run(":click " + Menu + "Worlds/Create");

            Assert.Equal(new[] { "Mira" }, Names<Visualizer_Hero>(menu.characterContainer));
            Assert.Equal(new[] { "Ardenia" }, Names<Visualizer_World>(menu.worldContainer));
            // The new hero also appears in the delete list.
            Assert.Equal(new[] { "Mira" }, Names<Visualizer_Hero>(menu.characterDeleteContainer));
            var card = menu.characterContainer.transform.GetChild(0);
            // The card shows only the image of the hero class picked before Create.
            Assert.True(card.Find("Images/Ninn").gameObject.activeSelf);
            Assert.False(card.Find("Images/Lance").gameObject.activeSelf);
            Assert.Equal(SelectedCharacter.Characters.Ninn, NoyahSave.Instance.characters.Single().hero);
            // The events come in the order of the clicks: hero creation, continuing to the worlds,
            // then world creation.
            Assert.Equal(new[] { "HeroCreated", "OpenWorld", "WorldCreated" }, sent);
        }

        [Fact]
        public void J2_ClickingCardsSelectsWorldAndHero()
        {
            Sandbox.NewDataDir();
            var menu = OpenMenu();
            menu.characterName.text = "Mira";
            menu.CheckCreateCharacter();
            menu.characterName.text = "Bram";
            menu.CheckCreateCharacter();
            menu.worldName.text = "Ardenia";
            menu.CheckCreateWorld();
            // The step lets the lists rebuild their cards after the direct creation calls.
            EngineHost.Step();

            // A path finds the first matching card, the first hero. The second card is reached
            // below through its Button's onClick instead.
            LineReader.Run(":click " + Menu + "Heroes/List/HeroCard(Clone)");
            Assert.Equal("Mira", NoyahSave.Instance.currentCharacter.name);
            menu.characterContainer.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal("Bram", NoyahSave.Instance.currentCharacter.name);
            // The second hero, created with no class clicked, holds Lance.
            Assert.Equal(SelectedCharacter.Characters.Lance, NoyahSave.Instance.currentCharacter.hero);

            LineReader.Run(":click " + Menu + "Heroes/Continue");
            LineReader.Run(":click " + Menu + "Worlds/List/WorldCard(Clone)");
            Assert.Equal("Ardenia", NoyahSave.Instance.currentWorld.name);
        }

        [Fact]
        public void J2_DeletingACardRemovesItFromTheLists()
        {
            Sandbox.NewDataDir();
            var menu = OpenMenu();
            foreach (var name in new[] { "One", "Two" }) { menu.worldName.text = name; menu.CheckCreateWorld(); }
            EngineHost.Step();
            Assert.Equal(new[] { "One", "Two" }, Names<Visualizer_World>(menu.worldContainer));

            // The path finds the first card in the delete list, so the world named "One" is
            // removed from the list and from the save.
            LineReader.Run(":click " + Menu + "Delete/Worlds/WorldCard(Clone)");

            Assert.Equal(new[] { "Two" }, Names<Visualizer_World>(menu.worldContainer));
            Assert.Equal(new[] { "Two" }, NoyahSave.Instance.worlds.Select(w => w.name));
        }

        [Fact]
        public void J2_EmptyNamesAreRefused()
        {
            Sandbox.NewDataDir();
            var menu = OpenMenu();
            var sent = Events();

            LineReader.Run(":click " + Menu + "Heroes/Create");
            // The hero is refused through the button and the world through the direct call. Each
            // refusal sends its own event and saves nothing.
            menu.CheckCreateWorld();

            Assert.Equal(new[] { "InvalidCharacter", "InvalidWorld" }, sent);
            Assert.Empty(NoyahSave.Instance.characters);
            Assert.Empty(NoyahSave.Instance.worlds);
        }

        [Fact]
        public void J2_JoinChecksTheAddressAndGoesToTheGame()
        {
            Sandbox.NewDataDir();
            var menu = OpenMenu();
            string asked = null;
            // The callback records the active scene name when the world scene loads, so asked
            // stays null while no load happens.
            SceneManager.Register(Scenes.World, () => asked = SceneManager.GetActiveScene().name);
            var sent = Events();

            LineReader.Run(":click " + Menu + "Play/JoinIP");
            LineReader.Run(":click " + Menu + "Play/JoinSteam");
            Assert.Equal(new[] { "InvalidIP", "InvalidCode" }, sent);
            Assert.Null(asked);
            // With both fields empty, the two join buttons refuse and leave the session as host.
            Assert.True(MenuCommunicator.isHost);

            menu.ipInput.text = " 10.0.0.7 ";
            // The surrounding spaces are trimmed before the address is stored, and a valid address
            // clears the host and Steam flags.
            LineReader.Run(":click " + Menu + "Play/JoinIP");

            Assert.Equal("10.0.0.7", MenuCommunicator.address);
            Assert.False(MenuCommunicator.isHost);
            Assert.False(MenuCommunicator.isSteam);
            Assert.Equal(Scenes.World, asked);
        }

        [Fact]
        public void J2_HostGoesToTheWorldsAndAClientStraightToTheGame()
        {
            Sandbox.NewDataDir();
            OpenMenu();
            string asked = null;
            SceneManager.Register(Scenes.World, () => asked = SceneManager.GetActiveScene().name);

            LineReader.Run(":click " + Menu + "Play/HostSteam");
            LineReader.Run(":click " + Menu + "Heroes/Continue");
            // Hosting first goes to the world list. The world scene loads only on Start.
            Assert.True(MenuCommunicator.isHost && MenuCommunicator.isSteam);
            Assert.NotNull(GameObject.Find(Menu + "Worlds"));
            Assert.Null(asked);
            LineReader.Run(":click " + Menu + "Worlds/Start");
            Assert.Equal(Scenes.World, asked);

            OpenMenu();
            asked = null;
            SceneManager.Register(Scenes.World, () => asked = SceneManager.GetActiveScene().name);
            // OpenMenu has just reset MenuCommunicator, so the client flag is set after it. A
            // client skips the world list and goes straight from the heroes to the game.
            MenuCommunicator.isHost = false;
            LineReader.Run(":click " + Menu + "Heroes/Continue");
            Assert.Equal(Scenes.World, asked);
        }

        [Fact]
        public void J2_PlayMenuButtonsSetTheSession()
        {
            Sandbox.NewDataDir();
            OpenMenu();
            string asked = null;
            SceneManager.Register(Scenes.World, () => asked = SceneManager.GetActiveScene().name);
            // The trailing space in the field is trimmed before it is stored as the address.
            Object.FindObjectOfType<PlayMenuController>().inputField.text = "lobby-42 ";

            LineReader.Run(":click Canvas/PlayMenu/JoinSteam");

            Assert.Equal("lobby-42", MenuCommunicator.address);
            Assert.False(MenuCommunicator.isHost);
            Assert.True(MenuCommunicator.isSteam);
            Assert.Equal(Scenes.World, asked);
        }

        [Fact]
        public void J2_SaveSystemAndChosenHeroPrefabOutliveTheMenu()
        {
            Sandbox.NewDataDir();
            OpenMenu();
            var save = NoyahSave.Instance;
            var hero = SelectedCharacter.heroPrefab;
            // The static heroPrefab is the same object that the scene's CharacterSelector holds.
            Assert.Same(Object.FindObjectOfType<CharacterSelector>().heroPrefab, hero);
            SceneManager.Register(Scenes.World, () => { });

            LineReader.Run(":click Canvas/PlayMenu/HostIP");
            Assert.Equal(Scenes.World, SceneManager.GetActiveScene().name);
            // A Unity Object converts to false once destroyed, so these two checks show that the
            // save and the prefab survived the scene change.
            Assert.True(save);
            Assert.True(hero);
            Assert.Null(Object.FindObjectOfType<UIController_Menu>());

            SceneManager.LoadScene(Scenes.Menu);
            EngineHost.Step();
            EngineHost.Step();
            // After going back to the menu and running two frames, the save is the same instance
            // and is the only NoyahSave, so the menu scene does not add a second one.
            Assert.Same(save, NoyahSave.Instance);
            Assert.Single(Object.FindObjectsOfType<NoyahSave>());
        }
    }
}
