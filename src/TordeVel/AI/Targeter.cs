/*
 * Server-side proximity sensor. Every frame it collects colliders on the whatIsTarget layers
 * within radius of this object. If the first one found is active, it fires OnTargetDetected with
 * its GameObject and OnTarget with its Transform. It fires on every frame the target stays in
 * range, so listeners must tolerate repeats; Agro.On and Fly.DetectTarget ignore calls while they
 * already hold a target. The debug circle is created only on the server, and LateUpdate shows or
 * clears it according to debugMode.
 */
using UnityEngine;
using TordeVel.AI.UnityEvents;

using Mirror;

using TordeVel.Draw;

namespace TordeVel.AI {
    public class Targeter : NetworkBehaviour {
        [Header("Events")]
        public TargetEnterEvent OnTargetDetected;
        public delegate void AggroEvent(Transform target);
        public event AggroEvent OnTarget;

        public float     radius;
        public Transform origin;
        public bool      autoSetOrigin;
        
        [Header("Detection")]
        private Collider2D[] targetArray = new Collider2D[12];
        public LayerMask     whatIsTarget;
        
        [Header("Debug")]
        private LineRenderer lineRenderer;
        public string              sortingLayer;
        public bool                debugMode;
        public Color               debugColor;

        // this is the system internals
        private void Start() {
            if (!isServer) {
                return;
            }
            
            if (autoSetOrigin) {
                origin = gameObject.transform;
            }

            lineRenderer = DebugLineRendererFactory.Create(gameObject);
            Circle.Draw(lineRenderer, 100, radius, radius, sortingLayer, debugColor);
        }

        private void Update() {
            if (!isServer) {
                return;
            }
            // OverlapCircleAll returns a new array on each call, replacing the preallocated one.
            // Only element 0 is examined.
            targetArray = Physics2D.OverlapCircleAll(transform.position, radius, whatIsTarget);

            if (targetArray.Length != 0 && targetArray[0] != null) {
                var obj = targetArray[0].gameObject;	
                
                // An inactive first hit ends the check for this frame, and later colliders are not
                // tried.
                if (!obj.activeSelf) {
                    return;
                }
                
                OnTargetDetected.Invoke(obj);
                OnTarget?.Invoke(obj.transform);
            }
        }

        private void LateUpdate() {
            if (!isServer) {
                return;
            }
            Debug();
        }
        
        private void Debug() {
            if (!debugMode) {
                lineRenderer.positionCount = 0;
            }
            else {
                // Redraws only when the circle has been cleared, so turning debugMode back on
                // restores it without redrawing every frame.
                if (lineRenderer.positionCount < 1) {
                    Circle.Draw(lineRenderer, 50, radius, radius, sortingLayer, debugColor);
                }
            }
        
        }
    }
}
