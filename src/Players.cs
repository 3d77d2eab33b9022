/*
 * Tracks the player's resources and buildings and runs the economy from a timer callback
 * registered in the constructor. Each tick drains blood according to army size, adds gold and
 * vampire production, heals buildings, and ends the game when the first building is destroyed or
 * blood runs out. The first entry of buildingList serves as the home building that receives new
 * vampires and whose loss ends the game. sendBats and attackGrave schedule delayed outcomes
 * through game.Timer and report progress through HUD flags.
 */
using System;
using System.Collections.Generic;
using Rise_of_the_Sava_Savanovic.Units;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Rise_of_the_Sava_Savanovic.Components;
using Rise_of_the_Sava_Savanovic.Sprite;

namespace Rise_of_the_Sava_Savanovic
{
    
    public class Players
    {
        /// <summary>
        /// The tick reads index 0 directly, so at least one building must be added before the first
        /// tick fires.
        /// </summary>
        public List<Building> buildingList;
        public Game1 game;
        public float totalBlood;
        public float totalGold;
        public float totalMinions;
        /// <summary>
        /// Fractional vampire production carried over between ticks until it reaches a whole
        /// vampire.
        /// </summary>
        private float vampireInProgress;
        public Players(Game1 game)
        {
            buildingList = new List<Building>();
            this.game = game;
            totalGold = 500;
            totalBlood = 100;
            totalMinions = 0;

            //Stats recalculate
            game.Timer.Every(1000, (double elapsedMilliseconds, ref bool unsubscribe) =>
                {
                    // With 2 vampires and 1 minion the drain is (20 + 14 + 4) = 38 times
                    // Constants.minutesInSecond, so blood drops even with an empty army.
                    totalBlood -= (20 + TotalVampires*7 + TotalMinions*4)* Constants.minutesInSecond;
                    totalGold += TotalGoldProduction() * Constants.minutesInSecond;
                    vampireInProgress += TotalVampireProduction() * Constants.minutesInSecond;
                    // Each whole unit creates one level 1 vampire in the home building; when that
                    // building is full the unit is still used up and no vampire is made.
                    while (vampireInProgress >= 1)
                    {
                        vampireInProgress--;
                        if (buildingList[0].maxVampires > buildingList[0].Vampires.Count)
                            buildingList[0].Vampires.Add((Vampire)UnitFactory.CreateUnit(UnitType.Vampire, 1));
                    }

                    foreach (Building b in buildingList)
                    {
                        if (b != null)
                            if (!b.IsDestroyed)
                                b.Health = Math.Min(b.Health + (1.0f / 3), b.maxHealth);
                    }
                    
                    // Either loss condition sets GameOver and pauses the timer, so no further
                    // ticks run economy changes.
                    if (buildingList[0].IsDestroyed)
                    {
                        game.GameOver = true;
                        game.Timer.Paused = true;
                    }

                    if (totalBlood<=0)
                    {
                        game.GameOver = true;
                        game.Timer.Paused = true;
                    }
                });
        }

        public float TotalGoldProduction()
        {
            float total = 0;
            foreach (Building b in buildingList)
                total += b.GoldProduction;

            return total;
        }
        /// <summary>
        /// Counts only Chapels, casting them to read VampireProduction; other building types add
        /// nothing.
        /// </summary>
        public int TotalVampireProduction()
        {
            int total = 0;
            foreach (Building b in buildingList)
                if (b.type == BuildingType.Chapel)
                    total += ((Chapel)b).VampireProduction;

            return total;
        }
        /// <summary>
        /// Does nothing when the building is at its vampire cap, so the unit is dropped without
        /// notice.
        /// </summary>
        public void addVampire(Vampire V, Building B)
        {
            if (B.maxVampires > B.Vampires.Count)
                B.Vampires.Add(V);
        }
        /// <summary>
        /// Same capacity rule as addVampire, using maxMinions.
        /// </summary>
        public void addMinion(Minion M, Building B)
        {
            if (B.maxMinions > B.Minions.Count)
                B.Minions.Add(M);
        }
        /// <summary>
        /// Bats have no cap per building.
        /// </summary>
        public void addBat(Bat BB, Building B)
        {
            B.Bats.Add(BB);
        }
        public void addBuilding(Building B)
        {
            buildingList.Add(B);
        }

        public int TotalVampires
        {
            get 
            {
                int total = 0;
                for (int i = 0; i < buildingList.Count; i++)
                    total += buildingList[i].Vampires.Count;
                return total;

            }
        }
        public int TotalBats
        {
            get
            {
                int total = 0;
                for (int i = 0; i < buildingList.Count; i++)
                    total += buildingList[i].Bats.Count;
                return total;

            }
        }
        public int TotalMinions
        {
            get
            {
                int total = 0;
                for (int i = 0; i < buildingList.Count; i++)
                    total += buildingList[i].Minions.Count;
                return total;

            }
        }
        /// <summary>
        /// Picks the last building in list order that has bats and sends its own Bats list, passed
        /// by reference to BatAdvanture.Harvest once 25 seconds have passed; the harvested amount
        /// is added to blood.
        /// </summary>
        public void sendBats()
        {
            List<Bat> batList = null;

            for (int i = 0; i < buildingList.Count; i++)
                if (buildingList[i].Bats.Count > 0)
                    batList = buildingList[i].Bats;

            // Null means no building has bats, so nothing is scheduled and HUD.BatsHunting is left
            // unchanged.
            if (batList == null)
                return;
            if (batList.Count > 0)
            {
                HUD.BatsHunting = true;
                game.Timer.After(25000, (double elapsedMilliseconds, ref bool unsubscribe) => {
                    HUD.BatsHunting = false;
                    totalBlood += BatAdvanture.Harvest(ref batList);
                });
            }
                
        }
        /// <summary>
        /// After 600 ms resolves a grave attack with Battle.Duel. If the building ends up
        /// destroyed, the home building gains one level 1 vampire when it has room, the grave's
        /// gold is added, and the grave is cleared from the map. The message flag is turned off 3
        /// seconds later. building is cast to Grave on success, so this expects a Grave.
        /// </summary>
        public void attackGrave(List<Unit> vampires, Building building)
        {
            game.Timer.After(600, (double elapsedMilliseconds, ref bool unsubscribe) =>
            {
                HUD.messageStart = true;
                Battle.Duel(ref building, ref vampires, BattleType.GraveAttack);
                if (building.IsDestroyed)
                {
                    addVampire((Vampire)UnitFactory.CreateUnit(UnitType.Vampire, 1), buildingList[0]);
                    totalGold += ((Grave)building).GoldInside;
                    game.map.removeBuilding(building);
                }
                game.Timer.After(3000, (double elapsedMilliseconds2, ref bool unsubscribe2) => { HUD.messageStart = false; });
            });
        }

        }
}
