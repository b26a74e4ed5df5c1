/*
 * Saves and restores the state of two components, PhaseStateProvider and Phasing, on a chunk
 * entity's object, using one holder for each. Both holders are created once in the constructor and
 * reused by every Save and Load on this instance. A null object, or a component the object lacks,
 * is skipped without error.
 */
using Dravirel.Economy;
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.World
{
    public class ChunkEntityState : IStateHolder
    {
        private readonly IComponentStateHolder _phaseHolder;
        private readonly IComponentStateHolder _phasingHolder;

        public ChunkEntityState()
        {
            _phaseHolder = new PhaseStateHolder();
            _phasingHolder = new PhasingStateHolder();
        }

        public void Save(GameObject objectInstance)
        {
            if (objectInstance == null)
            {
                return;
            }

            SaveComponent<PhaseStateProvider>(objectInstance, _phaseHolder);
            SaveComponent<Phasing>(objectInstance, _phasingHolder);
        }

        public void Load(GameObject objectInstance)
        {
            if (objectInstance == null)
            {
                return;
            }

            LoadComponent<PhaseStateProvider>(objectInstance, _phaseHolder);
            LoadComponent<Phasing>(objectInstance, _phasingHolder);
        }


        /// <summary>
        /// Calls the holder only when the object has a component of type T.
        /// </summary>
        private void SaveComponent<T>(GameObject gameObject, IComponentStateHolder stateHolder) where T : MonoBehaviour
        {
            T component = gameObject.GetComponent<T>();

            if (component != null)
            {
                stateHolder.Save(component);
            }
        }

        /// <summary>
        /// Mirrors SaveComponent, so a component added after saving still receives whatever the
        /// holder has.
        /// </summary>
        private void LoadComponent<T>(GameObject gameObject, IComponentStateHolder stateHolder) where T : MonoBehaviour
        {
            T component = gameObject.GetComponent<T>();

            if (component != null)
            {
                stateHolder.Load(component);
            }
        }
    }
}
