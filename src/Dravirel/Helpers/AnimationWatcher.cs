using System;
using UnityEngine;

namespace Dravirel.Helpers
{
    /// <summary>
    /// Watches one state of an animator's base layer: Watch, called each frame, fires
    /// OnEnterAnimation when the state becomes current and OnEndAnimation when it stops being so.
    /// </summary>
    public class AnimationWatcher
    {
        public event Action OnEnterAnimation;
        public event Action OnEndAnimation;

        private readonly Animator _animator;
        private readonly string _state;
        private bool _inside;

        public AnimationWatcher(Animator animator, string state, Action onEnter = null, Action onExit = null)
        {
            _animator = animator;
            _state = state;
            if (onEnter != null)
                OnEnterAnimation += onEnter;
            if (onExit != null)
                OnEndAnimation += onExit;
        }

        public void Watch()
        {
            if (_animator == null)
                return;

            bool inside = _animator.GetCurrentAnimatorStateInfo(0).IsName(_state);
            if (inside == _inside)
                return;

            _inside = inside;
            if (inside)
                OnEnterAnimation?.Invoke();
            else
                OnEndAnimation?.Invoke();
        }
    }
}
