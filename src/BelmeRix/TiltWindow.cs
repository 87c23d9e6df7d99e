/*
 * Tilts the object toward the cursor. The mouse offset from screen centre is clamped to -1..1 per
 * axis, eased into mRot, and applied in degrees, scaled by range, on top of the start rotation.
 */
using UnityEngine;

namespace BelmeRix {
    public class TiltWindow : MonoBehaviour {

        Transform mTrans;
        Quaternion mStart;
        Vector2 mRot = Vector2.zero;
        public Vector2 range = new Vector2 (5f, 3f);

        void Start () {
            mTrans = transform;
            mStart = mTrans.localRotation;
        }
        void Update () {
            Vector3 mousePos = Input.mousePosition;
            float halfWidth = Screen.width * 0.5f;
            float halfHeight = Screen.height * 0.5f;
            float x = Mathf.Clamp((mousePos.x - halfWidth) / halfWidth, -1f, 1f);
            float y = Mathf.Clamp((mousePos.y - halfHeight) / halfHeight, -1f, 1f);
            // Each frame closes deltaTime*5 of the gap, which is about 8% at 60 fps.
            mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

            mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
        }
    }

}
