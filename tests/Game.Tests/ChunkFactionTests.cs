using System.Collections.Generic;
using System.Linq;
using Dravirel.Factions;
using Dravirel.Singletons;
using Dravirel.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ChunkFactionTests
    {
        /// <summary>Opens a saved world whose orcs own that many buildings (the factions' file is keyed by the world's id).</summary>
        public static void OpenSaved(int orcs)
        {
            Sandbox.NewDataDir();
            Dravirel.Game.PersistenceManager.noyah = null;
            var noyah = new Dravirel.Save.Noyah();
            noyah.singlePlayerWorlds[0] = new Dravirel.Save.World("Noyah", 7, "camps");
            ES3.Save("noyah", noyah);
            ES3.Save("camps", new Dictionary<FactionKind, int> { { FactionKind.Orcs, orcs } }, new ES3Settings { path = "Factions.es3" });
            ChunkTests.OpenWorld(saved: true);
        }

        [Fact]
        public void J45_ASavedWorldsOrcsPlaceTheirCampsInLoadedChunksAndACampStruckDownGivesItsBuildingUp()
        {
            OpenSaved(orcs: 3);

            // The orcs' biome: the 3 loaded rooms east of the hero each got a camp at their faction point.
            var orcs = AccessUtility.factionsDirector.Orcs;
            var camps = Object.FindObjectsOfType<FactionWorldEntity>();
            Assert.Equal((3, 3, 3), (camps.Length, orcs.currentBuildings, orcs.spawnedBuildings));

            // The hero walks to the camp on his ground and strikes it down with his sword: each combo's first strike takes
            // 10 of its 20 HP (the next combo starts 2 s after the last). Struck down, it gives its building up.
            var camp = camps.Single(c => c.transform.position.y > 0);
            ChunkWalk.To(camp.transform.position.x - 3f);
            int spawned = orcs.spawnedBuildings;
            for (int i = 0; i < 16 && !camp.destroyed; i++)
            {
                LineReader.Run(":press Attack");
                LineReader.Run(":wait 0.2");
            }
            Assert.Equal(0, camp.GetComponent<Unit>().currentHp);
            Assert.True(camp.destroyed && camp.GetComponent<SpriteRenderer>().sprite == null);
            Assert.Equal((2, spawned - 1), (orcs.currentBuildings, orcs.spawnedBuildings));
            LineReader.Run(":wait 3");
            Assert.True(camp == null);
        }
    }
}
