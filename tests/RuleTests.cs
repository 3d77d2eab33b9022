/*
 * Unit tests of the game rules, called directly rather than through play: battle outcomes and
 * their HUD message text, mask hit tests, timer scheduling, map placement, unit stats by level,
 * building upgrades and damage, and the odds of a bat harvest. Tests that need a graphics device
 * run inside a GameScript, while the rest build objects straight from constructors. HUD fields are
 * static and shared, so each test reads the message left by its own last duel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Rise_of_the_Sava_Savanovic.Components;
using Rise_of_the_Sava_Savanovic.Units;
using Xunit;

namespace Rise_of_the_Sava_Savanovic.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Builds a building with the given health and defenders, sends a single peasant against it
        /// and returns the building as Duel left it, since Duel takes it by ref.
        /// </summary>
        static Building Duel(float health, BattleType type, params Vampire[] defenders)
        {
            var building = new Building(health, 5, 5);
            building.Vampires.AddRange(defenders);
            // One unit of strength 100 strikes for 40 to 101.
            var units = new List<Unit> { new Peasant(60, 0, 1, 1, 100) };
            Battle.Duel(ref building, ref units, type);
            return building;
        }

        [Fact]
        public void DuelKillsDefendersFromTheEndOfTheListFirst()
        {
            var strong = new Vampire(200, 35, 1, 1, 20);
            var weak = new Vampire(30, 35, 1, 1, 20);
            // The weak vampire is last in the list, so it falls first even though the strong one
            // stands before it.
            var grave = Duel(20, BattleType.GraveAttack, strong, weak);
            Assert.Same(strong, Assert.Single(grave.Vampires));
            // The 30 that killed the weak one is spent; the rest falls on the strong one alone.
            Assert.InRange(strong.Health, 129, 190);
            // The building keeps its full 20 health because a defender survived to absorb the
            // whole strike.
            Assert.Equal(20, grave.Health);
            // Defense strength 40 is the sum of the two defenders' strength of 20.
            Assert.Equal("Offense strength: 100\nDefense strength: 40\n\nVampires killed: 1 / 2", HUD.messageText);
        }

        [Fact]
        public void DuelPassesWhatIsLeftToTheBuildingAndReportsARaidOrAnAttack()
        {
            // Set beforehand so the test can see that a raid duel clears the warning.
            HUD.attackIncoming = true;
            var master = Duel(1000, BattleType.MadPeasnts);
            // With no defenders, the whole strike of 40 to 101 falls on the building, which leaves
            // 899 to 960 of its 1000.
            Assert.InRange(master.Health, 899, 960);
            Assert.Equal("Offense strength: 100\nDefense strength: 0\n\nVampires lost: 0 / 0", HUD.messageText);
            Assert.False(HUD.attackIncoming);

            // Any strike of at least 40 destroys a building with 20 health, and a raid then
            // reports the building as lost.
            Assert.True(Duel(20, BattleType.MadPeasnts).IsDestroyed);
            Assert.EndsWith("Vampires lost: 0 / 0\n\nBuilding lost!", HUD.messageText);
            Duel(20, BattleType.GraveAttack);
            Assert.EndsWith("Vampires killed: 0 / 0\n\nGrave captured!", HUD.messageText);
        }

        [Fact]
        public void ClickAreaHitsOpaqueMaskPixelsInsideItsBoundsOnly()
        {
            var s = new GameScript();
            s.Do(() =>
            {
                var mask = new Texture2D(s.G.GraphicsDevice, 2, 2);
                // The top row holds alpha 49 and 50 and the bottom row is fully transparent, which
                // brackets the alpha needed for a hit.
                mask.SetData(new[] { new Color(0, 0, 0, 49), new Color(0, 0, 0, 50), Color.Transparent, Color.Transparent });
                var area = new ClickArea(new Vector2(10, 20), mask);
                Assert.Equal(new Rectangle(10, 20, 2, 2), area.Bounds);
                // The pixel with alpha 49 misses and the one with alpha 50 hits, so hits start at
                // 50.
                Assert.False(area.HitTest(new Point(10, 20)));
                Assert.True(area.HitTest(new Point(11, 20)));
                Assert.False(area.HitTest(new Point(10, 21)));
                // (12, 20) lies just past the 2-pixel width, so it misses even though the mask row
                // above has an opaque pixel.
                Assert.False(area.HitTest(new Point(12, 20)));
                // Without a mask the whole rectangle is hit.
                Assert.True(new ClickArea(new Rectangle(0, 0, 5, 5)).HitTest(new Point(4, 4)));
                // The right edge is exclusive: x = 5 is outside a rectangle 5 wide that starts at
                // 0.
                Assert.False(new ClickArea(new Rectangle(0, 0, 5, 5)).HitTest(new Point(5, 4)));
            }).Run();
        }

        [Fact]
        public void GameTimerFiresWhileRunningAndDropsListenersThatThrowOrUnsubscribe()
        {
            var timer = new GameTimer(null);
            int after = 0, every = 0, thrice = 0, throwing = 0, leaving = 0;
            // The ref flag lets a listener ask to be removed; the one at 465 sets it, so it runs
            // only once.
            timer.After(1000, (double e, ref bool u) => after++);
            timer.Every(500, (double e, ref bool u) => every++);
            timer.Every(500, 3, (double e, ref bool u) => thrice++);
            // The throwing listener runs once and is then dropped, and the timer keeps calling the
            // others.
            timer.Every(500, (double e, ref bool u) => { throwing++; throw new InvalidOperationException(); });
            timer.Every(500, (double e, ref bool u) => { leaving++; u = true; });
            for (int i = 0; i < 5; i++)
                timer.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(500)));
            // Five updates of 500 ms make 2500 ms: the one-shot fires at 1000, the unlimited
            // listener five times, and the limited one stops at 3.
            Assert.Equal((1, 5, 3, 1, 1), (after, every, thrice, throwing, leaving));

            timer.Paused = true;
            timer.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(500)));
            // While paused, listeners do not fire and Elapsed stays at 2500.
            Assert.Equal((5, 2500d), (every, timer.Elapsed));

            // Sixty frames of a 60 Hz game make a second, fractions of a millisecond included.
            timer.Paused = false;
            for (int i = 0; i < 60; i++)
                timer.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(166667)));
            // 60 updates of 16.6667 ms add 1000.002 ms, so the 500 ms listener fires at 3000 and
            // 3500 for a total of 7.
            Assert.Equal(7, every);
            Assert.Equal(3500, timer.Elapsed, 1);
        }

        [Fact]
        public void MapPlacesBuildingsOnFreeSquaresInsideTheGridAndRemovesThemWhole()
        {
            var s = new GameScript();
            s.Do(() =>
            {
                var map = new Map(s.G, 24, 16);
                // Placements whose footprint runs past the grid's edge are refused with null.
                Assert.Null(map.addBuildingToTheMap(23, 0, BuildingType.Grave, 20, 5, 5));
                Assert.Null(map.addBuildingToTheMap(0, 14, BuildingType.Church, 100, 0, 1));
                var placed = new List<Point>();
                for (int i = 0; i < 6; i++)
                {
                    var p = map.GetCoords(BuildingType.Church);
                    map.addBuildingToTheMap(p.X, p.Y, BuildingType.Church, 100, 0, 1);
                    placed.Add(p);
                }
                // GetCoords hands out free squares in a fixed order, and each placed church
                // occupies its square before the next call.
                Assert.Equal(new[] { new Point(4, 0), new Point(0, 7), new Point(15, 0), new Point(0, 10), new Point(15, 3), new Point(6, 10) }, placed);

                var church = map.buildings[4, 0];
                // One church fills 9 cells, all holding the same reference.
                Assert.Equal(9, map.buildings.Cast<Building>().Count(b => b == church));
                // Removal clears every cell the building covered, not only its anchor.
                map.removeBuilding(church);
                Assert.DoesNotContain(church, map.buildings.Cast<Building>());

                // Filled up, the map has no free square left.
                Assert.Throws<Exception>((Action)(() =>
                {
                    for (var p = map.GetCoords(BuildingType.Chapel); ; p = map.GetCoords(BuildingType.Chapel))
                        map.addBuildingToTheMap(p.X, p.Y, BuildingType.Chapel, 100, 0, 1);
                }));
            }).Run();
        }

        [Fact]
        public void UnitFactoryScalesStatsWithLevelAndKnowsNoOtherType()
        {
            var peasant = UnitFactory.CreateUnit(UnitType.Peasant, 2);
            // Level-2 values, checked against the same factory the game uses for level-1 units.
            Assert.Equal((UnitType.Peasant, 120f, 36f, 0f), (peasant.Type, peasant.Health, peasant.Strength, peasant.Cost));
            var vampire = (Vampire)UnitFactory.CreateUnit(UnitType.Vampire, 2);
            Assert.Equal((100f, 40f, 70f, 8f), (vampire.Health, vampire.Strength, vampire.Cost, vampire.bloodUsagePerLevel));
            var bat = UnitFactory.CreateUnit(UnitType.Bat, 2);
            Assert.Equal((UnitType.Bat, 2f, 2f, 30f), (bat.Type, bat.Health, bat.Strength, bat.Cost));
            var minion = UnitFactory.CreateUnit(UnitType.Minion, 2);
            Assert.Equal((UnitType.Minion, 2f, 2f, 40f), (minion.Type, minion.Health, minion.Strength, minion.Cost));
            // A type the factory does not know yields null rather than throwing.
            Assert.Null(UnitFactory.CreateUnit((UnitType)99, 1));
        }

        [Fact]
        public void UpgradeRaisesOnlyUpgradableBuildingsAndDamageDestroysAtZeroHealth()
        {
            var church = new Building(100, 0, 1) { type = BuildingType.Church, IsUpgradable = true, GoldProduction = 20, UpgradeCost = 10 };
            // Upgrading raises health and max health from 100 to 120, gold production from 20 to
            // 24 and the upgrade cost from 10 to 14.
            church.upgrade();
            Assert.Equal((120f, 120f, 24f, 14, 1, 0), (MathF.Round(church.Health), MathF.Round(church.maxHealth), church.GoldProduction, church.UpgradeCost, church.maxMinions, church.maxVampires));
            var grave = new Building(20, 5, 5);
            // A building left with the default IsUpgradable is unchanged by upgrade.
            grave.upgrade();
            Assert.Equal((20f, 5), (grave.maxHealth, grave.maxVampires));

            grave.Vampires.Add(new Vampire(50, 35, 1, 1, 20));
            // Damage short of the remaining health only lowers it, here from 20 to 15.
            grave.recieveDamage(5);
            Assert.Equal((15f, false), (grave.Health, grave.IsDestroyed));
            // Damage that reaches zero marks the building destroyed and empties its vampire list.
            grave.recieveDamage(15);
            Assert.Equal((15f, true), (grave.Health, grave.IsDestroyed));
            Assert.Empty(grave.Vampires);
        }

        [Fact]
        public void HarvestLosesUnderTwoFifthsOfTheBatsAndPaysTwoToFiveForEachSurvivor()
        {
            var lost = new SortedSet<int>();
            var pay = new SortedSet<float>();
            // 300 runs of 10 bats are enough for every allowed loss count and pay rate to show up.
            for (int i = 0; i < 300; i++)
            {
                var bats = Enumerable.Range(0, 10).Select(_ => (Bat)UnitFactory.CreateUnit(UnitType.Bat, 1)).ToList();
                float blood = BatAdvanture.Harvest(ref bats);
                lost.Add(10 - bats.Count);
                // Dividing by the survivors is safe here because at most 3 of the 10 are lost.
                pay.Add(blood / bats.Count);
            }
            // The sets must equal these values exactly, so the test checks both the bounds and
            // that every value in between occurs.
            Assert.Equal(new[] { 0, 1, 2, 3 }, lost);
            Assert.Equal(new[] { 2f, 3f, 4f, 5f }, pay);
        }
    }
}
