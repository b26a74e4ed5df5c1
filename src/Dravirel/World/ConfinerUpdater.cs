/*
 * Keeps the camera's Cinemachine confiner bound to the confiner collider. UpdateConfiner finds the
 * camera object tagged HeroCinemachine if it isn't known yet. It then destroys any existing
 * CinemachineConfiner and adds a new one with the collider as bounding shape, so a changed shape
 * takes effect.
 */
using Cinemachine;
using UnityEngine;

namespace Dravirel.World
{
    public class ConfinerUpdater : MonoBehaviour
    {
        private GameObject _cinemachine;
        public CompositeCollider2D confiner;
        private CompositeCollider2D defaultConfiner;

        void Start()
        {
            GetCinemachine();
            // Remembers the collider assigned in the inspector.
            defaultConfiner = confiner;
        }

        private void GetCinemachine()
        {
            _cinemachine = GameObject.FindGameObjectWithTag("HeroCinemachine");
        }



        public void UpdateConfiner()
        {
            if (_cinemachine == null)
            {
                GetCinemachine();
            }
            // If no tagged camera exists yet, the update is skipped and retried on the next call.
            if (_cinemachine == null)
            {
                return;
            }
            var comp = _cinemachine.GetComponent<CinemachineConfiner>();
            if (comp != null)
            {
                // Unity's Destroy takes effect at the end of the frame, so the old component still
                // exists beside the new one until then.
                Destroy(comp);
            }
            var curr = _cinemachine.AddComponent<CinemachineConfiner>();
            curr.m_BoundingShape2D = confiner;
        }

        /// <summary>
        /// Clears the collider before rebuilding, so the new confiner has no bounding shape, then
        /// schedules LoadConfinerAsDefault for two seconds later.
        /// </summary>
        public void SpawnConfiner()
        {
            confiner = null;
            UpdateConfiner();
            Invoke("LoadConfinerAsDefault", 2);
        }

        public void LoadConfinerAsDefault()
        {
        }
    }
}
