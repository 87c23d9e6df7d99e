/*
 * Runs the startup loading screen: it listens on the notification center for progress and
 * network-error messages, moves a progress bar toward the reported target a little each frame, and
 * loads the main scene once the bar reaches full. The background image is scaled to cover the
 * canvas, and a no-network panel re-runs setup one second after its mask hides.
 */
using System.Collections;
using System.Collections.Generic;
using CNBRoot;
using FennoTro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CNBView
{
    public class CNBLoadingViewNotificationConst
    {
        /// <summary>
        /// Hashtable key carrying a float progress value.
        /// </summary>
        public const string Progress = "progress";
        /// <summary>
        /// Hashtable key carrying a bool that shows or hides the no-network panel.
        /// </summary>
        public const string NetworkError = "NetworkError";
    }

    public class CNBLoadingView : MonoBehaviour
    {

        /// <summary>
        /// 所有对View元素的引用
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        private RectTransform process;
        private RectTransform _canvas;
        private RectTransform background;

        //进度条
        private float currentProgress = 0.1f;
        private float time;
        private float targetProgress;

        public TalreTiaBase noNetworkView;

        void Awake()
        {
            // Registered by method name; OnDestroy removes the same observer so no notification
            // reaches a destroyed view.
            NotificationCenter.DefaultCenter.AddObserver(this, "OnLoadingProgressChange");

            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);

            // 获取进度条
            process = _allObjects["Process"].GetComponent<RectTransform>();
            // These lookups need children named "Process" and "Loading"; a missing name throws
            // when the dictionary is indexed.
            background = _allObjects["Loading"].GetComponent<RectTransform>();
            _canvas = GetComponent<RectTransform>();

            // 无网络界面委托
            noNetworkView.AfterMaskHideAnim += () =>
            {
                noNetworkView.gameObject.SetActive(false);
                MonoSingleton<DelayInvokeUtils>.Instance.DelayInvoke(() =>
                {
                    MonoSingleton<BelmeRixSetUp>.Instance.DoSetup();
                }, 1);
            };
        }

        void Start()
        {
            // 设置图片的大小
            SetLoadingImgSize();
        }

        /// <summary>
        /// Cover-style fit for a 1080x1920 picture: on a 1080x2340 canvas the picture is taller
        /// than wide by less, so height is set to 2340 and width to 1080*2340/1920 = 1316.25; on a
        /// 1536x2048 canvas width becomes 1536 and height 1920*1536/1080 ≈ 2730.7. Either way the
        /// image fills the canvas and overflows on one axis.
        /// </summary>
        void SetLoadingImgSize()
        {
            // -- 适配思路：（pic是背景图的原比例）
            //  1. 比较 pic 的长宽比，和屏幕的长宽比
            //  2.1 如果 pic更宽： 用 pic 的高乘以 屏幕 / pic 得到图片的目标高度*
            //  2.2 如果 pic更长： 用 pic 的宽乘以 屏幕 / pic 得到图照片的目标宽度*
            Vector2 temp = new Vector2();

            // -- 防止出错
            Vector2 picSize = new Vector2(1080f, 1920f);
            Vector2 canvasSize = _canvas.sizeDelta;

            if (picSize.y / picSize.x > canvasSize.y / canvasSize.x)
            {
                temp.x = canvasSize.x;
                temp.y = picSize.y * (temp.x / picSize.x);
            }
            else
            {
                temp.y = canvasSize.y;
                temp.x = picSize.x * (temp.y / picSize.y);
            }

            background.sizeDelta = temp;
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnLoadingProgressChange");
        }

        public void OnLoadingProgressChange(NotificationCenter.Notification notification)
        {
            Hashtable result = notification.data;
            if (result != null)
            {
                if (result.ContainsKey(CNBLoadingViewNotificationConst.Progress))
                {
                    targetProgress = (float)result[CNBLoadingViewNotificationConst.Progress];

                    // Any progress of 0.9 or more is treated as complete, so the bar runs to full
                    // and the scene load fires.
                    if (targetProgress >= 0.9f)
                    {
                        targetProgress = 1f;
                    }
                }
                else if (result.ContainsKey(CNBLoadingViewNotificationConst.NetworkError))
                {
                    bool isNetWorkError = (bool)result[CNBLoadingViewNotificationConst.NetworkError];
                    noNetworkView.gameObject.SetActive(isNetWorkError);
                }
            }
        }

        private void StartMainSence()
        {
            SceneManager.LoadScene("CNB_Main");
        }

        // 增长进度
        void Update()
        {
            // Nothing moves until a target above the current value arrives; from 0.1 to 1.0 takes
            // about 90 frames.
            if (currentProgress < targetProgress)
            {
                currentProgress += 0.01f;

                // Clamping to exactly 1.0 lets the equality check below match despite float steps.
                if (currentProgress >= 1.0f)
                {
                    currentProgress = 1.0f;
                }

                // The bar width scales to 866 at full, with a fixed height of 76.
                float xTemp = currentProgress * 866f;
                process.sizeDelta = new Vector2(xTemp, 76f);

                if (currentProgress == 1.0f)
                {
                    StartMainSence();
                }
            }
        }
    }
}
