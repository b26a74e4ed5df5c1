/*
 * Drives an Image's fillAmount from a BindProperty<float> field, named by Property, on a local
 * context object. Start reads the field by reflection and pushes its current value once; when
 * observeChanges is set, it also follows later changes. Only the isLocalContext path does anything
 * here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TordeVel.DataBinding.UI
{

    public class ProgressBarTotalBinder : MonoBehaviour
    {

        public string Context;

        public string Property;

        public Image _progress;

        [Header("If is Local context")]
        public bool isLocalContext;
        public ILocalContext localContext;
        public bool observeChanges = true;

        BindProperty<float> _bind = new BindProperty<float>();

        public void Start()
        {

            // Replaces any Image assigned in the inspector with the one on this GameObject.
            _progress = GetComponent<Image>();

            if (isLocalContext && localContext != null)
            {

                try
                {

                    // Any failure, such as a missing field leaving _bind null, ends in the empty
                    // catch and leaves the bar unchanged.
                    _bind = (BindProperty<float>)localContext.GetType().GetField(Property)?.GetValue(localContext);

                    if (observeChanges)
                    {
                        _bind.OnDataChange += SetMaxProgress;
                    }
                        

                    SetMaxProgress(_bind.Data);

                }
                catch (Exception)
                {
                }

            }


        }

        public void SetMaxProgress(float value)
        {

            // Image clamps fillAmount to 0–1, so 0.75 shows three quarters and 1.5 shows full.
            _progress.fillAmount = value;

        }


    }

}
