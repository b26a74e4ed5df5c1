/*
 * Implements a left/right option picker. Each option gets its own instance of the "UIOption"
 * prefab from Resources under rectTransform, hidden until chosen. Plus and Minus move index to the
 * next larger or smaller option value. Update notices the change against buffer, shows the
 * matching option's object, hides the previous one and raises onValueChanged. Options come from
 * the inspector list built in Awake or from AddOptions at run time; ClearOptions removes them and
 * resets both indexes to -1.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.UI.Structures
{
    [Serializable]
    public class SetterOption
    {
        /// <summary>
        /// Matched against index, so it need not equal the option's position in the list.
        /// </summary>
        public int value;
        public string text;
        public bool isKey;

        [HideInInspector] public GameObject obj;

        public SetterOption(int index, string text,GameObject obj)
        {
            this.value = index;
            this.text = text;
            this.obj = obj;
        }

        void Awake() 
        {
            if (isKey) this.text = TordeVel.Internationalization.InternationalizationManager.GetString(text);
        }
    }

    [Serializable]
    public class SetterEvent : UnityEngine.Events.UnityEvent<int> { }

    public class TMP_Setter : MonoBehaviour
    {
        [Header("Font")]
        public TMP_FontAsset font;
        public int fontSize;

        [Header("Objects")]
        public RectTransform rectTransform;
        public Button plusButton;
        public Button minusButton;


        // Infos
        public int index = -1;
        private SetterOption actualOption;
        /// <summary>
        /// Holds the index seen on the last Update, so any change to index, from the buttons or
        /// from outside, is handled once on the next frame.
        /// </summary>
        private int buffer = -1;
        public List<SetterOption> options = new List<SetterOption>();

        public SetterEvent onValueChanged;

        private GameObject uiObject;

        void Awake()
        {
            uiObject = Resources.Load("UIOption") as GameObject;

            foreach (var option in options)
            {
                GameObject g = Instantiate(uiObject, rectTransform, false);

                TextMeshProUGUI t = g.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
                t.font = font;
                t.fontSize = fontSize;
                if (option.isKey) option.text = TordeVel.Internationalization.InternationalizationManager.GetString(option.text);
                t.text = option.text;
                g.SetActive(false);
                option.obj = g;
            }

            plusButton.onClick.AddListener(Plus);
            minusButton.onClick.AddListener(Minus);
        }

        void Update()
        {
            // Changes made while options is empty are still copied into buffer below, so they are
            // not replayed once options are added.
            if (index != buffer && options.Count > 0)
            {
                if (actualOption != null) {
                    actualOption.obj.SetActive(false);
                }

                // Find returns the first option whose value equals index.
                actualOption = options.Find((SetterOption o) => o.value == index);
                actualOption.obj.SetActive(true);
                // Fires from Update, not from Plus or Minus themselves, so listeners hear about a
                // change on the next Update.
                onValueChanged.Invoke(index);
            }
            
            buffer = index;
        }

        /// <summary>
        /// Values are numbered from 0 in list order on each call. Calling this twice without
        /// ClearOptions gives duplicate values, and Update then shows only the first match.
        /// </summary>
        public void AddOptions(List<string> opt)
        {
            int index = 0;

            // Loads the prefab here if Awake has not done so yet.
            if(uiObject == null)
                uiObject = Resources.Load("UIOption") as GameObject;

            foreach (var option in opt)
            {
                GameObject g = Instantiate(uiObject,rectTransform,false);

                TextMeshProUGUI t = g.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
                t.font = font;
                t.fontSize = fontSize;
                t.text = option;
                g.SetActive(false);
                options.Add(new SetterOption(index, option, g));
                index++;
            }
        }

        public void Minus()
        {
            // Picks the largest value below index; with values 0, 2 and 5 and index 5 it gives 2.
            // At the lowest value nothing is found and index stays. Values below 0 are never
            // chosen because the search starts at -1.
            int nextIndex = -1;
            foreach (var v in options)
            {
                if (v.value < index && v.value > nextIndex)
                {
                    nextIndex = v.value;
                }
            }

            if (nextIndex != -1)
                index = nextIndex;
        }

        public void Plus()
        {
            // Picks the smallest value above index; with values 0, 2 and 5 and index -1 it gives
            // 0. At 5 nothing is found and index stays.
            int nextIndex = Int32.MaxValue;
            foreach (var v in options)
            {
                if (v.value > index && v.value < nextIndex)
                {
                    nextIndex = v.value;
                }
            }

            if(nextIndex != Int32.MaxValue)
                index = nextIndex;
        }

        public void ClearOptions()
        {
            // Destroys every child of rectTransform, not only option objects; Unity carries out
            // Destroy at the end of the frame.
            foreach (Transform obj in rectTransform)
            {
                Destroy(obj.gameObject);
            }
            
            options.Clear();
            actualOption = null;
            // Resetting buffer together with index keeps Update from treating the reset as a
            // change.
            this.index = -1;
            this.buffer = -1;
        }
    }
}
