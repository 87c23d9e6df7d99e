// Part of the stand-in for the Unity engine: a particle system as a state holder (its modules write through; nothing is emitted or drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_StartSpeed = 5f;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private float m_ShapeRadius = 1f;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private MinMaxCurve m_StartLifetime = new MinMaxCurve { constantMin = 5f, constantMax = 5f };
        [SerializeField] private AnimationCurve m_LimitY = new AnimationCurve();
        [SerializeField] private List<Burst> m_Bursts = new List<Burst>();
        bool playing;

        public float startSpeed
        {
            get { return m_StartSpeed; }
            set { m_StartSpeed = value; }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime { get { return new LimitVelocityOverLifetimeModule(this); } }

        public void Play()
        {
            // Only a flag is set, and child systems are left alone, whereas Unity's Play also
            // plays child particle systems by default.
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public float simulationSpeed
            {
                get { return ps.m_SimulationSpeed; }
                set { ps.m_SimulationSpeed = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return ps.m_StartLifetime; }
                set { ps.m_StartLifetime = value; }
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;

            internal ShapeModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public float radius
            {
                get { return ps.m_ShapeRadius; }
                set { ps.m_ShapeRadius = value; }
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public void SetBurst(int index, Burst burst)
            {
                while (ps.m_Bursts.Count <= index)
                {
                    ps.m_Bursts.Add(new Burst(0f, 0));
                }
                ps.m_Bursts[index] = burst;
            }
        }

        public struct LimitVelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;

            internal LimitVelocityOverLifetimeModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public MinMaxCurve limitY
            {
                get { return new MinMaxCurve { curve = ps.m_LimitY }; }
                // Only the curve is kept, so constants set on the value are dropped and read back
                // as zero, while Unity keeps the whole MinMaxCurve with its mode and constants.
                set { ps.m_LimitY = value.curve; }
            }
        }

        public struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public AnimationCurve curve { get; set; }
        }

        public struct Burst
        {
            public float time { get; set; }
            public short count { get; set; }

            public Burst(float _time, short _count)
            {
                time = _time;
                count = _count;
            }
        }
    }
}
