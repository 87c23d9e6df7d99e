using CNBRoot;
using UnityEngine;

namespace CNBView
{
    /// <summary>
    /// Watercolor splash of a split brick, scaled by the brick's size.
    /// </summary>
    public class CNBWaterColor : MonoBehaviour
    {
        public void Launch(CNBBrickBase.CNBBrickSize size)
        {
            switch (size)
            {
                case CNBBrickBase.CNBBrickSize.S:
                    transform.localScale = Vector3.one * 25;
                    break;
                case CNBBrickBase.CNBBrickSize.M:
                    transform.localScale = Vector3.one * 35;
                    break;
                case CNBBrickBase.CNBBrickSize.L:
                    transform.localScale = Vector3.one * 45;
                    break;
                case CNBBrickBase.CNBBrickSize.XL:
                    transform.localScale = Vector3.one * 55;
                    break;
            }
            GetComponent<ParticleSystem>().Play();
        }
    }
}
