using System.Linq;
using Dravirel.Game;
using Dravirel.Network;
using Dravirel.Singletons;
using Dravirel.Time;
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
        internal static void OpenLobby(bool keepSaves = false)
        {
            if (!keepSaves) { Sandbox.NewDataDir(); PersistenceManager.noyah = null; }
            MenuCommunicator.Reset();
            if (PhotonNetwork.InRoom || !PhotonNetwork.OfflineMode) { PhotonNetwork.Disconnect(); PhotonNetwork.OfflineMode = true; }
            Scenes.Open(PhotonLobby.Name);
            LineReader.Run("");
        }

        /// <summary>From the lobby: a new world named Noyah (or the world saved in the first slot), the offline room,
        /// Start; then runs until the host has started (3 s) and the world is made.</summary>
        static ChunkQuadrantRepository OpenWorld(bool saved = false)
        {
            OpenLobby(saved);
            LineReader.Run(":click MasterCanvas/Worlds/SinglePlayer");
            if (saved) LineReader.Run(":click MasterCanvas/Slots/Slot0/Load");
            else
            {
                GameObject.Find("MasterCanvas/Worlds/Name").GetComponent<TMP_InputField>().text = "Noyah";
                LineReader.Run(":click MasterCanvas/Worlds/Create");
            }
            LineReader.Run(":click MasterCanvas/Play/Offline");
            LineReader.Run(":click MasterCanvas/Play/Start");
            LineReader.Run(":wait 3.5");
            return GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
        }

        [Fact]
        public void J45_StartingANewWorldMakesItsChunksAndSavesItsSeed()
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
        public void ASavedWorldIsMadeAgainFromItsSeedAndResumesItsDay()
        {
            var first = OpenWorld().chunks.Select(ChunkEncoder.Encode).ToArray();
            int seed = SeedManager.seed;
            var save = PersistenceManager.GetWorld(0);
            save.currentDay = 3;
            save.currentHour = new TimeData { Hours = 10 };
            PersistenceManager.SaveNoyah();

            var again = OpenWorld(saved: true).chunks.Select(ChunkEncoder.Encode).ToArray();
            Assert.Equal(seed, SeedManager.seed);
            Assert.Equal(first, again);
            // The server loads the saved day 5 s after it starts, and starts the clock.
            Assert.False(TimeCounter.Instance.started);
            LineReader.Run(":wait 5");
            Assert.Equal(3, AccessUtility.dayCounter.daysPassed);
            Assert.True(TimeCounter.Instance.started);

            // Another new world has another seed, and so another layout.
            Assert.NotEqual(first, OpenWorld().chunks.Select(ChunkEncoder.Encode).ToArray());
        }

        [Fact]
        public void EachChunkPacksIntoOneNumber()
        {
            OpenWorld();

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
