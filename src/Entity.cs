/*
 * Base for objects in the world: their sprite, the game that owns them and their world position.
 */
using Rise_of_the_Sava_Savanovic.Sprite;
using Microsoft.Xna.Framework;

namespace Rise_of_the_Sava_Savanovic
{
    public class Entity
    {
        public EntitySprite Sprite { get; set; }
        public Game1 Game { get; set; }
        public Vector2 Position { get; set; }
    }
}
