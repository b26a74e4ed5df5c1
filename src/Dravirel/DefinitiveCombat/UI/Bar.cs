/*
 * Holds bindable current and max integer values for a bar, plus the object it is attached to.
 */
using TordeVel.DataBinding;
using UnityEngine;

namespace Dravirel.DefinitiveCombat.UI
{

    public class Bar : MonoBehaviour
    {
        public BindProperty<int> current = new BindProperty<int>();
        public BindProperty<int> max = new BindProperty<int>();
        public GameObject originObject;
    }
}
