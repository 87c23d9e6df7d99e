/*
 * Pauses the game while this popup is open: Start finds its children by name, shows the current
 * cannon skin and sets Time.timeScale to zero. Resuming closes the container, tells the controller
 * to resume, and eases timeScale back up over two real seconds before closing the view.
 */
using CNBData;
using CNBEventLgger;
using BelmeRix;
using CNBRoot;
using FennoTro;
using CNBUtil;
using TalreTia;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#pragma warning disable 1591

namespace CNBView
{
    /// <summary>
    /// 暂停界面
    /// </summary>
    public class CNBPauseView : TalreTiaBase
    {
        #region Const
        #endregion

        #region Filed
        private Dictionary<string, GameObject> _allObjects;

        private Button resumeBtn;
        private Image cannonIcon;

        //暂停相关
        private float time;

        #endregion

        #region Public_Method

        // Use this for initialization
        void Awake()
        {
            OnAwake();
        }

        void Start()
        {
            OnStart();

            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);

            // Requires children named "ResumeBtn" and "CannonIcon".
            resumeBtn = _allObjects["ResumeBtn"].GetComponent<Button>();
            cannonIcon = _allObjects["CannonIcon"].GetComponent<Image>();
            resumeBtn.onClick.AddListener(ContinueGame);

            cannonIcon.sprite = CNBSpriteLoadHelper.LoadSprite("StoreView", "cnb_cannon_icon_" + CNBDataMananger.Instance.CurrentCannonSkinID);

            Pause();
        }

        void Pause()
        {
            // Freezes scaled time for everything that uses it, including the game loop.
            Time.timeScale = 0.0f;
        }

        //继续游戏
        void ContinueGame()
        {
            CloseContainer(true);

            MonoSingleton<BelmeRixController>.Instance.GameResume();
            StartCoroutine(ResumeGame());

            // A zero-length fade with SetUpdate(true) clears the backdrop at once, even at a
            // near-zero timeScale.
            GetComponent<Image>().DOFade(0, 0).SetAutoKill().SetUpdate(true);
        }

        //游戏暂停恢复
        IEnumerator ResumeGame()
        {
            // Uses unscaled time because timeScale is close to zero; the ramp (t/2)^4 gives 0.0625
            // at one second and about 0.316 at 1.5 seconds, so play speeds up slowly, then fast.
            while (time < 2.0f)
            {
                time += Time.unscaledDeltaTime;
                Time.timeScale = Mathf.Pow(time / 2.0f, 4);
                yield return null;
            }

            // Sets exactly 1 after the loop, since the last step can stop short of it.
            Time.timeScale = 1.0f;
            Singleton<CNBTopWindow>.Instance.CloseView("CNBPauseView");
        }

        #endregion
    }
}
