/*
 * Player component that lets only the locally authoritative player use and summon portals. The
 * trigger callbacks keep `_portal` and canJump in step with the portal the player overlaps.
 * Pressing the Rewired "Interaction" button while inside one starts a stand-by: the unit is
 * stunned, the rigidbody made kinematic, immunity requested and the fade panel shown, and a
 * coroutine undoes all of it after 16 real-time seconds. SummonPortal sends a command, so
 * ActivePortal runs on the server and opens the NetworkPortalManager with the given tag. Start
 * takes the fade panel from the "SafePortal"-tagged object, which must exist.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using Rewired;
using Dravirel.Rooms;
using Dravirel.DefinitiveNetwork;

namespace Dravirel.Portals
{
    public class PortalManager : NetworkBehaviour
    {
        public GameObject fadePanel;
        Portal _portal;

        public bool canJump;
        public bool inStandBy;

        Player _input;
        Rigidbody2D _rb2d;
        Unit _unit;

        public void Start() 
        {
            // Copies without authority never cache input or components, and Update and the trigger
            // callbacks return early for them too.
            if(!hasAuthority)
                return;

            _input = ReInput.players.GetPlayer(0);

            _rb2d = GetComponent<Rigidbody2D>();
            _unit = GetComponent<Unit>();

            NetworkPortalManager network = GameObject.FindGameObjectWithTag("SafePortal").GetComponent<NetworkPortalManager>();
            fadePanel = network.fade;
        }

        public void Update() 
        {
            if(!hasAuthority)
            {
                return;
            }

            if(canJump && _input.GetButtonDown("Interaction") && !inStandBy  && _portal != null)
            {
                StartStandBy();
            }   


            if(inStandBy)
            {
                // Called every frame while in stand-by so the velocity stays zero and the panel
                // stays shown.
                StandBy();
            }
        }

        #region API
        public void SummonPortal(string tag)
        {
            CmdRequestPortal(tag);
        }

        public void StandBy()
        {
            fadePanel.SetActive(true);
            _rb2d.velocity = Vector2.zero;
        }

        public void StartStandBy()
        {
            _unit.localStun = true;
            _rb2d.isKinematic = true;
            inStandBy = true;
            // Stopping by name stops only coroutines that were started by name, which is why both
            // calls use the string form. A second StartStandBy therefore restarts the 16-second
            // countdown rather than running two of them.
            StopCoroutine("EndStandBy");
            StartCoroutine("EndStandBy");
            _unit.RequestImmunity();
        }

        public IEnumerator EndStandBy()
        {
            // The realtime wait ignores Time.timeScale, so pausing or slowing the game does not
            // lengthen the stand-by.
            yield return new WaitForSecondsRealtime(16);
            _unit.localStun = false;
            _rb2d.isKinematic = false;
            inStandBy = false;
            fadePanel.SetActive(false);
            _unit.RequestNonImmunity();
        }
        #endregion

        public void OnTriggerEnter2D(Collider2D other) 
        {
            if(!hasAuthority)
                return;

            if(other.CompareTag("Portal"))
            {
                _portal = other.GetComponent<Portal>();
                canJump = true;
            }
        }

        public void OnTriggerStay2D(Collider2D other)
        {
            if(!hasAuthority)
                return;

            if(other.CompareTag("Portal"))
            {
                // Repeating the Enter logic lets a second overlapping portal restore canJump after
                // the player leaves the first one.
                _portal = other.GetComponent<Portal>();
                canJump = true;
            }
        }
  
        public void OnTriggerExit2D(Collider2D other) 
        {
            if(!hasAuthority)
                return;

            if(other.CompareTag("Portal"))
            {
                // Leaving any portal clears the state even while another portal is still
                // overlapped; the Stay callback sets it again on the next physics step.
                _portal = null;
                canJump = false;
            }
        }

        #region Commands
        [Command]
        public void CmdRequestPortal(string tag)
        {
            ActivePortal(tag);
        }
        #endregion

        public void ActivePortal(string tag)
        {
            NetworkPortalManager portalManager = GameObject.FindGameObjectWithTag(tag).GetComponent<NetworkPortalManager>();
            if(portalManager != null)
            {
                portalManager.NetworkinUse = true;
                // The biome portal is placed 4 units above the player. Example: a player at (10,
                // 2) puts it at (10, 6, 0).
                portalManager.NetworkbiomePortal.transform.position = new Vector3(transform.position.x, transform.position.y+4, 0);

                portalManager.ActivatePortal();
            }
        }
    }
}
