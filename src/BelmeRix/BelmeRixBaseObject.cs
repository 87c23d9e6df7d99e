/*
 * Base component whose GameObjectType lets colliding objects tell what they touched.
 */
using UnityEngine;

namespace BelmeRix
{
    public class BelmeRixBaseObject : MonoBehaviour
    {
        public BelmeRixObjectType GameObjectType;
    }
}
