/*
 * Makes a horizontal ScrollRect of skin items snap to one child at a time, and keeps `index` as
 * the selected slot. Init scrolls to the equipped Map or Bullet skin. OnDrag moves `index` each
 * time the view passes half a slot, and OnEndDrag either steps one slot or lets the view coast in
 * MoveObject before MoveToObject eases it onto a slot. startNorPos is the normalized position of
 * the current slot and is shared by all these steps.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

namespace BelmeRix
{
    public class CNBScrollContent : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        private ScrollRect rect;
        private RectTransform content;
        private float startNorPos;
        /// <summary>
        /// Scale given to the equipped item's child in Init.
        /// </summary>
        private float selectSize = 1.4f;
        public CNBStoreItem.SkinType curStore;
        [HideInInspector]
        public int index;
        /// <summary>
        /// Counts the slot changes OnDrag makes during one drag. OnEndDrag resets it to 0.
        /// </summary>
        private int moveIndex;
        private int curIndex;
        private float preX;
        private bool isMoving;

        public void Init()
        {
            StopAllCoroutines();
            rect = GetComponent<ScrollRect>();
            content = rect.content;
            switch (curStore)
            {
                case CNBStoreItem.SkinType.Map:
                    // Order appears to be 1-based, so subtracting 1 gives the child index.
                    curIndex = CNBView.CNBSkinManager.Instance.MapConditionDic[CNBData.CNBDataMananger.Instance.CurrentMapSkinID].Order - 1;
                    break;
                case CNBStoreItem.SkinType.Bullet:
                    curIndex = CNBView.CNBSkinManager.Instance.BulletConditionDic[CNBData.CNBDataMananger.Instance.CurrentBulletSkinID].Order - 1;
                    break;
                     
            }
            if (content.childCount > 0)
            {
                content.GetChild(curIndex).localScale = Vector3.one * selectSize;
            }
            // Forces layout so that content size is up to date before a normalized position is
            // set.
            Canvas.ForceUpdateCanvases();
            // e.g. five children and slot 2 give 2 / 4 = 0.5. A single child sits at 0.
            rect.horizontalNormalizedPosition = content.childCount > 1 ? curIndex / (content.childCount - 1f) : 0f;
            index = curIndex;
            startNorPos = rect.horizontalNormalizedPosition;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            preX = eventData.position.x;
            // Stops any snap or coast that is still running, so it does not fight the finger.
            StopAllCoroutines();
            isMoving = false;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // An overscrolled view is anchored to the nearest end.
            if (rect.horizontalNormalizedPosition > 1f)
            {
                startNorPos = 1f;
            }
            else if(rect.horizontalNormalizedPosition < 0f)
            {
                startNorPos = 0f;
            }
            int dragIndex = index;
            // A swipe that never crossed half a slot still moves one slot in the swipe direction.
            // For example, with five children and index 2, a swipe right gives index 1 and
            // startNorPos 0.25.
            if (moveIndex == 0)
            {
                if (eventData.position.x - preX > 0)
                {
                    if (index > 0)
                    {
                        index--;
                        startNorPos = index / (content.childCount - 1f);
                    }
                }
                else if (eventData.position.x - preX < 0)
                {
                    if (index < content.childCount - 1)
                    {
                        index++;
                        startNorPos = index / (content.childCount - 1f);
                    }
                }
            }
            moveIndex = 0;
            // Coast time grows with swipe length and is capped at 1 s. For example, a 300 px swipe
            // gives 0.6 s.
            float duringTime = Mathf.Clamp(Mathf.Abs(eventData.position.x - preX) * 0.002f, 0f, 1f);
            // That one-slot step goes straight to its slot; other swipes coast, then snap to the
            // nearest slot.
            StartCoroutine(index != dragIndex ? MoveToObject(rect.horizontalNormalizedPosition, startNorPos, 0.45f) : MoveObject(duringTime));
        }

        IEnumerator MoveObject(float time)
        {
            float dur = 0f;
            float curChildCount = content.childCount - 1f;
            while (dur <= time)
            {
                dur += Time.deltaTime;
                // Inertia fades from 0.03 to 0 over the coast, and the rate stays at 0 afterwards.
                rect.decelerationRate = Mathf.Lerp(0.03f, 0f, dur / time);
                index = Mathf.Clamp(Mathf.RoundToInt(rect.horizontalNormalizedPosition * curChildCount), 0, content.childCount - 1);
                yield return null;
            }
            int curPreIndex = (int)(curChildCount * rect.horizontalNormalizedPosition);
            // Rounds to the nearest slot. With five children, a position of 0.7 gives 2.8, which
            // is 0.2 past slot 2 and more than the half-slot of 0.125, so it snaps to slot 3 at
            // 0.75.
            if (Mathf.Abs(rect.horizontalNormalizedPosition - (curPreIndex / curChildCount)) > 0.5f / curChildCount)
            {
                startNorPos = ((curPreIndex + 1) / curChildCount);
            }
            else
            {
                startNorPos = (curPreIndex / curChildCount);
            }
            startNorPos = Mathf.Clamp01(startNorPos);
            index = Mathf.RoundToInt(startNorPos * curChildCount);
            StartCoroutine(MoveToObject(rect.horizontalNormalizedPosition, startNorPos, 0.45f));
        }

        IEnumerator MoveToObject(float startPos, float endPos, float time)
        {
            float dur = 0f;
            while (dur <= time)
            {
                dur += Time.deltaTime;
                // The t⁴ curve starts slowly and speeds up. The last frame overshoots t = 1, and
                // Lerp clamps it to endPos.
                rect.horizontalNormalizedPosition = Mathf.Lerp(startPos, endPos, Mathf.Pow(dur / time, 4));
                yield return null;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The threshold is half a slot. With five children that is 0.125 either side of the
            // current slot.
            if (rect.horizontalNormalizedPosition - startNorPos > 1f / (2f * (content.childCount - 1f)) &&
                index < content.childCount - 1)
            {
                moveIndex++;
                index++;
                startNorPos = index / (content.childCount - 1f);
            }
            else if (rect.horizontalNormalizedPosition - startNorPos < -1f / (2f * (content.childCount - 1f)) &&
                index > 0)
            {
                moveIndex++;
                index--;
                startNorPos = index / (content.childCount - 1f);
            }
        }
        public void MoveScroll()
        {
            // Snaps to the current `index`, so a caller can set `index` first and then call this.
            startNorPos = index / (content.childCount - 1f);
            StartCoroutine(MoveToObject(rect.horizontalNormalizedPosition, startNorPos, 0.5f));
        }
    }
}
