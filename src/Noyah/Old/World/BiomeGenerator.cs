/*
 * Builds a biome from a grid pattern. Start creates a confiner object at the origin, loads a
 * RoomType grid from a JSON path built from number, and starts GenerateBiome. The coroutine walks
 * the grid row by row, placing the matching room prefab under the confiner for each cell. It steps
 * tileScale units right per cell, then returns to x 0 one row lower. Cross, LLeftTop, City and
 * Transition cells place nothing but still advance the position, leaving a gap.
 */
using System.Collections;
using System.Collections.Generic;
using Noyah.World;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Noyah.Old.World
{
    public class BiomeGenerator : MonoBehaviour
    {
        [Header("Attributes")]
        public GameObject confiner;
        private GameObject biomeConfiner;

        [Header("Rooms")] 
        public GameObject passage;
        public GameObject pipe;
        public GameObject surfacePassage;
        public GameObject surfaceUndergroundPassage;
        public GameObject LRightTop;
        public GameObject LRightBottom;
        public GameObject LLeftBottom;
        public GameObject InverseT;

        [Header("Test")]
        public int number = 1;

        /// <summary>
        /// This is the spacing in world units between cell origins, so row i, column j lands at
        /// (j*62, -i*62).
        /// </summary>
        private float tileScale = 62;

        private void Start()
        {
            biomeConfiner = Instantiate(confiner, Vector2.zero, transform.rotation);
            
            // With number 1 the path is "/Lorem/01.json". A two-digit number such as 12 gives
            // "/Lorem/012.json", because the "0" is always prefixed.
            RoomType [,] chunks = ReadPattern.LoadBiomePattern("/Lorem/0"+number+".json");

            StartCoroutine(GenerateBiome(chunks));
        }

        private void Update()
        {
        }

        IEnumerator GenerateBiome(RoomType[,] chunks)
        {
            yield return new WaitForSeconds(0.5f);
            
            Vector2 nextPosition = new Vector2(0, 0);
            
            // Dimension 0 holds the rows, which run downward in y; dimension 1 holds the columns,
            // which run rightward in x.
            int height = chunks.GetLength(0);
            int width = chunks.GetLength(1);

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    switch (chunks[i,j])
                    {
                        case RoomType.SurfacePassage:
                            Instantiate(surfacePassage, nextPosition, transform.rotation, biomeConfiner.transform);
                            break;
                        case RoomType.SurfaceUndergroundPassage:
                            Instantiate(surfaceUndergroundPassage, nextPosition, transform.rotation, biomeConfiner.transform);
                            break;
                        case RoomType.Pipe:
                            Instantiate(pipe, nextPosition, transform.rotation, biomeConfiner.transform);
                            break;
                        case RoomType.Passage:
                            Instantiate(passage, nextPosition, transform.rotation, biomeConfiner.transform);
                            break;
                        case RoomType.LRightTop:
                            Instantiate(LRightTop, nextPosition, transform.rotation, biomeConfiner.transform);
                            break;
                        case RoomType.LRightBottom:
                            Instantiate(LRightBottom, nextPosition, transform.rotation, biomeConfiner.transform);
                            break;
                        case RoomType.LLeftBottom:
                            Instantiate(LLeftBottom, nextPosition, transform.rotation, biomeConfiner.transform);
                            break;
                        case RoomType.InverseT:
                            Instantiate(InverseT, nextPosition, transform.rotation, biomeConfiner.transform);
                            break;
                        case RoomType.Cross:
                            break;
                        case RoomType.LLeftTop:
                            break;
                        case RoomType.City:
                            break;
                        case RoomType.Transition:
                            break;
                    }
                    
                    nextPosition.x += tileScale;
                    
                    // Waits 0.1 s per cell, including empty ones, so a 10x10 grid takes about 10
                    // seconds plus the initial 0.5 s.
                    yield return new WaitForSeconds(0.1f);
                }

                // Resets x and drops one row, so each grid row starts again at the left edge.
                nextPosition.x = 0;
                nextPosition.y -= tileScale;
            }
        }
    }
}
