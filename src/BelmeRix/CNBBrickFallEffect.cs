using UnityEngine;
using CNBRoot;

namespace BelmeRix
{
    /// <summary>
    /// Landing dust, tuned per ball size. Larger balls throw faster, wider and longer-lived bursts.
    /// </summary>
    public class CNBBrickFallEffect : MonoBehaviour
    {
        public void Launch(CNBBrickBase.CNBBrickSize size)
        {
            // The module structs write straight through to the particle system, so editing these
            // copies changes it.
            var limitVelocityOverLifetime = GetComponent<ParticleSystem>().limitVelocityOverLifetime;
            var particleSystemShapeModule = GetComponent<ParticleSystem>().shape;
            var myStartLifetime = GetComponent<ParticleSystem>().main.startLifetime;
            var myMainMode = GetComponent<ParticleSystem>().main;
            var myEmissionMode = GetComponent<ParticleSystem>().emission;
            switch (size)
            {
                case CNBBrickBase.CNBBrickSize.S:
                    GetComponent<ParticleSystem>().startSpeed = 5;
                    // Each launch adds a key at time 0 to the curve. A pooled instance reuses its
                    // curve, so repeated launches keep adding keys at the same time.
                    limitVelocityOverLifetime.limitY.curve.AddKey(0, 3);
                    particleSystemShapeModule.radius = 1f;
                    myStartLifetime.constantMax = 2.5f;
                    myStartLifetime.constantMin = 0.5f;
                    myMainMode.simulationSpeed = 2.5f;
                    // One burst of 7 particles at time 0 (9 for XL), replacing burst slot 0.
                    myEmissionMode.SetBurst(0, new ParticleSystem.Burst(0, 7));
                    break;
                case CNBBrickBase.CNBBrickSize.M:
                    GetComponent<ParticleSystem>().startSpeed = 10;
                    limitVelocityOverLifetime.limitY.curve.AddKey(0, 12);
                    particleSystemShapeModule.radius = 5;
                    myStartLifetime.constantMax = 2.8f;
                    myStartLifetime.constantMin = 0.7f;
                    myMainMode.simulationSpeed = 2.8f;
                    myEmissionMode.SetBurst(0, new ParticleSystem.Burst(0, 7));
                    break;
                case CNBBrickBase.CNBBrickSize.L:
                    GetComponent<ParticleSystem>().startSpeed = 15;
                    limitVelocityOverLifetime.limitY.curve.AddKey(0, 21);
                    particleSystemShapeModule.radius = 10f;
                    myStartLifetime.constantMax = 3f;
                    myStartLifetime.constantMin = 0.7f;
                    myMainMode.simulationSpeed = 3f;
                    myEmissionMode.SetBurst(0, new ParticleSystem.Burst(0, 7));
                    break;
                case CNBBrickBase.CNBBrickSize.XL:
                    GetComponent<ParticleSystem>().startSpeed = 22;
                    limitVelocityOverLifetime.limitY.curve.AddKey(0, 30);
                    particleSystemShapeModule.radius = 15f;
                    myStartLifetime.constantMax = 3.5f;
                    myStartLifetime.constantMin = 1f;
                    myMainMode.simulationSpeed = 3.2f;
                    myEmissionMode.SetBurst(0, new ParticleSystem.Burst(0, 9));
                    break;
            }

            GetComponent<ParticleSystem>().Play();
        }
    }
}
