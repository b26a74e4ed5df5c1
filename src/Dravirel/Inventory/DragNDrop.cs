/*
 * Drives item dragging in the inventory UI each frame. The object follows the mouse, and the
 * nearest UIStack the range sensor detects becomes the drop target. While a source stack is set,
 * its sprite is shown under the cursor. On left mouse release the target's release handler runs
 * and the drag ends. Swap exchanges the two stacks' items through PlayerInventory. This class only
 * ever clears source and never assigns it.
 */
using Dravirel.UI;
using Dravirel.UI.Inventory;
using SensorToolkit;
using Unity.Collections;
using UnityEngine;

namespace Dravirel.Inventory
{
    using Camera = UnityEngine.Camera;
    public class DragNDrop : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so it is still null for code that reads it during another component's
        /// Awake.
        /// </summary>
        public static DragNDrop Instance;

        public Camera camera;
        public CursorDatabase cursors;
        public RangeSensor2D sensor;

        public UnityEngine.UI.Image itemSprite;
        public CanvasGroup fade;
        public float holdDistance;

        [ReadOnly]
        public UIStack source;
        [ReadOnly]
        public UIStack target;

        void Start() {
            Instance = this;
        }

        void Update()
        {
            //Clears source when is empty
            if (source != null)
                if (source.item.IsEmpty)
                    source = null;

            //Centralize Mouse Pointer on Item
            Vector3 mousePos = Input.mousePosition;
            // ScreenToWorldPoint needs a distance from the camera; 10 places the point ten units
            // in front of it.
            mousePos.z = 10;
            // Offsets the held item up and to the left: with holdDistance 0.5 the object sits 0.5
            // left of and 0.5 above the pointer.
            transform.position = camera.ScreenToWorldPoint(mousePos) + new Vector3(-holdDistance, holdDistance);

            //Hide or show corrisponding icon from dragging state
            Cursor.SetCursor(source == null ? cursors.normal : cursors.dragging, Vector2.zero, CursorMode.Auto);

            //Looking for targets near
            if (sensor.DetectedObjects.Count > 0)
            {
                // Starting at MaxValue lets the first detected object always become the first
                // candidate.
                float minDistance = float.MaxValue;

                //Find and assign colser target gameobject
                foreach (var target in sensor.DetectedObjects)
                {
                    float distance = Vector2.Distance(target.transform.position, transform.position);

                    if (distance < minDistance)
                    {
                        this.target = target.GetComponent<UIStack>();
                        minDistance = distance;
                    }

                    // The stack being dragged cannot be its own drop target.
                    if (this.target == source)
                        this.target = null;
                }
            }
            else
            {
                target = null;
            }

            //When dragging
            if (source != null)
            {
                //Show Item on dragging
                itemSprite.sprite = source.item.instance.item.sprite;
                fade.alpha = 1f;

                //When mouse button is released
                if (Input.GetKeyUp(KeyCode.Mouse0))
                {
                    if (target != null)
                        target.OnReleaseInvoker();

                    // Clears source even when no target was found, so releasing over empty space
                    // cancels the drag.
                    source = null;
                }
            }
            else
            {
                fade.alpha = 0f;
            }
        }

        /// <summary>
        /// Needs both target and source set, and ends the drag once PlayerInventory has exchanged
        /// their items.
        /// </summary>
        public void Swap()
        {
            PlayerInventory.Instance.Swap(this.target.item, this.source.item);
            source = null;
        }
    }
}
