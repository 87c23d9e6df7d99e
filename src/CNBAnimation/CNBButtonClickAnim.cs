/*
 * Adds a press animation to a button. Start registers pointer down, up and exit callbacks on the
 * required EventTrigger. Down shrinks animTransform to SmallScale, and up or exit plays a bounce
 * to BigScale, SmallScale and back to 1. hasExit makes the bounce play once per press, since up
 * and exit both reach UpFunc, and presses on a non-interactable button are ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace CNBAnimation {
    [RequireComponent (typeof (EventTrigger))]
    public class CNBButtonClickAnim : MonoBehaviour {

        /// <summary>
        /// Falls back to this object's transform when left unset in the Inspector.
        /// </summary>
        [SerializeField] private Transform animTransform;

        private Button _button;

        /// <summary>
        /// False between a press and its first up or exit.
        /// </summary>
        bool hasExit = true;

        void Start () {
            if (animTransform == null) {
                animTransform = this.transform;
            }

            // A Button must sit on this object, since both callbacks read its interactable flag.
            _button = GetComponent<Button> ();
            var btnEventTrigger = _button.gameObject.GetComponent<EventTrigger> ();
            var downEntry = new EventTrigger.Entry ();
            downEntry.eventID = EventTriggerType.PointerDown;
            downEntry.callback = new EventTrigger.TriggerEvent ();
            downEntry.callback.AddListener (DownFunc);
            btnEventTrigger.triggers.Add (downEntry);

            var upEntry = new EventTrigger.Entry ();
            upEntry.eventID = EventTriggerType.PointerUp;
            upEntry.callback = new EventTrigger.TriggerEvent ();
            upEntry.callback.AddListener (UpFunc);
            btnEventTrigger.triggers.Add (upEntry);
            var exitEntry = new EventTrigger.Entry ();
            exitEntry.eventID = EventTriggerType.PointerExit;
            exitEntry.callback = new EventTrigger.TriggerEvent ();
            exitEntry.callback.AddListener (UpFunc);
            btnEventTrigger.triggers.Add (exitEntry);


        }

        void DownFunc (BaseEventData pointData) {
            if (!_button.interactable) {
                return;
            }
            hasExit = false;
            this.animTransform.DOScale (BelmeRix.BelmeRixDataSetting.SmallScale, 0.11f);
        }

        void UpFunc (BaseEventData pointData) {
            if (!_button.interactable) {
                return;
            }

            if (!hasExit) {
                hasExit = true;
                // The bounce lasts 0.11 + 0.15 + 0.11 = 0.37 seconds.
                var sq = DOTween.Sequence ();
                sq.Append (this.animTransform.DOScale (BelmeRix.BelmeRixDataSetting.BigScale, 0.11f))
                    .Append (this.animTransform.DOScale (BelmeRix.BelmeRixDataSetting.SmallScale, 0.15f))
                    .Append (this.animTransform.DOScale (1f, 0.11f));

            }
        }
    }

}
