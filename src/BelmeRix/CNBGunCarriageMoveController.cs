/*
 * Turns touch input into smoothed carriage movement. Awake adds drag, finger-down and finger-up
 * recognizers that message this object, and it precomputes the screen size in design units. Input
 * handlers and outside callers all go through MoveGunCarriage, which converts screen to local
 * coordinates, clamps them to half the width and height, and stores a target and a smoothing time.
 * Update then eases the transform toward that target with SmoothDamp while canMove and the game
 * status allow. Lifting the finger shifts the target 5 units and shows a slow-down view.
 */
using UnityEngine;

namespace BelmeRix
{
    public class CNBGunCarriageMoveController : BelmeRixBaseObject
    {
        private Transform _transform;
        private float _width;
        private float _height;
        private Vector2 _curVelocity;
        private float _adjustParamX;
        private float _adjustParamY;
        private float _borderLimitX;
        private float _borderLimitY;
        private Vector2 _oldPosition;
        private Vector2 _targetPosition;
        private float _smoothTime;

        private Vector3 gunPos;
        private bool _ignoreGameStatus;
        private bool _ignoreTimeScale;
        public bool canMove = true;

        private void Awake()
        {
            DragRecognizer dragRecognizer = gameObject.AddComponent<DragRecognizer>();
            dragRecognizer.EventMessageTarget = gameObject;
            FingerDownDetector fingerDownDector = gameObject.AddComponent<FingerDownDetector>();
            fingerDownDector.MessageTarget = gameObject;
            FingerUpDetector fingerUpDetector = gameObject.AddComponent<FingerUpDetector>();
            fingerUpDetector.MessageTarget = gameObject;

            _transform = transform;
            // Scales the screen to the design height. For a 1080x2340 screen with design height
            // 1920, showRate is 1.21875, _width is about 886, _height is 1920, and _adjustParamX
            // is about 0.82 design units per pixel.
            float showRate = Screen.height / WindowManager.GetDesignResolution().y;
            _width = Screen.width / showRate;
            _adjustParamX = _width / Screen.width;
            // The local origin is the screen centre, so each axis is clamped to plus or minus half
            // its size, about ±443 in the example above.
            _borderLimitX = _width / 2;

            _height = Screen.height / showRate;
            _adjustParamY = _height / Screen.height;
            _borderLimitY = _height / 2;

            _targetPosition = new Vector2();
            _oldPosition = new Vector2();

            // Paired with RemoveObserver in OnDestroy; OnGameStart below sets the first target.
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnGameStart);

        }

        public void OnDrag(DragGesture gesture)
        {
            // Dragging moves the carriage while Gaming, and also during UpGrade in non-Plane
            // modes.
            if ((MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.UpGrade && MonoSingleton<BelmeRixController>.Instance.CurGameMode != BelmeRixModeConfig.BelmeRixModeType.Plane)|| MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming)
            {
                Vector2 pos = gesture.Position;
                MoveGunCarriage(pos.x, pos.y, true);
            }
        }

        public void OnFingerDown(FingerDownEvent downEvent)
        {
            if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming)
            {
                // Touches in the top tenth of the screen are ignored (y above 2106 on a 2340-pixel
                // screen). Other touches jump toward the finger with the slower 0.12 smoothing.
                if (downEvent.Finger.Position.y > Screen.height*0.9)
                {
                    return;
                }
                Vector2 pos = downEvent.Finger.Position;
                MoveGunCarriage(pos.x, pos.y, false);
            }

            // Closes the slow-down view on any touch, whatever the game status.
            if (TalreTia.CNBNormalWindow.Instance.CheckView("PNBFingerUpSlowView"))
            {
                TalreTia.CNBNormalWindow.Instance.CloseView("PNBFingerUpSlowView");
            }
        }

        /// <summary>
        /// 手指抬起坦克松开
        /// </summary>
        /// <param name="upEvent"></param>
        public void OnFingerUp(FingerUpEvent upEvent)
        {
            // Skipped while on the invincible layer, so shield or level-up phases neither drift
            // nor show the slow-down view.
            if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming && gameObject.layer != BelmeRixController.CNBGunCarriageInvincibleLayer)
            {
                SetTargetOnFingerUp();
                TalreTia.CNBNormalWindow.Instance.ShowView("PNBFingerUpSlowView");
            }
        }

        private void SetTargetOnFingerUp()
        {
            float localX = _transform.localPosition.x;
            float add = 5f;
            // Leaves the target 5 units from the current x, on the side of the old target. At x
            // 100 with target 120 the target becomes 105; with target 80 it becomes 95.
            _targetPosition.x = localX > _targetPosition.x ? localX - add : localX + add;

            switch (MonoSingleton<BelmeRixController>.Instance.CurGameMode)
            {
                case BelmeRixModeConfig.BelmeRixModeType.Plane:
                    // Only Plane mode pins the target Y to the current height. Other modes keep
                    // the earlier target Y.
                    _targetPosition.y = _transform.localPosition.y;
                    break;
            }
        }

        public void OnGameStart()
        {
            SetTargetOnFingerUp();
        }
        public void MoveGunCarriage(float positionX, float positionY, bool moveImmediately = true, bool ignoreGameStatus = false, bool isLocalPosition = false, bool ignoreTimeScale = false)
        {
            if (!isLocalPosition)
            {
                // Screen pixels become centred local units. With the example above, x 540 gives
                // 540 × 0.82 - 443 ≈ 0, the centre.
                positionX = positionX * _adjustParamX - _width / 2;
                positionY = positionY * _adjustParamY - _height / 2;
            }
            _ignoreTimeScale = ignoreTimeScale;
            _ignoreGameStatus = ignoreGameStatus;
            if (positionX <= -_borderLimitX)
            {
                positionX = -_borderLimitX;
            }
            else if (positionX >= _borderLimitX)
            {
                positionX = _borderLimitX;
            }

            if (positionY <= -_borderLimitY)
            {
                positionY = -_borderLimitY;
            }
            else if (positionY >= _borderLimitY)
            {
                positionY = _borderLimitY;
            }

            // This is the SmoothDamp smoothing time: 0.012 nearly snaps to the target, and 0.12
            // eases toward it.
            if (moveImmediately)
            {
                _smoothTime = 0.012f;
            }
            else
            {
                _smoothTime = 0.12f;
            }

            _targetPosition.x = positionX;
            // Y follows the input only in Plane mode. Other modes lock it to
            // CNBGunCarriage.oPosition.y.
            switch (MonoSingleton<BelmeRixController>.Instance.CurGameMode)
            {
                case BelmeRixModeConfig.BelmeRixModeType.Plane:
                    _targetPosition.y = positionY;
                    break;
                default:
                    _targetPosition.y = MonoSingleton<CNBGunCarriage>.Instance.oPosition.y;
                    break;
            }
        }
        private void Update()
        {
            if (canMove)
            {
                if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming || _ignoreGameStatus)
                {
                    // A fixed 0.015 step lets calls made with ignoreTimeScale keep moving the
                    // carriage while Time.timeScale is 0, because Time.deltaTime is then 0.
                    float deltaTime = _ignoreTimeScale ? 0.015f : Time.deltaTime;
                    // Reads the actual position every frame, so direct position changes made
                    // elsewhere become the new starting point. _curVelocity carries over between
                    // frames.
                    _oldPosition.x = _transform.localPosition.x;
                    _oldPosition.y = _transform.localPosition.y;

                    Vector2 newPosition = Vector2.SmoothDamp(_oldPosition, _targetPosition, ref _curVelocity, _smoothTime, Mathf.Infinity, deltaTime);
                    _transform.localPosition = newPosition;
                }
            }
        }

        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnGameStart);
        }
    }
}
