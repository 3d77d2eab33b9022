/*
 * Draws one texture at a position, tinted blue-ish when selected, warm when hovered (selection
 * wins), otherwise untinted.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Rise_of_the_Sava_Savanovic.Sprite
{
    class StaticSprite : EntitySprite
    {
        public Texture2D Texture { get; set; }

        public StaticSprite() { }
        public StaticSprite(Texture2D texture)
        {
            Texture = texture;
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            var tintColor = Selected ? EntitySprite.SelectedTint : (Hovered ? EntitySprite.HoveredTint : Color.White);
            // Scaling every channel by Alpha fades the sprite, so Alpha 128 draws at about half
            // strength.
            tintColor *= Alpha / 255.0f;
            spriteBatch.Draw(Texture, position, tintColor);
        }
    }
}
