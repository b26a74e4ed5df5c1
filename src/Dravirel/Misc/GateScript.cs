/*
 * A networked gate shows one of three door objects according to its synced GateType and opens or
 * closes through a PlayMaker FSM. LoadState restores the type and door health from the saved world
 * whose seed matches networkWorld.seed. The server resets the type to None once the current door
 * unit's currentHp drops below 1, and because the type is a SyncVar, every peer's Update then
 * hides all the doors. Interact chooses Open or Close from the FSM state. Open and Close send the
 * FSM event, raise a ClientRpc that fires the UnityEvents on clients, and set the door unit's
 * isActive.
 */
using Mirror;
using UnityEngine;
using UnityEngine.Events;
using Dravirel.DefinitiveNetwork;
using Dravirel.Game;
using Dravirel.Save;
using System.Linq;

namespace Dravirel.Misc
{
    public class GateScript : NetworkBehaviour
    {
        public NetworkWorld networkWorld;

        public int gateIndex;

        public UnityEvent OnOpen;
        public UnityEvent OnClose;

        public PlayMakerFSM _fsm;

        /// <summary>
        /// As a SyncVar, a value set on the server is sent to clients, which drives the door switch
        /// in their Update.
        /// </summary>
        [SyncVar]
        public GateType type;
        public GateType Networktype { get => type; set => type = value; } // Mirror weaver property (no hook)

        public GameObject WoodDoor;
        public GameObject IronDoor;
        public GameObject GoldDoor;

        public Unit current;

        // Start is called before the first frame update
        public void Start()
        {
            _fsm = GetComponent<PlayMakerFSM>();
        }

        public void LoadState()
        {
            // Picks the first saved world that is not null and whose seed equals
            // networkWorld.seed. If there is no match, the gate is left unchanged.
            Save.World world = PersistenceManager.GetWorldList().ToList().Where(w => {
                return w != null && w.seed == networkWorld.seed;
            }).ToList().FirstOrDefault();

            if(world != null && world.gates != null)
            {
                // gateIndex must lie within the saved gates list.
                GateState gateState = world.gates[gateIndex];

                if(gateState != null)
                {
                    type = gateState.type;

                    // Get unit
                    switch(type)
                    {
                        default: break;
                        case GateType.Gold:
                            current = GoldDoor.GetComponent<Unit>();
                            break;
                        case GateType.Iron:
                            current = IronDoor.GetComponent<Unit>();
                            break;
                        case GateType.Wood:
                            current = WoodDoor.GetComponent<Unit>();
                            break;
                    }

                    if(current != null && type != GateType.None)
                    {
                        // The saved hp goes to hp, and the saved currentHp goes to
                        // currentGatheringPower.
                        current.hp = gateState.hp;
                        current.currentGatheringPower = gateState.currentHp;
                    }
                }
            }
        }

        // Update is called once per frame
        public void Update()
        {
            // Activate gates based on type
            switch(type)
            {
                // An unlisted type leaves the doors as they were. The listed cases reassert
                // visibility every frame.
                default:
                    break;
                case GateType.Gold:
                    GoldDoor.SetActive(true);
                    IronDoor.SetActive(false);
                    WoodDoor.SetActive(false);
                    break;
                case GateType.Iron:
                    IronDoor.SetActive(true);
                    WoodDoor.SetActive(false);
                    GoldDoor.SetActive(false);
                    break;
                case GateType.Wood:
                    WoodDoor.SetActive(true);
                    IronDoor.SetActive(false);
                    GoldDoor.SetActive(false);
                    break;
                case GateType.None:
                    WoodDoor.SetActive(false);
                    IronDoor.SetActive(false);
                    GoldDoor.SetActive(false);
                    break;
            }


            if(isServer)
            {
                // A unit with currentHp 0.5 counts as destroyed here, because the test is below 1,
                // not at or below 0.
                if(current != null && current.currentHp < 1)
                {
                    current = null;
                    type = GateType.None;
                }
            }
        }

        // Open and close gate
        public void Interact()
        {
            if(type == GateType.None)
                return;

            // FSM states other than GROUND and TOP make Interact do nothing.
            string currentstate = _fsm.ActiveStateName;

            if(currentstate.Equals("GROUND"))
            {
                Open();

                return;
            }

            if(currentstate.Equals("TOP"))
            {
                Close();
            }
        }

        // Open gate
        public void Open()
        {
            if(type == GateType.None)
                return;
            
            if(_fsm.ActiveStateName.Equals("GROUND"))
            {
                _fsm.SendEvent("OnUp");
                RpcOpen();
            }
            
            // This line runs whatever the FSM state was, and it needs current to be set whenever
            // type is not None. An open gate deactivates its door unit.
            current.GetComponent<Unit>().isActive = false;
        }

        // Close gate
        public void Close()
        {   
            if(type == GateType.None)
                return;

            if(_fsm.ActiveStateName.Equals("TOP"))
            {
                _fsm.SendEvent("OnDown");
                RpcClose();
            }
            
            // Closing turns the door unit active again, which mirrors what Open does.
            current.GetComponent<Unit>().isActive = true;
        }

        /// <summary>
        /// Invoked on the server, it runs on the clients, so the OnOpen listeners fire there.
        /// </summary>
        [ClientRpc]
        public void RpcOpen()
        {
            OnOpen?.Invoke();
        }

        [ClientRpc]
        public void RpcClose()
        {
            OnClose?.Invoke();
        }
    }

}
