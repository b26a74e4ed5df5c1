/*
 * Moves this transform along its parent's local x across the camera's view. Each Update reads the
 * body's local y and z and recomputes two points from the camera position: cameraRightBound offset
 * by starterPoint and cameraLeftBound offset by endPoint, both converted into the parent's local
 * space. In LateUpdate, while isMoving is set, x advances at a fixed speed until it reaches
 * cameraLeftBound.x, then movement stops. Move() snaps the body to cameraRightBound and starts the
 * trip. While not moving, the body is pinned to that start point every frame.
 */
using UnityEngine;

public class CelestialBody : MonoBehaviour
{
      private static float SECONDS_IN_A_MINUTE = 60f;

      [Header("Camera")]
      public Transform cameraTransform;
      public float speed;

      [Header("Points")]
      public float starterPoint = -36;
      public float endPoint = 36;
      [SerializeField] private Vector3 cameraRightBound = Vector3.zero;
      [SerializeField] private Vector3 cameraLeftBound = Vector3.zero;

      [Header("Movement")]
      public float timeToTheEndInMinutes = 2f;
      /// <summary>
      /// Scales the speed; see CalculateSpeed.
      /// </summary>
      private float multiplierSpeed = .857f;

      [Header("State")]
      public bool isMoving = false;

      private float bodyY;
      private float bodyZ;

      private Vector3 tempVector = Vector3.zero;


      void Start()
      {
            GetBodyAxis();
            // With the default of 2 minutes: 2 × 60 = 120 seconds, and 60 / 120 × 0.857 ≈ 0.4285
            // local units per second.
            speed = CalculateSpeed(ConvertMinutesToSeconds(timeToTheEndInMinutes));
      }

      void Update()
      {
            GetBodyAxis();
            // Bounds are refreshed before LateUpdate moves the body, so the trip follows the
            // camera's current position.
            GetCurrentBounds();
      }

      void LateUpdate()
      {
            Movement();
      }


      public void Move() {
            isMoving = true;
            ResetToStartPosition();
      }

      public void Stop() {
            isMoving = false;
      }

      /* Moves the celestial body to the end of the bounds */
      public void Movement()
      {
            if(isMoving == true) {
                  tempVector = transform.localPosition;

                  tempVector.x += speed * Time.deltaTime;
                  transform.localPosition = tempVector;

                  // The end test uses cameraLeftBound, built from endPoint, and compares it in the
                  // same parent-local space as localPosition.
                  if(transform.localPosition.x >= cameraLeftBound.x) Stop();

                  return;
            }

            // Reached on every frame without movement, so a stopped body snaps straight back to
            // the start point.
            ResetToStartPosition();
      }

      /* Moves the celestial body to the beginning of the camera bounds */
      private void ResetToStartPosition() {
            // Only x comes from the camera bound; the body keeps its own local y and z.
            cameraRightBound.y = bodyY;
            cameraRightBound.z = bodyZ;

            transform.localPosition = cameraRightBound;
      }

      private void GetBodyAxis() {
            // These cached values feed both ResetToStartPosition and cameraLeftBound, so they must
            // be read before the bounds are built.
            bodyY = transform.localPosition.y;
            bodyZ = transform.localPosition.z;
      }

      private void GetCurrentBounds() {
            cameraRightBound = cameraTransform.position;
            cameraRightBound.x += starterPoint;

            cameraLeftBound = cameraTransform.position;
            cameraLeftBound.y = bodyY;
            cameraLeftBound.z = bodyZ;
            cameraLeftBound.x += endPoint;

            // Needs a parent transform, because the points are converted from world space into the
            // parent's local space for comparison with localPosition.
            cameraRightBound = transform.parent.InverseTransformPoint(cameraRightBound);
            cameraLeftBound = transform.parent.InverseTransformPoint(cameraLeftBound);
      }

      /* Calculates the speed based on the time paramenter to complete the movement */
      private float CalculateSpeed(float seconds) {
            // Example: for 60 seconds, 60 / 60 × 0.857 = 0.857 units per second.
            return SECONDS_IN_A_MINUTE / seconds * multiplierSpeed;
      }

      private float ConvertMinutesToSeconds(float minutes) {
            return minutes * SECONDS_IN_A_MINUTE;
      }

}
