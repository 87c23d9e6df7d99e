using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TalreTia
{
    /// <summary>
    /// Coin counter of the top bar, with its "+" image.
    /// </summary>
    public class DALTALINCoinView : MonoBehaviour
    {
        public Image Icon;

        [SerializeField]
        private Text num;

        [SerializeField]
        private Image addImg;

        void Start()
        {
            ShowCoin();
            Singleton<CNBDataMananger>.Instance.OnCoinChange += ShowCoin;
        }

        void OnDestroy()
        {
            Singleton<CNBDataMananger>.Instance.OnCoinChange -= ShowCoin;
        }

        public void UpdateAddImg(bool hide, bool withAnim)
        {
            addImg.transform.DOScale(hide ? Vector3.zero : Vector3.one, withAnim ? 0.22f : 0f);
        }

        public void CoinScaleAnimation()
        {
            DOTween.Sequence().Append(Icon.transform.DOScale(Vector3.one * 1.2f, 0.1f))
                .Append(Icon.transform.DOScale(Vector3.one, 0.1f));
        }

        private void ShowCoin()
        {
            num.text = Singleton<CNBDataMananger>.Instance.NumberFormat(Singleton<CNBDataMananger>.Instance.Coin);
        }
    }
}
