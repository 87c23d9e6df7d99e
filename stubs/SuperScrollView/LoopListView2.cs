// Replacement of SuperScrollView's LoopListView2: a vertical list whose items around the shown index the caller makes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class LoopListView2 : MonoBehaviour
    {
        private const int ItemsAroundShown = 2;

        public List<GameObject> ItemPrefabList = new List<GameObject>();
        private int _itemCount;
        private Func<LoopListView2, int, LoopListViewItem2> _onGetItemByIndex;
        private int _shownIndex;
        private readonly Dictionary<int, LoopListViewItem2> _shownItems = new Dictionary<int, LoopListViewItem2>();
        private readonly List<LoopListViewItem2> _recycledItems = new List<LoopListViewItem2>();

        private RectTransform Content
        {
            get { return GetComponent<ScrollRect>().content; }
        }

        private float ItemHeight
        {
            get { return ((RectTransform)ItemPrefabList[0].transform).sizeDelta.y; }
        }

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, object initParam)
        {
            _itemCount = itemTotalCount;
            _onGetItemByIndex = onGetItemByIndex;
            _shownIndex = 0;
            foreach (int index in new List<int>(_shownItems.Keys))
            {
                Recycle(index);
            }
            UpdateItems();
        }

        /// <summary>
        /// Items stack upward, one item height apart; the item's bottom ends up offset above the view's bottom.
        /// </summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            _shownIndex = itemIndex;
            UpdateItems();
            Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, offset - itemIndex * ItemHeight);
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            LoopListViewItem2 item = _recycledItems.Find(i => i.name == itemPrefabName);
            if (item != null)
            {
                _recycledItems.Remove(item);
            }
            else
            {
                GameObject go = Instantiate(ItemPrefabList.Find(p => p.name == itemPrefabName), Content, false);
                go.name = itemPrefabName;
                item = go.GetComponent<LoopListViewItem2>();
                if (item == null)
                {
                    item = go.AddComponent<LoopListViewItem2>();
                }
            }
            item.gameObject.SetActive(true);
            return item;
        }

        private void Update()
        {
            if (_onGetItemByIndex != null)
            {
                UpdateItems();
            }
        }

        private void UpdateItems()
        {
            int first = Mathf.Max(0, _shownIndex - ItemsAroundShown);
            int last = Mathf.Min(_itemCount - 1, _shownIndex + ItemsAroundShown);
            foreach (int index in new List<int>(_shownItems.Keys))
            {
                if (index < first || index > last)
                {
                    Recycle(index);
                }
            }
            for (int index = first; index <= last; index++)
            {
                if (_shownItems.ContainsKey(index))
                {
                    continue;
                }
                LoopListViewItem2 item = _onGetItemByIndex(this, index);
                if (item == null)
                {
                    // No item for this index yet; asked again next frame.
                    return;
                }
                ((RectTransform)item.transform).anchoredPosition = new Vector2(0f, index * ItemHeight);
                _shownItems[index] = item;
            }
        }

        private void Recycle(int index)
        {
            _shownItems[index].gameObject.SetActive(false);
            _recycledItems.Add(_shownItems[index]);
            _shownItems.Remove(index);
        }
    }
}
