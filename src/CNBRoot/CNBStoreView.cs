using BelmeRix;
using UnityEngine;

namespace CNBRoot
{
    /// <summary>
    /// Skin store: shows the skin list of the chosen type.
    /// </summary>
    public class CNBStoreView : MonoBehaviour
    {
        [SerializeField]
        private CNBScrollContent[] contents;

        public void Init(CNBStoreItem.SkinType type)
        {
            foreach (CNBScrollContent content in contents)
            {
                content.gameObject.SetActive(content.curStore == type);
                if (content.curStore == type)
                {
                    content.Init();
                }
            }
        }
    }
}
