/*
 * Counts whole seconds down using unscaled frame time, so it keeps running while the time scale is
 * paused. StartCountDown arms it; each accumulated second decrements the remainder and raises
 * OnCountDown with the new value; reaching zero stops it and raises OnCountDownFinish.
 */
using System;
using UnityEngine;

namespace CNBData
{
    public class CountDownUtil : MonoBehaviour
    {
        public event Action<long> OnCountDown;
        public event Action OnCountDownFinish;

        private long _remainTime;
        private float _elapsed;
        private bool _isCounting;

        public void StartCountDown(long seconds)
        {
            _remainTime = seconds;
            _elapsed = 0f;
            // A start value of zero or less never arms the countdown, so no finish event fires.
            _isCounting = seconds > 0;
        }

        public void StopCountDown(bool finish)
        {
            _isCounting = false;
            if (finish && OnCountDownFinish != null)
            {
                OnCountDownFinish();
            }
        }

        public long GetRemainTime()
        {
            return _remainTime;
        }

        public void SetRemainTime(long seconds)
        {
            // This changes the remainder without arming or disarming the countdown.
            _remainTime = seconds;
        }

        private void Update()
        {
            if (!_isCounting)
            {
                return;
            }
            _elapsed += Time.unscaledDeltaTime;
            if (_elapsed < 1f)
            {
                return;
            }
            // Subtracting 1 keeps the leftover fraction: 1.02 seconds leaves 0.02 toward the next
            // tick.
            _elapsed -= 1f;
            _remainTime--;
            if (OnCountDown != null)
            {
                OnCountDown(_remainTime);
            }
            if (_remainTime <= 0)
            {
                StopCountDown(true);
            }
        }
    }
}
