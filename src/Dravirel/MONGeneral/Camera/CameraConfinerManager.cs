/*
 * Rebuilds the 2D Cinemachine confiner on this object each time an "UpdateCameraConfiner" message
 * arrives, using the message's CompositeCollider2D as the new bounds. The listener is added in
 * Start and removed in OnDestroy.
 */
using System;
using Cinemachine;
using UnityEngine;
using com.ootii.Messages;

namespace Dravirel.MONGeneral.Camera
{
    public class CameraConfinerManager : MonoBehaviour
    {
        private CinemachineConfiner _confiner;
        
        public void Start()
        {
            _confiner = GetComponent<CinemachineConfiner>();
            MessageDispatcher.AddListener("UpdateCameraConfiner", UpdateConfiner);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("UpdateCameraConfiner", UpdateConfiner);
        }

        public void UpdateConfiner(IMessage message)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old and new confiners
            // briefly exist side by side.
            UnityEngine.Object.Destroy(_confiner);
            _confiner = gameObject.AddComponent<CinemachineConfiner>();
            _confiner.m_ConfineMode = CinemachineConfiner.Mode.Confine2D;
            // The message data must be a CompositeCollider2D, or this cast throws
            // InvalidCastException.
            _confiner.m_BoundingShape2D = (CompositeCollider2D)message.Data;
            Debug.Log("Atualizei o confiner!");
        }
    }
}
