// Stand-in for Unity engine: ParticleSystem keeping its settings and play state on the game clock (a non-looping system ends after duration + lifetime); no particles exist.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1 }

    public class ParticleSystem : Component
    {
        // Settings (the modules below read and write these).
        float m_Duration = 5f;
        bool m_Loop = true;
        MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;
        float m_ShapeRadius = 1f;
        // Play state: scaled time elapsed before the current run, and when the run started (-1: not running).
        bool m_Playing, m_Paused;
        float m_Elapsed, m_RunStart = -1f;

        #region Modules
        public struct MinMaxCurve
        {
            float m_ConstantMax;
            public MinMaxCurve(float constant) { m_ConstantMax = constant; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
        }

        public struct MinMaxGradient
        {
            /// <summary>
            /// The colour is dropped, so startColor reads back without it, unlike Unity, where the
            /// gradient keeps the colour it was built with.
            /// </summary>
            public MinMaxGradient(Color color) { }
        }

        /// <summary>A view on the system's main settings (a struct, as in Unity; writes go to the system).</summary>
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            public ParticleSystemScalingMode scalingMode { get => m_System.m_ScalingMode; set => m_System.m_ScalingMode = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }
            public float radius { get => m_System.m_ShapeRadius; set => m_System.m_ShapeRadius = value; }
        }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        #endregion

        #region Legacy top-level settings
        public float duration => m_Duration;
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float startLifetime { get => m_StartLifetime.constant; set => m_StartLifetime = new MinMaxCurve(value); }
        #endregion

        #region Playback
        float Elapsed => m_Elapsed + (m_RunStart >= 0f ? Time.time - m_RunStart : 0f);

        public bool isPlaying => m_Playing && (m_Loop || Elapsed < m_Duration + m_StartLifetime.constantMax);

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                if (!ps.isPlaying && !ps.m_Paused) { ps.m_Elapsed = 0f; ps.m_RunStart = Time.time; }
                else if (ps.m_RunStart < 0f) ps.m_RunStart = Time.time;
                ps.m_Playing = true;
                ps.m_Paused = false;
            }
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        /// <summary>
        /// stopBehavior is ignored, so both values reset the system alike, whereas in Unity
        /// StopEmittingAndClear also removes the particles already emitted.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) { ps.m_Playing = ps.m_Paused = false; ps.m_Elapsed = 0f; ps.m_RunStart = -1f; }
        }

        /// <summary>
        /// Empty here: Unity's Clear removes every live particle, but this stub holds none, so the
        /// play state is left as it was.
        /// </summary>
        public void Clear(bool withChildren) { }

        /// <summary>Fast-forwards t seconds and leaves the system paused there, as Unity does.</summary>
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_Elapsed = (restart ? 0f : ps.Elapsed) + t;
                ps.m_RunStart = -1f;
                ps.m_Playing = false;
                ps.m_Paused = true;
            }
        }

        ParticleSystem[] Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        #endregion
    }
}
