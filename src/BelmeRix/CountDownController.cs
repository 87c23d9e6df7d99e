using UnityEngine;

namespace BelmeRix
{
    /// <summary>
    /// Empty component: attaching it adds no behaviour of its own.
    /// </summary>
    public class CountDownController : MonoBehaviour
    {
    }
}
