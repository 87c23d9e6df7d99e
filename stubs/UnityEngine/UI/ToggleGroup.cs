// Part of the stand-in for the Unity engine: a group in which turning one toggle on turns the others off.
namespace UnityEngine.UI
{
    public class ToggleGroup : MonoBehaviour
    {
        internal void TurnOthersOff(Toggle on)
        {
            foreach (GameObject go in Engine.ActiveObjects())
            {
                Toggle t = go.GetComponent<Toggle>();
                if (t != null && t != on && t.group == this)
                {
                    t.isOn = false;
                }
            }
        }
    }
}
