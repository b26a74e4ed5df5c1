/*
 * Tracks, for the locally owned player, which city lot it stands on and which collectable farm
 * camp its sensor sees, and turns key presses into UI messages and server build requests. Update
 * runs only with authority and calls farm UI handling, camp detection and then collection each
 * frame, so collection always acts on the camp chosen in that same frame. The trigger callbacks
 * fill lot and isOnLot, which HandleFarmUI and other scripts read through the static Instance.
 * Build, repair, upgrade and demolish requests go through Mirror Commands that find the lot by id
 * in the server's list and call its Build or Demolish.
 */
using com.ootii.Messages;
using DG.Tweening;
using Mirror;
using MoreMountains.Tools;
using Dravirel.City;
using Dravirel.City.UI;
using Dravirel.Inventory;
using SensorToolkit;
using System;
using System.Linq;
using UnityEngine;
using static MoreMountains.InventoryEngine.Inventory;

namespace Dravirel.City
{
    public class LotDetector : NetworkBehaviour
    {
        /// <summary>
        /// Set in Start only on the object with authority, so other scripts reach the local
        /// player's detector; it stays null until that Start has run.
        /// </summary>
        public static LotDetector Instance;
        /// <summary>
        /// Lot currently stood on; set by OnTriggerStay2D and cleared by OnTriggerExit2D.
        /// </summary>
        public Lot lot = null;
        public bool isOnLot = false;
        /// <summary>
        /// Toggle state that decides whether E sends OpenFarmUI or CloseFarmUI.
        /// </summary>
        public bool isFarmUIOpen = false;
        /// <summary>
        /// Only the first entry of its detected objects is checked in DetectFarmCamp.
        /// </summary>
        public RangeSensor2D farmPlantSensor;
        /// <summary>
        /// Camp that E will harvest; null when nothing is detected or the first detected object
        /// cannot be collected.
        /// </summary>
        public FarmCamp currentFarmCamp = null;
        public Animator animator;


        public void Start()
        {
            // Copies of the player owned by other clients neither become Instance nor listen for
            // build requests.
            if (!hasAuthority) return;

            Instance = this;

            MessageDispatcher.AddListener("BuildOnLot", RequestBuild);
        }

        private void OnDestroy()
        {
            // Removal also runs on copies that never added the listener.
            MessageDispatcher.RemoveListener("BuildOnLot", RequestBuild);
        }

        private void Update()
        {
            if (!hasAuthority) return;

            HandleFarmUI();
            DetectFarmCamp();
            CollectFarmPlant();
        }

        private void HandleFarmUI()
        {
            // While standing on a farm lot the farm balloon is shown every frame; a lot that is
            // not a farm, or being off any lot, hides it. With isOnLot true but lot null, neither
            // message is sent.
            if (isOnLot)
            {
                if (lot != null)
                {
                    if (lot.IsFarm)
                    {
                        if (Input.GetKeyDown(KeyCode.Z))
                        {
                            // Z plants wheat directly and logs what Plant returns; G adds the
                            // fertilizer whose id is "wood" from Farm.Instance, and FirstOrDefault
                            // passes null when none matches.
                            Debug.Log(lot.Plant("wheat"));
                        }

                        if (Input.GetKeyDown(KeyCode.G))
                        {
                            lot.AddFertilizer(Farm.Instance.fertilizers.FirstOrDefault(f => f.id == "wood"));
                        }

                        MessageDispatcher.SendMessage(gameObject, "ShowBallon", "Farm");

                        // The same E press also reaches CollectFarmPlant in this frame when a camp
                        // is detected, so it can toggle the UI and start a harvest together.
                        if (Input.GetKeyDown(KeyCode.E))
                        {
                            if (!isFarmUIOpen)
                            {
                                isFarmUIOpen = true;
                                MessageDispatcher.SendMessage(gameObject, "OpenFarmUI", lot);
                            }
                            else
                            {
                                isFarmUIOpen = false;
                                MessageDispatcher.SendMessage(gameObject, "CloseFarmUI", lot);
                            }
                        }
                    }
                    else
                    {
                        MessageDispatcher.SendMessage(gameObject, "HideBallon", "Farm");
                    }
                }
            }
            else
            {
                MessageDispatcher.SendMessage(gameObject, "HideBallon", "Farm");
            }
        }

        /// <summary>
        /// Repair and Upgrade only forward the caller's lot id to the server.
        /// </summary>
        public void Repair(string id)
        {
            CmdRequestRepair(id);
        }

        public void Upgrade(BuildingType type, string id)
        {
            CmdRequestUpgrade(type, id);
        }

        /// <summary>
        /// Handles BuildOnLot from a CitySlot button: e.Data carries the BuildingType and e.Sender
        /// the slot whose items list is the cost. Furnace, Mill and Inn may exist only once in the
        /// city, checked against CityStates, and any refusal sends ErrorUI. For example, if the
        /// slot needs 5 of an item and Has returns 3, ErrorUI is sent and nothing is requested. The
        /// building goes on the lot currently stood on.
        /// </summary>
        private void RequestBuild(IMessage e)
        {
            BuildingType type = (BuildingType)e.Data;
            CitySlot slot = (CitySlot)e.Sender;

            if (type == BuildingType.Furnace)
            {
                if (HasAlreadyAFurnace())
                {
                    MessageDispatcher.SendMessage(this, "ErrorUI", true);
                    return;
                }
            }
            else if (type == BuildingType.Mill)
            {
                if (HasAlreadyAMill())
                {
                    MessageDispatcher.SendMessage(this, "ErrorUI", true);
                    return;
                }
            }
            else if (type == BuildingType.Inn)
            {
                if (HasAlreadyAInn())
                {
                    MessageDispatcher.SendMessage(this, "ErrorUI", true);
                    return;
                }
            }

            // An empty items list leaves this true, so that build needs no items.
            bool hasAllItems = true;
            slot.items.ForEach((i) =>
            {
                if (PlayerInventory.Instance.Has(i.item) < i.amount)
                {
                    hasAllItems = false;
                }
            });

            if (hasAllItems)
            {
                // Releases UI use, sends the command, then tells CityActionsUI to close its
                // building panel.
                MessageDispatcher.SendMessage(this, "UsingUI", false);
                CmdRequestBuild(type, lot.id);
                MessageDispatcher.SendMessage("CloseBuildingUI");
            }
            else
            {
                MessageDispatcher.SendMessage(this, "ErrorUI", true);
            }
        }

        /// <summary>
        /// True when any lot in the synced city state holds a furnace; on clients each call parses
        /// rawCityState afresh. The mill and inn checks below work the same way.
        /// </summary>
        public bool HasAlreadyAFurnace()
        {
            LotState lot = LotSpawnerManager.Instance.CityStates.lotStates.FirstOrDefault(l => l.IsFurnace);

            if (lot != null)
            {
                return true;
            }

            return false;
        }

        public bool HasAlreadyAMill()
        {
            LotState lot = LotSpawnerManager.Instance.CityStates.lotStates.FirstOrDefault(l => l.IsMill);

            if (lot != null)
            {
                return true;
            }

            return false;
        }

        public bool HasAlreadyAInn()
        {
            LotState lot = LotSpawnerManager.Instance.CityStates.lotStates.FirstOrDefault(l => l.IsInn);

            if (lot != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs on the server and builds only on an empty lot (BuildingType.None); unknown ids and
        /// occupied lots are ignored with no reply.
        /// </summary>
        [Command]
        void CmdRequestBuild(BuildingType type, string lotId)
        {
            Lot lot = LotSpawnerManager.Instance.instances.FirstOrDefault(l => l.id.Equals(lotId));

            if (lot != null)
            {
                if (lot.buildingType == BuildingType.None)
                {
                    lot.Build(type);
                }
            }
        }

        /// <summary>
        /// Demolishes whatever stands on the lot with the given id, when such a lot exists in the
        /// list.
        /// </summary>
        [Command]
        void CmdRequestDemolish(string lotId)
        {
            Lot lot = LotSpawnerManager.Instance.instances.FirstOrDefault(l => l.id.Equals(lotId));

            if (lot != null)
            {
                lot.Demolish();
            }
        }

        /// <summary>
        /// Unlike CmdRequestBuild, this calls Build with the given type whatever the lot already
        /// holds.
        /// </summary>
        [Command]
        void CmdRequestUpgrade(BuildingType type, string lotId)
        {
            Lot lot = LotSpawnerManager.Instance.instances.FirstOrDefault(l => l.id.Equals(lotId));

            if (lot != null)
            {
                lot.Build(type);
            }
        }

        /// <summary>
        /// Rebuilds the lot with its current building type; empty lots are skipped.
        /// </summary>
        [Command]
        void CmdRequestRepair(string lotId)
        {
            Lot lot = LotSpawnerManager.Instance.instances.FirstOrDefault(l => l.id.Equals(lotId));

            if (lot != null && lot.buildingType != BuildingType.None)
            {
                lot.Build(lot.buildingType);
            }
        }

        /// <summary>
        /// Only the first lot entered is kept: while lot is set, staying inside another lot's
        /// trigger does not replace it.
        /// </summary>
        private void OnTriggerStay2D(Collider2D other)
        {
            if (!hasAuthority) return; // client

            if (other.CompareTag("Lot"))
            {
                Lot currentLot = other.GetComponent<Lot>();

                if (currentLot != null && lot == null)
                {
                    lot = currentLot;
                    isOnLot = true;
                }
            }
        }

        /// <summary>
        /// Exiting any Lot-tagged collider clears the state, even if it is not the stored lot;
        /// OnTriggerStay2D sets it again on a later physics step if another lot is still
        /// overlapped.
        /// </summary>
        private void OnTriggerExit2D(Collider2D other)
        {
            if (!hasAuthority) return; // client

            if (other.CompareTag("Lot"))
            {
                if (lot != null)
                {
                    lot = null;
                    isOnLot = false;
                }
            }
        }

        /// <summary>
        /// Recomputes currentFarmCamp every frame from the sensor's first detected object. The camp
        /// is kept only when that object has a FarmCamp whose CanCollect is true, and every other
        /// case clears it. The FarmPlant balloon then follows the result.
        /// </summary>
        public void DetectFarmCamp()
        {
            var objects = farmPlantSensor.DetectedObjects;

            if (objects.Count > 0)
            {
                GameObject closestObject = objects[0];

                if (closestObject != null)
                {
                    FarmCamp camp = closestObject.GetComponent<FarmCamp>();
                    if (camp != null)
                    {
                        if (camp.CanCollect)
                        {
                            currentFarmCamp = camp;
                        }
                        else
                        {
                            currentFarmCamp = null;
                        }
                    }
                    else
                    {
                        currentFarmCamp = null;
                    }
                }
                else
                {
                    currentFarmCamp = null;
                }
            }
            else
            {
                currentFarmCamp = null;
            }

            if (currentFarmCamp != null)
            {
                MessageDispatcher.SendMessage(gameObject, "ShowBallon", "FarmPlant");
            } else
            {
                MessageDispatcher.SendMessage(gameObject, "HideBallon", "FarmPlant");
            }
        }

        /// <summary>
        /// E starts the CraftHit animation, collects through Hit after 0.15 s and resets the
        /// animation after 0.25 s. Hit checks currentFarmCamp again, because it can change or clear
        /// during the delay.
        /// </summary>
        public void CollectFarmPlant()
        {
            if (currentFarmCamp != null)
            {
                if (Input.GetKeyDown(KeyCode.E))
                {
                    animator.SetBool("CraftHit", true);
                    Invoke("Hit", .15f);
                    Invoke("DisableAnimation", .25f);
                }
            }
        }

        void Hit()
        {
            if (currentFarmCamp != null)
            {
                currentFarmCamp.Collect();
            }
        }

        void DisableAnimation()
        {
            animator.SetBool("CraftHit", false);
        }
    }
}
