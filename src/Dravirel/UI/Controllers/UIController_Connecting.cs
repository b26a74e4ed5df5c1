/*
 * Waits in a coroutine for the Stats singleton to appear, adding up frame time as it goes. If
 * connectionTryTime seconds pass first, it shows and focuses the disconnect object; otherwise it
 * deactivates its own object one second after Stats appears.
 */
using System.Collections.Generic;
using MEC;
using Dravirel.RPG;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    using Time = UnityEngine.Time;
    public class UIController_Connecting : MonoBehaviour
    {
        #region Properties
        public float connectionTryTime = 60f;
        public GameObject disconnect;

        #endregion
        #region Lifecycle
        private void Start()
        {
            Timing.RunCoroutine(Load());
        }
        #endregion
        #region Methods
        private IEnumerator<float> Load()
        {
            var counter = 0f;
            
            // Stats.Instance is checked once per frame; at 60 fps the default 60 seconds allow
            // roughly 3600 checks.
            while (Stats.Instance == null)
            {
                counter += Time.deltaTime;
                if (counter >= connectionTryTime)
                {
                    TimeOut();
                    yield break;
                }

                yield return 0f;
            }
            
            // Invoke takes the method name as a string, so nameof keeps it tied to Disable.
            Invoke(nameof(Disable), 1f);
        }

        private void TimeOut()
        {
            disconnect.SetActive(true);
            EventSystem.current.SetSelectedGameObject(disconnect);
        }
        
        private void Disable()
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
