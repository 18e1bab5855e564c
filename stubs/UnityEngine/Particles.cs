// Stand-in for the Unity engine's particle systems: they keep their settings and play for their duration; nothing is emitted or drawn. Not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float _startedAt = -1f;

        /// <summary>A play lasts the system's duration on the frame clock, unless it loops.</summary>
        public bool isPlaying { get { return _startedAt >= 0 && (loop || Time.time - _startedAt < duration); } }

        public void Play(bool withChildren = true) { _startedAt = Time.time; }
        public void Stop(bool withChildren = true) { _startedAt = -1f; }

        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; }
        public float startSize { get; set; }
        public float startSpeed { get; set; }

        private readonly EmissionModule _emission = new EmissionModule();
        private readonly SizeOverLifetimeModule _sizeOverLifetime = new SizeOverLifetimeModule();
        public EmissionModule emission { get { return _emission; } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return _sizeOverLifetime; } }

        public class EmissionModule
        {
            public MinMaxCurve rate { get; set; }
        }

        public class SizeOverLifetimeModule
        {
            public MinMaxCurve size { get; set; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public AnimationCurve curve;
            public MinMaxCurve(float constant) { this.constant = constant; curve = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { constant = multiplier; this.curve = curve; }
        }
    }

    /// <summary>Keys of a curve, kept as given; nothing evaluates it.</summary>
    public class AnimationCurve
    {
        private readonly List<Vector2> _keys = new List<Vector2>();
        public int AddKey(float time, float value) { _keys.Add(new Vector2(time, value)); return _keys.Count - 1; }
    }
}
