/*
 * Extends the chunk list with two indexes over the whole world, one by quadrant ID and one by
 * coordinate key. Add fills the list and the coordinate index together.
 * ConfineAllChunksInQuadrants then gives each chunk its quadrant and groups it by ID. That pass
 * needs Start to have found the quadrant manager first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World
{
    public class ChunkQuadrantRepository : ChunkRepository
    {
        private QuadrantManager _quadrantManager;
        private void Start()
        {
            _quadrantManager = GameObject.FindGameObjectWithTag("ChunkManager").GetComponent<QuadrantManager>();
        }
        /// <summary>
        /// Running this pass twice appends every chunk to its group a second time.
        /// </summary>
        public void ConfineAllChunksInQuadrants()
        {
            for (int i = 0; i < chunks.Count; i++)
            {
                DefineAQuadrantToThisChunk(chunks[i]);
            }
        }

        public void Add(Chunk chunk)
        {
            // The count before adding is the chunk's position in chunks.
            chunk.worldChunkIndex = chunks.Count;
            chunks.Add(chunk);
            // For example, a chunk at (3, -2) gets the key "X3Y-2". Dictionary.Add throws if two
            // chunks share a position.
            var key = string.Format("X{0}Y{1}", chunk.position.x, chunk.position.y);
            spatialChunks.Add(key, chunk);
        }

        // Function that divides the entire world into regions of chunks, so we can instantiate and access them fastly
        private void DefineAQuadrantToThisChunk(Chunk chunk)
        {
            if (chunk != null)
            {
                chunk.quadrant = _quadrantManager.GetPositionQuadrant(chunk.position);

                int quadrantID = _quadrantManager.GetQuadrantID(chunk.quadrant);

                chunk.quadrantId = quadrantID;

                // Chunks for a new quadrant ID start a fresh list; later ones are appended in the
                // order they are visited.
                if (quadrantChunks.ContainsKey(quadrantID))
                {
                    quadrantChunks[quadrantID].Add(chunk);
                }
                else
                {
                    List<Chunk> newChunkGroup = new List<Chunk>();
                    newChunkGroup.Add(chunk);
                    quadrantChunks.Add(quadrantID, newChunkGroup);
                }
            }

        }

        public Dictionary<int, List<Chunk>> quadrantChunks = new Dictionary<int, List<Chunk>>();

        public Dictionary<string, Chunk> spatialChunks = new Dictionary<string, Chunk>();
    }
}
