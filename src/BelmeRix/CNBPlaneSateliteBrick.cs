/*
 * Sets up a plane brick with orbiting sub bricks that drifts back and forth sideways. The refresh
 * action triples the brick's number, loads base and shadow sprites named after the brick type, and
 * resizes the brick, SubBrick and collider to 130. It then reactivates each SubBrick child with
 * the number from before tripling and, when sateliteRotate is set, spins SubBrick and the optional
 * reverse transform with endless relative-rotation tweens. Start runs once and moves the brick
 * back and forth along X without end.
 */
using static CNBRoot.CNBBrickBase;
using CNBUtil;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneSateliteBrick : CNBPlaneBrick
    {
        [SerializeField]
        private bool randomSubColor;

        /// <summary>
        /// Chooses whether the refresh action starts the spin tweens; true unless changed in the
        /// inspector.
        /// </summary>
        [SerializeField]
        private bool sateliteRotate = true;

        /// <summary>
        /// Optional second transform, turned at half speed (two seconds per turn); skipped when
        /// null.
        /// </summary>
        [SerializeField] private Transform _reverseSubBrick;

        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                // Keeps the number from before tripling, so each satellite gets the original
                // value, e.g. 10 while the main brick holds 30.
                float old = _curNumber;
                _curNumber = _curNumber * 3;
                _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_base");
                // Only Ball bricks add the extra suffix to the shadow sprite name; other types use
                // the plain shadow name.
                _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_shadow{(CurBrickInfo.BrickType == CNBBrickType.Ball ? "_old" : string.Empty)}");
                ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
                //改变砖尺寸
                GetComponent<RectTransform>().sizeDelta = Vector2.one * 130;
                SubBrick.GetComponent<RectTransform>().sizeDelta = Vector2.one * 130;
                CurBrickInfo.BrickSizeNum = 130;
                RefreshBrickColor(false);
                // 改变砖的碰撞器尺寸
                _collider.radius = 130 * 0.5f;
                _curAngularVelocity = 0f;
                ShowBrickScore();
                // Reactivates every satellite, including any already shot down, and rewrites its
                // text so the shown value matches the number just given.
                for (int i = 0; i < SubBrick.transform.childCount; i++)
                {
                    SubBrick.transform.GetChild(i).gameObject.SetActive(true);
                    SubBrick.transform.GetChild(i).gameObject.GetComponent<CNBPlaneSubBrick>()._curNumber = old;
                    SubBrick.transform.GetChild(i).gameObject.GetComponent<CNBPlaneSubBrick>().RefreshText();
                }

                if (sateliteRotate)
                {
                    // One full turn per second, added to the current angle and looped forever. The
                    // turns of an earlier use are killed first, so they do not add up.
                    DOTween.Kill(SubBrick.transform);
                    SubBrick.transform.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
                    if (_reverseSubBrick != null)
                    {
                        DOTween.Kill(_reverseSubBrick);
                        _reverseSubBrick.transform.DOLocalRotate(new Vector3(0, 0, 360), 2, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
                    }
                }
                else
                {
                    DOTween.Kill(SubBrick);
                }
            };
        }

        void Start()
        {
            // Moves 200 units right of the X read at Start in one second and back in one second,
            // repeating forever; later refresh calls do not restart this tween.
            transform.DOLocalMoveX(transform.localPosition.x + 200, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
