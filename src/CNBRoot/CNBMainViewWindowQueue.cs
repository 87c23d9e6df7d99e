/*
 * EnQueue collects distinct window types. OpenViewInQueue shows the first one and sets _opening,
 * and from then on Update polls every frame. When the current view has been destroyed, the next
 * type is dequeued and shown. Once the queue is empty, polling stops.
 */
using System.Collections.Generic;
using CNBData;
using CNBView;
using TalreTia;
using UnityEngine;

namespace CNBRoot
{
    /// <summary>
    /// The home view's pop-ups: once opened, the queued views show one after the other, each when
    /// the one before has closed.
    /// </summary>
    public class CNBMainViewWindowQueue : MonoSingleton<CNBMainViewWindowQueue>
    {
        private readonly Queue<WindowType> _queue = new Queue<WindowType>();
        private GameObject _curView;
        private bool _opening;

        public void EnQueue(WindowType type)
        {
            // A type that is already waiting is not added again.
            if (!_queue.Contains(type))
            {
                _queue.Enqueue(type);
            }
        }

        public void OpenViewInQueue()
        {
            _opening = true;
            OpenNext();
        }

        void Update()
        {
            if (_opening)
            {
                OpenNext();
            }
        }

        private void OpenNext()
        {
            // A destroyed view tests false under Unity's object equality, and that is how the
            // queue notices the current view has closed.
            if (_curView)
            {
                return;
            }
            if (_queue.Count == 0)
            {
                // Polling stays off until OpenViewInQueue is called again.
                _opening = false;
                return;
            }
            switch (_queue.Dequeue())
            {
                case WindowType.DailyReward:
                    _curView = Singleton<CNBNormalWindow>.Instance.ShowView("DailyReward/CNBDailyRewardView");
                    break;
                case WindowType.OfflineBonus:
                    _curView = Singleton<CNBTopWindow>.Instance.ShowView("CNBOfflineCoinView");
                    _curView.GetComponent<CNBOfflineCoinView>().InitUI(MonoSingleton<CNBOfflineDataManager>.Instance.OfflineCoins());
                    break;
                case WindowType.UpgradeGuide:
                    _curView = Singleton<CNBTopWindow>.Instance.ShowView("PNBUpgradeGuideView");
                    // The guide is marked as shown as soon as it opens, not when it closes.
                    Singleton<CNBDataMananger>.Instance.HasShowUpgradeGuide = true;
                    break;
            }
        }
    }
}
