/*
 * Picks and tracks a target for an enemy, on the server only. Update looks for a new target when
 * it has none or has lost sight, and tells clients through RpcOnAggro when one is found. It then
 * keeps the target while it is active, within maxHeight vertically, within maxAggroDistance and
 * not an inactive gate. canSeeTarget and isWithinAttackRange are the results it exposes. Detection
 * uses radius, but once held, a target is kept out to maxAggroDistance.
 */
using Mirror;
using UnityEngine;
using System;
using UnityEngine.Events;
using System.Linq;

namespace Dravirel.AI
{
    public class VisionService : NetworkBehaviour
    {
        /// <summary>
        /// This is always true, so on the server origin is set to this object's transform at Start.
        /// </summary>
        bool autoSetOrigin = true;

        [Header("Vision")]
        public float radius;
        public Transform origin;
        public LayerMask whatIsTarget;
        public LayerMask whatIsNpc;
        public LayerMask whatIsGate;
        public LayerMask whatIsCrystal;
        
        [Header("Target")]
        public Transform target;
        Unit targetUnit;

        public bool canSeeTarget;
        
        public bool isWithinAttackRange;

        [Header("Detection")]
        Collider2D[] targetArray = new Collider2D[12];
    
    
        [SerializeField] public float maxHeight = 6f;
    
        [Header("Aggro & Combat")]
        [SerializeField] public float maxAggroDistance = 50f; // Distância para manter aggro
        [SerializeField] public float minAttackRange = 1.5f;
        [SerializeField] public float maxAttackRange = 3f;

        [Header("Events")]
        public UnityEvent onAggro;

        [ClientRpc]
        public void RpcOnAggro()
        {
            // Clients run the onAggro listeners here; the server only sends the call.
            onAggro?.Invoke();
        }

        void Start()
        {
            if (!isServer)
                return;

            if (autoSetOrigin) {
                origin = gameObject.transform;
            }
            
            // This overrides any inspector value, so a target counts as in attack range anywhere
            // up to maxAttackRange.
            minAttackRange = 0f;
        }

        void Update()
        {
            if (!isServer)
                return;
        
            // Se não tem alvo ou não está mais visível, busca novo alvo
            if (target == null || canSeeTarget == false)
            {
                // DetectTarget sets canSeeTarget itself. Once it finds someone, this branch is
                // skipped on later frames, so RpcOnAggro fires once per acquisition.
                target = DetectTarget();

                if(target != null) 
                {
                    RpcOnAggro();
                    // targetUnit is refreshed only here, so the gate check below uses the unit
                    // captured when the target was acquired.
                    targetUnit = target.GetComponent<Unit>();
                }
                    
            }
            
            if (target != null)
            {
                // Verifica se o alvo ainda existe
                if (!IsTargetValid(target))
                {
                    target = null;
                    canSeeTarget = false;
                    return;
                }
                
                // Verifica se ainda está dentro do range de perseguição
                if (IsTargetNear(target))
                {
                    canSeeTarget = true;
                }
                else
                {
                    canSeeTarget = false;
                    target = null;
                    return;
                }

                // The Transform overload of IsTargetValid does not look at gates. A gate that goes
                // inactive after being targeted is dropped here instead.
                if(targetUnit != null && targetUnit.isGate == true && !targetUnit.isActive)
                {
                    target = null;
                    canSeeTarget = false;
                    isWithinAttackRange = false;
                    return;
                }
                
                // Verifica se está dentro do range de ataque
                if (IsTargetWithinAttackRange(target))
                {
                    isWithinAttackRange = true;
                }
                else
                {
                    isWithinAttackRange = false;
                }
            }
        }

        private Transform DetectTarget()
        {
            // OverlapCircleAll returns a new array sized to the number of hits, replacing the
            // 12-slot buffer. With no hits it returns an empty array.
            targetArray = Physics2D.OverlapCircleAll(transform.position, radius, whatIsTarget);

            if (targetArray.Length > 0 && targetArray[0] != null)
            {
                // Tenta o primeiro target
                if (IsTargetValid(targetArray[0]))
                {
                    canSeeTarget = true;
                    return targetArray[0].transform;
                }
                
                // Se o primeiro não é válido, tenta os próximos
                var remainingTargets = targetArray.ToList();
                remainingTargets.RemoveAt(0);
                remainingTargets.RemoveAll(t => t == null);
                
                if (remainingTargets.Count > 0)
                {
                    var otherTarget = remainingTargets.FirstOrDefault(t => IsTargetValid(t));
                    if (otherTarget != null)
                    {
                        canSeeTarget = true;
                        return otherTarget.transform;
                    }
                }
            }

            canSeeTarget = false;
            return null;
        }

        private bool IsTargetReachable(Transform target)
        {       
            // Only height is compared here; horizontal distance is covered by radius and
            // maxAggroDistance. Example: with maxHeight 6, an enemy at y 2 rejects a target at y
            // 9, which is 7 above it.
            return Math.Abs(transform.position.y - target.position.y) <= maxHeight;
        }
        
        private bool IsTargetNear(Transform target)
        {
            // Aggro: Usa maxAggroDistance em vez de range case
            return Vector2.Distance(transform.position, target.position) <= maxAggroDistance;
        }

        private bool IsTargetWithinAttackRange(Transform target)
        {
            float distance = Vector2.Distance(transform.position, target.position);
            // Example with min 0 and max 3: a target 2.5 units away is in range, and one 3.1 away
            // is not.
            return distance >= minAttackRange && distance <= maxAttackRange;
        }

        private bool IsTargetValid(Collider2D col2d)
        {
            if (col2d == null) 
                return false;
            
            Transform target = col2d.transform;
            
            if (!target.gameObject.activeSelf)
                return false;
        
            Unit targetUnit = target.GetComponent<Unit>();
            // Colliders without a Unit pass this check.
            if (targetUnit != null && targetUnit.isGate && !targetUnit.isActive)
                return false;
        
            return IsTargetReachable(target);
        }
        
        private bool IsTargetValid(Transform target)
        {
            if (target == null) 
                return false;
            
            if (!target.gameObject.activeSelf)
                return false;
        
            return IsTargetReachable(target);
        }
    }
}
