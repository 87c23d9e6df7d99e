/*
 * Child brick that carries its own number, loses the game's current fire power on each bullet hit
 * and hides itself once the number is below 1. On enable it refreshes its text and may start an
 * endless spin. When colour change is allowed, it also gives its own Image, or failing that its
 * first child's Image, a random colour from a fixed list. Parent bricks write _curNumber and call
 * RefreshText to set what it shows.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CNBPlane子砖块
/// </summary>
namespace BelmeRix
{
    public class CNBPlaneSubBrick : BelmeRixBaseObject
    {
        /// <summary>
        /// When true, OnEnable starts a spin of 0.3 seconds per turn and OnDisable kills the
        /// transform's tweens.
        /// </summary>
        [SerializeField]
        private bool selfRotate;

        [SerializeField] public Text _subBrickNum;

        /// <summary>
        /// Remaining hit value; 10 unless a parent brick overwrites it.
        /// </summary>
        public float _curNumber = 10f;

        public bool _needChangeColor = true;

        /// <summary>
        /// Palette for random colouring; Random.Range runs over the full count, so any entry can be
        /// picked.
        /// </summary>
        private List<string> BrickColorList = new List<string>()
        {
            "#00FF08",
            "#0CE9DE",
            "#0142FF",
            "#FF00BC",
            "#FF0400",
            "#FFCD00"
        };

        private void Awake()
        {
            gameObject.layer = BelmeRixController.CNBBrickLayer;
            RefreshText();
        }

        private void OnEnable()
        {
            // Refreshing here picks up a number a parent wrote while the object was inactive.
            RefreshText();
            if (selfRotate)
            {
                gameObject.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear)
                         .SetLoops(-1);
            }

            // Returning here keeps the current colour but still leaves the spin above running.
            if (!_needChangeColor)
            {
                return;
            }

            Image img = gameObject.GetComponent<Image>();
            if (img != null)
            {
                gameObject.GetComponent<Image>().color =
                    ColorUtil.HexToColor(BrickColorList[Random.Range(0, BrickColorList.Count)]);
            }
            else
            {
                // With no Image on this object, the colour goes to the first child, which must
                // exist and carry an Image.
                SetChildColor(ColorUtil.HexToColor(BrickColorList[Random.Range(0, BrickColorList.Count)]));
            }
        }

        private void OnDisable()
        {
            if (selfRotate)
            {
                // Killing the transform's tweens stops the endless spin, so the next OnEnable does
                // not stack a second one.
                DOTween.Kill(transform);
            }
        }

        public void SetChildColor(Color color)
        {
            transform.GetChild(0).GetComponent<Image>().color = color;
        }

        public void RefreshText()
        {
            // Sub bricks without a text just keep their number.
            if (_subBrickNum == null)
            {
                return;
            }

            // Values of 1000 and up show thousands with one decimal, e.g. 2500 gives 2.5k; smaller
            // values are truncated and floored at 1, so 0.4 or -3 both show 1.
            _subBrickNum.text = _curNumber >= 1000 ? (_curNumber / 1000f).ToString("F1") + "k" : Mathf.Max((int)_curNumber, 1) + string.Empty;
        }


        private void OnCollisionEnter2D(Collision2D other)
        {
            lock (new Object())
            {
                BelmeRixBaseObject cnbBaseObj = other.gameObject.GetComponent<BelmeRixBaseObject>();
                // Only objects that report the Bullet type count; any other collision is ignored.
                if (cnbBaseObj != null && cnbBaseObj.GameObjectType == BelmeRixObjectType.Bullet)
                {
                    // Each hit subtracts the current fire power, e.g. 10 with fire power 4 leaves
                    // 6, then 2, then -2, which hides the sub brick.
                    var bulletCurFirePower = CNBData.BelmeRixData.Instance.GetGamingCurFirePower();
                    _curNumber -= bulletCurFirePower;
                    RefreshText();
                    if (_curNumber < 1)
                    {
                        // The split effect plays only for sub bricks with a text that are still
                        // active, placed at this position converted into the local space of the
                        // launcher's parent.
                        if (_subBrickNum != null && gameObject.activeSelf)
                        {
                            CNBBrickSplitLauncher.Instance.LaunchBrickSplitEffect(CNBBrickSplitLauncher.Instance.transform.parent.InverseTransformPoint(transform.position),
                                CNBRoot.CNBBrickBase.CNBBrickSize.S);
                        }

                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
