// Part of the stand-in for the Unity engine: assets; art is missing, so Sprite, Material and AudioClip are blank and carry only their name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text { get { return content; } }
    }

    public sealed class Sprite : Object
    {
        internal Vector2 pixelSize;

        internal Sprite()
        {
        }
    }

    public class Material : Object
    {
        internal Material()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }
}
