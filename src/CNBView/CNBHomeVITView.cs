/*
 * Shows the player's vitality as "value/100" and runs a plus badge on a button that opens the
 * energy store. Start sets up the button, shows the count, subscribes to the data manager's
 * vitality event and pops the badge in. OnDestroy removes the subscription. UpdateAddImg later
 * switches the button and animates the badge in or out, but only while the home view or the
 * plane-upgrade view is present.
 */
using CNBData;
using BelmeRix;
using CNBView;
using TalreTia;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBHomeVITView : MonoBehaviour
    {

        [SerializeField]
        private Text VITNum;


        public Transform VITUI;

        [SerializeField]
        private Image addImg;

        private int _debugTriggerTimes = 0;

        #region life
        // Start is called before the first frame update
        void Start()
        {
            // The button starts clickable exactly when the badge object is itself active, so the
            // two agree before UpdateAddImg is ever called.
            VITUI.gameObject.GetComponent<Button>().interactable = addImg.gameObject.activeSelf;
            ShowVIT();
            Singleton<CNBDataMananger>.Instance.OnVitalityChange += ShowVIT;
            VITUI.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                var energyStoreView = Singleton<CNBTopWindow>.Instance.ShowView("PNBEnergyStoreView");
                // With sorting overridden at order 24, the store canvas sorts by its own order
                // instead of its parent's.
                energyStoreView.GetComponent<Canvas>().overrideSorting = true;
                energyStoreView.GetComponent<Canvas>().sortingOrder = 24;
            });
            #region loop scale
            // From() makes the first step grow the badge from zero to its current scale. It then
            // overshoots to BigScale, passes through SmallScale and ends at 1, taking 0.11 + 0.11
            // + 0.183 + 0.037 = 0.44 s.
            Sequence sequence = DOTween.Sequence()
            .Append(addImg.transform.DOScale(new Vector3(0f, 0f, 0f), 0.11f).From())
            .Append(addImg.transform.DOScale(BelmeRixDataSetting.BigScale, 0.11f))
            .Append(addImg.transform.DOScale(BelmeRixDataSetting.SmallScale, 0.183f))
            .Append(addImg.transform.DOScale(new Vector3(1f, 1f, 1f), 0.037f))
            .SetAutoKill(true);
            #endregion
        }

        public void UpdateAddImg(bool show, bool withAnim = true)
        {
            // When neither view is returned, the button is disabled and the badge scale is left as
            // it is, whatever show says.
            if (!WindowManager.GetView("HomeView/CNBHomeView") && !WindowManager.GetView("CNBPlaneUpgradeView"))
            {
                VITUI.gameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                VITUI.gameObject.GetComponent<Button>().interactable = show;
                if (withAnim)
                {
                    #region loop scale
                    if (show)
                    {
                        Sequence sequence = DOTween.Sequence()
                        .Append(addImg.transform.DOScale(new Vector3(0f, 0f, 0f), 0.11f).From())
                        .Append(addImg.transform.DOScale(BelmeRixDataSetting.BigScale, 0.11f))
                        .Append(addImg.transform.DOScale(BelmeRixDataSetting.SmallScale, 0.183f))
                        .Append(addImg.transform.DOScale(new Vector3(1f, 1f, 1f), 0.037f))
                        .SetAutoKill(true);
                    }
                    else
                    {
                        // Hiding animates only a badge that isn't already at zero width, so
                        // repeated hide calls don't replay the shrink. It dips, swells and
                        // collapses to zero over 0.037 + 0.183 + 0.22 = 0.44 s.
                        if (addImg.transform.localScale.x > 0)
                        {
                            Sequence sequence = DOTween.Sequence()
                            .Append(addImg.transform.DOScale(BelmeRixDataSetting.SmallScale, 0.037f))
                            .Append(addImg.transform.DOScale(BelmeRixDataSetting.BigScale, 0.183f))
                            .Append(addImg.transform.DOScale(new Vector3(0f, 0f, 0f), 0.22f))
                            .SetAutoKill(true);
                        }
                    }

                    #endregion
                }
                else
                {
                    // Without animation the image is shown or hidden by a quick 0.11 s scale.
                    addImg.transform.DOScale(show ? new Vector3(1f, 1f, 1f) : new Vector3(0f, 0f, 0f), 0.11f);
                }
            }
        }

        private void OnDestroy()
        {
            // Without this, the singleton's event would keep calling ShowVIT on this destroyed
            // view.
            Singleton<CNBDataMananger>.Instance.OnVitalityChange -= ShowVIT;
        }
        #endregion
        #region function

        private void ShowVIT()
        {
            var vitality = Singleton<CNBDataMananger>.Instance.Vitality;
            // The maximum is fixed text, so a vitality of 37 shows as "37/100".
            VITNum.text = vitality + "/100";
        }

        private void WhenAddVIT()
        {
            // Pulses the vitality block up to 1.2 times its size and back, 0.2 s in total.
            DOTween.Sequence().Append(VITUI.DOScale(Vector3.one * 1.2f, 0.1f).SetEase(Ease.Linear)).
              Append(VITUI.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear));

        }
        #endregion
    }
}
