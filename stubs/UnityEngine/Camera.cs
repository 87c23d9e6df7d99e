// Part of the stand-in for the Unity engine: the main camera, orthographic size 9.6 at the world origin (1 world unit = 100 pixels).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        const float OrthographicSize = 9.6f;
        static Camera mainCamera;

        public static Camera main
        {
            get
            {
                // Unity returns null when no camera is tagged MainCamera; here a hidden camera is
                // made on first use instead.
                if (mainCamera == null)
                {
                    GameObject go = new GameObject("Main Camera", true);
                    go.template = false;
                    go.hidden = true;
                    mainCamera = (Camera)go.Add(typeof(Camera), false);
                }
                return mainCamera;
            }
        }

        static float PixelsPerUnit { get { return Screen.height / (2f * OrthographicSize); } }

        internal static Vector3 ScreenToWorld(Vector2 screen)
        {
            return main.ScreenToWorldPoint(screen);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit + eye.x, (position.y - Screen.height / 2f) / PixelsPerUnit + eye.y, position.z + eye.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) * PixelsPerUnit + Screen.width / 2f, (position.y - eye.y) * PixelsPerUnit + Screen.height / 2f, position.z - eye.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
    }
}
