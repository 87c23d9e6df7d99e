/*
 * Clicking the disabled tab shows a tip for two seconds: the background fades to 0.38 alpha and
 * the text fades in over 0.5 s, both hold for 1 s, then both fade out between 1.5 s and 2 s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBMainTabDisableTip : MonoBehaviour
    {
        [SerializeField] private Image _background;
        [SerializeField] private Text _description;
        private Button _button;

        void Start()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(() =>
            {
                // The button stays locked until OnComplete, so repeat clicks cannot start
                // overlapping sequences.
                _button.interactable = false;
                DOTween.Sequence()
                    .Append(_background.DOFade(.38f, .5f))
                    .Insert(0f, _description.DOFade(1f, .5f))
                    .AppendInterval(1f)
                    .Append(_background.DOFade(0f, .5f))
                    .Insert(1.5f, _description.DOFade(0f, .5f))
                    .OnComplete(() => { _button.interactable = true; });
            });
        }
    }
}
