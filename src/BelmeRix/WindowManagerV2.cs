/*
 * Matches views whose parent object carries the layer name that WindowManager builds, then closes
 * each one.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelmeRix
{
    /// <summary>
    /// Closes every view open on a layer.
    /// </summary>
    public static class WindowManagerV2
    {
        public static void CloseView(int layer)
        {
            string layerName = WindowManager.LayerName(layer);
            // Keys are copied to a list first because CloseView removes entries from the
            // dictionary being scanned.
            List<string> names = WindowManager.Views.Where(v => v.Value && v.Value.transform.parent.name == layerName).Select(v => v.Key).ToList();
            foreach (string name in names)
            {
                WindowManager.CloseView(name);
            }
        }
    }
}
