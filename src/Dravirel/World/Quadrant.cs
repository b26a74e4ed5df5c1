/*
 * A grid cell with integer-valued float indices and a cached list of 17 cells around it. Index 0
 * is the cell itself. Indices 1 to 8 hold the surrounding ring of eight cells. Indices 9 to 16
 * hold the cells two steps away along the axes and diagonals. After SetNewQuadrantByPosition moves
 * the cell, UpdateNeighborhood rewrites the cached neighbor objects in place. The same list
 * objects then follow the move.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World
{
    /// <summary>
    /// Equality compares x and y exactly as floats.
    /// </summary>
    public class Quadrant : System.IEquatable<Quadrant>
    {
        public float x;
        public float y;

        /// <summary>
        /// Set by LoadNeighborhood. The update methods write fixed indices 1 to 16, so the list
        /// must already hold 17 entries when they run.
        /// </summary>
        public bool neighborsLoaded;
        public List<Quadrant> neighbors = new List<Quadrant>();

        public Quadrant(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(Quadrant obj)
        {
            return (obj != null) && (obj.x == x) && (obj.y == y);
        }

        /// <summary>
        /// Leaves the neighbor list untouched. With cell size 62, position (130, -5) gives x =
        /// floor(2.09) = 2 and y = floor(-0.08) = -1.
        /// </summary>
        public void SetNewQuadrantByPosition(Vector2 position, float quadrantCellSize)
        {
            x = Mathf.Floor(position.x / quadrantCellSize);
            y = Mathf.Floor(position.y / quadrantCellSize);
        }

        /// <summary>
        /// Returns the shared list itself, not a copy, so later updates change what callers hold.
        /// </summary>
        public List<Quadrant> GetNeighborhood()
        {
            UpdateNeighborhood();
            return neighbors;
        }

        public void LoadNeighborhood()
        {
            // Clearing and rebuilding creates new neighbor objects; references to the previous
            // ones are no longer updated.
            neighbors.Clear();

            // The cell itself is stored, not a copy, so slot 0 always matches x and y.
            neighbors.Add(this);
            neighbors.Add(GetTopNeighbor(this, 1));
            neighbors.Add(GetBottomNeighbor(this, 1));
            neighbors.Add(GetRightNeighbor(this, 1));
            neighbors.Add(GetLeftNeighbor(this, 1));
            neighbors.Add(GetTopRightNeighbor(this, 1));
            neighbors.Add(GetTopLeftNeighbor(this, 1));
            neighbors.Add(GetBottomRightNeighbor(this, 1));
            neighbors.Add(GetBottomLeftNeighbor(this, 1));
            // The distance-2 cells cover only the axes and diagonals; cells such as (x+2, y+1) are
            // not included.
            neighbors.Add(GetTopNeighbor(this, 2));
            neighbors.Add(GetBottomNeighbor(this, 2));
            neighbors.Add(GetRightNeighbor(this, 2));
            neighbors.Add(GetLeftNeighbor(this, 2));
            neighbors.Add(GetTopRightNeighbor(this, 2));
            neighbors.Add(GetTopLeftNeighbor(this, 2));
            neighbors.Add(GetBottomRightNeighbor(this, 2));
            neighbors.Add(GetBottomLeftNeighbor(this, 2));
            
            neighborsLoaded = true;
        }
        
        /// <summary>
        /// Each update call writes a fixed index, so the slot layout here must match the insertion
        /// order in LoadNeighborhood.
        /// </summary>
        public void UpdateNeighborhood()
        {
            if (!neighborsLoaded)
            {
                LoadNeighborhood();
            }
            
            UpdateTopNeighbor();
            UpdateBottomNeighbor();
            UpdateRightNeighbor();
            UpdateLeftNeighbor();
            UpdateTopRightNeighbor();
            UpdateTopLeftNeighbor();
            UpdateBottomRightNeighbor();
            UpdateBottomLeftNeighbor();
            UpdateTopNeighbor2();
            UpdateBottomNeighbor2();
            UpdateRightNeighbor2();
            UpdateLeftNeighbor2();
            UpdateTopRightNeighbor2();
            UpdateTopLeftNeighbor2();
            UpdateBottomRightNeighbor2();
            UpdateBottomLeftNeighbor2();
        }

        /// <summary>
        /// power is the offset in cells; top means +y and right means +x.
        /// </summary>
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

        /// <summary>
        /// Slot 1 is where GetTopNeighbor(this, 1) was inserted.
        /// </summary>
        private void UpdateTopNeighbor()
        {
            neighbors[1].x = x;
            neighbors[1].y = y + 1;
        }
        
        private void UpdateBottomNeighbor()
        {
            neighbors[2].x = x;
            neighbors[2].y = y - 1;
        }

        private void UpdateRightNeighbor()
        {
            neighbors[3].x = x + 1;
            neighbors[3].y = y;
        }
        
        private void UpdateLeftNeighbor()
        {
            neighbors[4].x = x - 1;
            neighbors[4].y = y;
        }

        private void UpdateTopRightNeighbor()
        {
            neighbors[5].x = x + 1;
            neighbors[5].y = y + 1;
        }
        
        private void UpdateTopLeftNeighbor()
        {
            neighbors[6].x = x - 1;
            neighbors[6].y = y + 1;
        }

        private void UpdateBottomRightNeighbor()
        {
            neighbors[7].x = x + 1;
            neighbors[7].y = y - 1;
        }
        
        private void UpdateBottomLeftNeighbor()
        {
            neighbors[8].x = x - 1;
            neighbors[8].y = y - 1;
        }
        
        /// <summary>
        /// Slots 9 to 16 are the distance-2 cells, in the same order in which LoadNeighborhood adds
        /// them.
        /// </summary>
        private void UpdateTopNeighbor2()
        {
            neighbors[9].x = x;
            neighbors[9].y = y + 2;
        }
        
        private void UpdateBottomNeighbor2()
        {
            neighbors[10].x = x;
            neighbors[10].y = y - 2;
        }

        private void UpdateRightNeighbor2()
        {
            neighbors[11].x = x + 2;
            neighbors[11].y = y;
        }
        
        private void UpdateLeftNeighbor2()
        {
            neighbors[12].x = x - 2;
            neighbors[12].y = y;
        }

        private void UpdateTopRightNeighbor2()
        {
            neighbors[13].x = x + 2;
            neighbors[13].y = y + 2;
        }
        
        private void UpdateTopLeftNeighbor2()
        {
            neighbors[14].x = x - 2;
            neighbors[14].y = y + 2;
        }

        private void UpdateBottomRightNeighbor2()
        {
            neighbors[15].x = x + 2;
            neighbors[15].y = y - 2;
        }
        
        private void UpdateBottomLeftNeighbor2()
        {
            neighbors[16].x = x - 2;
            neighbors[16].y = y - 2;
        }
    }
}
