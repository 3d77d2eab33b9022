using System;

namespace Rise_of_the_Sava_Savanovic
{
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Disposing the game on exit releases its graphics and audio resources.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
