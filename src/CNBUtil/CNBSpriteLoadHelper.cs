/*
 * Loads a sprite from Resources at the path atlasName/spriteName; the result is null if no sprite
 * is found there.
 */
using UnityEngine;

namespace CNBUtil
{
    public static class CNBSpriteLoadHelper
    {
        public static Sprite LoadSprite(string atlasName, string spriteName)
        {
            return Resources.Load<Sprite>(atlasName + "/" + spriteName);
        }
    }
}
