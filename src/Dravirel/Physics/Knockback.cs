/*
 * Pushes a 2D rigidbody by a fixed world offset over `time` seconds with a DOTween move, and
 * reports while the push is running. ApplyKnockback flips the horizontal part of `force` so the
 * push points away from the attacker, and Effect starts the tween and keeps it in `_tween`. Each
 * frame, Update reads that tween to set `knockbacking`, sets gravity back to its cached value
 * during a push, and drives the animator's "Damage" flag. Update runs only on one peer: the master
 * client when serverAuthority is set, otherwise the owner of the PhotonView.
 */
using DG.Tweening;
using Photon.Pun;
using UnityEngine;

namespace Dravirel.Physics
{
    public class Knockback : MonoBehaviour
    {
        Rigidbody2D _rigidbody;
        Animator _animator;
        PhotonView _photonView;

        public Vector2 force;
        public float time;

        public bool animate;
        public bool serverAuthority;
        public bool knockbacking;

        /// <summary>
        /// Gravity scale read once in Start, before any push can change it.
        /// </summary>
        private float _defaultGravity;

        private Tween _tween;

        private void Start() 
        {
            _rigidbody = GetComponent<Rigidbody2D>();
            _defaultGravity = _rigidbody.gravityScale;
            _animator = GetComponent<Animator>();
            _photonView = PhotonView.Get(this);
        }

        private void Update() 
        {
            if(serverAuthority)
            {
                if(!PhotonNetwork.IsMasterClient)
                {
                    return;
                }
            }
            else
            {
                if(!_photonView.IsMine)
                {
                    return;
                }
            }

            if(_tween != null)
            {
                knockbacking = _tween.IsPlaying();
            }

            if(knockbacking)
            {
                _rigidbody.gravityScale = _defaultGravity;
            }


            if(animate)
            {
                _animator.SetBool("Damage", knockbacking);
            }
        }

        public void ApplyKnockback(float damage, GameObject attacker)
        {
            // Example: force (3, 2) with the attacker at x=5 and this object at x=2 gives velocity
            // (-3, 2). A tie in x pushes to the right. With no attacker, `force` is used as set.
            Vector2 velocity = force;

            if(attacker != null)
            {
                if(transform.position.x >= attacker.transform.position.x)
                {
                    velocity.x = Mathf.Abs(velocity.x);
                }            
                else
                {
                    velocity.x = Mathf.Abs(velocity.x) * -1;
                }
            }

            Effect(velocity);
        }

        public void StopKnockback()
        {
            _tween.Kill();
        }

        public void SimulateKnockback()
        {
            Effect(force);
        }

        private void Effect(Vector2 force)
        {
            // DOMove moves to an absolute target fixed at call time, so the push covers exactly
            // `force` in world units whatever happens to the rigidbody meanwhile.
            _tween = _rigidbody.DOMove((Vector2)transform.position + force, time);
        }
    }
}
