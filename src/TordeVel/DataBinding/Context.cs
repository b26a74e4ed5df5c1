using UnityEngine;
using UnityEngine.UI;

namespace TordeVel.DataBinding {
    public class Context : MonoBehaviour
    {

        private void Awake()
        {

            // Only the first instance of each concrete type registers, keyed by its full type
            // name, and nothing here removes it.
            if (!ContextHolder.map.ContainsKey(GetType().ToString()))
            {
                ContextHolder.map[GetType().ToString()] = this;
            }

        }

    }
}
