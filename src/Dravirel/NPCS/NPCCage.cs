/*
 * A networked cage holding a trapped NPC. Every client hides both sprites each frame while the
 * server-synced despawned flag is set. Despawn, called on the server, sets that flag, plays
 * feedback on all clients, and destroys the object network-wide five seconds later.
 */
using Mirror;
using MoreMountains.Feedbacks;
using UnityEngine;

namespace Dravirel.NPCS
{
    public class NPCCage : NetworkBehaviour
    {
        public string id;
        [SyncVar]
        public bool despawned;
        private SpriteRenderer _renderer;
        public SpriteRenderer cageSprite;
        
        public MMFeedbacks feedback;
        
        // Start is called before the first frame update
        void Start()
        {
            if (isServer)
            {
                // Only the server writes the SyncVar; clients receive its value.
                despawned = false;
            }

            _renderer = GetComponent<SpriteRenderer>();
        }

        // Update is called once per frame
        void Update()
        {
            _renderer.enabled = !despawned;
            cageSprite.enabled = !despawned;
        }

        public void Despawn()
        {
            despawned = true;
            Invoke("DestroyNpcCage", 5f);
            RpcFeedback();
        }

        void DestroyNpcCage()
        {
            NetworkServer.Destroy(gameObject);
        }

        [ClientRpc]
        void RpcFeedback()
        {
            feedback.PlayFeedbacks();
        }
    }
}
