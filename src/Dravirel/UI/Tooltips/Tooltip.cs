/*
 * Places a tooltip panel next to its current target each frame and flips its pivot so the panel
 * stays inside its container. Start caches the RectTransforms and starts a MEC coroutine. That
 * coroutine waits for GameMenusController and then clears active whenever a UI closes. When the
 * target changes, Update resets the anchors and schedules UIUpdate. UIUpdate applies the active
 * flag one frame later and rebuilds the layout a frame after that.
 */
using MEC;
using Dravirel.UI.Navigation;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Dravirel.UI.Tooltips {
    using Camera = UnityEngine.Camera;

    public class Tooltip : MonoBehaviour
    {
        public Camera camera;
        public GameObject tooltipContainer;
        public GameObject tooltipObject;
        public GameObject tooltipTarget;
        public Vector2 offsetMouse;
        public Vector2 offsetJoystick;

        public bool active = false;

        private RectTransform _rt;
        private RectTransform _containerRt;
        private GameObject buffer = null;

        private int xAnchor = 0;
        /// <summary>
        /// Default pivot is (0,1), the panel's top-left corner, with offsets pointing right and
        /// down.
        /// </summary>
        private int yAnchor = 1;

        private int oxMultplier = 1;
        private int oyMultplier = 1;

        // Start is called before the first frame update
        private void Start()
        {
            _rt = tooltipObject.transform as RectTransform;
            _containerRt = tooltipContainer.transform as RectTransform;
            Timing.RunCoroutine(Load());
        }

        private IEnumerator<float> Load()
        {
            while (GameMenusController.Instance == null)
                yield return 0f;
            GameMenusController.Instance.uiClosed += (s) =>
            {
                active = false;
            };
        }

        // Update is called once per frame
        public void Update()
        {
            if (!GameMenusController.Instance.uiIsOpen)
                Hide();
            if (tooltipTarget != null && !tooltipTarget.activeSelf)
                active = false;
            // If tooltip-holder is changed
            if (buffer == null || tooltipTarget != buffer)
            {
                xAnchor = 0;
                yAnchor = 1;
                
                oxMultplier = 1;
                oyMultplier = 1;
                
                Timing.RunCoroutine(UIUpdate());

            }


            buffer = tooltipTarget;

            // If the panel is wider than the space to the right of its x, it flips to a right
            // pivot. For example, with a container 800 wide, x at 600 and a panel 300 wide, 300 >
            // 200, so it flips.
            if (_rt.rect.width > _containerRt.rect.width - _rt.anchoredPosition.x)
            {
                xAnchor = 1;
                oxMultplier = -1;
            }

            // anchoredPosition.y is negative below the top, so this checks the space below. With a
            // height of 700, y at -500 and a panel 250 high, 250 > 200, so the pivot moves to the
            // bottom and the panel grows upward.
            if (_rt.rect.height > _containerRt.rect.height - -_rt.anchoredPosition.y)
            {
                yAnchor = 0;
                oyMultplier = -1;
            }

            // The crafting menu always places the tooltip on the left side.
            if (GameMenusController.Instance.currentMenu != null && GameMenusController.Instance.currentMenu.id.Equals("crafting"))
            {
                xAnchor = 1;
                oxMultplier = -1;
            }

            _rt.pivot = new Vector2(xAnchor, yAnchor);
            
            if (tooltipTarget != null)
            {
                var v = tooltipTarget.transform.position;
                // The multipliers mirror the offset so it points away from whichever side was
                // flipped.
                v.Set(v.x + offsetJoystick.x * oxMultplier, v.y + offsetJoystick.y * oyMultplier, v.z);
                tooltipObject.transform.position = v;
            }
        }

        IEnumerator<float> UIUpdate()
        {
            // Waiting a frame lets active settle before it is applied to the panel.
            yield return 0f;
            tooltipObject.SetActive(active);
            
            // wait for objects to catchup
            yield return 0f;
            // The second frame lets newly activated children exist before the layout is rebuilt.
            Rebuilder.Rebuild(tooltipObject.transform as RectTransform);
        }

        public void Hide()
        {
            active = false;
            // Clearing the target counts as a change on the next Update, which applies the
            // inactive state through UIUpdate.
            tooltipTarget = null;
        }
    }
}
