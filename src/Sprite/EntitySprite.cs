/*
 * Abstract base for drawable entities that holds selection, hover and opacity state and leaves
 * drawing at a given position to subclasses; Alpha starts fully opaque at 255.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Rise_of_the_Sava_Savanovic.Sprite
{
    public abstract class EntitySprite
    {
        public static readonly Color SelectedTint = new Color(100, 200, 250);
        public static readonly Color HoveredTint = new Color(250, 230, 220);

        public bool Selected { get; set; }
        public bool Hovered { get; set; }
        public byte Alpha { get; set; }

        protected EntitySprite()
        {
            Alpha = 255;
        }

        public abstract void Draw(SpriteBatch spriteBatch, Vector2 position);
    }
}
