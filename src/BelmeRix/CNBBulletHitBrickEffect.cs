/*
 * Plays a pooled particle burst for a bullet hit, tinted with the given color, with its emitter
 * shape radius picked by brick size.
 */
using CNBRoot;
using UnityEngine;
using DG.Tweening;

namespace BelmeRix
{
    public class CNBBulletHitBrickEffect : MonoBehaviour
    {
        /// <summary>
        /// Cached in Awake; Unity modules act on the particle system itself, so setting the radius
        /// here changes the emitter.
        /// </summary>
        private ParticleSystem.ShapeModule _shapeModule;

        void Awake()
        {
            this._shapeModule = this.GetComponent<ParticleSystem>().shape;
        }

        public void Launch(Color color, CNBBrickBase.CNBBrickSize size)
        {
            var particle = this.GetComponent<ParticleSystem>();
            particle.startColor = color;
            // A size outside these four keeps whatever radius this instance had from its previous
            // launch.
            switch (size)
            {
                case CNBBrickBase.CNBBrickSize.S:
                    this._shapeModule.radius = 1;
                    break;
                case CNBBrickBase.CNBBrickSize.M:
                    this._shapeModule.radius = 2.5f;
                    break;
                case CNBBrickBase.CNBBrickSize.L:
                    this._shapeModule.radius = 4;
                    break;
                case CNBBrickBase.CNBBrickSize.XL:
                    this._shapeModule.radius = 5;
                    break;
                    
            }
            this.GetComponent<ParticleSystem>().Play();
        }

    
    }
}
