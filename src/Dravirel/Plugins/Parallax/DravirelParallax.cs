/*
 * Moves a background layer by a fraction of the main camera's per-frame movement, smoothed per
 * axis, to give a parallax effect. It subscribes to the ResetParallaxPosition message at Start and
 * unsubscribes on destroy. A tenth of a second after each message it sets its local X to zero
 * while restoring the Y and Z recorded in Awake.
 */
using UnityEngine;
using com.ootii.Messages;

namespace Dravirel.Plugins.Parallax {
    using Camera = UnityEngine.Camera;
    public class DravirelParallax : MonoBehaviour {

        public bool isTheFirstOne;

        /// <summary>
        /// SmoothDamp times in seconds for the X and Y axes; a larger value makes that axis follow
        /// more slowly.
        /// </summary>
        public Vector2 smoothTime = new Vector2(0.9f, 0.1f);
        private Vector3 velocity = Vector3.zero;

        private Vector3 startPosition;
        private Vector3 startLocalPosition = Vector3.zero;

        public Vector2 parallaxEffectMultiplier; // The relative movement speed difference between camera and background.

        private Transform playerTransform;
        private Vector3 lastPlayerPosition; // Position of the camera during previous frame.

        private Transform cameraTransform;
        private Vector3 lastCameraPosition;

        void Awake() {
            startPosition = transform.position;
            startLocalPosition = transform.localPosition;
        }

        // Start is called before the first frame update
        void Start() {
            MessageDispatcher.AddListener("ResetParallaxPosition", OnParallaxResetPosition);
            playerTransform = Camera.main.transform;
            // Seeding the last position here keeps the first LateUpdate delta at zero instead of
            // the camera's full offset.
            lastPlayerPosition = playerTransform.transform.position;
        }

        void OnDestroy() {
            MessageDispatcher.RemoveListener("ResetParallaxPosition", OnParallaxResetPosition);
        }

        private void OnParallaxResetPosition(IMessage message) {
            Invoke("IfIsTheFirstOneReset", .1f);
        }

        private void IfIsTheFirstOneReset() {
            transform.localPosition = new Vector3(0, startLocalPosition.y, startLocalPosition.z);
        }

      

        void LateUpdate() {
            Vector3 deltaMovement = playerTransform.position - lastPlayerPosition;
            Vector3 target = transform.position;

            // With a multiplier of 0.5 and a camera step of 2 units, the goal is the current X
            // plus 1, approached gradually through SmoothDamp.
            target.x = Mathf.SmoothDamp(transform.position.x, target.x + (deltaMovement.x * parallaxEffectMultiplier.x), ref velocity.x, smoothTime.x);
            target.y = Mathf.SmoothDamp(transform.position.y, target.y + (deltaMovement.y * parallaxEffectMultiplier.y), ref velocity.y, smoothTime.y);
            target.z = deltaMovement.z;

            transform.position = target;

            lastPlayerPosition = playerTransform.position;
        }
    }
}
