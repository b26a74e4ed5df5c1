/*
 * Keeps an integer between decreaseLimit and increaseLimit and mirrors it in a text field. Start
 * sets it to the lower limit, and Increase and Decrease step it and clamp it. Update clamps it
 * again every frame and rewrites the field text, so the field always shows value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UW1
{
    public class NumberBox : MonoBehaviour
    {
        #region Properties
        [Header("Objects")]
        public TMP_InputField inputField;
        public Button increase;
        public Button decrease;

        [Header("Limits")]
        public int increaseLimit;
        public int decreaseLimit;

        [Header("Current Value")]
        public int value;
        #endregion
        #region Lifecycle
        private void Start()
        {
            value = decreaseLimit;
            inputField.text = value.ToString();
        }

        /// <summary>
        /// Clamping here also covers a value written directly from outside.
        /// </summary>
        private void Update()
        {
            if (value < decreaseLimit)
            {
                value = decreaseLimit;
            }
            else if(value > increaseLimit)
            {
                value = increaseLimit;
            }

            // Runs every frame, so text typed into the field is replaced by value on the next
            // Update.
            inputField.text = value.ToString();
        }
        #endregion
        #region Methods
        /// <summary>
        /// With limits 1 to 10 and value 9, Increase(5) gives 14, which is clamped to 10.
        /// </summary>
        public void Increase(int amount)
        {
            value += amount;

            if(value > increaseLimit)
            {
                value = increaseLimit;
            }

            inputField.text = value.ToString();
        }

        public void Decrease(int amount)
        {
            value -= amount;
            
            if(value < decreaseLimit)
            {
                value = decreaseLimit;
            }

            inputField.text = value.ToString();
        }
        #endregion
    }
}
