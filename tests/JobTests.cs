/*
 * End-to-end tests that drive the running game through a GameScript: each test chains Do steps,
 * Click calls and Until conditions, then calls Run. Inside the steps, game state is read through
 * s.Player, s.MasterGrave and s.G, and the drawn frame through Pixel and Differ. Input arrives
 * either as key and mouse events through GameScript.Xdo, or by calling game methods and setting
 * fields directly, such as adding units or setting gold. Tick advances game time in milliseconds,
 * so hunts, raids and the per-second economy are checked without waiting. Gold is checked with
 * InRange over a small window to allow for income earned while the steps run.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Rise_of_the_Sava_Savanovic.Components;
using Rise_of_the_Sava_Savanovic.Units;
using Xunit;

namespace Rise_of_the_Sava_Savanovic.Tests
{
    /// <summary>
    /// Each test builds its own GameScript, so it starts from a freshly loaded map with 500 gold,
    /// 100 blood and one vampire in the master grave.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Expected pixel at (240, 90) while the master grave is neither hovered nor selected, and
        /// at (130, 635) in the panel icon once it is selected.
        /// </summary>
        static readonly Color MasterGraveColor = new Color(0x78, 0x78, 0x78);

        /// <summary>A level-1 unit as the game makes it.</summary>
        static T Unit<T>(UnitType type) where T : Unit => (T)UnitFactory.CreateUnit(type, 1);

        [Fact]
        public void StartLoadsTheMapWithTheMasterGraveAsFirstBuilding()
        {
            // Output is redirected before the GameScript is created, so the grid the game prints
            // while loading lands in this writer.
            var console = new StringWriter();
            Console.SetOut(console);
            var s = new GameScript();
            s.Do(() =>
            {
                // TrimEnd drops the trailing carriage return and spaces so whole rows compare
                // exactly.
                var grid = console.ToString().Split('\n').Select(l => l.TrimEnd()).ToList();
                Assert.Equal("- M M M - G G - - - - - - - - -", grid[1]);
                // Exactly 24 printed rows of 16 space-separated cells make up the grid, which
                // matches the Map(s.G, 24, 16) size used in the rule tests.
                Assert.Equal(24, grid.Count(l => l.Split(' ').Length == 16));
                Assert.Equal(BuildingType.MasterGrave, s.MasterGrave.type);
                Assert.Single(s.MasterGrave.Vampires);
                // Assert.Same checks the reference, so the player's first building is the map's
                // master grave object and not a copy.
                Assert.Same(s.MasterGrave, s.Player.buildingList[0]);
                Assert.Equal(500, s.Player.totalGold);
                Assert.Equal(100, s.Player.totalBlood);
                // The frame shows the master grave where it stands, over the background.
                Assert.Equal(MasterGraveColor, s.Pixel(240, 90));
                // The blood value, drawn at x = 140, has room before the bats icon.
                Assert.Equal(200, Enumerable.Range(0, 1280).First(x => s.Pixel(x, 20) == new Color(0x3c, 0x46, 0xe1)));
                // The window is expected at the top-left corner of the primary screen.
                var screen = Screen.AllScreens.First(e => e.Primary).Bounds;
                Assert.Equal(new Point(screen.X, screen.Y), s.G.Window.ClientBounds.Location);
            }).Run();
        }

        [Fact]
        public void CameraScrollsByKeysAndScreenEdgesInsideTheWorld()
        {
            var s = new GameScript();
            // Down is held across frames until the Until condition sees the view at its lower
            // limit of 380.
            s.Do(() => GameScript.Xdo("keydown Down"))
                .Do(() =>
                {
                    // One frame of a 60 Hz game moves the view 0.4 px a millisecond.
                    var y = s.G.Camera.Position.Y;
                    // 166667 ticks is 16.6667 ms, and at 0.4 px a millisecond one update moves the
                    // view about 6.667 px, which is the asserted range.
                    s.G.Camera.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(166667)));
                    Assert.InRange(s.G.Camera.Position.Y - y, 6.66f, 6.67f);
                })
                .Until(() => s.G.Camera.Position.Y >= 380)
                .Do(() => GameScript.Xdo("keyup Down mousemove 1275 360"))
                .Until(() => s.G.Camera.Position.X >= 520)
                .Do(() =>
                {
                    // The view stops at the world's edge: 1800x1100 less the 1280x720 screen.
                    Assert.Equal(new Vector2(520, 380), s.G.Camera.Position);
                    // The mouse is moved to the centre of the 1280x720 screen, away from every
                    // edge, so from here on only the w key moves the view.
                    GameScript.Xdo("mousemove 640 360 keydown w");
                })
                .Until(() => s.G.Camera.Position.Y < 300)
                .Do(() => GameScript.Xdo("keyup w"))
                .Do(() =>
                {
                    // The grave at (18,13) spans the world's x 1300..1480, y 675..745.
                    var c = s.G.Camera.Position;
                    // World point (1390, 710), the middle of the grave, minus the camera position
                    // gives the screen point to press; the release happens in the next step, so
                    // down and up are separate events.
                    GameScript.Xdo($"mousemove {1390 - (int)c.X} {710 - (int)c.Y} mousedown 1");
                })
                .Do(() => GameScript.Xdo("mouseup 1"))
                .Do(() => Assert.True(s.G.map.buildings[18, 13].Selected))
                .Run();
        }

        /// <summary>
        /// The screen points used here assume the camera still sits at its starting position.
        /// </summary>
        [Fact]
        public void HoverTintsABuildingAndAClickSelectsItAndOpensItsPanel()
        {
            var s = new GameScript();
            s.Do(() => GameScript.Xdo("mousemove 240 90"))
                .Do(() =>
                {
                    // Hovering both sets the flag and changes the drawn colour, so the frame must
                    // differ from MasterGraveColor.
                    Assert.True(s.MasterGrave.Hovered);
                    Assert.NotEqual(MasterGraveColor, s.Pixel(240, 90));
                })
                .Click(240, 90)
                .Do(() =>
                {
                    Assert.True(s.MasterGrave.Selected);
                    // Icon, minions, vampires and bats labels, and the buy strip.
                    Assert.Equal(MasterGraveColor, s.Pixel(130, 635));
                    Assert.Equal(new Color(0xb4, 0x14, 0xb4), s.Pixel(420, 670));
                    Assert.Equal(new Color(0x14, 0xb4, 0x14), s.Pixel(560, 670));
                    Assert.Equal(new Color(0x3c, 0x46, 0xe1), s.Pixel(420, 700));
                    Assert.Equal(new Color(0x80, 0x80, 0x80), s.Pixel(705, 680));
                })
                .Click(590, 75)
                .Do(() =>
                {
                    Assert.False(s.MasterGrave.Selected);
                    Assert.True(s.G.map.buildings[1, 5].Selected);
                    // Icon, vampires and gold labels and the attack button; no buy strip.
                    Assert.Equal(new Color(0x64, 0x64, 0x64), s.Pixel(130, 635));
                    Assert.Equal(new Color(0x14, 0xb4, 0x14), s.Pixel(560, 670));
                    Assert.Equal(new Color(0xb4, 0xb4, 0x14), s.Pixel(280, 700));
                    Assert.Equal(new Color(0xc8, 0x1e, 0x1e), s.Pixel(659, 660));
                    Assert.Equal(new Color(0x32, 0x28, 0x28), s.Pixel(705, 680));
                })
                .Click(1000, 400)
                .Do(() =>
                {
                    Assert.False(s.G.map.buildings[1, 5].Selected);
                    Assert.Equal(new Color(0x28, 0x1e, 0x1e), s.Pixel(130, 635));
                })
                .Run();
        }

        [Fact]
        public void BuyStripBuysUnitsForGoldUpToTheMasterGravesRoom()
        {
            var s = new GameScript();
            // After the master grave is selected, the buy slots at x 790, 822 and 855 buy a bat, a
            // vampire and a minion, which turns the starting (0, 1, 0) into (1, 2, 1).
            s.Click(240, 90).Click(790, 690).Click(822, 690).Click(855, 690)
                .Do(() =>
                {
                    Assert.Equal((1, 2, 1), (s.MasterGrave.Bats.Count, s.MasterGrave.Vampires.Count, s.MasterGrave.Minions.Count));
                    // 500 less 15, 35 and 20 leaves 430; the upper bound of 432 allows for gold
                    // earned during the clicks.
                    Assert.InRange(s.Player.totalGold, 500 - 15 - 35 - 20, 432);
                    // 34 is one short of a vampire's 35, so the next vampire click must be
                    // refused.
                    s.Player.totalGold = 34;
                })
                .Click(822, 690)
                .Do(() =>
                {
                    Assert.Equal(2, s.MasterGrave.Vampires.Count);
                    Assert.InRange(s.Player.totalGold, 34, 35);
                    s.Player.totalGold = 1000;
                    // Fill the master grave to 5 vampires and 3 minions, its level-1 room, so the
                    // next purchases have nowhere to go.
                    while (s.MasterGrave.Vampires.Count < 5)
                        s.MasterGrave.Vampires.Add(Unit<Vampire>(UnitType.Vampire));
                    while (s.MasterGrave.Minions.Count < 3)
                        s.MasterGrave.Minions.Add(Unit<Minion>(UnitType.Minion));
                })
                .Click(822, 690).Click(855, 690)
                .Do(() =>
                {
                    // A full master grave takes no unit and no gold.
                    Assert.Equal((5, 3), (s.MasterGrave.Vampires.Count, s.MasterGrave.Minions.Count));
                    Assert.InRange(s.Player.totalGold, 1000, 1001);
                })
                .Run();
        }

        [Fact]
        public void ChurchAndChapelAreBuiltWithAMinionFromTheMasterGrave()
        {
            var s = new GameScript();
            // The church slot at 886 is clicked while the master grave holds no minion, so nothing
            // is built and no gold is spent.
            s.Click(240, 90).Click(886, 689)
                .Do(() =>
                {
                    Assert.Single(s.Player.buildingList);
                    Assert.InRange(s.Player.totalGold, 500, 501);
                })
                .Click(855, 690).Click(886, 689).Click(855, 690).Click(917, 690)
                .Do(() =>
                {
                    var built = s.Player.buildingList;
                    Assert.Equal(new[] { BuildingType.MasterGrave, BuildingType.Church, BuildingType.Chapel }, built.Select(b => b.type));
                    Assert.All(built.Skip(1), b => Assert.Contains(b, s.G.map.buildings.Cast<Building>()));
                    // The master grave ends with no minions, since each of the two it bought moved
                    // into a new building.
                    Assert.Equal((0, 1, 1), (built[0].Minions.Count, built[1].Minions.Count, built[2].Minions.Count));
                    // 500 less minion 20, church 100, minion 20 and chapel 150 leaves 210; up to
                    // 212 allows for income.
                    Assert.InRange(s.Player.totalGold, 500 - 20 - 100 - 20 - 150, 212);
                    // Master grave 15, church 20 + 3 for its minion, chapel 0 + 3.
                    Assert.Equal(41, s.Player.TotalGoldProduction());
                    Assert.Equal(3, s.Player.TotalVampireProduction());
                })
                .Run();
        }

        [Fact]
        public void UpgradeRaisesTheSelectedBuildingFor250Gold()
        {
            var s = new GameScript();
            // A minion's 3 gold is added to the upgraded production, not raised with it.
            s.Do(() => s.MasterGrave.Minions.Add(Unit<Minion>(UnitType.Minion)))
                .Click(240, 90).Click(600, 705)
                .Do(() =>
                {
                    var m = s.MasterGrave;
                    Assert.Equal((120f, 120f, 21f, 1, 7, 4), (MathF.Round(m.Health), MathF.Round(m.maxHealth), m.GoldProduction, m.UpgradeCost, m.maxVampires, m.maxMinions));
                    // The upgrade costs 250, which halves the starting 500.
                    Assert.InRange(s.Player.totalGold, 250, 251);
                    // 249 is one short of the price, so the second upgrade click must leave both
                    // health and gold unchanged.
                    s.Player.totalGold = 249;
                })
                .Click(600, 705)
                .Do(() =>
                {
                    Assert.Equal(120f, MathF.Round(s.MasterGrave.maxHealth));
                    Assert.InRange(s.Player.totalGold, 249, 250);
                })
                .Run();
        }

        [Fact]
        public void BatsHuntFor25SecondsAndBringBlood()
        {
            var s = new GameScript();
            float blood = 0;
            // A hunt ordered while the master grave has no bats does not start.
            s.Click(1150, 680)
                .Do(() =>
                {
                    Assert.False(HUD.BatsHunting);
                    for (int i = 0; i < 20; i++)
                        s.Player.addBat(Unit<Bat>(UnitType.Bat), s.MasterGrave);
                })
                .Click(1150, 680)
                .Do(() =>
                {
                    Assert.True(HUD.BatsHunting);
                    // The countdown is written on the right bar.
                    Assert.True(s.Differ(new Rectangle(1100, 697, 20, 12), new Color(0x28, 0x1e, 0x1e)) > 0);
                    // Half of the 25-second hunt passes, and the click in the next step lands
                    // while the bats are still out.
                    s.Tick(12500);
                })
                .Click(1150, 680)
                .Do(() =>
                {
                    blood = s.Player.totalBlood;
                    // The other half ends the hunt; 20 bats can lose up to 7, so between 13 and 20
                    // come back, and each survivor brings at least 2 blood.
                    s.Tick(12500);
                    Assert.False(HUD.BatsHunting);
                    Assert.InRange(s.MasterGrave.Bats.Count, 13, 20);
                    Assert.True(s.Player.totalBlood > blood + 20);
                    // The click while they hunted sent no second hunt.
                    blood = s.Player.totalBlood;
                    // Once the hunt is over, blood only falls, which shows the click made during
                    // the hunt queued no second hunt.
                    s.Tick(12500);
                    Assert.True(s.Player.totalBlood < blood);
                })
                .Run();
        }

        [Fact]
        public void AttackTakesTheSelectedGraveWithTheMasterGravesVampires()
        {
            var s = new GameScript();
            Grave grave = null;
            float gold = 0;
            // Attack pressed while the master grave itself is selected produces no battle message.
            s.Click(240, 90).Click(659, 660)
                .Do(() =>
                {
                    s.Tick(1000);
                    Assert.False(HUD.messageStart);
                    grave = (Grave)s.G.map.buildings[1, 5];
                    // The grave's defenders are removed, so the offense meets no defense and the
                    // message reads 0 / 0.
                    grave.Vampires.Clear();
                    // Three vampires strike for 24 at least, past the grave's 20 health.
                    s.MasterGrave.Vampires.Add(Unit<Vampire>(UnitType.Vampire));
                    s.MasterGrave.Vampires.Add(Unit<Vampire>(UnitType.Vampire));
                    // Gold is sampled just before the attack, so the difference afterwards is the
                    // loot alone.
                    gold = s.Player.totalGold;
                })
                .Click(590, 75).Click(659, 660)
                .Do(() =>
                {
                    s.Tick(1000);
                    Assert.True(HUD.messageStart);
                    Assert.Equal("Offense strength: 60\nDefense strength: 0\n\nVampires killed: 0 / 0\n\nGrave captured!", HUD.messageText);
                    // Capturing the grave hands its GoldInside to the player, with one extra unit
                    // allowed for income.
                    Assert.InRange(s.Player.totalGold - gold, grave.GoldInside, grave.GoldInside + 1);
                    Assert.Equal(4, s.MasterGrave.Vampires.Count);
                    // The captured grave is gone from every map cell.
                    Assert.DoesNotContain(grave, s.G.map.buildings.Cast<Building>());
                })
                .Do(() =>
                {
                    // The message area must differ from the plain background colour sampled at
                    // (1270, 230) while the result is on screen.
                    Assert.True(s.Differ(new Rectangle(890, 60, 200, 20), s.Pixel(1270, 230)) > 0);
                    // The message is cleared within 3 seconds.
                    s.Tick(3000);
                    Assert.False(HUD.messageStart);
                })
                .Run();
        }

        [Fact]
        public void VillagersRaidTheMasterGraveEvery30Seconds()
        {
            var s = new GameScript();
            s.Do(() =>
                {
                    // With no defenders, the raid has nothing to kill, and the message must end
                    // with 0 / 0 lost.
                    s.MasterGrave.Vampires.Clear();
                    // 30 seconds of game time brings the first raid warning and starts the alert
                    // sound.
                    s.Tick(30000);
                    Assert.True(HUD.attackIncoming);
                    Assert.Equal(SoundState.Playing, s.G.alertSoundInstance1.State);
                })
                .Do(() =>
                {
                    // The alert and its countdown, top right.
                    Assert.Equal(new Color(0x78, 0, 0), s.Pixel(1200, 20));
                    Assert.True(s.Differ(new Rectangle(1230, 87, 20, 12), new Color(0x78, 0, 0)) > 0);
                    // Ten seconds after the warning the raid lands and damages the master grave.
                    s.Tick(10000);
                    Assert.False(HUD.attackIncoming);
                    Assert.True(HUD.messageStart);
                    Assert.StartsWith("Offense strength: ", HUD.messageText);
                    Assert.EndsWith("Vampires lost: 0 / 0", HUD.messageText);
                    Assert.True(s.MasterGrave.Health < s.MasterGrave.maxHealth);
                    // Five more seconds clear the result message.
                    s.Tick(5000);
                    Assert.False(HUD.messageStart);
                })
                .Run();
        }

        [Fact]
        public void EconomySpendsBloodEarnsGoldMakesVampiresAndHealsEachSecond()
        {
            var s = new GameScript();
            s.Do(() =>
            {
                var p = s.Player;
                var m = s.MasterGrave;
                // (0, 7) and (0, 10) are among the squares the map's own GetCoords hands out, so
                // both placements succeed.
                var church = s.G.map.addBuildingToTheMap(0, 7, BuildingType.Church, 100, 0, 1);
                church.Minions.Add(Unit<Minion>(UnitType.Minion));
                var chapel = (Chapel)s.G.map.addBuildingToTheMap(0, 10, BuildingType.Chapel, 100, 0, 1);
                // A vampire a second.
                chapel.VampireProduction = 60;
                p.addBuilding(church);
                p.addBuilding(chapel);
                m.Minions.Add(Unit<Minion>(UnitType.Minion));
                m.Minions.Add(Unit<Minion>(UnitType.Minion));
                (m.Health, church.Health, p.totalBlood, p.totalGold) = (50, 99.9f, 100, 0);
                s.Tick(1000);
                // 20 + 7 for a vampire + 4 for each of 3 minions; gold 15 + 2 * 3 and 20 + 3.
                Assert.Equal(100 - 39 / 60f, p.totalBlood, 4);
                Assert.Equal(44 / 60f, p.totalGold, 4);
                // The chapel's production of 60 a minute adds exactly one vampire to the master
                // grave each second, taking it from 1 to 2.
                Assert.Equal(2, m.Vampires.Count);
                Assert.Equal((50 + 1 / 3f, 100f), (m.Health, church.Health));
                // Once the grave is full, another second of production must not push it past
                // maxVampires.
                while (m.Vampires.Count < m.maxVampires)
                    m.Vampires.Add(Unit<Vampire>(UnitType.Vampire));
                s.Tick(1000);
                Assert.Equal(m.maxVampires, m.Vampires.Count);
            }).Run();
        }

        [Fact]
        public void GameEndsWhenBloodRunsOutOrTheMasterGraveFalls()
        {
            var s = new GameScript();
            double elapsed = 0;
            s.Do(() =>
                {
                    // 0.1 blood runs out within one second of upkeep, which ends the game.
                    s.Player.totalBlood = 0.1f;
                    s.Tick(1000);
                    Assert.True(s.G.GameOver);
                    Assert.True(s.G.Timer.Paused);
                    // The timer is paused at game over, so the elapsed time read here must stay
                    // the same after the next click.
                    elapsed = s.G.Timer.Elapsed;
                })
                .Click(240, 90)
                .Do(() =>
                {
                    Assert.Equal(elapsed, s.G.Timer.Elapsed);
                    Assert.False(s.MasterGrave.Selected);
                    // The game-over screen with the score under its middle.
                    Assert.Equal(Color.Black, s.Pixel(100, 100));
                    Assert.True(s.Differ(new Rectangle(540, 430, 200, 16), Color.Black) > 0);
                })
                .Run();

            // A fresh game covers the other ending, where the master grave is destroyed.
            s = new GameScript();
            s.Do(() =>
            {
                s.MasterGrave.IsDestroyed = true;
                s.Tick(1000);
                Assert.True(s.G.GameOver);
            }).Run();
        }

        [Fact]
        public void EscEndsTheGame()
        {
            var s = new GameScript();
            s.Do(() => GameScript.Xdo("keydown Escape"))
                .Do(() => throw new Exception("Esc did not end the game"));
            try
            {
                s.Run();
            }
            finally
            {
                // The key is released even when the run fails, so a held Escape cannot reach later
                // tests.
                GameScript.Xdo("keyup Escape");
            }
        }
    }
}
