/*
 * Collects every SpawnPoint-tagged direct child of the loaded chunks' instances into spawns,
 * spreading the scan over frames. FindSpawns restarts the coroutine by name, so a new call drops
 * an unfinished scan and starts again from an empty list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Dravirel.World;

namespace Project.Framework.Spawn.Deprecated
{
    public class SpawnFinder : MonoBehaviour
    {
        public ChunkRepository loadedChunks;
        public List<Transform> spawns = new List<Transform>();
        public void FindSpawns()
        {
            // Stopping by string only affects coroutines started by string, which is why both
            // calls use the name.
            StopCoroutine("FindSpawnsRoutine");
            StartCoroutine("FindSpawnsRoutine");
        }

        IEnumerator FindSpawnsRoutine()
        {
            spawns.Clear();

            // The chunk list is copied with ToArray so changes to it during the yields do not
            // break the loop.
            foreach (Chunk chunk in loadedChunks.chunks.ToArray())
            {
                if (chunk != null && chunk.concreteInstance != null)
                {
                    Transform chunkTransform = chunk.concreteInstance.transform;
                    if (chunkTransform != null)
                    {
                        for (int i = 0; i < chunkTransform.childCount; i++)
                        {
                            if (chunkTransform != null)
                            {
                                Transform t = chunkTransform.GetChild(i);

                                if (t != null)
                                {
                                    if (t.CompareTag("SpawnPoint"))
                                    {
                                        spawns.Add(t);
                                    }
                                }
                            }

                            // One frame passes per child and one per chunk, so 3 chunks of 20
                            // children take about 63 frames, and readers may see a partial list
                            // meanwhile. A chunk destroyed during a wait compares equal to null
                            // and ends its loop.
                            yield return null;
                            if (chunkTransform == null)
                            {
                                break;
                            }
                        }
                    }
                }
                yield return null;
            }
        }
    }
}
