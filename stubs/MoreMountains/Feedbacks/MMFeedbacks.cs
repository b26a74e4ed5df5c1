// Stand-in for MoreMountains.Feedbacks (Feel): MMFeedbacks plays its MMFeedback list; each keeps its delay, duration and play/stop events, nothing is shown.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    /// <summary>Where a feedback is listed in the add-feedback menu.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class FeedbackPathAttribute : Attribute
    {
        public string Path;
        public string Name;

        public FeedbackPathAttribute(string path)
        {
            Path = path;
            Name = path.Split('/')[path.Split('/').Length - 1];
        }
    }

    /// <summary>One feedback: waits InitialDelay, runs CustomPlayFeedback, and counts as playing for FeedbackDuration.</summary>
    public abstract class MMFeedback : MonoBehaviour
    {
        public bool Active = true;
        public string Label = "MMFeedback";
        public float InitialDelay;
        public float FeedbackDuration;

        public GameObject Owner { get; protected set; }
        public bool IsPlaying => _playing;
        public int PlayCount { get; protected set; }

        protected bool _initialized;
        protected bool _playing;
        protected float _endTime;

        public virtual void Initialization(GameObject owner)
        {
            _initialized = true;
            Owner = owner;
            CustomInitialization(owner);
        }

        public virtual void Play(Vector3 position, float attenuation = 1.0f)
        {
            if (!Active) return;
            if (!_initialized) Initialization(gameObject);
            if (InitialDelay > 0f && isActiveAndEnabled) StartCoroutine(PlayAfter(position, attenuation));
            else Run(position, attenuation);
        }

        IEnumerator PlayAfter(Vector3 position, float attenuation)
        {
            yield return new WaitForSeconds(InitialDelay);
            Run(position, attenuation);
        }

        void Run(Vector3 position, float attenuation)
        {
            PlayCount++;
            _playing = true;
            _endTime = Time.time + FeedbackDuration;
            CustomPlayFeedback(position, attenuation);
        }

        public virtual void Stop(Vector3 position, float attenuation = 1.0f)
        {
            _playing = false;
            CustomStopFeedback(position, attenuation);
        }

        public virtual void ResetFeedback() => CustomReset();

        protected virtual void Update()
        {
            if (_playing && Time.time >= _endTime) _playing = false;
        }

        protected virtual void CustomInitialization(GameObject owner) { }
        protected abstract void CustomPlayFeedback(Vector3 position, float attenuation = 1.0f);
        protected virtual void CustomStopFeedback(Vector3 position, float attenuation = 1.0f) { }
        protected virtual void CustomReset() { }
    }

    /// <summary>A player of feedbacks: its own list, or the MMFeedback components on its object.</summary>
    public class MMFeedbacks : MonoBehaviour
    {
        public List<MMFeedback> Feedbacks = new List<MMFeedback>();

        public bool IsPlaying { get; protected set; }

        protected bool _initialized;
        protected float _endTime;

        protected virtual void Start()
        {
            // Initialization always happens in Start here; Feel's MMFeedbacks lets its
            // InitializationMode pick Script, Awake or Start instead.
            if (!_initialized) Initialization();
        }

        public virtual void Initialization()
        {
            if (Feedbacks.Count == 0) Feedbacks.AddRange(GetComponents<MMFeedback>());
            foreach (var f in Feedbacks) if (f != null) f.Initialization(gameObject);
            _initialized = true;
        }

        /// <summary>Plays every active feedback at this object's position. A disabled player only plays when forced.</summary>
        public virtual void PlayFeedbacks(bool forceplay = false)
        {
            if (!forceplay && !isActiveAndEnabled) return;
            if (!_initialized) Initialization();
            float longest = 0f;
            var position = transform.position;
            foreach (var f in Feedbacks)
            {
                if (f == null || !f.Active) continue;
                f.Play(position);
                longest = Mathf.Max(longest, f.InitialDelay + f.FeedbackDuration);
            }
            IsPlaying = true;
            _endTime = Time.time + longest;
            if (longest <= 0f) IsPlaying = false;
        }

        public virtual void StopFeedbacks()
        {
            var position = transform.position;
            foreach (var f in Feedbacks) if (f != null) f.Stop(position);
            IsPlaying = false;
        }

        protected virtual void Update()
        {
            if (IsPlaying && Time.time >= _endTime) IsPlaying = false;
        }
    }
}
