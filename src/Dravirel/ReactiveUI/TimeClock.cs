/*
 * Keeps a Text component on this object showing the TimeCounter's current hour, and rewrites it
 * whenever the hour's string form changes.
 */
using System;
using DG.Tweening;
using Dravirel.Time;
using QFSW.QC;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.ReactiveUI
{
    // Busca o textA e atuliza com a hora                  
    public class TimeClock : MonoBehaviour
    {
        public TimeCounter timeCounter;
        public Text text;

        private void Start()
        {
            text = GetComponent<Text>();

            // The observed value is the string, so the text is written only when the shown value
            // would change.
            timeCounter.ObserveEveryValueChanged(t => t.currentHour.ToString())
                .Subscribe(x => text.text = x.ToString());
        }
    }
}
