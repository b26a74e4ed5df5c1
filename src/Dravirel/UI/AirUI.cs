/*
 * Shows an air meter that is driven entirely by MessageDispatcher messages. "AirUIStartFollowing"
 * hands over the Transform to track, refills the meter and hides it. "AirUIEnterLiquid" and
 * "AirUIExitLiquid" show and hide it, and "AirUIValue" sets how full it is. Once following is set,
 * LateUpdate keeps the meter on that pivot.
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI
{
    public class AirUI : MonoBehaviour
    {
        public Image main;
        public bool following;
        public Transform pivot;
        private Transform _transform;

        void Start()
        {
            _transform = transform;

            // Listeners are added here and removed in OnDestroy, so they stay registered while the
            // object is hidden.
            MessageDispatcher.AddListener("AirUIStartFollowing", OnStartFollowing);
            MessageDispatcher.AddListener("AirUIEnterLiquid", Show);
            MessageDispatcher.AddListener("AirUIExitLiquid", Hide);
            MessageDispatcher.AddListener("AirUIValue", SetAirValue);

        }

        void OnDestroy()
        {
            MessageDispatcher.RemoveListener("AirUIStartFollowing", OnStartFollowing);
            MessageDispatcher.RemoveListener("AirUIEnterLiquid", Show);
            MessageDispatcher.RemoveListener("AirUIExitLiquid", Hide);
            MessageDispatcher.RemoveListener("AirUIValue", SetAirValue);
        }

        void SetAirValue(com.ootii.Messages.IMessage message)
        {
            // Data must be a boxed float, because unboxing to float fails for any other boxed
            // type. A value of 50 gives a fill of 0.5, and 100 gives a full meter.
            main.fillAmount = (float)message.Data / 100;
        }

        void Hide(com.ootii.Messages.IMessage message)
        {
            this.gameObject.SetActive(false);
        }

        void Show(com.ootii.Messages.IMessage message)
        {
            this.gameObject.SetActive(true);
        }

        void OnStartFollowing(com.ootii.Messages.IMessage message)
        {
            pivot = (Transform)message.Data;
            following = true;

            // The meter starts full and stays hidden until the next "AirUIEnterLiquid" message
            // shows it.
            main.fillAmount = 1;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// LateUpdate runs after every Update, so the pivot's movement for this frame is already
        /// applied when the meter copies its position.
        /// </summary>
        private void LateUpdate()
        {
            if (following)
            {
                _transform.position = pivot.position;
            }
        }
    }
}
