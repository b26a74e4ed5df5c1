/*
 * Picks the current interaction target for the locally controlled player and acts on it through
 * the Interaction button. Each frame, InputDetection first updates a hold timer. The target then
 * becomes the first ready farm slot among sensed objects, or else the nearest object, and a
 * balloon is shown for its tag. Farm slots are planted or collected on a press. Buildings open the
 * construct menu or yield an item on a short tap, and are destroyed after a two-second hold. Hold
 * progress drives the construct UI's fill bar.
 */
using com.ootii.Messages;
using Mirror;
using Dravirel.Buildings;
using Dravirel.Network;
using Dravirel.Singletons;
using Dravirel.UI.Controllers;
using Dravirel.UI.Navigation;
using Rewired;
using SensorToolkit;
using UnityEngine;

namespace Dravirel.Sensors
{
    public class InteractionDetector : NetworkBehaviour
    {
        public static InteractionDetector Instance;
        public Sensor sensor;
        public GameObject target;
        Player _player;
        private float holding = 0f;
        private bool pressing = false;

        private void Start()
        {
            if (hasAuthority)
            {
                // Set only on the copy with authority, so it points at the local player's
                // detector.
                Instance = this;
            }

            _player = ReInput.players.GetPlayer(0);
        }

        void Update()
        {
            if (!hasAuthority)
            {
                return;
            }

            // Citizens react to the press before the target is rescanned, so this uses the
            // previous frame's target.
            if (_player.GetButtonDown("Interaction"))
            {
                if (target != null)
                {
                    var citzen = target.GetComponent<Citzen>();
                    if (citzen != null)
                    {
                        citzen.CmdRecover();
                    }
                }
            }

            InputDetection();

            // With nothing sensed, the previous target's balloon is hidden and both the target and
            // the construct selection are cleared.
            if (sensor.DetectedObjects.Count == 0)
            {
                if (target != null)
                {
                    MessageDispatcher.SendMessage(gameObject, "HideBallon", target.tag, 0);
                }

                target = null;
                UIController_Construct.Instance.current = null;
                return;
            }

            var dist = float.PositiveInfinity;

            // A ready farm slot wins at once and ends the scan, even if a nearer object was
            // already picked; otherwise the smallest distance wins.
            foreach (var d in sensor.DetectedObjects)
            {
                var slot = d.GetComponent<FarmSlot>();

                if (slot != null && slot.IsReady)
                {
                    target = d;
                    break;
                }

                var localDist = Vector3.Distance(d.transform.position, transform.position);

                if (dist > localDist)
                {
                    dist = localDist;
                    target = d;
                }

            }

            var building = target.GetComponent<BuildingContainer>();

            // Crystal buildings return early: no balloon, no farm or construct handling, and the
            // fill bar keeps its old value.
            if (building != null)
            {
                if (building.isCrystal)
                {
                    return;
                }
            }

            MessageDispatcher.SendMessage(gameObject, "ShowBallon", target.tag, 0);

            var block = target.GetComponent<FarmSlot>();

            if (block != null)
            {
                // A press on an empty slot opens the farm menu unless a menu is already open, and
                // selects the slot either way. A press on a ready slot collects it.
                if (_player.GetButtonDown("Interaction"))
                {
                    if (block.isEmpty)
                    {
                        if (!GameMenusController.Instance.uiIsOpen)
                        {
                            GameMenusController.Instance.Enable("farm");
                        }

                        UIController_Farm.Instance.current = block;
                    }
                    else if (block.IsReady)
                    {
                        block.Collect();
                    }
                }
            }

            building = target.GetComponent<BuildingContainer>();

            if (building != null && !building.token.Equals("crystal"))
            {
                UIController_Construct.Instance.current = building;

                // A tap is caught on the release frame, when pressing is already false but holding
                // still has the held time. For example, holding for 0.5 s and releasing leaves
                // holding at 0.5 with pressing false, so this branch runs; the next frame resets
                // holding to 0.
                if (holding > 0 && holding < 2 && !pressing)
                {
                    if (building.token.Equals(string.Empty))
                    {
                        if (!GameMenusController.Instance.uiIsOpen)
                        {
                            GameMenusController.Instance.Enable("construct");
                        }
                    }
                    else
                    {
                        if (building.currentBuilding is Extractor extractor)
                        {
                            extractor.GetItem();
                            holding = 0;
                        }
                    }
                }
                else if (holding >= 2 && pressing)
                {
                    // Reached while the button is still down after two seconds, and Destruct is
                    // called on every such frame.
                    building.Destruct();
                }
            }
            else
            {
                UIController_Construct.Instance.current = null;
            }

            // Progress toward the two-second hold; holding for 1 s gives a fill of 0.5.
            UIController_Construct.Instance.fill.fillAmount = holding / 2f;
        }

        public void InputDetection()
        {
            // While a menu is open, both the timer and the pressing flag stay unchanged.
            if (GameMenusController.Instance.uiIsOpen)
            {
                return;
            }

            if (!pressing)
            {
                // Holding resets only at the start of a frame in which the button was not already
                // down, so the released time stays readable for one more Update.
                holding = 0;
            }

            if (_player.GetButton("Interaction"))
            {
                holding += UnityEngine.Time.deltaTime;
                pressing = true;

            }
            else if (_player.GetButtonUp("Interaction"))
            {
                pressing = false;
            }
        }
    }
}
