/*
 * Turns the interaction button into gathering hits on the player's current area, and drives the
 * hit animation and the prompt balloon, acting only for the locally owned Photon view. Start wires
 * four reactive streams. The first enables gathering while the interactor has an area. The second
 * fires a hit when the button is pressed and the cooldown and area checks pass. Two LateUpdate
 * streams then end the animation after gatherRate seconds and reshow the hidden balloon after
 * twice that. HideBallons remembers which balloon was visible so that it can be shown again.
 */
using UnityEngine;
using Rewired;
using System;
using UniRx;
using UniRx.Triggers;

namespace Dravirel.ReactiveGathering
{
    public class GatherController : MonoBehaviour
    {
        private GatherInteractor _gatherInteractor;

        [Header("General")]
        public float gatherRate = 0.25f;
        public bool canGather;
        /// <summary>
        /// Starts at the default value, earlier than any timestamp, so the first press always
        /// passes the cooldown check.
        /// </summary>
        private DateTimeOffset _lastGather;
        private Animator _animator;
        public bool isGathering;
        private GatherBallonsProvider _provider;
        private GatherBallon currentBallon;
        private GatherArea _cachedArea;
        private Photon.Pun.PhotonView _photonView;
        private Player _player;

        private void Awake()
        {
            _player = ReInput.players.GetPlayer(0);
            _gatherInteractor = GetComponent<GatherInteractor>();
            _animator = GetComponent<Animator>();
        }

        private void Start() {
            _photonView = Photon.Pun.PhotonView.Get(this);
            GetGatherBallon();

            // ObserveEveryValueChanged polls currentArea every frame, so canGather follows
            // entering and leaving areas.
            _gatherInteractor.ObserveEveryValueChanged(a => a.currentArea)
                .Subscribe(area => {
                    if(!_photonView.IsMine) return;
                    if(area != null) {
                        canGather = true;
                    }else {
                        canGather = false;
                    }
                });
                
            this.UpdateAsObservable()
                .Where(_ => _player.GetButtonDown("Interaction"))
                .Where(_ => canGather)
                .Timestamp()
                .Where(time => time.Timestamp > _lastGather.AddSeconds(gatherRate))
                .Where(_ => _gatherInteractor.currentArea != null)
                .Where(_ => _gatherInteractor.currentArea.gameObject.activeSelf)
                .Where(_ => !_gatherInteractor.currentArea.gatherable.destructed)
                .Subscribe(time => {
                    if(!_photonView.IsMine) return;
                    HideBallons();
                    isGathering = true;
                    _animator.SetBool("CraftHit", true);
                    _lastGather = time.Timestamp;
                    _cachedArea = _gatherInteractor.currentArea;
                    var direction = 1;
                    
                    // Direction is -1 when the player stands to the right of the area and 1
                    // otherwise, including equal x. Hit passes it on to onHit listeners and to
                    // other clients.
                    if(this.transform.position.x > _cachedArea.transform.position.x)
                    {
                        direction = -1;
                    }else 
                    {
                        direction = 1;
                    }

                    // Every accepted press deals a fixed 10 damage, so an object with the default
                    // hp of 100 takes ten hits.
                    _cachedArea.gatherable.Hit(10, direction);
                });

            // Clears isGathering and the CraftHit flag once gatherRate seconds have passed since
            // the last accepted hit.
            this.LateUpdateAsObservable()
                .Where(_ => isGathering)
                .Timestamp()
                .Where(time => time.Timestamp > _lastGather.AddSeconds(gatherRate))
                .Subscribe(time => {
                    if(!_photonView.IsMine) return;
                    isGathering = false;
                    _animator.SetBool("CraftHit", false);
                });

            this.LateUpdateAsObservable()
                .Where(_ => !isGathering)
                .Timestamp()
                .Where(time => time.Timestamp > _lastGather.AddSeconds(gatherRate * 2))
                .Subscribe(_ => {
                    if(!_photonView.IsMine) return; 
                    // Reshows the remembered balloon only when it is hidden, gathering is still
                    // possible, and the player is still in the area last hit. If that area's
                    // object has been deactivated, both balloons are hidden instead.
                    if(!isGathering && currentBallon != null)
                    {
                        if(!currentBallon.showing)
                        {
                            if(canGather)
                            {
                                if(_gatherInteractor.currentArea == _cachedArea)
                                {
                                    if(_gatherInteractor.currentArea.gameObject.activeSelf)
                                    {
                                        currentBallon.Show(this.transform);
                                    }else
                                    {
                                        _provider.ore.Hide();
                                        _provider.wood.Hide();
                                    }
                                }
                            }
                        }
                    }
                });
        }
        private void GetGatherBallon()
        {
           _provider = GameObject.FindGameObjectWithTag("GatherBallonsProvider").GetComponent<GatherBallonsProvider>();
        }

        private void HideBallons()
        {
            if(!_photonView.IsMine) return;
            // Only one balloon is remembered. Wood is checked first, so if both are showing, ore
            // stays visible.
            if(_provider.wood.showing)
            {
                currentBallon = _provider.wood;
                _provider.wood.Hide();
            }else if(_provider.ore.showing)
            {
                currentBallon = _provider.ore;
                _provider.ore.Hide();
            }
        }
    }
}
