/*
 * Shows the player's diamond count as formatted text and keeps it current. Start writes the count
 * once and subscribes to the data manager's OnDiamondChange. OnDestroy unsubscribes, so the event
 * no longer reaches a destroyed view. Two tween helpers scale the add image in or out and briefly
 * pulse the icon.
 */
using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TalreTia
{
    /// <summary>
    /// Diamond counter of the top bar, with its "+" image.
    /// </summary>
    public class DALTALINDiamondView : MonoBehaviour
    {
        public Image Icon;

        [SerializeField]
        private Text num;

        [SerializeField]
        private Image addImg;

        void Start()
        {
            ShowDiamond();
            Singleton<CNBDataMananger>.Instance.OnDiamondChange += ShowDiamond;
        }

        void OnDestroy()
        {
            Singleton<CNBDataMananger>.Instance.OnDiamondChange -= ShowDiamond;
        }

        public void UpdateAddImg(bool show, bool withAnim)
        {
            // Scale one shows the image and scale zero hides it; with withAnim false the tween
            // lasts zero seconds.
            addImg.transform.DOScale(show ? Vector3.one : Vector3.zero, withAnim ? 0.22f : 0f);
        }

        public void DiamondScaleAnimation()
        {
            // The icon grows to 1.2 times over 0.1 s, then shrinks back to 1 over 0.1 s.
            DOTween.Sequence().Append(Icon.transform.DOScale(Vector3.one * 1.2f, 0.1f))
                .Append(Icon.transform.DOScale(Vector3.one, 0.1f));
        }

        private void ShowDiamond()
        {
            num.text = Singleton<CNBDataMananger>.Instance.NumberFormat(Singleton<CNBDataMananger>.Instance.Diamond);
        }
    }
}
