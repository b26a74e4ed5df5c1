/*
 * Unloads chunks that are out of range, either of the local player (client routines) or of every
 * connected client (master routines). Range is the larger of the X and Y gaps, checked against
 * MAX_CHUNK_DRAW_DISTANCE. Each public entry point starts a coroutine that walks the shared
 * loaded-chunk list from the end and yields frames between steps. Because the list may change
 * while it waits, the index is rechecked before each destroy. Destroyed chunks are unloaded and
 * their instance destroyed, then entries whose isLoaded flag is false are dropped from the list.
 * The spatial and client-quadrant routines rebuild the camera confiner when anything was
 * destroyed; UnloadMaster does not.
 */
using Photon.Pun;
using Photon.Realtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dravirel.World
{
    public class ChunkDestroyer : MonoBehaviour
    {
        // Player Chunk Variables

        public ConfinerUpdater confinerUpdater;

        /// <summary>
        /// Shared list of chunks in the scene, found through the same tag the chunk instantiator
        /// uses when it adds chunks.
        /// </summary>
        private ChunkRepository _loadedChunks;
        private QuadrantManager _quadrantManager;

        // MASTER PEER VARIABLES

        private Network.ClientTransformSync _clientTransformSync;

        /// <summary>
        /// Both lookups need objects with these tags in the scene; if one is missing, the
        /// GetComponent call on the null result throws.
        /// </summary>
        void Start()
        {
            _loadedChunks = GameObject.FindGameObjectWithTag("LoadedChunksRepository").GetComponent<ChunkRepository>();
            _clientTransformSync = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<Network.ClientTransformSync>();
        }



        /// <summary>
        /// Quadrant-based client unload, which measures each chunk's quadrant against the given
        /// player quadrant.
        /// </summary>
        public void UnloadChunk(Quadrant playerQuadrant)
        {
            StartCoroutine(Unload(playerQuadrant));
        }

        /// <summary>
        /// Master-peer quadrant unload, which keeps any chunk that is close to at least one tracked
        /// client.
        /// </summary>
        public void UnloadChunkMaster()
        {
            StartCoroutine(UnloadMaster());
        }

        /// <summary>
        /// The routine is started by name, so it can be stopped by name from inside itself.
        /// Stopping by name ends every instance of it that was started this way.
        /// </summary>
        public void UnloadSpatial()
        {
            StartCoroutine("UnloadSpatialRoutine");
        }

        /// <summary>
        /// Started by name for the same reason as UnloadSpatial.
        /// </summary>
        public void UnloadSpatialMaster()
        {
            StartCoroutine("UnloadSpatialMasterRoutine");
        }

        // MASTER PEER METHODS

        IEnumerator UnloadSpatialMasterRoutine()
        {
            // A chunk survives if any client is in range, and is destroyed only when every tracked
            // client is at least MAX_CHUNK_DRAW_DISTANCE away on X or Y. With no tracked clients
            // the flag stays true, so every chunk is destroyed.
            var shouldUpdateConfiner = false;
            // Counting down keeps each index meaningful if the list shrinks during the yields;
            // IndexIsValid skips positions past the new end.
            for (int i = _loadedChunks.chunks.Count - 1; i >= 0; i--)
            {
                if (IndexIsValid(i, _loadedChunks.chunks.Count))
                {
                    var chunk = _loadedChunks.chunks[i];

                    var canDestroyChunk = true;

                    var clientTransforms = _clientTransformSync.TransformHistories;
                    for (int j = 0; j < clientTransforms.Count; j++)
                    {
                        var clientHistory = clientTransforms[j];

                        WorldCoordinate chunkWc = GPS.GetPositionInWorld(chunk.position);
                        WorldCoordinate playerWc = GPS.GetPositionInWorld(clientHistory.Transform.position);
                        // Gaps are in GPS world coordinates. With the limit at 2, a player at
                        // (5,5) and a chunk at (7,4) give an X gap of 2, so the chunk is out of
                        // range; a chunk at (6,4) gives gaps of 1 and 1 and stays.
                        var XDistanceFromReference = Mathf.Abs(playerWc.coordinate.x - chunkWc.coordinate.x);
                        var YDistanceFromReference = Mathf.Abs(playerWc.coordinate.y - chunkWc.coordinate.y);
                        if (XDistanceFromReference >= MAX_CHUNK_DRAW_DISTANCE || YDistanceFromReference >= MAX_CHUNK_DRAW_DISTANCE)
                        {
                            canDestroyChunk = true;
                        } else
                        {
                            // One client in range is enough to keep the chunk, so the search stops
                            // here.
                            canDestroyChunk = false;
                            break;
                        }

                        // One frame per client spreads the checks over several frames.
                        yield return null;
                    }

                    if (canDestroyChunk)
                    {
                        // Rechecked because the yields above may have let the list shrink.
                        if (IndexIsValid(i, _loadedChunks.chunks.Count))
                        {
                            shouldUpdateConfiner = true;
                            DestroyChunk(chunk);
                        }
                    }
                }
                yield return null;
            }

            // Drops every entry whose isLoaded flag is false. Here this runs before the confiner
            // update, while the client routines update the confiner first.
            _loadedChunks.chunks.RemoveAll(ck => !ck.isLoaded);
            yield return null;

            if (shouldUpdateConfiner)
            {
                confinerUpdater.UpdateConfiner();
            }
        }

        /// <summary>
        /// Client unload around the local player's unit, using GPS world coordinates rather than
        /// quadrants.
        /// </summary>
        IEnumerator UnloadSpatialRoutine()
        {
            var shouldUpdateConfiner = false;
            WorldCoordinate playerWc = null;
            // If the unit or its position can't be read, any exception ends the routine before any
            // chunk is touched.
            try
            {
                playerWc = GPS.GetPositionInWorld(Singletons.PlayerManager.unit.transform.position);
            } catch (Exception)
            {
                StopCoroutine("UnloadSpatialRoutine");
                yield break;
            }
            for (int i = _loadedChunks.chunks.Count - 1; i >= 0; i--)
            {
                if (IndexIsValid(i, _loadedChunks.chunks.Count))
                {
                    var chunk = _loadedChunks.chunks[i];
                    WorldCoordinate chunkWc = GPS.GetPositionInWorld(chunk.position);
                    var XDistanceFromReference = Mathf.Abs(playerWc.coordinate.x - chunkWc.coordinate.x);
                    var YDistanceFromReference = Mathf.Abs(playerWc.coordinate.y - chunkWc.coordinate.y);
                    // The gaps were measured before this yield, against the player position read
                    // once at the start, so a player who moves mid-run is not re-measured.
                    yield return null;

                    if (XDistanceFromReference >= MAX_CHUNK_DRAW_DISTANCE || YDistanceFromReference >= MAX_CHUNK_DRAW_DISTANCE)
                    {

                        // Rechecked because the list may have shrunk during the yield.
                        if (IndexIsValid(i, _loadedChunks.chunks.Count))
                        {
                            DestroyChunk(chunk);
                            shouldUpdateConfiner = true;
                        }
                        yield return null;
                    }
                    yield return null;
                }
            }

            if (shouldUpdateConfiner)
            {
                confinerUpdater.UpdateConfiner();
            }
            yield return null;
            // Destroyed chunks leave the loaded list only after the confiner update and one more
            // frame.
            _loadedChunks.chunks.RemoveAll(chunk => !chunk.isLoaded);
        }

        /// <summary>
        /// The same pass as the spatial routine, but in quadrant units. For example, player
        /// quadrant (3,3) against chunk quadrant (1,3) gives an X gap of 2, which unloads the chunk
        /// at the default limit.
        /// </summary>
        IEnumerator Unload(Quadrant playerQuadrant)
        {
            var shouldUpdateConfiner = false;
            for (int i = _loadedChunks.chunks.Count - 1; i >= 0; i--)
            {
                if (IndexIsValid(i, _loadedChunks.chunks.Count))
                {
                    var chunk = _loadedChunks.chunks[i];
                    var chunkQuadrantXPosition = chunk.quadrant.x;
                    var chunkQuadrantYPosition = chunk.quadrant.y;
                    var XDistanceFromReference = Mathf.Abs(playerQuadrant.x - chunkQuadrantXPosition);
                    var YDistanceFromReference = Mathf.Abs(playerQuadrant.y - chunkQuadrantYPosition);
                    yield return null;

                    if (XDistanceFromReference >= MAX_CHUNK_DRAW_DISTANCE ||
                        YDistanceFromReference >= MAX_CHUNK_DRAW_DISTANCE)
                    {

                        if (IndexIsValid(i, _loadedChunks.chunks.Count))
                        {
                            DestroyChunk(chunk);
                            shouldUpdateConfiner = true;
                        }
                        yield return null;
                    }
                    yield return null;
                }
            }

            if (shouldUpdateConfiner)
            {
                confinerUpdater.UpdateConfiner();
            }
            yield return null;
            _loadedChunks.chunks.RemoveAll(chunk => !chunk.isLoaded);
        }

        /// <summary>
        /// Checks each chunk against the current quadrant of every entry in
        /// playerQuadrantRelationshipsList and destroys it only if all are out of range. No
        /// confiner update follows.
        /// </summary>
        IEnumerator UnloadMaster()
        {
            for (int i = _loadedChunks.chunks.Count - 1; i >= 0; i--)
            {
                if (IndexIsValid(i, _loadedChunks.chunks.Count))
                {
                    var chunk = _loadedChunks.chunks[i];

                    var canDestroyChunk = true;
                    for (int j = 0; j < _clientTransformSync.playerQuadrantRelationshipsList.Count; j++)
                    {
                        var chunkQuadrantXPosition = chunk.quadrant.x;
                        var chunkQuadrantYPosition = chunk.quadrant.y;
                        var playerQuadrant = _clientTransformSync.playerQuadrantRelationshipsList[j].CurrentQuadrant;
                        var XDistanceFromReference = Mathf.Abs(playerQuadrant.x - chunkQuadrantXPosition);
                        var YDistanceFromReference = Mathf.Abs(playerQuadrant.y - chunkQuadrantYPosition);
                        if (XDistanceFromReference >= MAX_CHUNK_DRAW_DISTANCE ||
                            YDistanceFromReference >= MAX_CHUNK_DRAW_DISTANCE)
                        {
                            canDestroyChunk = true;
                        }
                        else
                        {
                            canDestroyChunk = false;
                            break;
                        }
                        yield return null;
                    }

                    if (canDestroyChunk)
                    {
                        if (IndexIsValid(i, _loadedChunks.chunks.Count))
                        {
                            DestroyChunk(chunk);
                        }
                        yield return null;
                    }
                    yield return null;
                }
            }

            _loadedChunks.chunks.RemoveAll(chunk => !chunk.isLoaded);
        }

        /// <summary>
        /// Lets the chunk run its own Unload, then destroys its scene instance. The list entry is
        /// removed later, by the RemoveAll at the end of each routine.
        /// </summary>
        private void DestroyChunk(Chunk chunk)
        {
            chunk.Unload();
            Destroy(chunk.concreteInstance);
        }

        /// <summary>
        /// True only when 0 &lt;= i &lt; count.
        /// </summary>
        private bool IndexIsValid(int i, int count)
        {
            if (i < count && i >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Public and serialized, so a value set in the inspector replaces 2. The comparisons use
        /// &gt;=, so a gap equal to this value already unloads the chunk.
        /// </summary>
        public int MAX_CHUNK_DRAW_DISTANCE = 2;
    }

}
