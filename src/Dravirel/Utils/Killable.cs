/*
 * Handles a prop's death on the server. If its card object is gone, the prop is destroyed at once.
 * When its Unit's HP drops to zero, clients are told to clear the sprite and fire OnPropDies, the
 * world entity's resource is marked collected, and the object is destroyed after timeToDestroy
 * seconds. The destroyed flag stops either path from running twice.
 */
using Mirror;
using UnityEngine;
using UnityEngine.Events;
using Vector3 = UnityEngine.Vector3;

namespace Dravirel.Utils
{
    public class Killable : NetworkBehaviour
    {
        public float yOffset = 0.5f;
        public GameObject card;
        public float timeToDestroy = 3f;
        public DefinitiveEntitySystem.WorldEntity entity;

        [Header("Destruction")]
        private SpriteRenderer spriteRenderer;
        public bool destroyed;
        private Unit unit; 

        [Header("Events")] 
        public UnityEvent OnPropDies;
        
        public void Start()
        {
            unit = GetComponent<Unit>();
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        public void Update()
        {
            if(!isServer) return;
            
            // Losing the card removes the prop without the death event or the resource update.
            if (card == null && !destroyed)
            {
                destroyed = true;
                NetworkServer.Destroy(gameObject);
                return;
            }
            
            // After the death event, the object stays in place for timeToDestroy seconds (3 by
            // default) before Destruction runs.
            if (unit.currentHp <= 0 &&!destroyed)
            {
                destroyed = true;
                RpcSendDieEvent();
                entity.SetResourceCollected();
                Invoke(nameof(Destruction), timeToDestroy);
            }
        }

        public void Destruction()
        {
            NetworkServer.Destroy(gameObject);
        }


        #region RPCS
        [ClientRpc]
        public void RpcSendDieEvent()
        {
            spriteRenderer.sprite = null;
            OnPropDies?.Invoke();
        }
        #endregion
    }
}
