using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Rise_of_the_Sava_Savanovic.Components;
using Xunit;

namespace Rise_of_the_Sava_Savanovic.Tests
{
    public class JobTests
    {
        static readonly Color MasterGraveColor = new Color(0x78, 0x78, 0x78);

        [Fact]
        public void StartLoadsTheMapWithTheMasterGraveAsFirstBuilding()
        {
            var console = new StringWriter();
            Console.SetOut(console);
            var s = new GameScript();
            s.Do(() =>
            {
                var grid = console.ToString().Split('\n').Select(l => l.TrimEnd()).ToList();
                Assert.Equal("- M M M - G G - - - - - - - - -", grid[1]);
                Assert.Equal(24, grid.Count(l => l.StartsWith("- ") || l.StartsWith("G ")));
                Assert.Equal(BuildingType.MasterGrave, s.MasterGrave.type);
                Assert.Single(s.MasterGrave.Vampires);
                Assert.Same(s.MasterGrave, s.Player.buildingList[0]);
                Assert.Equal(500, s.Player.totalGold);
                Assert.Equal(100, s.Player.totalBlood);
                // The frame shows the master grave where it stands, over the background.
                Assert.Equal(MasterGraveColor, s.Pixel(240, 90));
                var screen = Screen.AllScreens.First(e => e.Primary).Bounds;
                Assert.Equal(new Point(screen.X, screen.Y), s.G.Window.ClientBounds.Location);
            }).Run();
        }
    }
}
