/*
 * Show deactivates every direct child of this object and leaves the object itself active.
 */
using UnityEngine;

namespace Dravirel.UI.Crafting
{
    public class SubCategoryController : MonoBehaviour
    {
        public void Show()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
