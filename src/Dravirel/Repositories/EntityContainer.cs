/*
 * Pairs a GameObject with an integer variation index in one value-type record.
 */
using UnityEngine;

namespace Dravirel.Repositories
{
    public struct EntityContainer
    {
        public int entityVariationIndex;
        public GameObject entityObject;
    }
}
