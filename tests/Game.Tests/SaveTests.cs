/*
 * Tests save files and the menu lists that read them back, across simulated restarts on a fresh
 * data folder for each test. Restart clears the cached save and the menu's shared state, reopens
 * the menu scene and runs it before returning the menu controller. PlayASession builds a minimal
 * hosted session by hand (network host, hero with a wallet, day counter and saver) and sets known
 * values for money, day and an extractor. The tests then trigger a save through the SaveNoyah
 * message or autosave, restart, and check what NoyahSave and the menu cards read back.
 */
using System.IO;
using System.Linq;
using com.ootii.Messages;
using Dravirel.DayCycle;
using Dravirel.Economy;
using Dravirel.Framework;
using Dravirel.Game;
using Dravirel.RPG;
using Dravirel.UI;
using Dravirel.UI.Controllers;
using Dravirel.UI.Visualizers;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        /// <summary>A new run of the player on the same save folder: nothing is cached from the last one.</summary>
        static UIController_Menu Restart()
        {
            // noyah is set to null before the menu reopens, so the reload starts from the files in
            // the folder.
            PersistenceManager.noyah = null;
            MenuCommunicator.Reset();
            Scenes.Open(Scenes.Menu);
            // The menu runs for 2.1 simulated seconds before its controller is looked up, the same
            // span the save message is given later.
            EngineHost.RunSeconds(2.1f);
            return Object.FindObjectOfType<UIController_Menu>();
        }

        /// <summary>
        /// Text reads the TMP text of a named child; Find returns null for a missing child, so a
        /// wrong name fails with an exception.
        /// </summary>
        static string Text(Component card, string child) => card.transform.Find(child).GetComponent<TMP_Text>().text;

        [Fact]
        public void J4_CreatedHeroesAndWorldsAreListedOnTheNextStart()
        {
            var dir = Sandbox.NewDataDir();
            var menu = Restart();
            LineReader.Run(":click Canvas/Menu/Heroes/Rhys");
            menu.characterName.text = "Mira";
            menu.CheckCreateCharacter();
            // Two worlds are created and one is deleted through NoyahSave, so the menu must list
            // only Ardenia after the restart while Gone.es3 is still on disk.
            foreach (var name in new[] { "Ardenia", "Gone" }) { menu.worldName.text = name; menu.CheckCreateWorld(); }
            NoyahSave.Instance.DeleteWorld("Gone");

            menu = Restart();

            var hero = menu.characterContainer.GetComponentsInChildren<Visualizer_Hero>(true).Single();
            Assert.Equal("Mira", Text(hero, "Name"));
            // The card's Rhys image is active because that hero was clicked before the character
            // was created.
            Assert.True(hero.transform.Find("Images/Rhys").gameObject.activeSelf);
            var world = menu.worldContainer.GetComponentsInChildren<Visualizer_World>(true).Single();
            Assert.Equal("Ardenia", Text(world, "Name"));
            Assert.Equal(SelectedCharacter.Characters.Rhys, NoyahSave.Instance.characters.Single().hero);
            Assert.True(File.Exists(Path.Combine(dir, "Worlds", "Gone.es3")));
        }

        /// <summary>A session on a new hero and world: the host's own hero with its wallet, the world's day counter
        /// and the saver, as the world scene holds them; the hero has 777 gold on day 4.</summary>
        static Saver PlayASession()
        {
            var menu = Restart();
            menu.characterName.text = "Mira";
            menu.CheckCreateCharacter();
            menu.worldName.text = "Ardenia";
            menu.CheckCreateWorld();
            LineReader.Run(":click Canvas/Menu/Heroes/List/HeroCard(Clone)");
            LineReader.Run(":click Canvas/Menu/Heroes/Continue");
            LineReader.Run(":click Canvas/Menu/Worlds/List/WorldCard(Clone)");
            // The misc cache is loaded and extractor-1 set to 3 before the session, so a later
            // save carries this value into the misc data.
            NoyahSave.Instance.LoadMisc();
            NoyahSave.Instance.miscCache.extractorsState["extractor-1"] = 3;

            // The host's own hero and the world's day counter and saver, as a session in the world holds them.
            new GameObject("Network").AddComponent<NetworkManager>().StartHost();
            var hero = new GameObject("Hero");
            hero.AddComponent<NetworkIdentity>();
            hero.AddComponent<Stats>();
            var wallet = hero.AddComponent<Wallet>();
            // Adding the hero for the host's local connection makes it the local player.
            NetworkServer.AddPlayerForConnection(NetworkServer.localConnection, hero);
            var days = new GameObject("Days").AddComponent<DayCounter>();
            var saver = new GameObject("Saver").AddComponent<Saver>();
            saver.shouldSaveWorld = true;
            // One step runs the new components before money 777 and day 4 are set.
            EngineHost.Step();
            wallet.money = 777;
            days.daysPassed = 4;
            return saver;
        }

        [Fact]
        public void J4_SaveNoyahWritesHeroWorldAndMiscAndTheNextStartReadsThem()
        {
            var dir = Sandbox.NewDataDir();
            PlayASession();
            // 30 s run first, because a save sent earlier is ignored, as
            // J4_NoSaveInTheFirstThirtySeconds shows.
            EngineHost.RunSeconds(30f);

            MessageDispatcher.SendMessage("SaveNoyah");
            EngineHost.RunSeconds(2.1f);
            // After the save, .bak.es3 files exist for both the character and the world.
            Assert.True(File.Exists(Path.Combine(dir, "Characters", "Mira.bak.es3")));
            Assert.True(File.Exists(Path.Combine(dir, "Worlds", "Ardenia.bak.es3")));

            var menu = Restart();
            Assert.Equal(777, NoyahSave.Instance.characters.Single().money);
            Assert.Equal(4, NoyahSave.Instance.worlds.Single().day);
            // The world card's Day text ends in the saved day, 4.
            Assert.EndsWith(" 4", Text(menu.worldContainer.GetComponentInChildren<Visualizer_World>(true), "Day"));
            NoyahSave.Instance.LoadMisc();
            Assert.Equal(3, NoyahSave.Instance.miscCache.extractorsState["extractor-1"]);
        }

        [Fact]
        public void J4_AutosaveSavesEveryNinetySeconds()
        {
            Sandbox.NewDataDir();
            PlayASession().StartAutoSave();

            // 91 s pass the 90 s autosave interval once, so money 777 must be saved without any
            // message.
            EngineHost.RunSeconds(91f);

            Restart();
            Assert.Equal(777, NoyahSave.Instance.characters.Single().money);
        }

        [Fact]
        public void J4_NoSaveInTheFirstThirtySeconds()
        {
            Sandbox.NewDataDir();
            PlayASession();

            MessageDispatcher.SendMessage("SaveNoyah");
            EngineHost.Step();

            Restart();
            // A message sent after a single step saves nothing: money and day stay at the 0 they
            // were created with.
            Assert.Equal(0, NoyahSave.Instance.characters.Single().money);
            Assert.Equal(0, NoyahSave.Instance.worlds.Single().day);
        }

        [Fact]
        public void J4_SavedWorldSlotsAreShownOnTheNextStartAndPlayable()
        {
            Sandbox.NewDataDir();
            Restart();
            foreach (var (name, seed) in new[] { ("Old Vale", 1234), ("Gone", 7) })
            {
                Dravirel.Game.World.worldName = name;
                Dravirel.Game.World.worldNew = true;
                PersistenceManager.AddWorld(seed, "id-" + seed);
            }
            // Worlds go into slots 0 and 1; DeleteWorld(1) removes Gone, leaving slot 1 with a
            // Create button and no Load button.
            PersistenceManager.DeleteWorld(1);

            Restart();
            string asked = null;
            // The callback records the active scene's name when the world scene is requested, so
            // the request can be checked without leaving the menu.
            SceneManager.Register(Scenes.World, () => asked = SceneManager.GetActiveScene().name);

            Assert.Equal("Old Vale", Text(GameObject.Find("Canvas/Slots/Slot0").GetComponent<WorldButton>(), "Name"));
            Assert.NotNull(GameObject.Find("Canvas/Slots/Slot0/Load"));
            Assert.Null(GameObject.Find("Canvas/Slots/Slot1/Load"));
            Assert.NotNull(GameObject.Find("Canvas/Slots/Slot1/Create"));
            Assert.Equal(new[] { "world0" }, GameObject.Find("Canvas/SavedWorlds").GetComponentsInChildren<NewWorld>().Select(w => w.name));

            LineReader.Run(":click Canvas/SavedWorlds/world0");

            // Clicking world0 fills the static World fields from the saved slot: id, seed and
            // name, with worldNew false.
            Assert.Equal(("id-1234", 1234, "Old Vale", false), (Dravirel.Game.World.id, Dravirel.Game.World.seed, Dravirel.Game.World.worldName, Dravirel.Game.World.worldNew));
            Assert.Equal(Scenes.World, asked);
        }
    }
}
