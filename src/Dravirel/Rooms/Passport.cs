/*
 * Moves the locally owned player between rooms through a handshake that the server checks. A
 * portal trigger or a call to RequestTravel sets traveling, fades the screen in and sends
 * CmdSendTravelRequest. The server validates the room and spawn point, marks the room loaded,
 * despawns rooms and answers with RpcTravelResult. On the owning client, success teleports the
 * player after a delay, freezes the character and stops the camera; EndTravel then applies room
 * settings, re-confines the camera, unfreezes, clears traveling and fades out. Failure only clears
 * traveling and fades out, and until one of these ends is reached traveling blocks further portal
 * use.
 */
using System.Collections; 
using UnityEngine;
using Mirror;
using MoreMountains.CorgiEngine;
using Rewired;
using com.ootii.Messages;
using MoreMountains.Tools;
using Cinemachine;
using Dravirel.RPG;
using Dravirel.Corruption;
using Dravirel.Managers;
using Dravirel.Events;
using Dravirel.MONGeneral;

namespace Dravirel.Rooms
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class Passport : NetworkBehaviour
    {
        /// <summary>
        /// Set only on the instance this client has authority over, so it refers to the local
        /// player's passport.
        /// </summary>
        public static Passport Instance;
      
        /// <summary>
        /// True from the start of a travel request until EndTravel or a failed server reply; while
        /// it is true, portal triggers are ignored.
        /// </summary>
        public bool traveling = false;
        /// <summary>
        /// Id of the last Room-tagged trigger overlapped, updated on every copy of the player
        /// whether or not it has authority.
        /// </summary>
        public string whereIam = "city";
        public float timeTraveling = 2;
        public float fadeInTime = 0.25f;

        public float fadeOutTime = 1.5f;
        /// <summary>
        /// Delay in seconds before the PlayerTraveling message is dispatched after a successful
        /// reply.
        /// </summary>
        public float moveDelay = 0.2f;

        Character _character;
        
        private Player _input;
        private bool _pressInteractionThisFrame;
        /// <summary>
        /// Kept so that a new city-portal move can stop the previous one before it starts.
        /// </summary>
        private Coroutine _moveToPortal;
        private void Start()
        {
            if(hasAuthority)
            {
                Instance = this;
                MON.playerPassport = this;
            }
         
            // Input is read from Rewired player 0 on every instance, not only the owned one.
            _input = ReInput.players.GetPlayer(0);
            _character = GetComponent<Character>();
        }

        private void Update()
        {
            // Sampled each Update so that OnTriggerStay2D, which runs on the physics step, can
            // test whether the button went down this frame.
            _pressInteractionThisFrame = _input.GetButtonDown("Interaction");
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            // Runs before the authority check, so every copy of the player keeps whereIam current.
            SetWhereIam(other.gameObject);

            if (!hasAuthority)
            {
                return;
            }
            
            // Casting, stun and an ongoing travel each block portal use; these checks read the
            // shared Character instance, not this object's own component.
            if (Character.Instance.casting)
            {
                return;
            }

            if (Character.Instance.stunned)
            {
                return;
            }
            
            if (traveling)
            {
                return;
            }

            Portal portal = other.gameObject.GetComponent<Portal>();
            if (portal != null)
            {
                if (portal.locked)
                {
                    return;
                }
                
                // For such portals, standing inside the trigger does nothing until the Interaction
                // button goes down while the overlap continues.
                if (portal.needToPressE)
                {
                    if (!_pressInteractionThisFrame)
                    {
                        return;
                    }
                }

                if (Swift.Instance.Paralyzed)
                {
                    return;
                }
                
                if (portal.sfx != null)
                {
                    GlobalSoundPlayer.Instance.Play(portal.sfx);
                }

                // City portals also move the player to the NetworkPortal position after a stunned
                // wait, alongside the travel request.
                if (portal.isCityPortal)
                {
                    if (NetworkPortal.Instance != null)
                    {
                        if (_moveToPortal != null) StopCoroutine(_moveToPortal);
                        _moveToPortal = StartCoroutine(MoveToPortal(NetworkPortal.Instance.transform.position));
                    }
                }
                
                // Set before the command is sent so that later physics steps inside the same
                // trigger cannot send a second request.
                traveling = true;
                MMFadeInEvent.Trigger(fadeInTime, new MMTweenType(MMTween.MMTweenCurve.EaseInCubic), 24, true, default(Vector3));
                CmdSendTravelRequest(portal.whereItGoes, portal.from);
            }
        }

        /// <summary>
        /// Adds a stun with 1.8, waits 1.3 seconds, places the transform at the given position and
        /// then calls RemoveStun.
        /// </summary>
        public IEnumerator MoveToPortal(Vector3 portalPosition)
        {
            Dravirel.RPG.Swift.Instance.AddStun(1.8f);
            
            yield return new WaitForSeconds(1.3f);
            transform.position = portalPosition;
            
            Dravirel.RPG.Swift.Instance.RemoveStun();
        }
      

        /// <summary>
        /// Only triggers tagged Room that carry a RoomData change whereIam; any other trigger
        /// leaves it unchanged.
        /// </summary>
        public void SetWhereIam(GameObject trigger)
        {
            if (!trigger.CompareTag("Room"))
            {
                return;
            }
            
            RoomData room = trigger.GetComponent<RoomData>();
            if (room != null)
            {
                whereIam = room.id;
            }
        }
        
        /// <summary>
        /// Starts travel without a portal, using an almost instant fade and announcing
        /// PlayerStartTravel first; from defaults to "none", the same default Portal uses.
        /// </summary>
        public void RequestTravel(string where, string from = "none")
        {
            traveling = true;
            MMFadeInEvent.Trigger(0.0001f, new MMTweenType(MMTween.MMTweenCurve.LinearTween), 24, true, default(Vector3));
            MessageDispatcher.SendMessage(gameObject, "PlayerStartTravel", new TravelData(from, where, gameObject), 0f);
            
            CmdSendTravelRequest(where, from);
        }
        
        [Command]
        void CmdSendTravelRequest(string where, string from)
        {
            // Runs on the server. Travel succeeds only if both the room and a spawn point for this
            // origin are found; if either is missing, a failure reply is sent.
            var room = MON.roomManager.FindRoomById(where);

            if(room != null)
            {
                var spawn = MON.roomManager.FindRoomByIdAndReturnSpawnPoint(where, from);

                if (spawn != null)
                {
                    // The server loads and despawns with true here, and remote clients repeat the
                    // same steps with false in RpcTravelResult.
                    MON.roomManager.SetRoomAsLoaded(room, true);
                    MON.roomDespawner.DespawnRooms(where, true);
                    
                    RpcTravelResult(true, where, from);
                    return;
                }
            }
            
            RpcTravelResult(false, where, from);
        }
        
        [ClientRpc]
        void RpcTravelResult(bool status, string where, string from)
        {
            // Every client receives the reply, but only the owning client acts on it.
            if (hasAuthority)
            {
                if (status)
                {
                    // The room and spawn point are looked up again on this client because the
                    // reply carries only the ids.
                    var room = MON.roomManager.FindRoomById(where);
                    if (room != null)
                    {
                        var spawn = MON.roomManager.FindRoomByIdAndReturnSpawnPoint(where, from);
                        if (spawn != null)
                        {
                            // A host already ran these steps inside the command, so only remote
                            // clients repeat them here, in the opposite order.
                            if (!isServer)
                            {
                                MON.roomDespawner.DespawnRooms(where, false);
                                MON.roomManager.SetRoomAsLoaded(room, false);
                            }

                            MessageDispatcher.SendMessage(gameObject, "PlayerTraveling", new TravelData(from, where, gameObject), moveDelay);
                            StartCoroutine(TeleportTo(spawn.transform, from, where));

                            // Hide/unhide certain particle effects in this current world you're moving to
                            EventDirector.Instance.rain.particle.hideInRoom = room.hideRain;
                            
                            // The black hole curse is removed for any destination other than the
                            // room ids co1 through co5.
                            if (where != "co1" && where != "co2" && where != "co3" && where != "co4" && where != "co5")
                                CorruptionManager.Instance.RemoveBlackHoleCurse();
                        }
                    }
                }
                else
                {
                    // On failure no teleport runs, so clearing the flag and fading out here is
                    // what lets the player use portals again.
                    traveling = false;
                    MMFadeOutEvent.Trigger(fadeOutTime, new MMTweenType(MMTween.MMTweenCurve.EaseInCubic), 24, true, default(Vector3));
                }
            }
        }

        /// <summary>
        /// Waits 0.2 seconds and takes the spawn point's x and y while keeping the player's own z;
        /// it then freezes the character and stops camera follow before EndTravel runs.
        /// </summary>
        IEnumerator TeleportTo(Transform spawnPoint, string from, string where)
        {
            yield return new WaitForSeconds(0.2f);
            gameObject.transform.position = new Vector3(spawnPoint.transform.position.x, spawnPoint.transform.position.y, transform.position.z);
            
            _character.Freeze();
            
            MMCameraEvent.Trigger(MMCameraEventTypes.StopFollowing);
            StartCoroutine(EndTravel(from, where));
        }
        
        IEnumerator EndTravel(string from, string where)
        {
            // A second 0.2 second wait, so the camera resumes about 0.4 seconds after the reply
            // arrives.
            yield return new WaitForSeconds(0.2f);
            // Any exception from the room's sky and biome settings is swallowed, so the confiner,
            // unfreeze and fade below still run.
            try
            {
                RoomData room  = MON.roomManager.FindRoomById(where);
                
                if (room != null)
                {
                  
                    if (room.hideCelestialBodies)
                    {
                        SunMoon.Instance.HideCelestialBodies();
                    }
                    else 
                    {
                        SunMoon.Instance.ShowCelestialBodies();
                    }
                        
                   
                    // Update Spawn Data for weather etc
                    BiomeGPS.Instance.data = room.spawnData;
                }
                
            }
            catch (System.Exception)
            {
            }
            
            // The confiner is replaced before StartFollowing, so the camera resumes following with
            // the new room's bounds already in place.
            UpdateConfiner(where);
            MMCameraEvent.Trigger(MMCameraEventTypes.StartFollowing);
            _character.UnFreeze();
            traveling = false;
            
            MMFadeOutEvent.Trigger(fadeOutTime, new MMTweenType(MMTween.MMTweenCurve.EaseInCubic), 24, true, default(Vector3));
            try
            {
                // A failure while sending the save message is only logged, so PlayerEndTravel is
                // still dispatched.
                MessageDispatcher.SendMessage("SaveNoyah");
             
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }
            // Dispatched with a 0.5 second delay after the fade-out begins.
            MessageDispatcher.SendMessage(gameObject, "PlayerEndTravel", new TravelData(from, where, gameObject), 0.5f);
          
        }
        
        /// <summary>
        /// Replaces the camera confiner with a new 2D confiner bounded by the room's
        /// CompositeCollider2D; if the room or the collider is missing, the old confiner stays.
        /// </summary>
        public void UpdateConfiner(string where)
        {
            // Set confiner on camera.
            RoomData room  = MON.roomManager.FindRoomById(where);
            if (room != null)
            {
                var shape = room.GetComponent<CompositeCollider2D>();
                if (shape != null)
                {
                    // The old component is destroyed and a fresh one added, instead of changing
                    // the shape on the existing confiner.
                    Destroy(ConfinerManager.Instance._confiner);
                    ConfinerManager.Instance._confiner = ConfinerManager.Instance.gameObject.AddComponent<CinemachineConfiner>();
                    ConfinerManager.Instance._confiner.m_ConfineMode = CinemachineConfiner.Mode.Confine2D;
                    ConfinerManager.Instance._confiner.m_BoundingShape2D = shape;
                   
                }
            }
        }
    }
}
