/*
 * Scrolls and zooms the view over a fixed world rectangle. Movement comes from the keyboard or
 * from the mouse near the screen edges. Position is clamped so the viewport never leaves Bounds.
 * View builds the matrix for SpriteBatch and also stores its inverse, which ScreenToWorld uses to
 * map mouse points back into the world. Initialize must run before positions are set, because the
 * clamp depends on the viewport size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;

namespace Rise_of_the_Sava_Savanovic.Components
{
    public class Camera : GameComponent
    {
        /// <summary>
        /// Zoom is limited to the range 0.6 to 1.1.
        /// </summary>
        private const float MinZoom = 0.6f;
        private const float MaxZoom = 1.1f;
        /// <summary>
        /// Scroll speed is in pixels per millisecond, so a 16 ms frame moves the view 6.4 pixels.
        /// </summary>
        private const float Speed = 0.4f;

        private Matrix _viewMatrix = Matrix.Identity;
        private Matrix _invertedViewMatrix = Matrix.Identity;

        private Rectangle _viewport;
        private Vector2 _halfViewport;
        /// <summary>
        /// This flag marks View as needing a rebuild after a change to position, bounds or zoom.
        /// </summary>
        private bool _recalc = true;


        /// <summary>
        /// Each axis is clamped to the range 0 to bounds minus viewport. With an 1800-wide world
        /// and a 1280-wide viewport, X stays within 0 to 520.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (value.X < 0)
                {
                    value.X = 0;
                }
                else if (value.X > _bounds.Width - _viewport.Width)
                {
                    value.X = _bounds.Width - _viewport.Width;
                }

                if (value.Y < 0)
                {
                    value.Y = 0;
                }
                else if (value.Y > _bounds.Height - _viewport.Height)
                {
                    value.Y = _bounds.Height - _viewport.Height;
                }

                if (value == _position)
                {
                    return;
                }
                _position = value;
                _recalc = true;
            }
        }


        /// <summary>
        /// The zoom origin is the centre of the world rectangle, not the centre of the viewport.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                _recalc = true;
                _bounds = value;
                _origin = new Vector2(_bounds.Width / 2f, _bounds.Height / 2f);
            }
        }

        public Camera(Game game, Rectangle bounds)
            : this(game)
        {
            Bounds = bounds;
        }
        private float _zoom = 1f;

        public Camera(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The viewport size is read from the graphics device. Position is assigned only after
        /// that, so the clamp uses real sizes.
        /// </summary>
        public override void Initialize()
        {
            _viewport = new Rectangle(0, 0, Game.GraphicsDevice.Viewport.Width, Game.GraphicsDevice.Viewport.Height);
            _halfViewport = new Vector2(_viewport.Width / 2f, _viewport.Height / 2f);
            Position = Vector2.Zero;
        }

        public float Zoom
        {
            get { return _zoom; }
            set
            {
                value = MathHelper.Clamp(value, MinZoom, MaxZoom);
                if (value.Equals(_zoom))
                {
                    return;
                }
                _zoom = value;
                _recalc = true;
            }
        }
        private Rectangle _bounds;
        private Vector2 _origin;
        private Vector2 _position;
        /// <summary>
        /// Translates by the negative position, then scales about the world centre. The inverse is
        /// computed at the same time, so ScreenToWorld reflects the matrix from the last time View
        /// was read.
        /// </summary>
        public Matrix View
        {
            get
            {
                if (!_recalc)
                {
                    return _viewMatrix;
                }
                _viewMatrix = Matrix.Identity
                              * Matrix.CreateTranslation(new Vector3(-_position, 0))
                              * Matrix.CreateTranslation(new Vector3(-_origin, 0)) * Matrix.CreateScale(new Vector3(_zoom, _zoom, 1)) * Matrix.CreateTranslation(new Vector3(_origin, 0));
                _invertedViewMatrix = Matrix.Invert(_viewMatrix);
                return _viewMatrix;
            }
        }

        /// <summary>
        /// Fractional world coordinates are truncated toward zero by the int cast.
        /// </summary>
        public Point ScreenToWorld(Point point)
        {
            var v = Vector2.Transform(new Vector2(point.X, point.Y), _invertedViewMatrix);
            return new Point((int)v.X, (int)v.Y);
        }

        public Vector2 ScreenToWorld(Vector2 point)
        {
            return Vector2.Transform(point, _invertedViewMatrix);
        }

        /// <summary>
        /// Only one key direction applies per frame, in the priority Up, Down, Left, Right. Edge
        /// scrolling runs only when no key was pressed and the HUD is not clicked. Its trigger
        /// zones are the outer 10% on the left, top and right, and the bottom 15%.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            var keyState = Keyboard.GetState();
            var kp = false;
            var v = Speed * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (keyState.IsKeyDown(Keys.Up) || keyState.IsKeyDown(Keys.W))
            {
                _position.Y -= v;
                kp = true;
            }
            else if (keyState.IsKeyDown(Keys.Down) || keyState.IsKeyDown(Keys.S))
            {
                _position.Y += v;
                kp = true;
            }
            else if (keyState.IsKeyDown(Keys.Left) || keyState.IsKeyDown(Keys.A))
            {
                _position.X -= v;
                kp = true;
            }
            else if (keyState.IsKeyDown(Keys.Right) || keyState.IsKeyDown(Keys.D))
            {
                _position.X += v;
                kp = true;
            }

            if (!kp && !((Game1)Game).HUDClicked)
            {
                var pos = Mouse.GetState().Position;
                if (pos.X < (_viewport.Width) * 0.1)
                {
                    _position.X -= v;
                }
                else if (pos.X > (_viewport.Width) * 0.9)
                {
                    _position.X += v;
                }

                if (pos.Y < (_viewport.Height) * 0.1)
                {
                    _position.Y -= v;
                }
                else if (pos.Y > (_viewport.Height) * 0.85)
                {
                    _position.Y += v;
                }
            }

            // Assigning back through the property applies the bounds clamp to the moved position.
            Position = _position;
        }
    }
}
