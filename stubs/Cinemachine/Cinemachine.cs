// Stand-in for Cinemachine: virtual cameras and their extensions keep their settings (follow target, confiner shape, offset); no camera is moved here.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }

        internal readonly List<CinemachineExtension> extensions = new List<CinemachineExtension>();

        /// <summary>Registers an extension with this camera (Cinemachine calls its post-pipeline step).</summary>
        public void AddExtension(CinemachineExtension extension)
        {
            if (extension != null && !extensions.Contains(extension)) extensions.Add(extension);
        }
    }

    public abstract class CinemachineExtension : MonoBehaviour { }

    public class CinemachineConfiner : CinemachineExtension
    {
        public enum Mode { Confine2D, Confine3D }
        public Mode m_ConfineMode = Mode.Confine2D;
        /// <summary>The 2D area the camera is kept inside.</summary>
        public Collider2D m_BoundingShape2D;
    }

    public class CinemachineCameraOffset : CinemachineExtension
    {
        public Vector3 m_Offset = Vector3.zero;
    }
}

// NinnCombatMix imports Cinemachine.Utility and takes no type from it.
namespace Cinemachine.Utility { internal static class NamespaceMarker { } }
