/*
 * Plays an entrance animation built once in Awake as a reusable sequence chosen by type. It is
 * either a slide along X or Y with an overshoot that settles at local 0, or a grow from zero with
 * a scale bounce. Enabling the object shows it. Show and Dismiss play the sequence forward or
 * backwards, with isShow keeping a repeated call from replaying.
 */
using CNBAnimation;
using BelmeRix;
using DG.Tweening;
using UnityEngine;

namespace CNBAnimation {
    public class CNBInOutAnim : MonoBehaviour {
        [SerializeField] private CNBAnimType type;
        private Sequence sequence;
        private Vector3 startPosition;
        bool isShow = false;
        private void Awake () {
            startPosition = transform.localPosition;
            sequence = DOTween.Sequence ();
            // Auto-kill is off so the sequence survives completion and can be replayed in either
            // direction.
            sequence.SetAutoKill (false);
            switch (type) {
                case CNBAnimType.Left:
                    // Starting from startPosition.x, it overshoots to 25, swings back to -10 and
                    // settles at 0, taking 0.44 seconds in total.
                    sequence.Append (transform.DOLocalMoveX (startPosition.x, 0.11f).SetEase (Ease.InExpo).From ())
                        .Append (transform.DOLocalMoveX (25f, 0.11f))
                        .Append (transform.DOLocalMoveX (-10f, 0.183f))
                        .Append (transform.DOLocalMoveX (0F, 0.037f)).SetUpdate (true);
                    break;
                case CNBAnimType.Right:
                    sequence.Append (transform.DOLocalMoveX (startPosition.x, 0.11f).SetEase (Ease.InExpo).From ())
                        .Append (transform.DOLocalMoveX (-25f, 0.11f))
                        .Append (transform.DOLocalMoveX (10f, 0.183f))
                        .Append (transform.DOLocalMoveX (0F, 0.037f)).SetUpdate (true);
                    break;
                case CNBAnimType.Top:
                    sequence.Append (transform.DOLocalMoveY (startPosition.y, 0.11f).SetEase (Ease.InExpo).From ())
                        .Append (transform.DOLocalMoveY (-25f, 0.11f))
                        .Append (transform.DOLocalMoveY (12.5f, 0.183f))
                        .Append (transform.DOLocalMoveY (0F, 0.037f)).SetUpdate (true);
                    break;
                case CNBAnimType.Bottom:
                    sequence.Append (transform.DOLocalMoveY (startPosition.y, 0.11f).SetEase (Ease.InExpo).From ())
                        .Append (transform.DOLocalMoveY (25f, 0.11f))
                        .Append (transform.DOLocalMoveY (-12.5f, 0.183f))
                        .Append (transform.DOLocalMoveY (0F, 0.037f)).SetUpdate (true);
                    break;
                case CNBAnimType.Middle:
                    // Scale starts at 0, overshoots to BigScale, dips to SmallScale and settles at
                    // 1; SetUpdate(true) runs each case on unscaled time, so Time.timeScale does
                    // not slow or stop it.
                    sequence.Append (transform.DOScale (0f, 0.11f).From ())
                        .Append (transform.DOScale (BelmeRixDataSetting.BigScale, 0.11f))
                        .Append (transform.DOScale (BelmeRixDataSetting.SmallScale, 0.183f))
                        .Append (transform.DOScale (1f, 0.037f)).SetUpdate (true);
                    break;
            }

        }
        /// <summary>
        /// Re-enabling after the object was hidden without Dismiss does not replay, since isShow
        /// stays true.
        /// </summary>
        void OnEnable () {
            Show ();
        }
        public void Show () {
            if (!isShow) {
                PlayForward ();
            }
        }
        public void Dismiss () {
            if (isShow) {
                PlayBackwards ();
            }
        }

        /// <summary>
        /// Kill is needed here because auto-kill is off.
        /// </summary>
        void OnDestroy () {
            sequence.Kill ();
        }

        /// <summary>
        /// Public and unguarded, so calling it directly replays even when already shown.
        /// </summary>
        public void PlayForward () {
            sequence.PlayForward ();
            isShow = true;
        }
        public void PlayBackwards () {
            sequence.PlayBackwards ();
            isShow = false;
        }
    }
}
