/*
 * Light-switching hooks: SetNewLight has no body, and LerpLights only yields one frame per
 * LightConfig entry.
 */
using UnityEngine;

namespace Dravirel.FX {
    public class LightsManager : MonoBehaviour {
        void SetNewLight(LightConfig[] configs) {

        }

        System.Collections.IEnumerator LerpLights(LightConfig[] config) {
            for (int i = 0; i < config.Length; i++) {
                yield return null;
            }
        }
    }
}
