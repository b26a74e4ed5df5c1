/*
 * Scrolls a content rect vertically so that a newly selected UI element inside it moves to the
 * middle of the viewport. Update does nothing while ConsoleStun.Instance reports open.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace Dravirel.UI.Scroll
{
    public class DynamicScroll : MonoBehaviour
    {

      public GameObject viewport;
      public GameObject content;
      private RectTransform rView;
      private RectTransform rContent;
      private RectTransform rElement;

      private GameObject buffer;

      private void Start()
      {
          rView = viewport.transform as RectTransform;
          rContent = content.transform as RectTransform;
          Restart();
      }

      public void Restart()
      {
              rContent.anchoredPosition = new Vector2(rContent.anchoredPosition.x, 0);

      }

      private void Update()
      {
          if (ConsoleStun.Instance != null)
          {
              if(ConsoleStun.Instance.open)
              {
                  return;
              }

          }

          GameObject selectedObject = null;

           if(EventSystem.current != null)
           {
               if (EventSystem.current.currentSelectedGameObject != null)
               {
                   selectedObject = EventSystem.current.currentSelectedGameObject;
               }
           }

           // buffer holds the previous frame's selection, so the content moves only on the frame
           // the selection changes, and manual scrolling is left alone afterwards.
           if (selectedObject != null && selectedObject.transform.IsChildOf(content.transform) && selectedObject != buffer)
           {
               rElement = selectedObject.transform as RectTransform;

               float posY = -rView.InverseTransformPoint(selectedObject.transform.position).y;

               // With the viewport pivot at its top, a 400-high view and an element at local y
               // -300 give posY 300, so the content moves up by 100 and the element lands at -200,
               // the centre.
               rContent.anchoredPosition = new Vector2(rContent.anchoredPosition.x, rContent.anchoredPosition.y + posY - (rView.rect.height / 2));
           }

          buffer = selectedObject;
      }
    }
}
