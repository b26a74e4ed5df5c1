/*
 * Maps world positions to quadrants that are quadrantCellSize units square. It packs a quadrant
 * into an int ID. When debugMode is on, it outlines the player's quadrant neighborhood every frame
 * with Debug.DrawLine. Neighborhoods come from Quadrant, whose slot 0 is the quadrant itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World
{
    public class QuadrantManager : MonoBehaviour
    {
        public GameObject player;
        
        private Dictionary<int, List<Chunk>> chunkDictionary = new Dictionary<int, List<Chunk>>();
        public float quadrantCellSize = 62f;
        private int quadrantMultiplier = 1000;

        public bool debugMode;

        /// <summary>
        /// Returns a new Quadrant each call with no neighbors loaded. With cell size 62, position
        /// (130, -5) gives (2, -1).
        /// </summary>
        public Quadrant GetPositionQuadrant(Vector2 position)
        {
            return new Quadrant(Mathf.Floor(position.x / quadrantCellSize), Mathf.Floor(position.y / quadrantCellSize));
        }

        /// <summary>
        /// ID = x + 1000·y, so (2, -1) gives -998. IDs stay distinct only while x stays within a
        /// 1000-wide range: (1000, 0) and (0, 1) both give 1000.
        /// </summary>
        public int GetQuadrantID(Quadrant quadrant)
        {
            return (int) (quadrant.x + quadrantMultiplier * quadrant.y);
        }

        /// <summary>
        /// Loads the neighbor slots if needed, then refreshes them and returns the quadrant's
        /// shared list.
        /// </summary>
        public List<Quadrant> GetNeighborhood(Quadrant quadrant)
        {
            if (!quadrant.neighborsLoaded)
            {
                quadrant.LoadNeighborhood();
            }
            return quadrant.GetNeighborhood();
        }

        private Quadrant GetTopNeighbor(Quadrant quadrant, int power)
        {
            return new Quadrant(quadrant.x, quadrant.y + power);
        }

        private Quadrant GetBottomNeighbor(Quadrant quadrant, int power)
        {
            return new Quadrant(quadrant.x, quadrant.y - power);
        }

        private Quadrant GetRightNeighbor(Quadrant quadrant, int power)
        {
            return new Quadrant(quadrant.x + power, quadrant.y);
        }

        private Quadrant GetLeftNeighbor(Quadrant quadrant, int power)
        {
            return new Quadrant(quadrant.x - power, quadrant.y);
        }

        private Quadrant GetTopRightNeighbor(Quadrant quadrant, int power)
        {
            return new Quadrant(quadrant.x + power, quadrant.y + power);
        }

        private Quadrant GetTopLeftNeighbor(Quadrant quadrant, int power)
        {
            return new Quadrant(quadrant.x - power, quadrant.y + power);
        }
        
        private Quadrant GetBottomRightNeighbor(Quadrant quadrant, int power)
        {
            return new Quadrant(quadrant.x + power, quadrant.y - power);
        }

        private Quadrant GetBottomLeftNeighbor(Quadrant quadrant, int power)
        {
            return new Quadrant(quadrant.x - power, quadrant.y - power);
        }

        private void DrawQuadrant(Quadrant quadrant, bool mainQuadrant)
        {
            // Bottom-left corner in world units: quadrant (2, -1) with size 62 starts at (124,
            // -62).
            Vector2 bl = new Vector2(quadrant.x * quadrantCellSize, quadrant.y * quadrantCellSize);

            // Four edges: bottom, left, right and top.
            Debug.DrawLine(bl, bl + (Vector2.right * quadrantCellSize));
            Debug.DrawLine(bl, bl + (Vector2.up * quadrantCellSize));
            Debug.DrawLine(bl + (Vector2.right * quadrantCellSize), bl + (Vector2.one * quadrantCellSize));
            Debug.DrawLine(bl + (new Vector2(0, 1) * quadrantCellSize), bl + (Vector2.one * quadrantCellSize));
            
            if (mainQuadrant)
            {
                // A red cross through the centre marks the player's own quadrant.
                Debug.DrawLine(bl + (new Vector2(0, 0.5f) * quadrantCellSize), bl + (new Vector2(1, 0.5f) * quadrantCellSize), Color.red);
                Debug.DrawLine(bl + (new Vector2(0.5f, 0) * quadrantCellSize), bl + (new Vector2(0.5f, 1) * quadrantCellSize), Color.red);
            }
        }

        private void Update()
        {
            if (debugMode)
            {
                // The Vector3 position converts to a Vector2 and drops z. A fresh quadrant is
                // built each frame, so its neighbor list is rebuilt each frame too.
                var mainQuadrant = GetPositionQuadrant(player.transform.position);
                var allNeighbors = GetNeighborhood(mainQuadrant);

                for (int i = 0; i < allNeighbors.Count; i++)
                {
                    // Index 0 is the quadrant itself, as laid out by LoadNeighborhood.
                    if (i == 0)
                    {
                        DrawQuadrant(allNeighbors[i], true);
                    }
                    else
                    {
                        DrawQuadrant(allNeighbors[i], false);
                    }
                }
            }
        }
    }
}
