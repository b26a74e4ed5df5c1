/*
 * Gives a networked object its item appearance. The writing side sends the key through Photon
 * serialization. Once a non-empty key is present, the sprite is taken from GlobalItemManager and a
 * polygon collider is added.
 */
using UnityEngine;
using Photon.Pun;

namespace Dravirel.Item
{
    public class ItemIdentity : MonoBehaviour, IPunObservable
    {
        public string key;
        public bool loaded;

        private SpriteRenderer _spriteRenderer;

        void Start() {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        void Update() {
            // Keeps polling each frame until the key arrives over the network, because it may be
            // empty when Start runs.
            if (!loaded == true && key != null && !key.Equals("")) 
            {
                Load();
            }
        }

        private void Load() {
            Scriptable.Item foundItem = GlobalItemManager.Get(key);

            if (foundItem != null) {
                _spriteRenderer.sprite = foundItem.sprite;
                gameObject.AddComponent<PolygonCollider2D>();
            }

            // Set even when the key is unknown, so a missing item is not looked up again every
            // frame and a later key change does not reload it.
            loaded = true;
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
		{
			if(stream.IsWriting) {
				stream.SendNext(key);
				return;
			}	

			key = (string)stream.ReceiveNext();
		}
    }
}
