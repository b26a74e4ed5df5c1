/*
 * Shows or hides obj every frame based on the tag of the interaction target.
 */
using System;
using UnityEngine;

namespace Dravirel.Sensors
{
    public class ActiveByInteraction : MonoBehaviour
    {
        public GameObject obj;
        public bool active = true;
        public string tag;

        private void Update()
        {
            if (InteractionDetector.Instance != null && InteractionDetector.Instance.target != null)
            {
                // With a target, obj is shown exactly when "tag matches" equals active: active
                // true shows it for matching targets, active false for non-matching ones. Without
                // a target it shows only when active is false.
                if (InteractionDetector.Instance.target.tag.Equals(tag) == active)
                {
                    obj.SetActive(true);
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            else
            {
                obj.SetActive(!active);
            }
        }
    }
}
