using System.Collections.Generic;
using System.Linq;
using Dravirel.Invasion;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.NPCS;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.TALSAREL;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NpcTests
    {
        /// <summary>The world once the host has summoned its NPCs (5 s after it starts).</summary>
        static NoyahSave Open(System.Action<WorldState> world = null)
        {
            var save = World.Open(world: world);
            LineReader.Run(":wait 1.5");
            return save;
        }

        static NPCController Npc(string id) => Object.FindObjectsOfType<NPCController>().SingleOrDefault(n => n.id == id);
        static float Place(string id) => NPCManager.Instance.npcs.Single(n => n.id == id).point.position.x;
        static bool Alive(string id) => NPCManager.Instance.npcs.Single(n => n.id == id).isAlive;
        static Dravirel.Item.Scriptable.Item Feather => GlobalItemManager.Get("phoenix-feather");

        [Fact]
        public void J43_NpcsStandAtTheirPlacesDieStayDeadAndAPhoenixFeatherBringsThemBack()
        {
            Open();
            Assert.Equal(Place("warder"), Npc("warder").transform.position.x);
            Assert.Equal(Place("saege"), Npc("saege").transform.position.x);

            // On the seventh night the invaders come for the NPCs before the crystal: the warder falls.
            foreach (var line in new[] { "Travel city", ":wait 1", "SetDayTo 7", "AddCorruption 1000", "SetNight" })
                LineReader.Run(line);
            for (int i = 0; i < 60 && Alive("warder"); i++)
                LineReader.Run(":wait 1");
            Assert.False(Alive("warder"));
            LineReader.Run(":wait 3");
            Assert.Null(Npc("warder"));
            // Dawn ends the invasion (Saege may have fallen too); travelling saves the world.
            foreach (var line in new[] { "SetDay", ":wait 2", "Travel forest", ":wait 2" })
                LineReader.Run(line);
            var saege = Alive("saege");
            // The fallen stays dead across a restart.
            World.Open(restart: true);
            LineReader.Run(":wait 1.5");
            Assert.False(Alive("warder"));
            Assert.Null(Npc("warder"));
            Assert.Equal(saege, Alive("saege"));

            // A phoenix feather drunk from the bag brings the fallen back at their places; the living are not doubled.
            foreach (var line in new[] { "AddItem phoenix-feather", ":press Inventory", ":wait 0.1", ":rclick UI/Menus/Inventory/Items/Item0", ":wait 0.5" })
                LineReader.Run(line);
            Assert.True(Alive("warder"));
            Assert.Equal(Place("warder"), Npc("warder").transform.position.x);
            Assert.Equal(0, PlayerInventory.Instance.Has(Feather));
            Assert.Single(Object.FindObjectsOfType<NPCController>(), n => n.id == "saege");
            Assert.Single(Object.FindObjectsOfType<NPCController>(), n => n.id == "warder");
        }

        [Fact]
        public void J43_ACitizenIsFreedWithTheInteractionButtonAndLeavesOneVillager()
        {
            // With this draw the tutorial room's herb roll (60%) fails: a citizen stands at the herb card, 20 east.
            Open(w => Random.InitState(1));
            var hero = Stats.Instance.transform;
            var citizen = Object.FindObjectOfType<Citzen>();
            Assert.Equal(hero.position.x + 20, citizen.transform.position.x);
            LineReader.Run(":axis Horizontal 1 3.3");
            Assert.False(citizen.recovered);

            LineReader.Run(":press Interaction");
            Assert.True(citizen.recovered);
            // A second press while it fades frees nothing more.
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 3.1");
            Assert.True(citizen == null);
            // The villager is not multiplied by the loot rate.
            Assert.Equal(1, PlayerInventory.Instance.Has(GlobalItemManager.Get("villager")));
        }

        [Fact]
        public void ANpcSavedDeadIsNotSummonedAndOneWithNoSavedStateIs()
        {
            Open(w => w.npcStates = new List<NPCStates> { new NPCStates { id = "warder", isAlive = false } });
            Assert.Null(Npc("warder"));
            Assert.False(Alive("warder"));
            Assert.NotNull(Npc("saege"));
        }

        [Fact]
        public void OutOfAnInvasionNpcsAreHeldAtTheirPlacesFrozen()
        {
            Open();
            var warder = Npc("warder");
            warder.transform.position += new Vector3(5, 3, 0);
            LineReader.Run(":wait 0.1");
            Assert.Equal(new Vector3(Place("warder"), 0, 0), warder.transform.position);
            Assert.True(warder.GetComponent<AIBrain>().Frozen);
        }

        [Fact]
        public void AWorldSavedInAnInvasionResumesItWithTheNpcsFreeAndTheFeatherDoesNotRevive()
        {
            Open(w =>
            {
                w.day = 6; // days passed: the seventh day
                w.corruption = 1000;
                w.invasionInProgress = true;
                w.npcStates = new List<NPCStates> { new NPCStates { id = "saege", isAlive = false } };
            });
            Assert.True(InvasionManager.Instance.invasionInProgress);
            var warder = Npc("warder");
            Assert.False(warder.GetComponent<AIBrain>().Frozen);
            warder.transform.position += new Vector3(5, 0, 0);
            LineReader.Run(":wait 0.1");
            Assert.InRange(warder.transform.position.x, Place("warder") + 4, Place("warder") + 6);

            foreach (var line in new[] { "AddItem phoenix-feather", ":press Inventory", ":wait 0.1", ":rclick UI/Menus/Inventory/Items/Item0", ":wait 0.5" })
                LineReader.Run(line);
            Assert.False(Alive("saege"));
            Assert.Null(Npc("saege"));
            Assert.Equal(0, PlayerInventory.Instance.Has(Feather));
        }
    
        [Fact]
        public void J43_TheHeroWalksPastTheNpcsToTheLotsAndToTheCityPortal()
        {
            Open();
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var hero = Stats.Instance.transform;
            // From where he arrives, east past Saege; then back west past the warder towards the city portal.
            LineReader.Run(":axis Horizontal 1 2.5");
            Assert.True(hero.position.x > Place("saege") + 1);
            LineReader.Run(":axis Horizontal -1 5");
            Assert.True(hero.position.x < Place("warder") - 1);

            // At the caged NPC (on the way to the portal) E frees it and opens nothing else: the bag opens next; the cage goes.
            var cage = Object.FindObjectOfType<NPCCage>();
            Stations.WalkTo(hero, cage.transform.position.x);
            LineReader.Run(":key E");
            Assert.True(cage.despawned);
            LineReader.Run(":press Inventory");
            Assert.Equal("inventory", Dravirel.UI.Navigation.GameMenusController.Instance.currentMenu?.id);
            LineReader.Run(":wait 5.1");
            Assert.True(cage == null);
        }
    }
}
