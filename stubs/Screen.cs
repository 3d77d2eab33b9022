// Stand-in for Windows Forms' Screen, which .NET on Linux lacks: the primary display as MonoGame
// reports it.
using System.Drawing;
using Microsoft.Xna.Framework.Graphics;

namespace System.Windows.Forms
{
    public class Screen
    {
        public static Screen[] AllScreens
        {
            get { return new[] { new Screen() }; }
        }

        public bool Primary
        {
            get { return true; }
        }

        public Rectangle Bounds
        {
            get
            {
                var mode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
                return new Rectangle(0, 0, mode.Width, mode.Height);
            }
        }
    }
}
