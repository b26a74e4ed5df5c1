/*
 * Base window controller that shows or hides its GameObject and tracks an Opened flag and the
 * entity the window was opened for.
 */
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.UI
{
    public class SimpleUIController : MonoBehaviour, IUIController
    {
        public bool Opened { get; set; }
        public ChunkEntityIdentity identity;

        private void Awake()
        {
            Opened = false;
        }

        public virtual void Open(ChunkEntityIdentity identity)
        {
            // A second Open while already open is ignored and keeps the first identity.
            if(Opened)
            {
                return;
            }

            this.identity = identity;
            this.gameObject.SetActive(true);
            Opened = true;
        }

        public virtual void Close()
        {
            this.gameObject.SetActive(false);
            // Close works even when not open and always clears identity.
            this.identity = null;
            Opened = false;
        }
    }
}
