/*
 * Moves a pooled bullet sprite. The launcher calls ChangeSkin and then Launch, which picks a
 * launch pattern from the current cannon skin. That pattern sets scale, position, rotation and
 * Rigidbody2D velocity from the bullet's sideways offset within its volley. Every pattern offsets
 * from the position already in the transform, so the bullet must be placed before Launch. Store
 * previews divide every velocity component by storeParam, and the bullet returns to the pool on
 * touching a brick or a border.
 */
using System.Collections.Generic;
using CNBData;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBBullet : BelmeRixBaseObject
    {
        /// <summary>
        /// Child objects by name; ChangeSkin expects one named "Image".
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        private Transform _transform;
        private bool isInStore;
        /// <summary>
        /// Divisor for store-preview velocities: 8 makes a preview bullet move at one eighth of
        /// game speed, sideways and upward alike.
        /// </summary>
        private float storeParam = 8;
        void Awake()
        {
            this._allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            // Awake runs once per object, so a pooled bullet keeps this layer and type across
            // reuses.
            this.gameObject.layer = BelmeRixController.CNBBulletLayer;
            GameObjectType = BelmeRixObjectType.Bullet;
            this._transform = transform;
        }

        public void ChangeSize()
        {
           
        }

        public void ChangeSkin(Sprite sprite)
        {
            this._allObjects["Image"].GetComponent<Image>().sprite = sprite;
        }

        public void Launch(float distance, int curBulletIndex, int count, bool inStore = false)
        {
            // Must be stored before the shape methods run, because each of them reads it for every
            // velocity component.
            isInStore = inStore;
            // A skin ID outside these five sets nothing, so scale, position and velocity stay as
            // they were.
            switch (CNBDataMananger.Instance.CurrentCannonSkinID)
            {
                case 218:
                    this.BulletLaunchShape01(distance);
                    break;
                case 219:
                    this.BulletLaunchShape02(distance);
                    break;
                case 220:
                    this.BulletLaunchShape03(distance, curBulletIndex, count);
                    break;
                case 221:
                    this.BulletLaunchShape04(distance);
                    break;
                case 222:
                    this.BulletLaunchShape05(distance, curBulletIndex, count);
                    break;
            }
        }

        /// <summary>
        /// Only bricks and borders consume the bullet; any other object, or one without
        /// BelmeRixBaseObject, leaves it flying.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D other)
        {
            BelmeRixBaseObject otherObj = other.gameObject.GetComponent<BelmeRixBaseObject>();
            if (otherObj != null)
            {
                if (otherObj.GameObjectType == BelmeRixObjectType.Brick)
                {
                    TrashMan.despawn(this.gameObject);
                }
                else if (otherObj.GameObjectType == BelmeRixObjectType.Border)
                {
                    TrashMan.despawn(this.gameObject);
                }
            }
        }

        private void BulletLaunchShape01(float distance)
        {
            // Straight column: each line stays at the spawn height and is offset only sideways.
            this.transform.localScale = Vector3.one;
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, BelmeRixDataSetting.BulletMoveUpSpeedPlaneMode / (isInStore ? storeParam : 1));
            this.transform.localPosition = new Vector2(_transform.localPosition.x + distance, _transform.localPosition.y);
        }

        private void BulletLaunchShape02(float distance, float scale = 1)
        {
            this.transform.localScale = Vector3.one * scale;
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, BelmeRixDataSetting.BulletMoveUpSpeedPlaneMode / (isInStore ? storeParam : 1));
            // Lowers each line by its offset, giving a V with the centre leading; for example, an
            // offset of -36 sits 36 units below the centre line.
            this.transform.localPosition = new Vector2(_transform.localPosition.x + distance, _transform.localPosition.y - Mathf.Abs(distance));
        }

        private void BulletLaunchShape03(float distance, int curBulletIndex, int count)
        {
            // Scaling also widens the spacing, so an offset of -60 becomes -90.
            float scale = 1.5f;
            this.transform.localScale = Vector3.one * scale;
            distance = distance * scale;
            
            if (count > 5)
            {
                // With six or more lines, only the outermost line on each side veers outward. For
                // count 6 and index 0: offset -90 plus 36 gives x -54, an x velocity of -6 (-0.75
                // in store) and a rotation of 6 degrees.
                if (curBulletIndex == 0 || curBulletIndex == count - 1)
                {
                    float width = curBulletIndex == 0 ? 24*scale : -24*scale;
                    this.GetComponent<Rigidbody2D>().velocity = new Vector2(distance / 15 / (isInStore ? storeParam : 1), BelmeRixDataSetting.BulletMoveUpSpeedPlaneMode / (isInStore ? storeParam : 1));
                    this.transform.localPosition = new Vector2(_transform.localPosition.x + distance + width, _transform.localPosition.y);
                    this.transform.eulerAngles = new Vector3(0, 0, -distance / 15);
                }
                else
                {
                    this.BulletLaunchShape02(distance, scale);
                }
            }
            else
            {
                this.BulletLaunchShape02(distance, scale);
            }
        }

        private void BulletLaunchShape04(float distance)
        {
            this.transform.localScale = Vector3.one;
            // Every line fans out: sideways speed and tilt both scale with the offset, and the
            // drop is half the offset. An offset of 36 gives an x speed of 7.2, a tilt of -7.2
            // degrees and a position 18 units lower.
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(distance / 5 / (isInStore ? storeParam : 1), BelmeRixDataSetting.BulletMoveUpSpeedPlaneMode / (isInStore ? storeParam : 1));
            this.transform.localPosition = new Vector2(_transform.localPosition.x + distance, _transform.localPosition.y - Mathf.Abs(distance / 2));
            this.transform.eulerAngles = new Vector3(0, 0, -distance / 5);
        }

        private void BulletLaunchShape05(float distance, int curBulletIndex, int count)
        {
            // Doubles both size and spacing. How many outer lines veer depends on count: two per
            // side above five, one per side for four or five, and none at three or fewer.
            float scale = 2;
            this.transform.localScale = Vector3.one*scale;
            distance = distance * scale;
            if (count > 5)
            {
                if (curBulletIndex <= 1 || curBulletIndex >= count - 2)
                {
                    // The outer lines are pulled 48 units toward the centre, twice the unscaled
                    // spacing, before veering outward.
                    float width = curBulletIndex <= 1 ? 24 * scale : -24 * scale;
                    this.GetComponent<Rigidbody2D>().velocity = new Vector2(distance / 15 / (isInStore ? storeParam : 1), BelmeRixDataSetting.BulletMoveUpSpeedPlaneMode / (isInStore ? storeParam : 1));
                    this.transform.localPosition = new Vector2(_transform.localPosition.x + distance + width, _transform.localPosition.y);
                    this.transform.eulerAngles = new Vector3(0, 0, -distance / 15);
                }
                else
                {
                    BulletLaunchShape02(distance, scale);
                }
            }
            else if (count > 3)
            {
                if (curBulletIndex == 0 || curBulletIndex == count - 1)
                {
                    float width = curBulletIndex == 0 ? 24 * scale : -24 * scale;
                    this.GetComponent<Rigidbody2D>().velocity = new Vector2(distance / 15 / (isInStore ? storeParam : 1), BelmeRixDataSetting.BulletMoveUpSpeedPlaneMode / (isInStore ? storeParam : 1));
                    this.transform.localPosition = new Vector2(_transform.localPosition.x + distance + width, _transform.localPosition.y);
                    this.transform.eulerAngles = new Vector3(0, 0, -distance / 15);
                }
                else
                {
                    BulletLaunchShape02(distance, scale);
                }
            }
            else
            {
                BulletLaunchShape02(distance, scale);
            }
        }
    }
}
