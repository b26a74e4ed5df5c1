/*
 * Lets the character drop through a one-way platform. Entering a "Platform" trigger records the
 * collider on the trigger's parent. Holding Space with the Vertical axis below zero disables that
 * collider, and Reactivate re-enables it 1.5 s later. The deactivated flag stops a second drop
 * until a new trigger entry resets it.
 */
using UnityEngine;

namespace Dravirel.Character.Movement
{
    public class PlatformController : MonoBehaviour
    {
        public bool canUse;
        public Collider2D platform;
        private Collider2D toReactivate;
        private bool deactivated;
        private Photon.Pun.PhotonView _photonView;
    
        private void Start()
        {
            _photonView = Photon.Pun.PhotonView.Get(this);
        }

        private void Update()
        {
            if (canUse && Input.GetKey(KeyCode.Space) && Input.GetAxisRaw("Vertical") < 0f && !deactivated)
            {
                deactivated = true;
                // A pending reactivation runs right away, so the earlier platform is turned back
                // on before toReactivate is replaced.
                if (IsInvoking("Reactivate"))
                {
                    CancelInvoke("Reactivate");
                    Reactivate();
                }
                platform.enabled = false;
                toReactivate = platform;
                Invoke("Reactivate", 1.5f);
            }
        }

        private void Reactivate()
        {
            toReactivate.enabled = true;
            // Sets usedByEffector so the collider goes back under its effector.
            toReactivate.usedByEffector = true;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Platform"))
            {
                canUse = true;
                deactivated = false;
                // The collider on the trigger's parent is the one that is disabled.
                platform = other.transform.parent.GetComponent<Collider2D>();
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.CompareTag("Platform"))
            {
                canUse = false;
            }
        }
    }
}
