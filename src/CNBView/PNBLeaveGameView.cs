using UnityEngine;

namespace CNBView
{
    /// <summary>
    /// The leave dialog: its leave button quits the app.
    /// </summary>
    public class PNBLeaveGameView : MonoBehaviour
    {
        public void Leave()
        {
            Application.Quit();
        }
    }
}
