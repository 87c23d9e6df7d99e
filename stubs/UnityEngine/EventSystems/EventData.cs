// Part of the stand-in for the Unity engine: the data that UI event handlers receive.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        internal BaseEventData()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        internal PointerEventData(Vector2 position, Vector2 delta)
        {
            this.position = position;
            this.delta = delta;
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }
}
