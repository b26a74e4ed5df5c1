/*
 * Forces the attached Scrollbar's handle size to 0 every frame, in edit mode too because of
 * ExecuteAlways, so any other size lasts one frame at most.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Scroll
{
      [RequireComponent(typeof(Scrollbar))]
      [ExecuteAlways]
      public class FixedScrollbarSize : MonoBehaviour
      {
          private Scrollbar scrollbar;
          private void Update()
          {
              if (scrollbar == null)
              {
                  scrollbar = GetComponent<Scrollbar>();
              }

              scrollbar.size = 0;
          }
      }
}
