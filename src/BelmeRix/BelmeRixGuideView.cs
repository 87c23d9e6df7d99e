/*
 * Runs a swipe tutorial: a dimmed screen, an animated hand and a message telling the player which
 * way to swipe. RefreshUI fills in the brick, message and cannon. Start then logs the level start,
 * fades the backdrop in and attaches the touch recognizers. A finger down in Guide status slows
 * time and moves the gun carriage to the finger. After a short delay, ResumeGame logs the finish,
 * sets Gaming, restores normal time and closes the view.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class BelmeRixGuideView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private GameObject _guideHand;
        private GameObject _guideMessage;
        private GameObject _content;
        private bool _swipeLeft;
        private Image _bg;
        private int _showGuideTimes;

        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _guideHand = _allObjects["GuideHand"];
            _guideMessage = _allObjects["GuideMessage"];
            _content = _allObjects["Content"];
            // Content stays hidden until the backdrop fade in Start completes, so the hand and
            // message appear on an already dimmed screen.
            _content.SetActive(false);
            _bg = GetComponent<Image>();
        }

        /// <summary>
        /// Start reads _showGuideTimes and _swipeLeft, so this has to run before Start for the log
        /// name and hand direction to match; otherwise they stay 0 and false.
        /// </summary>
        public void RefreshUI(Vector3 gunCarriagePosition, GameObject brick, bool swipeLeft, int showGuideTimes)
        {
            _showGuideTimes = showGuideTimes;
            _swipeLeft = swipeLeft;
            GameObject brickCopy = Instantiate(brick, _content.transform, false);
            _guideMessage.GetComponent<Text>().text = "Swipe " + (swipeLeft ? "left" : "right") + " to survive.";
            GameObject charriage = _allObjects["GunCarriage"];
            charriage.GetComponent<Image>().sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("StoreView", "cnb_cannon_icon_" + Singleton<CNBData.CNBDataMananger>.Instance.CurrentCannonSkinID);
            ((RectTransform) charriage.transform).anchoredPosition = gunCarriagePosition;
        }
        
		void Start()
        {
            Singleton<EventLogger>.Instance.OnStartGameLevel("swipe_to_survive_" + _showGuideTimes);
            // SetUpdate(true) runs both fades on unscaled time; the zero-length fade sets alpha to
            // 0 so the fade to 0.8 starts from transparent.
            _bg.DOFade(0, 0).SetUpdate(true);
            _bg.DOFade(0.8f, 0.2f).SetUpdate(true).OnComplete(delegate
            {
                _content.SetActive(true);
            });
            MonoSingleton<CNBData.BelmeRixData>.Instance.GameGuideTimes++;
            // Both recognizers report to this object, whose OnFingerDown and OnDrag handle the
            // input.
            FingerDownDetector fingerDownDetector = gameObject.AddComponent<FingerDownDetector>();
            fingerDownDetector.MessageTarget = gameObject;

            DragRecognizer dragRecognizer = gameObject.AddComponent<DragRecognizer>();
            dragRecognizer.EventMessageTarget = gameObject;
            // One loop is a 1.5 s move to local x = -200 (left) or 219 (right), a 0.1 s hand fade
            // and a 0.3 s pause, 1.9 s in all, repeated forever on unscaled time.
            DOTween.Sequence().SetLoops(-1).Append(_guideHand.transform.DOLocalMoveX(_swipeLeft ? -200 : (200 + 19), 1.5f).SetEase(Ease.InCubic))
                .Append(_guideHand.GetComponent<Image>().DOFade(0, 0.1f)).AppendInterval(0.3f).SetUpdate(true).Play();
        }

        private bool _canDrag = false;
        public void OnFingerDown(FingerDownEvent downEvent)
        {
            if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Guide)
            {
                _canDrag = true;
                Vector2 position = downEvent.Finger.Position;
                _bg.DOFade(0, 0.2f).SetUpdate(true);
                _content.SetActive(false);
                // At 0.11, the 0.5 s delay below lets only about 0.055 s of game time pass while
                // the player steers.
                Time.timeScale = 0.11f;
                MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(position.x, position.y, true, false, false);
                // The delay runs in real time, so play resumes 0.5 seconds later whatever the
                // time scale.
                StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(0.5f, () =>
                {
                    ResumeGame();
                }));
            }
        }

        public void OnDrag(DragGesture gesture)
        {
            // _canDrag limits drags to those after a finger down in Guide status; once ResumeGame
            // sets Gaming, this view stops moving the carriage.
            if (_canDrag && MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Guide)
            {
                Vector2 position = gesture.Position;
                MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(position.x, position.y, true, false, false);
            }
        }


        private void ResumeGame()
        {
            Singleton<EventLogger>.Instance.OnFinishGameLevel("swipe_to_survive_" + _showGuideTimes);
            MonoSingleton<BelmeRixController>.Instance.CurGameStatus = BelmeRixStatus.Gaming;
            Time.timeScale = 1;
            WindowManagerV2.CloseView(5);
        }
    }
}
