/*
 * Animates the carriage's wheels or, for the Tank cannon type, its tread segments as the carriage
 * moves. Move sends a distance to WheelMove or to TrackMove. WheelMove turns each wheel by its
 * rolling angle, either at once or through a damped rotation that Update carries out. TrackMove
 * carries each tread segment around a stadium-shaped loop of two straight runs and two
 * semicircles. AdjustPosition prepares the children by centring each wheel's pivot or, for a tank,
 * recording every segment's start pose. ResetWheelRotation restores those poses, so for a tank
 * AdjustPosition must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using CNBView;


namespace BelmeRixGunCarriage
{
    public class CNBGunCarriageWheelContainer:MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;

        public CNBSkinManager.CannonType CurCannonType;//溜溜圈的0度方向是上面，俯视图逆时针转




        /// <summary>
        /// This field, _newAngle and _curVelocity hold the damped rotation's state: the goal, the
        /// angle reached so far and SmoothDamp's running velocity.
        /// </summary>
        private float _targetAngle;
        float _smoothTime = 0.4f;
        float _curVelocity;
        bool _needRotateSmooth = false;
        float _newAngle;

        /// <summary>
        /// Start pose of each tread segment by child index: x and y of the anchored position, with
        /// z holding the local z rotation in degrees.
        /// </summary>
        Vector3[] trackOPosition;


        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
        }

        public void AdjustPosition()
        {
            if (CurCannonType != CNBSkinManager.CannonType.Tank)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform child = (RectTransform)transform.GetChild(i);
                    //pivot会影响旋转时的轨迹
                    if (child.pivot != new Vector2(0.5f, 0.5f))
                    {
                        child.pivot = new Vector2(0.5f, 0.5f);
                        Vector2 sizeDelta = child.rect.size;

                        // Both coordinates come from the width, so the wheel's centre sits half a
                        // width from the anchor on each axis.
                        child.anchoredPosition = new Vector2(sizeDelta.x / 2, sizeDelta.x / 2);
                    }
                }
            }
            else
            {
                trackOPosition = new Vector3[transform.childCount];
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform child = (RectTransform)transform.GetChild(i);
                    trackOPosition[i] = new Vector3(child.anchoredPosition.x, child.anchoredPosition.y, child.localEulerAngles.z);
                }
            }
            
        }
        /// <summary>
        /// 车轮滚动
        /// </summary>
        /// <param name="deltaDistance">滚动距离</param>
        public void Move(float deltaDistance,bool needSmooth)
        {
            if (CurCannonType != CNBSkinManager.CannonType.Tank)
                WheelMove(deltaDistance, needSmooth);
            else
                TrackMove(deltaDistance);
        }

        private void WheelMove(float deltaDistance, bool needSmooth)
        {
            _needRotateSmooth = needSmooth;
            if (needSmooth)//子弹瞄准时平滑转动
            {
                Transform child = transform.GetChild(0);
                // Rolling angle = distance * 360 / (PI * width), using only the first child's
                // width as the diameter. Width 100 and distance 31.416 give 36 degrees.
                float deltaAngle = deltaDistance * 360 / (Mathf.PI * ((RectTransform)child.transform).sizeDelta.x);
                // Subtracting makes a positive distance turn the wheel clockwise. Update then
                // applies the same step to every child.
                _targetAngle = child.transform.localEulerAngles.z - deltaAngle;

                _newAngle = child.transform.localEulerAngles.z;
            }
            else
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform child = transform.GetChild(i);
                    // Each wheel uses its own width here, and the cast drops the fraction, so 36.9
                    // degrees turns as 36.
                    int deltaAngle = (int)(deltaDistance * 360 / (Mathf.PI * ((RectTransform)child.transform).sizeDelta.x));
                    // The rotation spans one frame's duration, so calling it once per frame keeps
                    // the motion continuous.
                    child.transform.DOLocalRotate(child.transform.localEulerAngles - new Vector3(0, 0, deltaAngle), Time.deltaTime);
                }
            }
        }

        private void TrackMove(float deltaDistance)
        {
            if (deltaDistance == 0)
                return;
            if(deltaDistance > 0)
            {
                // Each step is halved and capped at 2.5 either way: 8 becomes 2.5, 3 becomes 1.5
                // and -7 becomes -2.5.
                deltaDistance = deltaDistance > 5 ? 2.5f : deltaDistance / 2;
            }
            else
            {
                deltaDistance = deltaDistance < -5 ? -2.5f : deltaDistance / 2;
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // Straight runs lie at y -82.5 (bottom) and -17.5 (top) between x -42.5 and 42.5.
                // A segment stays on its run while the shifted x remains inside that range. The
                // bottom run moves by -delta and the top run by +delta. Membership uses exact y
                // equality, so segments on a run must sit exactly on these values.
                if((child.localPosition.y == -82.5f && Mathf.Abs(child.localPosition.x - deltaDistance) <= 42.5f) || (child.localPosition.y == -17.5f && Mathf.Abs(child.localPosition.x + deltaDistance) <= 42.5f))
                {
                    if (child.localPosition.y == -82.5f)
                        TrackMoveX(child, -deltaDistance);
                    else if (child.localPosition.y == -17.5f)
                        TrackMoveX(child, deltaDistance);
                    // Segments that only slid along a straight skip the arc handling below.
                    continue;
                }
                if (deltaDistance < 0)
                {
                    if (child.localPosition.y == -82.5f)
                    {
                        //下直线
                        float length = child.localPosition.x - deltaDistance - 42.5f;
                        // length is how far past the right end the segment travels. For example, x
                        // 42 with delta -2 gives 1.5, which places the segment about 2.6 degrees
                        // round the right arc at roughly (44.0, -82.47).
                        TrackRotateR(child, length, 0);
                    }
                    else if (child.localPosition.x >= 42.5f)
                    {
                        //右半圆
                        float angle = (child.transform.localEulerAngles.z * Mathf.PI * 32.5f) / 180 - deltaDistance - Mathf.PI * 32.5f;
                        // angle is the overshoot beyond the half circle: the arc already covered
                        // (rotation in radians times radius 32.5), plus this step, minus half the
                        // circumference. Zero or more hands the segment to the top run.
                        if (angle >= 0)
                        //右直线
                        {
                            child.DOLocalRotate(new Vector3(0, 0, 180), 0);
                            // Segments on the top run are turned 180 degrees and placed at 42.5
                            // minus the overshoot.
                            child.DOLocalMove(new Vector3(42.5f - angle, -17.5f, 0), 0);
                        }
                        else
                            TrackRotateR(child, -deltaDistance, child.transform.localEulerAngles.z);
                    }
                    else if (child.localPosition.y == -17.5f)
                    {
                        //上直线
                        float length = child.localPosition.x + deltaDistance + 42.5f;
                        // length turns negative once the segment passes the left end. Its negation
                        // is the distance travelled onto the left arc, e.g. x -42 with delta -2
                        // gives 1.5.
                        TrackRotateL(child, -length, 0, true);
                    }
                    else if (child.localPosition.x <= -42.5f)
                    {
                        //左半圆
                        float angle = ((child.localEulerAngles.z - 180) * Mathf.PI * 32.5f) / 180 - deltaDistance - Mathf.PI * 32.5f;
                        // Same overshoot test for the left arc, measured from 180 degrees. A
                        // positive result hands the segment to the bottom run with rotation 0.
                        if (angle >= 0)
                        //左直线
                        {
                            child.DOLocalRotate(new Vector3(0, 0, 0), 0);
                            child.DOLocalMove(new Vector3(-42.5f + angle, -82.5f, 0), 0);
                        }
                        else
                            TrackRotateL(child, -deltaDistance, child.localEulerAngles.z - 180, true);
                    }
                }
                else
                {
                    if (child.localPosition.y == -82.5f)
                    {
                        // Positive steps mirror the cases above: bottom segments leave past the
                        // left end and top segments past the right end.
                        float length = -child.localPosition.x + deltaDistance - 42.5f;
                        TrackRotateL(child, length, 0);
                    }
                    else if (child.localPosition.x >= 42.5f)
                    {
                        // The right arc is walked back from 180 degrees. An overshoot puts the
                        // segment on the bottom run at 42.5 minus the overshoot.
                        float angle = ((180 - child.localEulerAngles.z) * Mathf.PI * 32.5f) / 180 + deltaDistance - Mathf.PI * 32.5f;
                        if (angle >= 0)
                        {
                            child.DOLocalRotate(new Vector3(0, 0, 0), 0);
                            child.DOLocalMove(new Vector3(42.5f - angle, -82.5f, 0), 0);
                        }
                        else
                            TrackRotateR(child, deltaDistance, child.localEulerAngles.z - 180, true);
                    }
                    else if (child.localPosition.y == -17.5)
                    {
                        float length = child.localPosition.x + deltaDistance - 42.5f;
                        TrackRotateR(child, length, 0, true);
                    }
                    else if (child.localPosition.x <= -42.5f)
                    {
                        // The left arc is measured downward from 360 degrees. An overshoot puts
                        // the segment on the top run at -42.5 plus the overshoot.
                        float angle = (float)((360 - child.localEulerAngles.z) * Mathf.PI * 32.5f / 180 + deltaDistance - System.Math.PI * 32.5);
                        if (angle >= 0)
                        {
                            child.DOLocalRotate(new Vector3(0, 0, 180), 0);
                            child.DOLocalMove(new Vector3(-42.5f + angle, -17.5f, 0), 0);
                        }
                        else
                            TrackRotateL(child, deltaDistance, child.localEulerAngles.z);
                    }
                }

            }
        }

        void TrackMoveX(Transform target, float deltaDistance)
        {
            // Zero-duration tween, like every pose change in TrackMove, so the segment jumps
            // instead of gliding.
            target.DOLocalMoveX(target.localPosition.x + deltaDistance, 0);
        }

        void TrackRotateR(Transform target, float deltaDistance, float oAngel, bool updown = false)
        {
            float angel;
            // Angle in radians is the arc distance over radius 32.5 plus the starting rotation
            // converted from degrees. updown subtracts the start instead and mirrors the cos term
            // for segments that enter from the top run.
            if (!updown)
                angel = deltaDistance / 32.5f + (oAngel / 360 * 2 * Mathf.PI);
            else
                angel = deltaDistance / 32.5f - (oAngel / 360 * 2 * Mathf.PI);
            // Point on the right semicircle centred at (42.5, -50) with radius 32.5, which meets
            // the runs at y -82.5 and -17.5.
            float x = Mathf.Sin(angel) * 32.5f + 42.5f;
            float y;
            if(!updown)
                y = -Mathf.Cos(angel) * 32.5f - 50;
            else
                y = Mathf.Cos(angel) * 32.5f - 50;
            // Rotation follows the arc angle in degrees, 0 at the bottom run; with updown it is
            // measured from 180, the top run's rotation.
            if(!updown)
                target.DOLocalRotate(new Vector3(0, 0, angel * 360 / (2 * Mathf.PI)), 0);
            else
                target.DOLocalRotate(new Vector3(0, 0, 180 - angel * 360 / (2 * Mathf.PI)), 0);
            target.DOLocalMove(new Vector3(x, y, 0), 0);
        }

        void TrackRotateL(Transform target, float deltaDistance, float oAngel, bool updown = false)
        {
            float angel;
            if (!updown)
                angel = deltaDistance / 32.5f - (oAngel / 360 * 2 * Mathf.PI);
            else
                angel = deltaDistance / 32.5f + (oAngel / 360 * 2 * Mathf.PI);
            // Mirror of TrackRotateR on the left semicircle centred at (-42.5, -50), with x and
            // the rotation negated.
            float x = -Mathf.Sin(angel) * 32.5f - 42.5f;
            float y;
            if (!updown)
                y = -Mathf.Cos(angel) * 32.5f - 50;
            else
                y = Mathf.Cos(angel) * 32.5f - 50;
            if (!updown)
                target.DOLocalRotate(new Vector3(0, 0, -angel * 360 / (2 * Mathf.PI)), 0);
            else
                target.DOLocalRotate(new Vector3(0, 0, 180 + angel * 360 / (2 * Mathf.PI)), 0);
            target.DOLocalMove(new Vector3(x, y, 0), 0);
        }

        public void ChangeSkin(Sprite sprite)
        {
            for(int i = 0;i < this.transform.childCount;i++)
            {
                // Every child must carry an Image, and all of them receive the same sprite.
                this.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite = sprite;
            }
        }
        void Update()
        {
            if (!_needRotateSmooth)
                return;
            // Damping stops once within 1 degree of the target, so the final angle can differ from
            // it by up to 1 degree.
            if (Mathf.Abs(_newAngle - _targetAngle) > 1f)
            {
                float lastAngle = _newAngle;
                // SmoothDamp with a 0.4 s smooth time moves _newAngle toward the target, and only
                // this frame's change is applied below.
                _newAngle = Mathf.SmoothDamp(_newAngle, _targetAngle, ref _curVelocity, _smoothTime);

                for (int i = 0; i < this.transform.childCount; i++)
                {
                    var child = this.transform.GetChild(i);
                    // Turns each frame by this frame's step of the damped angle, so every wheel
                    // reaches the target together with the first one.
                    child.transform.Rotate(new Vector3(0, 0, _newAngle - lastAngle), Space.Self);
                }


            }
        }

        public void ResetWheelRotation()
        {
            if (CurCannonType != CNBSkinManager.CannonType.Tank)
            {

                for (int i = 0; i < this.transform.childCount; i++)
                {
                    var child = this.transform.GetChild(i);
                    child.localRotation = Quaternion.identity;
                }
            }
            else
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform child = (RectTransform)transform.GetChild(i);
                    // The Vector3 pose narrows to x and y here. trackOPosition exists only after
                    // AdjustPosition ran for a tank, and its length must match the current child
                    // count.
                    child.anchoredPosition = trackOPosition[i];
                    child.localEulerAngles = new Vector3(0, 0, trackOPosition[i].z);
                }
            }
        }

    }
}
