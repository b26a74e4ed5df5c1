/*
 * Tracks which gather area the player's trigger child overlaps, keeping one previous area as a
 * fallback, and shows the matching balloon. Entering an object tagged Gatherable makes it current
 * and moves the old current area to previous. Leaving the current area restores the previous one
 * and shows its balloon, while leaving the previous area just forgets it. A LateUpdate stream
 * hides both balloons whenever the current area's object is inactive. Each handler acts only for
 * the locally owned Photon view.
 */
using DG.Tweening.Core.Easing;
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Dravirel.ReactiveGathering
{
    public class GatherInteractor : MonoBehaviour
    {
        public GatherArea previousArea;
        public GatherArea currentArea;
        private GatherBallonsProvider _provider;
        public GameObject gatherCheck;
        public Photon.Pun.PhotonView _photonView;

        private void Start() {     
             _photonView = Photon.Pun.PhotonView.Get(this);       
            GetGatherBallon();
            gatherCheck.OnTriggerEnter2DAsObservable()
                .Where(ob => ob.CompareTag("Gatherable"))
                .Subscribe(gather => {
                  if(!_photonView.IsMine) return;
                    // Only one earlier area is kept, so with three overlapping areas the first one
                    // entered is forgotten.
                    previousArea = currentArea;
                    currentArea = gather.GetComponent<GatherArea>();
                    if(currentArea.gatherType == GatherType.wood) 
                    {
                        _provider.wood.Show(this.transform);
                    }else
                    {
                        _provider.ore.Show(this.transform);
                    }
                });
            
            gatherCheck.OnTriggerExit2DAsObservable()
                .Where(ob => ob.CompareTag("Gatherable"))
                .Subscribe(gather =>
                {
                    if(!_photonView.IsMine) return;
                   var exitingArea = gather.GetComponent<GatherArea>();
                    if(currentArea == exitingArea)
                    {
                        _provider.ore.Hide();
                        _provider.wood.Hide();
                        // For example, entering A and then B leaves B current and A previous;
                        // leaving B makes A current again and shows A's balloon.
                        currentArea = previousArea;
                        previousArea = null;
                        if(currentArea != null)
                        {
                            if(currentArea.gatherType == GatherType.wood)
                            {
                                _provider.wood.Show(this.transform);
                            }else
                            {
                                _provider.ore.Show(this.transform);
                            }
                        }
                    }else 
                    {
                        if(previousArea == exitingArea) previousArea = null;
                        // Leaving an area that is not current hides both balloons only when no
                        // area is current.
                        if(currentArea == null)
                        {
                            _provider.ore.Hide();
                            _provider.wood.Hide();
                        }
                    }
                });

                this.LateUpdateAsObservable()
                        .Where(_ => currentArea != null)
                        .Where(_ => !currentArea.gameObject.activeSelf)
                        .Subscribe(_ => {
                            // Fires on every frame the current area stays inactive, hiding both
                            // balloons again each time.
                            if(!_photonView.IsMine) return;
                            _provider.ore.Hide();
                            _provider.wood.Hide();
                        });
        }
        private void GetGatherBallon()
        {
            _provider = GameObject.FindGameObjectWithTag("GatherBallonsProvider").GetComponent<GatherBallonsProvider>();
        }
    }
}
