/*
 * Handles collisions for the gun carriage. Awake records the starting local rotation and tags the
 * object as a gun carriage. Each collision with a brick during Gaming shakes the camera, vibrates
 * the device if the vibration setting is on, and restores the recorded rotation.
 */
using UnityEngine;

using Com.LuisPedroFonseca.ProCamera2D;
using CNBData;


namespace BelmeRixGunCarriage
{
    public class CNBGunCarriageColliderBase : BelmeRix.BelmeRixBaseObject
    {
         Quaternion oldRotation;

        private void Awake()
        {
            oldRotation = transform.localRotation;
            GameObjectType = BelmeRix.BelmeRixObjectType.GunCarriage;
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            BelmeRix.BelmeRixBaseObject otherCollider = other.gameObject.GetComponent<BelmeRix.BelmeRixBaseObject>();
            if (otherCollider != null && otherCollider.GameObjectType == BelmeRix.BelmeRixObjectType.Brick && BelmeRix.BelmeRixController.Instance.CurGameStatus == BelmeRix.BelmeRixStatus.Gaming)
            {
                // Uses the last shake preset in the camera's list, so that list must not be empty.
                ShakePreset shake = ProCamera2DShake.Instance.ShakePresets[ProCamera2DShake.Instance.ShakePresets.Count - 1];
                ProCamera2DShake.Instance.Shake(shake);

                //震动
                if (Singleton< CNBDataMananger>.Instance.VibrateStatu)
                    Handheld.Vibrate();

                //防止玩家跳跃炮弹撞击炮台时候在空中可能产生转动。
                transform.localRotation = oldRotation;                
            }
        }
    }
}
