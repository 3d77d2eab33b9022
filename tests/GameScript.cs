using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using Microsoft.Xna.Framework;
using Rise_of_the_Sava_Savanovic.Components;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rise_of_the_Sava_Savanovic.Tests
{
    /// <summary>
    /// Runs a Game1 as Program does and takes one scripted step per Update, waiting a few frames
    /// after each; xdotool drives the pointer and keys on the Xvfb display. Each Draw keeps the
    /// frame the player sees.
    /// </summary>
    public class GameScript : DrawableGameComponent
    {
        const int Frames = 5;
        public readonly Game1 G;
        readonly Queue<Func<bool>> steps = new Queue<Func<bool>>();
        int wait = Frames, tries;
        Exception failure;
        Color[] frame;
        // Every game stays reachable: one finalized without Dispose crashes the process, and one
        // disposed leaves OpenAL unusable for the next.
        static readonly List<Game1> games = new List<Game1>();

        public GameScript() : this(Start()) { }

        GameScript(Game1 game) : base(game)
        {
            G = game;
            games.Add(game);
            DrawOrder = int.MaxValue;
            game.Components.Add(this);
        }

        static Game1 Start()
        {
            // The HUD's flags are static, so a game in the same process would inherit them.
            HUD.BatsHunting = HUD.messageStart = HUD.attackIncoming = false;
            HUD.messageText = null;
            Xdo("mousemove 640 360");
            return new Game1();
        }

        public Players Player => G.Components.OfType<HUD>().First().Player;
        public Building MasterGrave => G.map.buildings[1, 1];

        public static void Xdo(string args)
        {
            using (var p = Process.Start("xdotool", args)) p.WaitForExit();
        }

        public GameScript Do(Action step) => Until(() => { step(); return true; });

        /// <summary>Repeats every Update until done holds; fails after 400 tries.</summary>
        public GameScript Until(Func<bool> done)
        {
            steps.Enqueue(done);
            return this;
        }

        /// <summary>A press in one frame and a release in a later one, as the game counts a click.</summary>
        public GameScript Click(int x, int y) => Do(() => Xdo($"mousemove {x} {y} mousedown 1")).Do(() => Xdo("mouseup 1"));

        /// <summary>Advances the game's own timer in steps under a second.</summary>
        public void Tick(int ms)
        {
            for (; ms > 0; ms -= 500)
                G.Timer.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(500)));
        }

        public Color Pixel(int x, int y) => frame[y * G.GraphicsDevice.PresentationParameters.BackBufferWidth + x];

        /// <summary>Counts the pixels of a region that differ from a colour, e.g. text on a bar.</summary>
        public int Differ(Rectangle r, Color c)
        {
            int count = 0;
            for (int y = r.Top; y < r.Bottom; y++)
                for (int x = r.Left; x < r.Right; x++)
                    count += Pixel(x, y) == c ? 0 : 1;
            return count;
        }

        public void Run()
        {
            G.Run();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        public override void Update(GameTime gameTime)
        {
            if (wait > 0)
                return;
            try
            {
                if (steps.Count == 0)
                    G.Exit();
                else if (steps.Peek()())
                {
                    steps.Dequeue();
                    wait = Frames;
                    tries = 0;
                }
                else if (++tries > 400)
                    throw new TimeoutException("a scripted condition never held");
            }
            catch (Exception e)
            {
                failure = e;
                steps.Clear();
                G.Exit();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            var pp = GraphicsDevice.PresentationParameters;
            frame = frame ?? new Color[pp.BackBufferWidth * pp.BackBufferHeight];
            GraphicsDevice.GetBackBufferData(frame);
            // Frames are counted here: each Draw ends one pass of the game's loop, in which SDL
            // has handed on the pointer and keys.
            wait--;
        }
    }
}
