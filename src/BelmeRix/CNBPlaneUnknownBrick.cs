/*
 * Sets up a plane brick that hides its number behind a question mark, triples it and turns off
 * colour change and number display. While the object is enabled, a coroutine recolours it every
 * 0.3 seconds from the brick launcher's palettes. Ball bricks get a random base colour; other
 * types get a diamond colour plus the blur colour at the same index for the second image. OnEnable
 * and OnDisable stop any earlier loop, so only one runs at a time.
 */
using System.Collections;
using static CNBRoot.CNBBrickBase;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneUnknownBrick : CNBPlaneBrick
    {
        /// <summary>
        /// Cached 0.3-second wait, created once in Awake and reused on every loop pass.
        /// </summary>
        private WaitForSeconds waitS;
        /// <summary>
        /// Handle of the colour loop; null while none runs.
        /// </summary>
        private Coroutine coroutine;

        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                _curNumber = _curNumber * 3;
                _numberText.text = "?";
                canChangeBrickColor = false;
                canShowBrickText = false;
            };
            waitS = new WaitForSeconds(0.3f);
        }

        private void OnEnable()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }

            coroutine = StartCoroutine(AutoChangeColor());
        }

        private void OnDisable()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        /// <summary>
        /// 自动改变颜色
        /// </summary>
        /// <returns></returns>
        IEnumerator AutoChangeColor()
        {
            // The condition is checked after each wait; OnDisable also stops the coroutine
            // directly.
            while (gameObject.activeSelf)
            {
                yield return waitS;
                _baseImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[Random.Range(0, CNBBrickLauncher.Instance
                                                                                                                               .BrickColorList.Count)]);
                if (CurBrickInfo.BrickType == CNBBrickType.Ball)
                {
                    _baseImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[Random.Range(0,
                            CNBBrickLauncher.Instance.BrickColorList.Count)]);
                }
                else
                {
                    // One index serves both diamond lists, so the blur list must be at least as
                    // long as the diamond colour list.
                    int index = Random.Range(0, CNBBrickLauncher.Instance.BrickDiamondColorList.Count);
                    _baseImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickDiamondColorList[index]);
                    _base2Img.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickDiamondBlurColorList[index]);
                }
            }
        }
    }
}
