/*
 * Shield child that records its starting width and restores that square size each time it is
 * enabled. On each bullet hit it grows by 3 percent while still below 1.4 times that width and
 * subtracts the game's current fire power from its number. It hides itself once the number is
 * below 1, which lets the parent brick's shield poll mark the parent as attackable.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CNBPlane子砖块
/// </summary>
namespace BelmeRix
{
    public class CNBPlaneSubPopoShieldBrick : BelmeRixBaseObject
    {
        /// <summary>
        /// Width read in Awake; both the reset size and the growth cap are based on it.
        /// </summary>
        private float oldSize = 0;

        public float _curNumber = 10f;

        private void Awake()
        {
            gameObject.layer = BelmeRixController.CNBBrickLayer;
            oldSize = transform.GetComponent<RectTransform>().sizeDelta.x;
        }

        private void OnEnable()
        {
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(oldSize, oldSize);
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            lock (new Object())
            {
                BelmeRixBaseObject cnbBaseObj = other.gameObject.GetComponent<BelmeRixBaseObject>();
                if (cnbBaseObj != null && cnbBaseObj.GameObjectType == BelmeRixObjectType.Bullet)
                {
                    // The check comes before growth, so the size can pass the cap by up to 3
                    // percent, e.g. from 100 a size of 139 still grows to about 143.
                    if (transform.GetComponent<RectTransform>().sizeDelta.x < oldSize * 1.4f)
                    {
                        transform.GetComponent<RectTransform>().sizeDelta =
                            transform.GetComponent<RectTransform>().sizeDelta * 1.03f;
                    }

                    var bulletCurFirePower = CNBData.BelmeRixData.Instance.GetGamingCurFirePower();
                    _curNumber -= bulletCurFirePower;
                    if (_curNumber < 1)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
