/*
 * Snapping runs in two stages. OnEndDrag works out the nearest page from where the drag left the
 * scroll position, and pageTo starts a timed slide there. pageTo fires OnPageChanged only when the
 * page really changes. Calls to pageTo from code never post ChangeMainTab; only drags post it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Pager over the home view's pages, the children of its horizontal ScrollRect's content: page i
/// sits at normalized position i / (pages - 1). A drag snaps to the nearest page and tells the
/// tabs through "ChangeMainTab".
/// </summary>
public class CNBPageView : MonoSingleton<CNBPageView>, IBeginDragHandler, IEndDragHandler
{
    private const float MoveTime = 0.3f;

    public int currentPageIndex;

    public event Action<int> OnPageChanged;

    private ScrollRect rect;

    void Awake()
    {
        rect = GetComponent<ScrollRect>();
    }

    void Start()
    {
        rect.horizontalNormalizedPosition = PagePosition(currentPageIndex);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stops a running snap so it does not pull against the finger.
        StopAllCoroutines();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        int last = rect.content.childCount - 1;
        // With four pages last is 3, so a drop at 0.6 gives round(1.8) = 2, which is page 2 at
        // 0.667.
        int index = Mathf.Clamp(Mathf.RoundToInt(rect.horizontalNormalizedPosition * last), 0, last);
        // Read before pageTo, because pageTo overwrites currentPageIndex.
        int before = currentPageIndex;
        pageTo(index);
        if (index != before)
        {
            Hashtable data = new Hashtable();
            data.Add("pageIndex", index);
            NotificationCenter.DefaultCenter.PostNotification(this, "ChangeMainTab", data);
        }
    }

    public void pageTo(int index)
    {
        StopAllCoroutines();
        StartCoroutine(MoveTo(PagePosition(index)));
        if (index != currentPageIndex)
        {
            currentPageIndex = index;
            if (OnPageChanged != null)
            {
                OnPageChanged(index);
            }
        }
    }

    private float PagePosition(int index)
    {
        return index / (rect.content.childCount - 1f);
    }

    private IEnumerator MoveTo(float end)
    {
        float start = rect.horizontalNormalizedPosition;
        float time = 0f;
        while (time < MoveTime)
        {
            time += Time.unscaledDeltaTime;
            // Lerp clamps t to 1, so the last frame lands exactly on end. Unscaled time keeps the
            // slide moving while the game is paused.
            rect.horizontalNormalizedPosition = Mathf.Lerp(start, end, time / MoveTime);
            yield return null;
        }
    }
}
