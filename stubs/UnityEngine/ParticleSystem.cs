// Stand-in for Unity's ParticleSystem: the main and shape settings scripts read and set; Play/Stop/Simulate keep the playing state on game time; no particles are drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    [System.Serializable]
    public struct MinMaxCurve
    {
        /// <summary>
        /// Only two constants are kept, with no mode and no curves as Unity's MinMaxCurve has, so
        /// curve-driven values can't be set here.
        /// </summary>
        public float constantMin, constantMax;
        public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
        public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
        public float constant { get => constantMax; set => constantMin = constantMax = value; }
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    public partial class ParticleSystem : Component
    {
        internal sealed class Settings
        {
            public float duration = 5f, simulationSpeed = 1f;
            public bool loop = true, playOnAwake = true, useUnscaledTime;
            public MinMaxCurve startLifetime = 5f;
            public Sprite sprite;
        }

        Settings settings = new Settings();
        float startedAt = -1f, stoppedAt = -1f, pausedAt = -1f;

        /// <summary>Writes through to its system, as Unity's module structs do.</summary>
        public struct MainModule
        {
            readonly Settings s;
            internal MainModule(Settings s) { this.s = s; }
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public bool useUnscaledTime { get => s.useUnscaledTime; set => s.useUnscaledTime = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
        }

        public struct ShapeModule
        {
            readonly Settings s;
            internal ShapeModule(Settings s) { this.s = s; }
            public Sprite sprite { get => s.sprite; set => s.sprite = value; }
        }

        public MainModule main => new MainModule(settings);
        public ShapeModule shape => new ShapeModule(settings);
        public bool useAutoRandomSeed { get; set; } = true;

        float Now => settings.useUnscaledTime ? Time.unscaledTime : Time.time;
        float Elapsed => ((pausedAt >= 0f ? pausedAt : Now) - startedAt) * settings.simulationSpeed;
        float Lifetime => Mathf.Max(settings.startLifetime.constantMax, settings.startLifetime.constantMin);
        bool Emitting => startedAt >= 0f && stoppedAt < 0f && pausedAt < 0f && (settings.loop || Elapsed < settings.duration);

        /// <summary>Alive while it emits, and then while its last particles live.</summary>
        public bool isPlaying
        {
            get
            {
                if (startedAt < 0f || pausedAt >= 0f) return false;
                float emitEnd = stoppedAt >= 0f ? (stoppedAt - startedAt) * settings.simulationSpeed : settings.loop ? float.PositiveInfinity : settings.duration;
                return Elapsed < emitEnd + Lifetime;
            }
        }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.pausedAt >= 0f) { ps.startedAt += ps.Now - ps.pausedAt; ps.pausedAt = -1f; continue; }
                if (ps.Emitting) continue;
                ps.startedAt = ps.Now; ps.stoppedAt = -1f;
            }
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || ps.startedAt < 0f) { ps.startedAt = ps.stoppedAt = ps.pausedAt = -1f; continue; }
                if (ps.stoppedAt < 0f) ps.stoppedAt = ps.pausedAt >= 0f ? ps.pausedAt : ps.Now;
                ps.pausedAt = -1f;
            }
        }
        public void Clear() { foreach (var ps in Systems(true)) if (!ps.Emitting) ps.startedAt = ps.stoppedAt = ps.pausedAt = -1f; }
        /// <summary>Runs the system t seconds on (from its start when restart is set) and leaves it paused there, as Unity's Simulate does.</summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            // fixedTimeStep is never read and time jumps straight by t; in Unity, setting it
            // advances the simulation in steps of Time.fixedDeltaTime.
            foreach (var ps in Systems(withChildren))
            {
                float from = restart || ps.startedAt < 0f ? 0f : ps.Elapsed;
                ps.pausedAt = ps.Now;
                ps.startedAt = ps.pausedAt - (from + t) / Mathf.Max(ps.settings.simulationSpeed, 1e-4f);
                ps.stoppedAt = -1f;
            }
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : new[] { this };

        internal override void Cloned()
        {
            settings = (Settings)typeof(Settings).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(settings, null);
            startedAt = stoppedAt = pausedAt = -1f;
        }

        /// <summary>Play on awake: the player starts the system when its object becomes live.</summary>
        internal override void Live() { if (settings.playOnAwake) Play(false); }
    }

    public partial class ParticleSystemRenderer : Renderer
    {
        public Vector3 flip { get; set; }
    }
}
