/*
 * For the object's owning client only, each LateUpdate turns the position into a biome cell and
 * stores its Biome asset. When the cell changes, it fires the UnityEvent with the cell and the C#
 * event with the Biome asset. Start subscribes ParallaxManager.ShowParallax to that C# event.
 */
using Mirror;
using Dravirel.Camera;
using Dravirel.Scriptable;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.World
{
    [System.Serializable]
    public class BiomeChange : UnityEvent<Vector2> { }
    
    public class Tracker : NetworkBehaviour
    {
        private WorldCoordinate worldCoordinate = new WorldCoordinate();
        /// <summary>
        /// Starts at (0, 0), so beginning in biome cell (0, 0) fires no change event.
        /// </summary>
        public Vector2 currentBiome;

        public Dravirel.Scriptable.Biome biomeState;

        public delegate void SendBiome(Dravirel.Scriptable.Biome biome);
        public event SendBiome OnBiomeChange;

        public BiomeChange onBiomeChange;
        
        private void Start()
        {
            if (!hasAuthority) return;
            OnBiomeChange += ParallaxManager.ShowParallax;
        }

        private void LateUpdate()
        {
            if (!hasAuthority) return;
            
            // Reuses the same WorldCoordinate instance instead of allocating one each frame.
            worldCoordinate = GPS.GetPositionInWorld(transform.position, worldCoordinate);
            biomeState = GPS.GetBiomeObject(worldCoordinate);
            
            if (worldCoordinate.biome != currentBiome)
            {
                currentBiome = worldCoordinate.biome;
                onBiomeChange.Invoke(currentBiome);
                
                if (OnBiomeChange != null)
                {
                    // Looks the biome up again rather than reusing biomeState; both come from the
                    // same coordinate.
                    OnBiomeChange.Invoke(GPS.GetBiomeObject(worldCoordinate));
                }
            }
        }
    }
}
