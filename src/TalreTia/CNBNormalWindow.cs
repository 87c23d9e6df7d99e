using BelmeRix;
using UnityEngine;

namespace TalreTia
{
    /// <summary>
    /// The normal window layer, "Window(Normal)" (WindowManager layer 10).
    /// </summary>
    public class CNBNormalWindow : Singleton<CNBNormalWindow>
    {
        private const int Layer = 10;

        public GameObject ShowView(string name)
        {
            return WindowManager.ShowView(name, Layer);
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
