using System.Linq;
using Dravirel.DefinitiveNetwork;
using Dravirel.Game;
using Dravirel.Network;
using Dravirel.World;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Photon-era chunk world: the lobby's single-player room, then the scene "World".</summary>
    public class ChunkTests
    {
        /// <summary>A fresh Photon client (offline, in no room), the lobby open, and no world chosen yet.</summary>
        internal static void OpenLobby()
        {
            Sandbox.NewDataDir();
            MenuCommunicator.Reset();
            PersistenceManager.noyah = null;
            if (PhotonNetwork.InRoom || !PhotonNetwork.OfflineMode) { PhotonNetwork.Disconnect(); PhotonNetwork.OfflineMode = true; }
            Scenes.Open(PhotonLobby.Name);
            LineReader.Run("");
        }

        /// <summary>From the lobby: a new world named Noyah (or the saved world of that seed), the offline room, Start;
        /// then runs until the host has started (3 s) and the world is made.</summary>
        static ChunkQuadrantRepository OpenWorld(int? seed = null)
        {
            OpenLobby();
            GameObject.Find("MasterCanvas/Worlds/Name").GetComponent<TMP_InputField>().text = "Noyah";
            LineReader.Run(":click MasterCanvas/Worlds/Create");
            LineReader.Run(":click MasterCanvas/Worlds/SinglePlayer");
            if (seed != null) { Dravirel.Game.World.worldNew = false; Dravirel.Game.World.seed = seed.Value; }
            LineReader.Run(":click MasterCanvas/Play/Offline");
            LineReader.Run(":click MasterCanvas/Play/Start");
            LineReader.Run(":wait 3.5");
            return GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
        }

        [Fact]
        public void J45_StartingANewWorldMakesItsChunksFromASavedSeed()
        {
            var world = OpenWorld();

            // Two biomes of 12 by 3 chunks, less the pattern's empty cells, each placed once by position.
            Assert.InRange(world.chunks.Count, 60, 72);
            Assert.Equal(world.chunks.Count, world.spatialChunks.Count);
            Assert.Equal(world.chunks.Count, world.quadrantChunks.Values.Sum(q => q.Count));
            var last = world.chunks.Last();
            Assert.Equal(1, last.GetBiomeOrder());
            Assert.Equal(102f * 12 + 102f * last.horizontalPosition, last.position.x);
            Assert.Equal(2, Object.FindObjectsOfType<Faction>().Length);
            // The new world is saved with the seed it was made from; the room, closed while it was made, is open again.
            var saved = PersistenceManager.GetWorld(Dravirel.Game.World.index);
            Assert.Equal("Noyah", saved.name);
            Assert.Equal(SeedManager.seed, saved.seed);
            Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
        }
    
        [Fact]
        public void TheSameSeedMakesTheSameWorldAndEachChunkPacksIntoOneNumber()
        {
            int[] Layout(int seed) => OpenWorld(seed).chunks.Select(ChunkEncoder.Encode).ToArray();
            var first = Layout(4242);
            Assert.Equal(4242, SeedManager.seed);
            Assert.Equal(first, Layout(4242));
            Assert.NotEqual(first, Layout(7));

            // A packed chunk gives back its room, variation, column, level (stored as a depth) and biome.
            var world = GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
            var deep = world.chunks.Last(c => c.verticalLevel == -2);
            var back = ChunkEncoder.Decode(ChunkEncoder.Encode(deep));
            Assert.Equal((deep.roomType, deep.roomVariation, deep.horizontalPosition, -2, deep.GetBiomeOrder()),
                (back.roomType, back.roomVariation, back.horizontalPosition, back.verticalLevel, back.GetBiomeOrder()));
        }

        [Fact]
        public void ChunksLoadAroundThePlayerAndUnloadOutOfRange()
        {
            var world = OpenWorld();
            var loaded = GameObject.FindGameObjectWithTag("LoadedChunksRepository").GetComponent<ChunkRepository>();
            var hero = GameObject.FindGameObjectWithTag("Player");
            // The server lists its players' transforms as they join (the list the chunk director streams for).
            GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<ClientTransformSync>().GetClientTransform();
            LineReader.Run(":wait 1");

            // Around the hero's chunk coordinate (0, 1): the eight neighbours that exist, and not that chunk itself.
            var near = loaded.chunks.Select(c => c.position).OrderBy(p => p.x).ThenBy(p => p.y).ToArray();
            Assert.Equal(new[] { new Vector2(0, -204), new Vector2(0, 0), new Vector2(102, -204), new Vector2(102, -102), new Vector2(102, 0) }, near);
            Assert.All(loaded.chunks, c => Assert.NotNull(c.concreteInstance));
            var first = loaded.chunks.ToList();

            hero.transform.position = new Vector3(102 * 6 + 10, 0, 0);
            LineReader.Run(":wait 2");

            Assert.All(first, c => { Assert.False(c.isLoaded); Assert.True(c.concreteInstance == null); });
            Assert.NotEmpty(loaded.chunks);
            Assert.All(loaded.chunks, c => Assert.InRange(c.position.x, 102 * 5, 102 * 7));
            Assert.Equal(world.chunks.Where(c => c.isLoaded), loaded.chunks.OrderBy(c => c.worldChunkIndex));
        }
    }
}
