// Stand-in for MoreMountains.Tools: MMPathMovement, a component that moves its transform along its path points, back and forth.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    /// <summary>
    /// A path mover that only goes back and forth at constant speed, where MoreMountains'
    /// MMPathMovement also offers loop and one-time cycles and eased acceleration.
    /// </summary>
    [Serializable]
    public class MMPathMovementElement
    {
        /// the point's position, relative to where the mover stood at initialization
        public Vector3 PathElementPosition;
        /// seconds to wait once this point is reached
        public float Delay;
    }

    public class MMPathMovement : MonoBehaviour
    {
        public List<MMPathMovementElement> PathElements = new List<MMPathMovementElement>();
        public float MovementSpeed = 1f;

        protected Vector3 _originalTransformPosition;
        protected bool _initialized;
        protected int _currentIndex;
        protected int _direction = 1;
        protected float _waitUntil;

        protected virtual void Start() => Initialization();

        public virtual void Initialization()
        {
            _originalTransformPosition = transform.position;
            _currentIndex = 0;
            _direction = 1;
            _waitUntil = 0f;
            _initialized = true;
        }

        public Vector3 CurrentTarget => _originalTransformPosition + PathElements[_currentIndex].PathElementPosition;

        protected virtual void Update()
        {
            if (!_initialized || PathElements.Count == 0 || Time.time < _waitUntil) return;
            var target = CurrentTarget;
            transform.position = Vector3.MoveTowards(transform.position, target, MovementSpeed * Time.deltaTime);
            if ((transform.position - target).sqrMagnitude > 0.000001f) return;
            _waitUntil = Time.time + PathElements[_currentIndex].Delay;
            if (PathElements.Count < 2) return;
            if (_currentIndex + _direction < 0 || _currentIndex + _direction >= PathElements.Count) _direction = -_direction;
            _currentIndex += _direction;
        }
    }
}
