/*
 * Brings chunks into the scene around a world coordinate or a quadrant. Each entry point starts a
 * coroutine that looks up candidate chunks in the world repository. It instantiates those whose
 * isLoaded flag is false under the confiner transform, adds them to the shared loaded list and
 * yields between chunks. If at least one chunk was created, the camera confiner is rebuilt. The
 * chunk destroyer later removes entries from the same list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Network;
using Photon.Pun;
using Dravirel.World;
using Project.Framework.Spawn.Deprecated;


namespace Dravirel.World
{
    public class ChunkInstantiator : MonoBehaviour
    {
        /// <summary>
        /// Every chunk of the world, indexed both by quadrant ID and by coordinate key.
        /// </summary>
        private ChunkQuadrantRepository _worldChunks;

        private ChunkRepository _loadedChunks;

        private QuadrantManager _quadrantManager;

        /// <summary>
        /// Parent transform for each chunk instance created here.
        /// </summary>
        [SerializeField] public Transform confiner;
        [SerializeField] public ConfinerUpdater confinerUpdater;

        [SerializeField] private SpawnFinder _spawnFinder;

        [SerializeField] public int buffer;
        void Start()
        {
            _worldChunks = GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
            _loadedChunks = GameObject.FindGameObjectWithTag("LoadedChunksRepository").GetComponent<ChunkRepository>();
            _quadrantManager = GameObject.FindGameObjectWithTag("ChunkManager").GetComponent<QuadrantManager>();
        }

        public void LoadSpatialChunks(Vector2 coord)
        {
            StartCoroutine(InstantiateSpatialChunks(coord));
        }

        /// <summary>
        /// Asks GPS for the chunks near coord and loads each one the world repository knows that
        /// isn't loaded yet. Keys the repository lacks are skipped without a yield.
        /// </summary>
        public IEnumerator InstantiateSpatialChunks(Vector2 coord)
        {
            var shouldUpdateConfiner = false;
            var chunks = GPS.GetNearChunks(coord);
            for (int i = 0; i < chunks.Count; i++)
            {
                var chunk = chunks[i];
                if (_worldChunks.spatialChunks.ContainsKey(chunk.key))
                {
                    var currentChunk = _worldChunks.spatialChunks[chunk.key];
                    if (currentChunk.isLoaded == false)
                    {
                        // The index passed in is the chunk's place in its quadrant, by which entity sync finds it.
                        InstantiateChunk(currentChunk, _worldChunks.quadrantChunks[currentChunk.quadrantId].IndexOf(currentChunk));
                        shouldUpdateConfiner = true;
                    }
                    yield return null;
                }
            }

            if (shouldUpdateConfiner)
            {
                confinerUpdater.UpdateConfiner();
            }
        }

        public void LoadQuadrantChunks(Quadrant quadrant)
        {
            StartCoroutine(InstantiateChunkQuadrant(quadrant));
        }

        // Function that, once the player entered an especific quadrant, instantiates all the neighbor chunks
        private IEnumerator InstantiateChunkQuadrant(Quadrant quadrant)
        {
            var shouldUpdateConfiner = false;

            // Neighbors are refreshed first, and the routine waits a frame before reading them.
            quadrant.UpdateNeighborhood();
            yield return null;
            for (int i = 0; i < quadrant.neighbors.Count; i++)
            {
                // Neighbor quadrants with no chunks have no entry in quadrantChunks and are
                // skipped.
                var quadrantId = _quadrantManager.GetQuadrantID(quadrant.neighbors[i]);

                if (_worldChunks.quadrantChunks.ContainsKey(quadrantId))
                {
                    for (int j = 0; j < _worldChunks.quadrantChunks[quadrantId].Count; j++)
                    {
                        if (_worldChunks.quadrantChunks[quadrantId][j].isLoaded == false)
                        {
                            // j is the chunk's position in its quadrant list, the same index the
                            // spatial path gets with IndexOf.
                            InstantiateChunk(_worldChunks.quadrantChunks[quadrantId][j], j);
                            shouldUpdateConfiner = true;
                            yield return null;
                        }
                    }
                }
                yield return null;
            }

            if (shouldUpdateConfiner)
            {
                confinerUpdater.UpdateConfiner();
            }
        }

        /// <summary>
        /// Creates the prefab at the chunk's position with no rotation under the confiner, then
        /// hands the instance and index to the chunk's Load and records the chunk in the loaded
        /// list. Callers check isLoaded first so that a chunk is not added twice.
        /// </summary>
        private void InstantiateChunk(Chunk chunk, int index)
        {
            chunk.Load(index, Instantiate(chunk.chunkObject, chunk.position, Quaternion.identity, confiner));
            _loadedChunks.chunks.Add(chunk);
        }

        /// <summary>
        /// Loads every world chunk that is not loaded yet, passing index 0 for all of them, after
        /// logging the chunk count.
        /// </summary>
        public IEnumerator DEBUG_InstantiateAllQuadrants()
        {
            Debug.Log(_worldChunks.chunks.Count);
            for (int i = 0; i < _worldChunks.chunks.Count; i++)
            {
                if (_worldChunks.chunks[i].isLoaded == false)
                {
                    if (i < _worldChunks.chunks.Count && i >= 0)
                    {
                        InstantiateChunk(_worldChunks.chunks[i], 0);
                    }
                    yield return null;
                }
            }
        }
    }
}
