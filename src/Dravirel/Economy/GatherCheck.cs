/*
 * Tracks which gatherable object or chest the player's trigger collider is touching, for the
 * player whose Gathering component has authority. Entering a collider tagged Gatherable records
 * its components and sends a "ShowBallon" message naming the resource. Staying refills the
 * references if they were lost, and leaving clears them all and sends "HideBallon".
 * IsTheResourceAlive then reads whichever target was recorded.
 */
using System;
using Mirror;
using Dravirel.Singletons;
using UnityEngine;
using UnityEngine.UI;
using Debug = DDebug.Debug;
using PropertyAttribute = UnityEngine.PropertyAttribute;

namespace Dravirel.Economy
{
    public class GatherCheck : MonoBehaviour
    {
        public bool canGather;
        public Gathering gathering;
        public Gatherable Gatherable;
        public NetworkIdentity identity;
        public GatherableChest chest;
        public GameObject gather;

        /// <summary>
        /// The network identity takes precedence: when it is set, only a Gatherable on that same
        /// object counts, and a missing one gives false even if chest is also set. With neither
        /// recorded, the result is false.
        /// </summary>
        public bool IsTheResourceAlive
        {
            get
            {
                if (identity != null)
                {
                    var gatherable = identity.gameObject.GetComponent<Gatherable>();
                    if (gatherable != null)
                        return !gatherable.dead;
                }
                else if (chest != null)
                {
                    return !chest.dead;
                }

                return false;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Only the client with authority over the gathering component reacts, so other
            // players' colliders never change this state.
            if (!gathering.hasAuthority)
                return;

            if (other.CompareTag("Gatherable"))
            {
                Gatherable = other.gameObject.GetComponent<Gatherable>();
                identity = other.GetComponent<NetworkIdentity>();
                canGather = true;
                gather = other.gameObject;
                // An object tagged Gatherable that has no Gatherable component is treated as a
                // chest and gets the "Vendor" balloon.
                if (Gatherable != null)
                {
                    switch (Gatherable.type)
                    {
                        case GatherKind.Tree:
                            com.ootii.Messages.MessageDispatcher.SendMessage(this.gameObject, "ShowBallon", "Wood");
                            break;
                        case GatherKind.Ore:
                            com.ootii.Messages.MessageDispatcher.SendMessage(this.gameObject, "ShowBallon", "Ore");
                            break;
                        case GatherKind.Herb:
                            com.ootii.Messages.MessageDispatcher.SendMessage(this.gameObject, "ShowBallon", "Herb");
                            break;
                        default:
                            // Any GatherKind other than the three handled here throws.
                            throw new ArgumentOutOfRangeException();
                    }
                    
                    return;
                }

                chest = other.GetComponent<GatherableChest>();
                com.ootii.Messages.MessageDispatcher.SendMessage(this.gameObject, "ShowBallon", "Vendor");
            }
        }

        void OnTriggerStay2D(Collider2D other)
        {
            if (!gathering.hasAuthority)
                return;

            if (other.CompareTag("Gatherable"))
            {
                canGather = true;
                // Unity's object test is false both for a null field and for a destroyed
                // component, so the references are fetched again after either case. A collider
                // without a NetworkIdentity is looked up as a chest instead.
                if (!Gatherable)
                {
                    Gatherable = other.gameObject.GetComponent<Gatherable>();
                    identity = other.GetComponent<NetworkIdentity>();
                    if (identity == null)
                    {
                        chest = other.gameObject.GetComponent<GatherableChest>();
                    }
                }
                
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (!gathering.hasAuthority)
                return;

            if (other.CompareTag("Gatherable"))
            {
                canGather = false;
                Gatherable = null;
                identity = null;
                chest = null;
                com.ootii.Messages.MessageDispatcher.SendMessage(this.gameObject, "HideBallon", "None");
            }
        }
    }
}
