/*
 * Declares saving and loading state for a given MonoBehaviour component.
 */
using UnityEngine;

namespace Dravirel.Utils
{
    public interface IComponentStateHolder
    {
        void Save(MonoBehaviour component);
        void Load(MonoBehaviour component);
    }
}
