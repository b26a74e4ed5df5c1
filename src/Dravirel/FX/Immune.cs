/*
 * Shows immunity by flashing the sprite between a flash material and its original one, and by
 * switching layers through LayerChanger. The server calls StartImmune or StopImmune, which
 * broadcast RpcStart or RpcEnd. Remote clients change the layer there and then re-enter the same
 * method, where isServer is false, so only the flag and the flash loop run. Start must have run
 * first, because it caches the renderer, the material and the layer changer.
 */
using System.Collections;
using TordeVel.Physics2d;
using Mirror;
using UnityEngine;

namespace Dravirel.FX {
    public class Immune : NetworkBehaviour {
        public Material flashMaterial;
        public float flashTimes = 5.0f;
        public float timeToFlash = 0.1f;
        public float timeToDefaultMaterial = 0.1f;
        public float flashDelay = 0.08f;

        private Material defaultMaterial;

        private SpriteRenderer spriteRenderer;

        private bool _active;

        private LayerChanger _layerChanger;
        private Coroutine _flasher;

        public void Start() {
            spriteRenderer = GetComponent<SpriteRenderer>();
            // This cached material is what the flash loop and StopImmune put back.
            defaultMaterial = spriteRenderer.material;
            _layerChanger = GetComponent<LayerChanger>();
        }

        public void StartImmune() {
            if (isServer) {
                RpcStart();
                if (hasAuthority) {
                    _layerChanger.ChangeLayer();
                }
            }

            _active = true;

            _flasher = StartCoroutine(FlasherCoroutine());
        }

        public void StopImmune() {
            if (isServer) {
                RpcEnd();
                if (hasAuthority) {
                    _layerChanger.SetToDefaultLayer();
                }
            }

            _active = false;
            // The running flash loop is stopped, so a quick restart cannot leave two loops.
            if (_flasher != null) StopCoroutine(_flasher);
            spriteRenderer.material = defaultMaterial;
        }

        IEnumerator FlasherCoroutine() {
            // With the default values, the first flash starts 0.08 s after the call. The sprite
            // then alternates 0.1 s flash and 0.1 s default for as long as _active stays true.
            yield return new WaitForSeconds(flashDelay);
            while (_active == true) {
                spriteRenderer.material = flashMaterial;
                yield return new WaitForSeconds(timeToDefaultMaterial);
                spriteRenderer.material = defaultMaterial;
                yield return new WaitForSeconds(timeToFlash);
            }
        }

        [ClientRpc]
        public void RpcStart() {
            // On a host the RPC also arrives on the server, which has already run StartImmune, so
            // it returns here to avoid a second run.
            if (isServer) {
                return;
            }

            _layerChanger.ChangeLayer();

            StartImmune();
        }

        [ClientRpc]
        public void RpcEnd() {
            if (isServer) {
                return;
            }

            _layerChanger.SetToDefaultLayer();

            StopImmune();
        }
    }
}
