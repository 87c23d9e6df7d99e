// Replacement of ProCamera2D's shake preset: how far (design pixels) and how long a shake moves.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ShakePreset
    {
        public string Name;
        public Vector2 Strength;
        public float Duration;
    }
}
