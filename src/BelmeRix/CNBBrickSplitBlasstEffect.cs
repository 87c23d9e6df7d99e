/*
 * Replays the particle system on this object.
 */
using UnityEngine;

namespace BelmeRix
{
    public class CNBBrickSplitBlasstEffect : MonoBehaviour
    {
        public void Launch()
        {
            GetComponent<ParticleSystem>().Play();
        }
    }
}
