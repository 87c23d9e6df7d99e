using BelmeRix;
using UnityEngine;

namespace TalreTia
{
    /// <summary>
    /// A window layer of WindowManager: opens, closes and checks views on it.
    /// </summary>
    public class CNBWindowLayer<T> : Singleton<T> where T : class, new()
    {
        private readonly int _layer;

        protected CNBWindowLayer(int layer)
        {
            _layer = layer;
        }

        public GameObject ShowView(string name)
        {
            return WindowManager.ShowView(name, _layer);
        }

        public void CloseView(string name)
        {
            WindowManager.CloseView(name);
        }

        public bool CheckView(string name)
        {
            return WindowManager.GetView(name);
        }
    }
}
