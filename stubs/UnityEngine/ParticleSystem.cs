// Stand-in for Unity's ParticleSystem: modules keep their settings; Play/Stop/Pause keep the playing state on game time; no particles are drawn.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, Sprite = 14, SpriteRenderer = 15, Rectangle = 18 }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh, None }

    [Serializable]
    public struct MinMaxCurve
    {
        public ParticleSystemCurveMode mode;
        public float constantMin, constantMax, curveMultiplier;
        public AnimationCurve curve;
        public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; curveMultiplier = 1f; curve = null; }
        public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; curve = null; }
        public MinMaxCurve(float multiplier, AnimationCurve curve) { mode = ParticleSystemCurveMode.Curve; constantMin = constantMax = 0f; curveMultiplier = multiplier; this.curve = curve; }
        public float constant { get => constantMax; set { constantMin = constantMax = value; mode = ParticleSystemCurveMode.Constant; } }
        public float Evaluate(float time) => mode == ParticleSystemCurveMode.Curve && curve != null ? curve.Evaluate(time) * curveMultiplier : constantMax;
        public float Evaluate(float time, float lerpFactor) => mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, lerpFactor) : Evaluate(time);
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    [Serializable]
    public struct MinMaxGradient
    {
        public Color colorMin, colorMax;
        public Gradient gradient;
        public MinMaxGradient(Color color) { colorMin = colorMax = color; gradient = null; }
        public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; gradient = null; }
        public MinMaxGradient(Gradient gradient) { colorMin = colorMax = Color.white; this.gradient = gradient; }
        public Color color { get => colorMax; set => colorMin = colorMax = value; }
        public Color Evaluate(float time) => gradient != null ? gradient.Evaluate(time) : colorMax;
        public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
    }

    public partial class ParticleSystem : Component
    {
        internal sealed class Settings
        {
            public float duration = 5f, simulationSpeed = 1f, gravityModifier, startDelay;
            public bool loop = true, playOnAwake = true, useUnscaledTime;
            public int maxParticles = 1000;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation = 0f;
            public MinMaxGradient startColor = Color.white;
            public ParticleSystemSimulationSpace simulationSpace;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
            public bool shapeEnabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public Sprite sprite;
            public SpriteRenderer spriteRenderer;
            public float radius = 1f, angle = 25f, arc = 360f;
            public Vector3 scale = Vector3.one, position, rotation;
        }

        Settings settings = new Settings();
        float startedAt = -1f, stoppedAt = -1f, pausedAt = -1f;

        public struct MainModule
        {
            readonly Settings s;
            internal MainModule(Settings s) { this.s = s; }
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public bool useUnscaledTime { get => s.useUnscaledTime; set => s.useUnscaledTime = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value; }
            public MinMaxCurve startRotation { get => s.startRotation; set => s.startRotation = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public MinMaxCurve gravityModifier { get => s.gravityModifier; set => s.gravityModifier = value.constant; }
            public MinMaxCurve startDelay { get => s.startDelay; set => s.startDelay = value.constant; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
        }

        public struct EmissionModule
        {
            readonly Settings s;
            internal EmissionModule(Settings s) { this.s = s; }
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => s.rateOverTime.constant; set => s.rateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => s.rateOverDistance; set => s.rateOverDistance = value; }
        }

        public struct ShapeModule
        {
            readonly Settings s;
            internal ShapeModule(Settings s) { this.s = s; }
            public bool enabled { get => s.shapeEnabled; set => s.shapeEnabled = value; }
            public ParticleSystemShapeType shapeType { get => s.shapeType; set => s.shapeType = value; }
            public Sprite sprite { get => s.sprite; set => s.sprite = value; }
            public SpriteRenderer spriteRenderer { get => s.spriteRenderer; set => s.spriteRenderer = value; }
            public float radius { get => s.radius; set => s.radius = value; }
            public float angle { get => s.angle; set => s.angle = value; }
            public float arc { get => s.arc; set => s.arc = value; }
            public Vector3 scale { get => s.scale; set => s.scale = value; }
            public Vector3 position { get => s.position; set => s.position = value; }
            public Vector3 rotation { get => s.rotation; set => s.rotation = value; }
        }

        public MainModule main => new MainModule(settings);
        public EmissionModule emission => new EmissionModule(settings);
        public ShapeModule shape => new ShapeModule(settings);
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        float Now => settings.useUnscaledTime ? Time.unscaledTime : Time.time;
        float Elapsed => ((pausedAt >= 0f ? pausedAt : Now) - startedAt) * settings.simulationSpeed;
        float Lifetime => Mathf.Max(settings.startLifetime.constantMax, settings.startLifetime.constantMin);
        public float time { get => startedAt < 0f ? 0f : settings.loop ? Mathf.Repeat(Elapsed, settings.duration) : Mathf.Min(Elapsed, settings.duration); set { startedAt = Now - value / Mathf.Max(settings.simulationSpeed, 1e-4f); } }
        public bool isEmitting => startedAt >= 0f && stoppedAt < 0f && pausedAt < 0f && (settings.loop || Elapsed < settings.duration);
        public bool isPaused => pausedAt >= 0f;
        public bool isStopped => !IsAlive();
        public bool isPlaying => startedAt >= 0f && pausedAt < 0f && IsAlive();
        public int particleCount
        {
            get
            {
                if (startedAt < 0f) return 0;
                float end = stoppedAt >= 0f ? (stoppedAt - startedAt) * settings.simulationSpeed : Elapsed;
                if (!settings.loop) end = Mathf.Min(end, settings.duration);
                float since = Elapsed - end;
                float emitting = Mathf.Max(0f, Mathf.Min(end, Lifetime - since));
                return settings.emissionEnabled ? Mathf.Min(settings.maxParticles, Mathf.FloorToInt(settings.rateOverTime.constantMax * emitting)) : 0;
            }
        }

        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren)
        {
            if (startedAt < 0f) return false;
            if (pausedAt >= 0f) return true;
            float emitEnd = stoppedAt >= 0f ? (stoppedAt - startedAt) * settings.simulationSpeed : settings.loop ? float.PositiveInfinity : settings.duration;
            return Elapsed < emitEnd + Lifetime;
        }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.pausedAt >= 0f) { ps.startedAt += ps.Now - ps.pausedAt; ps.pausedAt = -1f; continue; }
                if (ps.isEmitting) continue;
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
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var ps in Systems(withChildren)) if (ps.startedAt >= 0f && ps.pausedAt < 0f) ps.pausedAt = ps.Now; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var ps in Systems(withChildren)) if (!ps.isEmitting) ps.startedAt = ps.stoppedAt = ps.pausedAt = -1f; }
        public void Emit(int count) { if (startedAt < 0f) { startedAt = Now; stoppedAt = Now; } }
        public void Simulate(float t) => Simulate(t, true, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true, true);
        public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (restart || ps.startedAt < 0f) { ps.startedAt = ps.Now; ps.stoppedAt = -1f; }
                ps.pausedAt = ps.startedAt + t / Mathf.Max(ps.settings.simulationSpeed, 1e-4f);
                if (!restart) ps.pausedAt = ps.Now;
            }
        }

        System.Collections.Generic.IEnumerable<ParticleSystem> Systems(bool withChildren)
            => withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : new[] { this };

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
        public ParticleSystemRenderMode renderMode { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }
}
