/*
 * Decides whether a screen or world point hits an object: first by its rectangle, then, when a
 * mask texture is given, by the pixel alpha at that point.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Rise_of_the_Sava_Savanovic
{
    public class ClickArea
    {
        private readonly int _width;
        public Rectangle Bounds
        {
            get;
            set;
        }


        /// <summary>
        /// Holds one flag per mask pixel, row-major with stride _width; it stays null when no
        /// texture was given.
        /// </summary>
        private readonly bool[] _transparent;

        public ClickArea(Vector2 position, Texture2D texture) : this(new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height), texture)
        {
        }

        public ClickArea(Rectangle bounds) : this(bounds, null)
        {
        }

        /// <summary>
        /// With a null texture only the rectangle is used for hits. The mask is expected to match
        /// the size of Bounds, because HitTest indexes it by the offset from Bounds.
        /// </summary>
        public ClickArea(Rectangle bounds, Texture2D texture)
        {
            Bounds = bounds;

            if (texture == null)
                return;
            _width = texture.Width;
            _transparent = new bool[texture.Width * texture.Height];
            var pixels = new Color[texture.Width * texture.Height];
            texture.GetData(pixels);
            for (int i = 0; i < texture.Height; i++)
            {
                for (int j = 0; j < texture.Width; j++)
                {
                    // Pixels with alpha below 50 count as empty, so soft edges do not catch
                    // clicks.
                    _transparent[i * _width + j] = pixels[i * _width + j].A < 50;
                }
            }
        }

        public bool HitTest(Point pos)
        {
            if (!Bounds.Contains(pos))
            {
                return false;
            }


            // The point is turned into a mask index. For example, Bounds at (100,50) with width 64
            // and a point (110,52) give 10 + 2·64 = 138.
            if (_transparent != null && _transparent[pos.X - Bounds.X + (pos.Y - Bounds.Y) * _width])
            {
                return false;
            }
            return true;
        }
}
}
