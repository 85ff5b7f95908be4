using System.Collections.Generic;
using UnityEngine;

namespace Gravity
{
    /// <summary>
    /// A table of sprites looked up by name (e.g. the emoji images EmojiEffect puts on a text).
    /// </summary>
    public class SpriteTable : ScriptableObject
    {
        public List<Sprite> sprites = new List<Sprite>();

        public Sprite GetSprite(string spriteName)
        {
            return sprites.Find(sprite => sprite != null && sprite.name == spriteName);
        }
    }
}
