/*
 * Tracks one aggro target on the server. It drops the target once it strays past the aggro
 * distance. While the target is held, it reports each frame through UnityEvents whether the target
 * sits inside the attack band. A target is taken through On and released by Off or by the distance
 * check. Update fires the ideal or lost event on every server frame, not only when the state
 * changes. Debug lines are handled from Start and LateUpdate on every instance, server or client.
 */
using TordeVel.AI.UnityEvents;
using UnityEngine;

using Mirror;

using TordeVel.Draw;

namespace TordeVel.AI {
    public class Agro : NetworkBehaviour {
        [Header("Events")]
        public TargetEnterEvent OnAggro;
        public TargetEnterEvent OffAggro;
        public TargetEnterEvent OnGetIdealConditionsToAttack;
        public TargetEnterEvent OnLoseIdealConditionsToAttack;

        [Header("Infos")] 
        public float maxAggroDistance = 20; // you can analise this before on/off.
        public float maxAttackDistance = 5; // you can analise this before on/off.
        public float minAttackDistance = 0;
        public GameObject target;

        [Header("Debug")]
        LineRenderer lineRenderer;
        
        LineRenderer idealPostionLineRenderer;
        public string sortingLayer;
        public bool debugMode;
        public Color debugColor;
        public Color idealAttackRangeColor;

        void Start() {
            // Two separate renderers are created so the aggro line and the attack-range line can
            // be shown or cleared independently.
            lineRenderer = DebugLineRendererFactory.Create(gameObject);
            
            idealPostionLineRenderer = DebugLineRendererFactory.Create(gameObject);
            Debug();
        }

        public void Update() {
            if (!isServer) {
                return;
            }

            // Distances use Vector2, so z is ignored. With maxAggroDistance 20, a target 25 units
            // away fires OffAggro here and is dropped before the band check below.
            if (target != null && Vector2.Distance(transform.position, target.transform.position) >
                maxAggroDistance) {
                OffAggro.Invoke(target);
                target = null;
            }

            if (target != null) {
                var distance = Vector2.Distance(transform.position, target.transform.position);
                
                // if is in the "Ideal distance"
                if (distance >= minAttackDistance && distance <= maxAttackDistance) {
                    OnGetIdealConditionsToAttack.Invoke(target);
                    
                    if (debugMode) {
                        Line.Draw(idealPostionLineRenderer, transform.position, target.transform.position, sortingLayer, idealAttackRangeColor, 0.3f, 9999);    
                    }
                   
                }
                else {
                    // Clears the range line drawn by the branch above, so that line only shows
                    // while the target is inside the band.
                    idealPostionLineRenderer.positionCount = 0;
                    OnLoseIdealConditionsToAttack.Invoke(target);
                }
            }
            
        }
        
        public void LateUpdate() {
            Debug();
        }

        public void On(GameObject target) {
            // Only the first target is taken. Later calls are ignored until Off or the distance
            // check clears it.
            if (this.target == null) {
                this.target = target;
                OnAggro.Invoke(this.target);
            }
        }

        public void Off() {
            target = null;
            OffAggro.Invoke(target);
        }

        public void Debug() {
            if (debugMode && target != null) {
                Line.Draw(lineRenderer, transform.position, target.transform.position, sortingLayer, debugColor);
            }
            else {
                // Empties the aggro line, so it vanishes when debug mode is off or no target is
                // held.
                lineRenderer.positionCount = 0;
            }
        }
    }
}
