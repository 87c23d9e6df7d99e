/*
 * ShowLoading turns the spinner on, and OpenTip turns it off and hands over to the base class's
 * OnStart. OpenTip is reached either after AutoOpenTip's delay or at once from OnNoVideo. Init
 * only fills the two texts, so it can be called before either path.
 */
using System.Collections;
using FennoTro;
using TalreTia;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRoot
{
    /// <summary>
    /// A loading spinner that gives way to a tip (title and text, or the no-video text); the tip's
    /// button closes the view.
    /// </summary>
    public class CNBInternetLoadingView : TalreTiaBase
    {
        [SerializeField]
        private GameObject loading;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Text content;

        [SerializeField]
        private GameObject noVideo;

        [SerializeField]
        private Button close;

        void Awake()
        {
            OnAwake();
            close.onClick.AddListener(Close);
        }

        public void ShowLoading()
        {
            loading.SetActive(true);
        }

        public void Init(string titleText, string contentText)
        {
            title.text = titleText;
            content.text = contentText;
        }

        public void AutoOpenTip(float time)
        {
            StartCoroutine(OpenTipAfter(time));
        }

        public void OnNoVideo()
        {
            // The content text and the no-video text share the tip, and only one of them is shown.
            content.gameObject.SetActive(false);
            noVideo.SetActive(true);
            OpenTip();
        }

        private IEnumerator OpenTipAfter(float time)
        {
            // Uses real time, so the wait is not affected by Time.timeScale.
            yield return new WaitForSecondsRealtime(time);
            OpenTip();
        }

        private void OpenTip()
        {
            loading.SetActive(false);
            OnStart();
        }

        protected override void DestroyAction()
        {
            // The view closes through the top window, by this view's name.
            Singleton<CNBTopWindow>.Instance.CloseView("CNBInternetLoadingView");
        }
    }
}
