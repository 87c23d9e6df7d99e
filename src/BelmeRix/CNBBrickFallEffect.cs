/*
 * Sets up a landing-dust particle system for one ball size and plays it. It reads the shape, main,
 * emission and velocity-limit modules, then writes per-size speed, spread, lifetime, simulation
 * speed and burst count. Because the object is pooled, values set by one launch remain until the
 * next launch overwrites them. A size with no matching case keeps the previous values and plays
 * anyway.
 */
using UnityEngine;
using CNBRoot;

namespace BelmeRix
{
    public class CNBBrickFallEffect : MonoBehaviour
    {
        public void Launch(CNBBrickBase.CNBBrickSize size)
        {
            // The module structs write straight through to the particle system, but the limit
            // curve and the start lifetime are copies, so they are assigned back after the switch.
            var limitVelocityOverLifetime = GetComponent<ParticleSystem>().limitVelocityOverLifetime;
            var myLimitY = limitVelocityOverLifetime.limitY;
            var particleSystemShapeModule = GetComponent<ParticleSystem>().shape;
            var myStartLifetime = GetComponent<ParticleSystem>().main.startLifetime;
            var myMainMode = GetComponent<ParticleSystem>().main;
            var myEmissionMode = GetComponent<ParticleSystem>().emission;
            switch (size)
            {
                case CNBBrickBase.CNBBrickSize.S:
                    // Sets the particles' start speed directly on the ParticleSystem rather than
                    // through the main module.
                    GetComponent<ParticleSystem>().startSpeed = 5;
                    // Adds a key at time 0 to the curve; a curve that already has a key at time 0
                    // keeps that key.
                    myLimitY.curve.AddKey(0, 3);
                    particleSystemShapeModule.radius = 1f;
                    myStartLifetime.constantMax = 2.5f;
                    myStartLifetime.constantMin = 0.5f;
                    myMainMode.simulationSpeed = 2.5f;
                    // Replaces the first burst slot with a single burst of 7 particles at time 0.
                    myEmissionMode.SetBurst(0, new ParticleSystem.Burst(0, 7));
                    break;
                case CNBBrickBase.CNBBrickSize.M:
                    GetComponent<ParticleSystem>().startSpeed = 10;
                    myLimitY.curve.AddKey(0, 12);
                    particleSystemShapeModule.radius = 5;
                    myStartLifetime.constantMax = 2.8f;
                    myStartLifetime.constantMin = 0.7f;
                    myMainMode.simulationSpeed = 2.8f;
                    myEmissionMode.SetBurst(0, new ParticleSystem.Burst(0, 7));
                    break;
                case CNBBrickBase.CNBBrickSize.L:
                    GetComponent<ParticleSystem>().startSpeed = 15;
                    myLimitY.curve.AddKey(0, 21);
                    particleSystemShapeModule.radius = 10f;
                    myStartLifetime.constantMax = 3f;
                    myStartLifetime.constantMin = 0.7f;
                    myMainMode.simulationSpeed = 3f;
                    myEmissionMode.SetBurst(0, new ParticleSystem.Burst(0, 7));
                    break;
                case CNBBrickBase.CNBBrickSize.XL:
                    GetComponent<ParticleSystem>().startSpeed = 22;
                    myLimitY.curve.AddKey(0, 30);
                    particleSystemShapeModule.radius = 15f;
                    myStartLifetime.constantMax = 3.5f;
                    myStartLifetime.constantMin = 1f;
                    myMainMode.simulationSpeed = 3.2f;
                    // Only the XL size raises the burst, from 7 to 9 particles.
                    myEmissionMode.SetBurst(0, new ParticleSystem.Burst(0, 9));
                    break;
            }
            limitVelocityOverLifetime.limitY = myLimitY;
            myMainMode.startLifetime = myStartLifetime;

            // Play comes last so the new settings apply to this emission.
            GetComponent<ParticleSystem>().Play();
        }
    }
}
