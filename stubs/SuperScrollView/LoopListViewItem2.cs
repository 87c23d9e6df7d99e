// Replacement of SuperScrollView's list item: marks an object made by LoopListView2.
using UnityEngine;

namespace SuperScrollView
{
    public class LoopListViewItem2 : MonoBehaviour
    {
    }
}
