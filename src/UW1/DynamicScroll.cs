/*
 * Scrolls a content object vertically so that the focused UI element comes into view. Start caches
 * the viewport height and resets the content to y 0. Update moves the content only when focus
 * moves to a new descendant of content.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UW1
{
    public class DynamicScroll : MonoBehaviour
    {
        #region Properties
        public GameObject viewport;
        public GameObject content;

        private float viewportHeight;
        private GameObject buffer;
        #endregion
        #region Lifecycle
        private void Start()
        {
            viewportHeight = viewport.transform.GetComponent<RectTransform>().rect.height;
            Restart();
        }
        #endregion
        #region Methods
        public void Restart()
        {
            content.transform.localPosition = new Vector3(content.transform.localPosition.x, 0, content.transform.localPosition.z);
        }
        #endregion
        #region Loops
        private void Update()
        {
            var simpleSelected = EventSystem.current.currentSelectedGameObject;
            
            if(simpleSelected != null && simpleSelected.transform.IsChildOf(content.transform) && simpleSelected != buffer)
            {
                // The item's y in content space, negated; for example, an item at local y -500 in
                // a viewport 300 high moves content to 500 - 150 = 350.
                var objectPositionY = -content.transform.InverseTransformPoint(simpleSelected.transform.position).y;
                var contentPosition = content.transform.localPosition;
                content.transform.localPosition = new Vector3(contentPosition.x, objectPositionY - viewportHeight / 2, contentPosition.z);
            }

            // Remembering the last selection stops the jump from repeating each frame, so other
            // scrolling is not overridden while focus stays put.
            buffer = simpleSelected;
        }
        #endregion
    }
}
