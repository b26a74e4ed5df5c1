using Dravirel.Game;
using Dravirel.Item;
using Dravirel.Misc;
using Dravirel.Singletons;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The gates of the chunk world: the gate NPC's builder, the gate and its doors, their save.</summary>
    public class GateTests
    {
        static void OpenWorld(bool saved = false) => ChunkTests.OpenWorld(saved);

        /// <summary>The hero runs to the tree by the start, where standing 2 s gives no wood before it falls, and fells it with
        /// E five times; its 20 logs, collectable after 2 s, go into the bag.</summary>
        internal static int GatherWood()
        {
            LineReader.Run(":axis Horizontal 1 0.04");
            LineReader.Run(":wait 2");
            Assert.Equal(0, PlayerManager.inventory.Search(GlobalItemManager.Get("wood")));
            for (int i = 0; i < 5; i++) { LineReader.Run(":key E"); LineReader.Run(":wait 0.2"); }
            LineReader.Run(":wait 3");
            return PlayerManager.inventory.Search(GlobalItemManager.Get("wood"));
        }

        static GateScript Gate(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<GateScript>();

        [Fact]
        public void J44_TheHeroBuildsAWoodenGateFromGatheredWood()
        {
            OpenWorld();
            Assert.Equal(20, GatherWood());
            var gate = Gate("Gate");
            Assert.Equal(GateType.None, gate.type);

            // The right gate's builder: choosing the wooden gate shows its recipe (20 wood); Build spends it and the wooden
            // door stands at full health.
            LineReader.Run(":click GateUI/GateRightBuilder/Gates/Wood");
            Assert.Equal("20", GameObject.Find("GateUI/GateRightBuilder/Slots/Slot0/Required").GetComponent<TextMeshProUGUI>().text);
            LineReader.Run(":click GateUI/GateRightBuilder/Build");
            LineReader.Run("");
            Assert.Equal(0, PlayerManager.inventory.Search(GlobalItemManager.Get("wood")));
            Assert.Equal(GateType.Wood, gate.type);
            Assert.True(gate.WoodDoor.activeSelf);
            Assert.False(gate.IronDoor.activeSelf || gate.GoldDoor.activeSelf);
            Assert.Same(gate.WoodDoor.GetComponent<Unit>(), gate.current);
            Assert.Equal(300, gate.current.currentHp);
            Assert.Equal(GateType.None, Gate("Gate2").type);
            // The wood is spent, so Build is off until a gate is chosen again.
            Assert.False(GameObject.Find("GateUI/GateRightBuilder/Build").GetComponent<UnityEngine.UI.Button>().interactable);

            // The hero runs on to the gate and pushes up: the gate rises and its door lets units by; up again lowers it.
            LineReader.Run(":axis Horizontal 1 0.16");
            LineReader.Run(":wait 0.1");
            Assert.InRange(GameObject.FindGameObjectWithTag("Player").transform.position.x, 38, 42);
            LineReader.Run(":press Vertical");
            Assert.Equal("TOP", gate.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.False(gate.current.isActive);
            LineReader.Run(":press Vertical");
            Assert.Equal("GROUND", gate.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.True(gate.current.isActive);
        }

        [Fact]
        public void WithoutItsMaterialsAGateCannotBeBuilt()
        {
            OpenWorld();
            GatherWood();
            var gate = Gate("Gate2");

            // The iron gate needs 10 iron bars and the hero has only wood: the Build button stays off, nothing is spent
            // and no door stands; the wooden gate, chosen then, is built.
            LineReader.Run(":click GateUI/GateLeftBuilder/Gates/Iron");
            LineReader.Run("");
            Assert.False(GameObject.Find("GateUI/GateLeftBuilder/Build").GetComponent<UnityEngine.UI.Button>().interactable);
            LineReader.Run(":click GateUI/GateLeftBuilder/Build");
            LineReader.Run("");
            Assert.Equal(20, PlayerManager.inventory.Search(GlobalItemManager.Get("wood")));
            Assert.Equal(GateType.None, gate.type);
            Assert.False(gate.IronDoor.activeSelf);
            LineReader.Run(":click GateUI/GateLeftBuilder/Gates/Wood");
            LineReader.Run(":click GateUI/GateLeftBuilder/Build");
            LineReader.Run("");
            Assert.Equal(GateType.Wood, gate.type);
        }

        [Fact]
        public void ABuiltGateIsSavedByTheAutosaveAndStandsAgainInTheLoadedWorld()
        {
            OpenWorld();
            GatherWood();
            LineReader.Run(":click GateUI/GateRightBuilder/Gates/Wood");
            LineReader.Run(":click GateUI/GateRightBuilder/Build");

            // The autosave, 150 s after the hero's load, writes both gates into the saved world.
            LineReader.Run(":wait 150");
            var saved = PersistenceManager.GetWorld(0).gates;
            Assert.Equal((GateType.Wood, 300f), (saved[0].type, saved[0].hp));
            Assert.Equal(GateType.None, saved[1].type);

            // The saved world again: 5 s after the server starts, the right gate is wooden again.
            OpenWorld(saved: true);
            Assert.Equal(GateType.None, Gate("Gate").type);
            LineReader.Run(":wait 5");
            var gate = Gate("Gate");
            Assert.Equal(GateType.Wood, gate.type);
            Assert.True(gate.WoodDoor.activeSelf);
            Assert.Same(gate.WoodDoor.GetComponent<Unit>(), gate.current);
            Assert.Equal(GateType.None, Gate("Gate2").type);
        }
    }
}
