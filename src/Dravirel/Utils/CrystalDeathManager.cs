/*
 * On the server, finds the unit tagged "Crystal" and checks it every frame. Once the crystal has
 * no HP or is flagged dead, it waits timeToCallGameOverScreen seconds and tells every client to
 * show the game over screen with the days passed. Three seconds after that it destroys every
 * spawned networked object. The dead flag makes this sequence start only once.
 */
using DG.Tweening;
using Mirror;
using System;
using System.Linq;
using UnityEngine;
using Dravirel.Singletons;
using TordeVel.DataBinding;
namespace Dravirel.Utils
{
    class CrystalDeathManager : NetworkBehaviour
    {
        /// <summary>
        /// Can be set in the inspector; while it is null, Update keeps looking for it by tag.
        /// </summary>
        public Unit Crystal;
        public float timeToCallGameOverScreen = 5f;
        public bool dead = false;
        public void Update()
        {
            // Only the server watches the crystal and schedules the game over; clients learn of it
            // through the RPC.
            if (!isServer)
            {
                return;
            }

            // The lookup repeats every frame until it succeeds, so the crystal may spawn after
            // this component; errors are swallowed and the lookup is retried next frame.
            if (Crystal == null)
            {
                try
                {
                    var target = GameObject.FindGameObjectWithTag("Crystal");
                    if (target != null)
                    {
                        Crystal = target.GetComponent<Unit>();
                    }
                }
                catch (System.Exception) { }
            }
            CheckCrystal();
        }

        public void CheckCrystal()
        {
            if (Crystal == null)
            {
                return;
            }
            // Either HP at or below zero or the unit's own dead flag counts as death.
            if (Crystal.currentHp <= 0 || Crystal.dead)
            {
                //Crystal isdead, game ends here.
                if (!dead)
                {
                    dead = true;
                    // With the defaults, clients see the screen 5 s after death and everything is
                    // destroyed 3 s later, at 8 s.
                    this.Invoke(nameof(CallGameOverScreen), timeToCallGameOverScreen);
                }
            }
        }
        void CallGameOverScreen()
        {
            RpcCallGameOverScreen();
            this.Invoke(nameof(DestroyEverything), 3f);
        }

        [Server]
        void DestroyEverything()
        {
            // ToList takes a snapshot, so the loop walks a fixed list while objects are being
            // destroyed.
            NetworkIdentity.spawned.ToList().ForEach(s => {
                NetworkServer.Destroy(s.Value.gameObject);
            });
        }

        [ClientRpc]
        void RpcCallGameOverScreen()
        {
            Dravirel.UI.DataBinding.Contexts.GameOverContext context 
                = ContextHolder.GetContext<Dravirel.UI.DataBinding.Contexts.GameOverContext>(typeof(Dravirel.UI.DataBinding.Contexts.GameOverContext));
            
            // The day count shown comes from each client's own AccessUtility.dayCounter.
            context.daysPassed.Data = AccessUtility.dayCounter.daysPassed.ToString();
            context.GameOverView.SetActive(true);
            // The local hero is stunned until the session ends (MONWorld's hero, the one that stands by a crystal).
            Dravirel.RPG.Swift.Instance.AddStun(Mathf.Infinity);
        }
    }
}
