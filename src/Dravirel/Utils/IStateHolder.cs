/*
 * Declares saving and loading state for a whole GameObject instance.
 */
using UnityEngine;

namespace Dravirel.Utils
{
    public interface IStateHolder
    {
        void Save(GameObject objectInstance);
        void Load(GameObject objectInstance);
    }
}
