/*
 * Tests the game's menus and interface through input: opening, switching and closing menus,
 * credits, the death and game-over screens, chat and notices, key rebinding, pad icons, biome
 * music and the dungeon pause entry. Every test starts through Open, which clears Rewired's input
 * before World.Open, and Dispose clears it again after the test, so no held action leaks between
 * worlds. Menu finds an open menu under "UI/Menus", and Current gives the open menu's id, or null
 * when none is open.
 */
using System.Linq;
using Dravirel.GameInput;
using Dravirel.RPG;
using Dravirel.UI.DataBinding.Contexts;
using Dravirel.UI.Navigation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
    public class InterfaceTests : System.IDisposable
    {
        /// <summary>Leaves no pressed action behind for the next test's frames.</summary>
        public void Dispose() => Rewired.ReInput.Reset();

        /// <summary>
        /// GameObject.Find only finds active objects, so a closed menu gives null, which several
        /// asserts rely on.
        /// </summary>
        static GameObject Menu(string name) => GameObject.Find("UI/Menus/" + name);
        /// <summary>Opens the world as a new run of the game: no action held from an earlier run.</summary>
        internal static void Open(System.Action<WorldState> world = null)
        {
            Rewired.ReInput.Reset();
            // Passing world through lets a test change the world state before the world loads.
            World.Open(world: world);
        }

        static string Current => GameMenusController.Instance.currentMenu?.id;

        [Fact]
        public void J47_MenusOpenCloseAndSwitchByInput()
        {
            Open();
            LineReader.Run(":press Inventory");
            LineReader.Run("");
            Assert.Equal("inventory", Current);
            Assert.NotNull(Menu("Inventory"));
            // An open menu sets Swift's isUsingUI, and closing all menus clears it again.
            Assert.True(Swift.Instance.isUsingUI);

            LineReader.Run(":press MenuRight");
            Assert.Equal("profile", Current);
            // MenuRight replaces the inventory menu with the profile menu rather than opening one
            // on top of the other.
            Assert.Null(Menu("Inventory"));
            LineReader.Run("AddXP 50");
            Assert.Equal("Level 1", Menu("Profile/Level").GetComponent<TextMeshProUGUI>().text);
            // The bar's fill is 50 XP over the level's XPToNextLevel, compared to three decimals.
            Assert.Equal(50f / Level.Instance.XPToNextLevel, Menu("Profile/XPBar").GetComponent<Image>().fillAmount, 3);

            LineReader.Run(":press Cancel");
            LineReader.Run("");
            Assert.Null(Current);
            Assert.Null(Menu("Profile"));
            Assert.False(Swift.Instance.isUsingUI);

            // The bestiary lists a mob per biome room; reopened, its first entry is focused with its details.
            foreach (var line in new[] { ":press Bestiary", "", ":press Bestiary", "", ":press Bestiary", "" }) LineReader.Run(line);
            Assert.Equal(21, Menu("Bestiary/Mobs").transform.childCount);
            Assert.Equal("Slime", Menu("Bestiary/Details/Name").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("wooden_sword", Menu("Bestiary/Details/Loot/Loot0").GetComponent<Dravirel.UI.Visualizers.Visualizer_ItemScriptable>().item.ID);
            Assert.Null(Menu("Bestiary/Details/Killed"));
            LineReader.Run(":press Cancel");

            // A hotkey switches between game menus only: the pause menu stays.
            LineReader.Run(":press Pause");
            LineReader.Run(":press Inventory");
            Assert.Equal("pause", Current);
        }

        [Fact]
        public void J47_CreditsPlayFromThePauseMenuUntilClosed()
        {
            Open();
            LineReader.Run(":press Pause");
            LineReader.Run(":click UI/Menus/Pause/Credits");
            var video = Object.FindObjectOfType<VideoPlayer>();
            var listener = Object.FindObjectOfType<AudioListener>();
            Assert.True(video.isPlaying);
            // The credits video plays with the scene's AudioListener disabled, and Cancel both
            // stops the video and re-enables the listener.
            Assert.False(listener.enabled);

            LineReader.Run(":press Cancel");
            Assert.Null(Current);
            Assert.False(video.isPlaying);
            Assert.True(listener.enabled);
        }

        [Fact]
        public void J47_DeathOpensTheDeathScreenWithTheMoneyLost()
        {
            Open();
            LineReader.Run("AddMoney 1000");
            LineReader.Run("RemoveHP 100000");
            LineReader.Run(":wait 2");
            Assert.Equal("death", Current);
            // The screen counts down to what is left after the 15% loss: 850 split into its coins.
            var texts = Menu("Death").GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.name.StartsWith("Money")).Select(t => t.text).ToArray();
            Assert.Equal(new[] { "0", "8", "50" }, texts);
        }

        [Fact]
        public void J48_AChatLineReachesTheHistoryWithTheHeroNameAndNoMarkup()
        {
            Open();
            LineReader.Run(":press Chat");
            Assert.Equal("chat", Current);
            var field = Menu("ChatInput/Field").GetComponent<TMP_InputField>();
            LineReader.Run(":type UI/Menus/ChatInput/Field hello <b>all</b>");
            LineReader.Run(":submit UI/Menus/ChatInput/Field");
            var line = Assert.Single(GameObject.Find("UI/Chat/History").GetComponentsInChildren<TextMeshProUGUI>());
            // The hero's name comes in a colour tag with a six-digit hex colour. A zero-width
            // space after each '<' of the typed text keeps its tags from being read as markup.
            Assert.Matches("^<color=#[0-9A-F]{6}>Vylat</color> hello <\u200Bb>all<\u200B/b>$", line.text);
            // Sending clears the field and closes the chat menu.
            Assert.Equal("", field.text);
            Assert.Null(Current);

            // An empty line sends nothing and leaves the chat open.
            LineReader.Run(":press Chat");
            LineReader.Run(":type UI/Menus/ChatInput/Field");
            LineReader.Run(":submit UI/Menus/ChatInput/Field");
            Assert.Single(GameObject.Find("UI/Chat/History").GetComponentsInChildren<TextMeshProUGUI>());
            Assert.Equal("chat", Current);
        }

        [Fact]
        public void J48_ASystemNoticePopsUpWithItsText()
        {
            Open();
            Object.FindObjectOfType<Notification>().SendSystemMessage("The night falls");
            Assert.Equal("The night falls", GameObject.Find("UI/Notification/PopUp/Text").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void J47_J53_TheCrystalsDeathEndsTheInvasionAndTheSessionAndTheGameOverViewLeadsBackToTheMenu()
        {
            // A world played before it: its game-over view is gone with it. Then a world whose NPCs have fallen: nobody
            // stands between the invaders and the crystal.
            Open();
            // Each NPC id becomes an NPCStates entry with isAlive false in the second world's
            // state.
            Open(w => w.npcStates = new[] { "warder", "saege" }.Select(id => new NPCStates { id = id, isAlive = false }).ToList());
            // The seventh night with corruption: the invaders come for the crystal and strike it down.
            LineReader.Run("Travel city");
            LineReader.Run(":wait 2");
            LineReader.Run("SetDayTo 7");
            LineReader.Run("AddCorruption 1000");
            LineReader.Run("SetNight");
            var crystal = GameObject.FindGameObjectWithTag("Crystal").GetComponent<Unit>();
            // Waiting a second at a time, for at most 90 s, stops as soon as the crystal is at or
            // below 45000 HP.
            for (int i = 0; i < 90 && crystal.currentHp > 45000f; i++)
                LineReader.Run(":wait 1");
            var view = GameObject.Find("UI/GameOver").transform.Find("View").gameObject;
            Assert.False(view.activeSelf);
            // The crystal is hurt but still alive, and the game-over view has not opened yet.
            Assert.InRange(crystal.currentHp, 1f, 45000f);
            // Its bar shows the blows.
            Assert.InRange(GameObject.FindGameObjectWithTag("IngameCanvas").transform.Find("HPAlly(Clone)/Bar").GetComponent<Image>().fillAmount, 0.01f, 0.9f);

            // Its fall takes its site's health with it, which ends the invasion lost.
            var site = Object.FindObjectsOfType<Dravirel.Buildings.BuildingContainer>().First(c => c.isCrystal);
            // Up to 60 more seconds are allowed for the site's health to reach 0.
            for (int i = 0; i < 60 && site.CurrentHP > 0f; i++)
                LineReader.Run(":wait 1");
            Assert.Equal(0f, site.CurrentHP);
            Assert.False(Dravirel.Invasion.InvasionManager.Instance.invasionInProgress);

            // Five seconds after its death the view opens with the six days passed, over the stunned hero; three seconds
            // later the session's objects are gone, and Exit leads back to the menu.
            LineReader.Run(":wait 6");
            Assert.True(view.activeSelf);
            // Day 7 less the first day gives the six days shown.
            Assert.Equal("6", GameObject.Find("UI/GameOver/View/Days").GetComponent<TextMeshProUGUI>().text);
            Assert.True(Swift.Instance.isStunned);
            LineReader.Run(":wait 3");
            // Mirror's spawned set is empty once the session's objects are gone.
            Assert.Empty(Mirror.NetworkIdentity.spawned);
            LineReader.Run(":click UI/GameOver/View/Exit");
            LineReader.Run(":wait 0.1");
            Assert.NotNull(Object.FindObjectOfType<Dravirel.UI.Controllers.UIController_Menu>());
            // Exit brings back the menu, and the Mirror server is no longer active.
            Assert.False(Mirror.NetworkServer.active);
        }

        [Fact]
        public void J49_AKeyIsErasedRestoredAndListeningEndsAfterItsTimeout()
        {
            Open();
            LineReader.Run(":press Pause");
            LineReader.Run(":click UI/Menus/Pause/Options");
            LineReader.Run(":wait 0.1");
            const string controls = "UI/Menus/Options/Controls/";
            // Key reads the label of Jump's bound key in the controls menu.
            string Key() => GameObject.Find(controls + "Jump/Key/Text").GetComponent<TextMeshProUGUI>().text;
            Assert.Equal("Space", Key());

            LineReader.Run(":click " + controls + "Jump");
            Assert.Equal("Jump", GameObject.Find(controls + "Confirmation/Text").GetComponent<TextMeshProUGUI>().text);
            // Clicking Jump first asks for confirmation; Erase then removes its key and blanks the
            // label.
            LineReader.Run(":click " + controls + "Confirmation/Erase");
            Assert.Equal("", Key());
            // The erase is already written to Rewired's user data file: "Space" no longer appears
            // in it.
            Assert.DoesNotContain("Space", System.IO.File.ReadAllText(Rewired.ReInput.userDataStore.FilePath));

            LineReader.Run(":press RestoreDefaults");
            LineReader.Run(":wait 0.2");
            // RestoreDefaults brings Space back within 0.2 s.
            Assert.Equal("Space", Key());

            // Listening for a new key: no key comes, and after 3 s the waiting popup closes.
            LineReader.Run(":click " + controls + "Jump");
            LineReader.Run(":click " + controls + "Confirmation/Confirm");
            LineReader.Run(":wait 0.2");
            Assert.NotNull(GameObject.Find(controls + "Waiting"));
            // While the Waiting popup is open, ButtonHolder.isRebiding stays true. Both end 3.5 s
            // later with no key pressed, and Jump keeps Space.
            Assert.True(ButtonHolder.isRebiding);
            LineReader.Run(":wait 3.5");
            Assert.Null(GameObject.Find(controls + "Waiting"));
            Assert.False(ButtonHolder.isRebiding);
            Assert.Equal("Space", Key());
        }

        [Fact]
        public void J49_JumpIsReboundToFWhichThenJumps()
        {
            Open();
            const string controls = "UI/Menus/Options/Controls/";
            // The lines open the options, confirm rebinding Jump, then press F while the game is
            // listening.
            foreach (var line in new[] { ":press Pause", ":click UI/Menus/Pause/Options", ":wait 0.1", ":click " + controls + "Jump",
                ":click " + controls + "Confirmation/Confirm", ":wait 0.2", ":key F", ":wait 0.2" })
                LineReader.Run(line);
            Assert.Equal("F", GameObject.Find(controls + "Jump/Key/Text").GetComponent<TextMeshProUGUI>().text);
            // The binding takes F and listening ends.
            Assert.False(ButtonHolder.isRebiding);

            // Out of the menus, F jumps and Space no longer does.
            LineReader.Run(":press Pause");
            // The 0.5 s after leaving the menus lets the hero's height settle before it is read.
            LineReader.Run(":wait 0.5");
            float y = Dravirel.RPG.Stats.Instance.transform.position.y;
            LineReader.Run(":key Space");
            LineReader.Run(":wait 0.2");
            // Space no longer changes the hero's height beyond two decimals.
            Assert.Equal(y, Dravirel.RPG.Stats.Instance.transform.position.y, 2);
            LineReader.Run(":key F");
            LineReader.Run(":wait 0.2");
            // F raises the hero by more than half a unit within 0.2 s.
            Assert.True(Dravirel.RPG.Stats.Instance.transform.position.y > y + 0.5f);
        }

        [Fact]
        public void J49_PluggingAPadSwitchesThePadIconByItsMaker()
        {
            Open();
            LineReader.Run(":press Pause");
            LineReader.Run(":wait 0.1");
            var icon = GameObject.Find("UI/Menus/Pause/PadIcon").GetComponent<Image>();
            // With no pad connected, the pause menu shows the "PC" icon.
            Assert.Equal("PC", icon.sprite.name);

            var pad = Rewired.ReInput.controllers.ConnectJoystick("DualShock 4", new System.Guid("cd9718bf-a87a-44bc-8716-60a0def28a9f"));
            LineReader.Run("");
            LineReader.Run("");
            Assert.Equal("PS4", icon.sprite.name);

            Rewired.ReInput.controllers.DisconnectJoystick(pad);
            LineReader.Run("");
            LineReader.Run("");
            Assert.Equal("PC", icon.sprite.name);
            // This pad has a fresh random GUID, so its icon can't rest on a known GUID.
            var xbox = Rewired.ReInput.controllers.ConnectJoystick("Xbox Pad", System.Guid.NewGuid());
            LineReader.Run("");
            LineReader.Run("");
            Assert.Equal("Xbox", icon.sprite.name);
            Rewired.ReInput.controllers.DisconnectJoystick(xbox);
        }
    

        [Fact]
        public void J50_TheRoomsBiomeMusicAndAmbiencePlayAndFollowTheNight()
        {
            Open();
            bool Playing(string track) => GameObject.Find(track).GetComponent<AudioSource>().isPlaying;
            LineReader.Run("SetDay");
            LineReader.Run("Travel city");
            // Seven seconds in the city by day bring up its day music and the birds.
            LineReader.Run(":wait 7");
            Assert.True(Playing("Music/city_day"));
            Assert.True(Playing("Ambience/birds"));
            Assert.False(Playing("Music/city_night"));
            // Running on the city's floor plays its footsteps.
            var steps = MoreMountains.CorgiEngine.Character.Instance.GetComponent<Dravirel.Character.Movement.Footsteps>().source;
            LineReader.Run(":axis Horizontal 1 1");
            // One second of running right plays the GrassStep clip on the character's Footsteps
            // source.
            Assert.Equal("GrassStep", steps.clip?.name);

            // Night falls 6 minutes (6 s) after SetNight; the day tracks fade out over 5 s and the night ones start after 6 s.
            LineReader.Run("SetNight");
            // Five seconds after SetNight the day music still plays; by 13 s the night tracks have
            // taken over.
            LineReader.Run(":wait 5");
            Assert.True(Playing("Music/city_day"));
            LineReader.Run(":wait 8");
            Assert.False(Playing("Music/city_day"));
            Assert.True(Playing("Music/city_night"));
            Assert.False(Playing("Ambience/birds"));
            Assert.True(Playing("Ambience/crickets"));
            // The forest has its own music and the night's ambience.
            LineReader.Run("Travel forest");
            LineReader.Run(":wait 1");
            // Music and Ambience each name their current track through
            // AmbientSoundManager.currentId.
            Assert.Equal("forest_night", GameObject.Find("Music").GetComponent<AmbientSoundManager>().currentId);
            Assert.Equal("crickets", GameObject.Find("Ambience").GetComponent<AmbientSoundManager>().currentId);
            // In Veromus's castle the biome music fades out; back in the forest its night music plays again.
            LineReader.Run(":wait 7");
            Assert.True(Playing("Music/forest_night"));
            LineReader.Run("Travel vr");
            // Six seconds in the castle fade the forest night music out, and 7 s back in the
            // forest bring it back.
            LineReader.Run(":wait 6");
            Assert.False(Playing("Music/forest_night"));
            LineReader.Run("Travel forest");
            LineReader.Run(":wait 7");
            Assert.True(Playing("Music/forest_night"));
        }
    
        [Fact]
        public void J47_InADungeonThePauseMenuLeadsBackToItsEntry()
        {
            Open();
            LineReader.Run(":press Pause");
            LineReader.Run(":wait 0.1");
            var entrance = Menu("Pause").transform.Find("DungeonEntrance").gameObject;
            // The DungeonEntrance button is hidden outside a dungeon and shows once StartDungeon
            // runs.
            Assert.False(entrance.activeSelf);
            LineReader.Run("StartDungeon witch 0");
            Assert.True(entrance.activeSelf);
            LineReader.Run(":click UI/Menus/Pause/DungeonEntrance");
            LineReader.Run(":wait 2");
            Assert.Null(Current);
            // Clicking it closes the pause menu, and 2 s later the hero is in room "w1".
            Assert.Equal("w1", Dravirel.Rooms.Passport.Instance.whereIam);
        }

        [Fact]
        public void J50_VeromusCastlePlaysHisMusicUntilTheHeroLeaves()
        {
            Open();
            var phase1 = GameObject.Find("Music/verommus_1").GetComponent<AudioSource>();
            LineReader.Run("Travel vr");
            LineReader.Run(":wait 2");
            // The first phase track plays 2 s after travelling to the castle and has stopped 8 s
            // after leaving for the city.
            Assert.True(phase1.isPlaying);
            LineReader.Run("Travel city");
            LineReader.Run(":wait 8");
            Assert.False(phase1.isPlaying);
        }
    }
}
