/*
 * Removes an object in stages when Kill is called. After delay seconds it hides the sprite and
 * turns off the collider if smartDeletion is set, waits smartDeletionDelay more, then deactivates
 * the object; with the defaults this takes 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Combat
{
    public class Killable : MonoBehaviour
    {
        [Header("Configuration")]
        public float delay = 0.5f;
        public float smartDeletionDelay = 1f;
        public bool smartDeletion = true;
        private SpriteRenderer renderer2d;
        private Collider2D collider2d;

        private void Start()
        {
            renderer2d = GetComponent<SpriteRenderer>();
            collider2d = GetComponent<Collider2D>();
        }

        public void Kill()
        {
            StartCoroutine(KillRoutine());
        }

        public IEnumerator KillRoutine()
        {
            // A delay of zero or less skips the first wait.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            if(smartDeletion)
            {
                renderer2d.enabled = false;
                collider2d.enabled = false;
                yield return new WaitForSeconds(smartDeletionDelay);
            }
            gameObject.SetActive(false);
        }
    }
}
