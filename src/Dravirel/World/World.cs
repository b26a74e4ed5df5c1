/*
 * An editor-creatable asset holding a 7 by 5 grid of Biome references, serialized through Odin so
 * the 2D array persists.
 */
using Dravirel.Scriptable;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Dravirel.World
{
    [CreateAssetMenu(fileName = "New World", menuName = "Database/World")]
    public class World : SerializedScriptableObject
    {
        public Biome[,] biome = new Biome[7, 5];
    }
}
