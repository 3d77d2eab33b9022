/*
 * Runs the game loop. The constructor sizes the window and registers the timer, camera and HUD
 * components. LoadContent builds the map, village and player, and schedules peasant attacks on the
 * timer. Update runs the components first, then turns mouse input into a building selection or
 * hover unless the HUD or game over has halted play. Draw tiles the background and draws the
 * buildings through the camera's view matrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Rise_of_the_Sava_Savanovic.Components;
using Rise_of_the_Sava_Savanovic.Sprite;

namespace Rise_of_the_Sava_Savanovic
{
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        private HUD hudview;

        Village village;
        private Texture2D backgroundTile;
        private Texture2D gradient;

        public bool GameOver = false;


        public readonly GameTimer Timer;
        public readonly Camera Camera;
        Players p;
        List<Building> graves;

        MouseState _prevMouseState;
        Building _selectedBuilding = null;
        Building _hoveredBuilding = null;

        public SoundEffect soundEngine;
        public SoundEffectInstance soundEngineInstance;

        public SoundEffect clickSound1;
        public SoundEffectInstance clickSoundInstance1;

        public SoundEffect alertSound1;
        public SoundEffectInstance alertSoundInstance1;
        

        public Song backSong;

        /// <summary>
        /// While this is set, camera edge scrolling and building selection are suspended.
        /// </summary>
        public bool HUDClicked;

        public Map map;

        /// <summary>
        /// The back buffer is capped at 1280x720 and at the primary screen size. The camera's world
        /// is a fixed 1800x1100. Components update in the order they are added: timer, camera, HUD.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Screen s = Screen.AllScreens.First(e => e.Primary);
            Window.IsBorderless = true;
            graphics.PreferredBackBufferWidth = Math.Min(s.Bounds.Width, 1280);
            graphics.PreferredBackBufferHeight = Math.Min(s.Bounds.Height, 720);
            Content.RootDirectory = "Content";
            Timer = new GameTimer(this);
            Camera = new Camera(this, new Rectangle(0, 0, 1800, 1100));
            hudview = new Components.HUD(this);
            Components.Add(Timer);
            Components.Add(Camera);
            Components.Add(hudview);

        }

        protected override void Initialize()
        {
            base.Initialize();
            // DesktopGL makes the window anew in base.Initialize, so it is placed once it exists.
            Screen s = Screen.AllScreens.First(e => e.Primary);
            Window.Position = new Point(s.Bounds.X, s.Bounds.Y);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            backgroundTile = Content.Load<Texture2D>("Textures/background-tile-final");
            gradient = Content.Load<Texture2D>("Textures/gradient");
            
            graves = new List<Building>();
            p = new Players(this);            
            // The map is still null here; Village is constructed again further down, once the map
            // exists.
            village = new Village(this, p, map);
            // The timer fires SendPeasants every 30 seconds and never stops, because the listener
            // never sets remove.
            Timer.Every(Constants.attackTime , SendPeasants);


            hudview.Player = p;

            map = new Map(this, 24, 16);
            // Prints the map grid to the console, one letter for each building type and a dash for
            // empty cells.
            for (int i = 0; i < map.m; i++)
            {
                for (int j = 0; j < map.n; j++)
                {
                    if (map.buildings[i, j] == null)
                    {
                        Console.Write("- ");
                    } else
                    {
                        if (map.buildings[i, j].type == BuildingType.MasterGrave)
                        {
                            Console.Write("M ");
                        }
                        if (map.buildings[i, j].type == BuildingType.Church)
                        {
                            Console.Write("C ");
                        }
                        if (map.buildings[i, j].type == BuildingType.Chapel)
                        {
                            Console.Write("c ");
                        }
                        if (map.buildings[i, j].type == BuildingType.Grave)
                        {
                            Console.Write("G ");
                        }

                    }
                }
                Console.WriteLine();
                
            }
            // Assumes the map put a building at cell [1,1]; it gets one level-1 vampire and
            // becomes the player's first building.
            map.buildings[1, 1].Vampires.Add((Vampire)Rise_of_the_Sava_Savanovic.Units.UnitFactory.CreateUnit(UnitType.Vampire, 1));
            village = new Village(this, p, map);
            p.addBuilding(map.buildings[1, 1]);

            soundEngine = Content.Load<SoundEffect>("Audio/scary");
            soundEngineInstance = soundEngine.CreateInstance();

            clickSound1 = Content.Load<SoundEffect>("Audio/click");
            clickSoundInstance1 = clickSound1.CreateInstance();

            alertSound1 = Content.Load<SoundEffect>("Audio/alert");
            alertSoundInstance1 = alertSound1.CreateInstance();
            IsMouseVisible = true;
            // Resetting elapsed time and starting the timer keeps the loading time from counting
            // toward the first attack.
            ResetElapsedTime();
            Timer.Start();
        }
        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // Exit
            
            var gamepadState = GamePad.GetState(PlayerIndex.One);
            if (gamepadState.Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
            {
                Exit();
            }

            // Components run before the selection logic, so HUDClicked and the camera are already
            // up to date for this frame.
            base.Update(gameTime);

            soundEngineInstance.Volume = 0.75f;
            soundEngineInstance.IsLooped = true;
            soundEngineInstance.Play();

            // game is stopped
            if (HUDClicked || GameOver)
            {
                // The stored mouse state is reset so that a release made while play is halted is
                // not read as a click when play resumes; default MouseState has every button
                // released.
                _prevMouseState = default(MouseState);
                return;
            }

            var mouseState = Mouse.GetState();
            // update building selection
            var click = false;
            // Hit-testing is done in world coordinates because click areas are placed at world
            // positions.
            var wPoint = Camera.ScreenToWorld(mouseState.Position);
            // A click is a release that follows a press, so holding the button does not select
            // every frame.
            if (_prevMouseState.LeftButton == ButtonState.Pressed &&
                mouseState.LeftButton == ButtonState.Released)
            {
                click = true;
            }

            //If someone left clicked and there's a building selected, deselect it 
            //since NONE of the buildings should be selected if someone left clicked somewhere
            if (click && _selectedBuilding != null)
            {
                _selectedBuilding.Selected = false;
                _selectedBuilding = null;
                clickSoundInstance1.Volume = 1f;
                clickSoundInstance1.Play();

                hudview.deselectBuilding();
            }
            //If noone clicked and something's hovered, unhover it 
            //since NONE of the buildings should be hovered if noone clicked
            //This is needed because unhovering when selecting 
            //sometimes happens instantly and the hover doesn't last long enough to be noticed
            else if (!click && _hoveredBuilding != null)
            {
                _hoveredBuilding.Hovered = false;
                _hoveredBuilding = null;
            }
            //Loop through all buildings 
            foreach (var building in map.buildings)
            {
                //Skip empty spaces in the map

                if (building == null)
                    continue;

                //Skip buildings without hit areas
                if (building.ClickArea == null)
                {
                    continue;
                }
                //Skip buildings that don't intersect with the cursor
                if (!building.ClickArea.HitTest(wPoint))
                    continue;

                if (click)
                {
                    building.Selected = true;
                    _selectedBuilding = building;
                    hudview.onSelectBuilding(building);
                    break;
                }
                else
                {
                    building.Hovered = true;
                    _hoveredBuilding = building;
                    break;
                }
            }
            _prevMouseState = mouseState;
        }
        
        /// <summary>
        /// The background tiles cover the camera's world bounds with one extra tile on each axis
        /// for the remainder; for example, 1800 / 256 + 1 gives 8 columns.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Camera.View);

            var width = Camera.Bounds.Width / backgroundTile.Width + 1;
            
            var height = Camera.Bounds.Height / backgroundTile.Height + 1;
            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < height; j++)
                {
                    spriteBatch.Draw(backgroundTile, new Vector2(i * backgroundTile.Width, j * backgroundTile.Height), Color.White);
                }
            }
            // The gradient is drawn at the camera position, so it follows the view's top-left
            // corner in world space.
            spriteBatch.Draw(gradient, Camera.Position, Color.White);

            // Buildings are drawn row by row, so later cells are drawn over earlier ones.
            for (int i = 0; i < map.m; i++)
            {
                for (int j = 0; j < map.n; j++)
                {
                    if (map.buildings[i, j] != null)
                    map.buildings[i, j].Draw(spriteBatch);
                }
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Both arguments are ignored and remove stays false, so the attack repeats for the whole
        /// game.
        /// </summary>
        private void SendPeasants(double elapsed, ref bool remove)
        {
            village.sendPeasnts();
        }

    }

    
}
