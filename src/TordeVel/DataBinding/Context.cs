using UnityEngine;
using UnityEngine.UI;

namespace TordeVel.DataBinding {
    public class Context : MonoBehaviour
    {

        private void Awake()
        {

            // Only the first live instance of each concrete type registers, keyed by its full type
            // name, and nothing here removes it; a destroyed entry is replaced.
            if (!ContextHolder.map.ContainsKey(GetType().ToString()) || (ContextHolder.map[GetType().ToString()] as Object) == null)
            {
                ContextHolder.map[GetType().ToString()] = this;
            }

        }

    }
}
