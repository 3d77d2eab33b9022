/*
 * The player's MasterGrave: a building with its own textures, 3 tiles and upgrades allowed. It is
 * the only type whose unit slots grow on upgrade. It also counts workers and keeps private lists
 * of vampires and bats.
 */
using System.Collections.Generic;
using Rise_of_the_Sava_Savanovic.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Rise_of_the_Sava_Savanovic
{
    class MasterGrave : Building
    {
        private int numberOfWorkers;

        /// <summary>
        /// These lists are separate from Building.Vampires and Building.Bats, so units added
        /// through addVampire and addBat do not take part in Battle.Duel or get cleared on
        /// destruction.
        /// </summary>
        private List<Vampire> vampires = new List<Vampire>();
        private List<Bat> bats = new List<Bat>();
        private float baseIncome = 50;

        public MasterGrave(Game1 game, Vector2 position, float health, float goldProduction, int maxHealth, int maxVampires, int maxMinions) : base(maxHealth, maxVampires, maxMinions)
        {
            this.type = BuildingType.MasterGrave;
            this.Health = health;
            this.GoldProduction = goldProduction;
            Game = game;
            Position = position;
            Sprite = new StaticSprite(Game.Content.Load<Texture2D>("Textures/mastergrave"));
            this.ClickArea = new ClickArea(position, this.Game.Content.Load<Texture2D>("Textures/mastergrave_hittest"));
            this.tiles = 3;
            this.IsUpgradable = true;
        }
        /// <summary>
        /// Only increments a counter; no gold is spent in this method.
        /// </summary>
        public void buyWorker()
        {
            numberOfWorkers++;
        }
        public void addVampire(Vampire vampire)
        {
            vampires.Add(vampire);
        }
        public void addBat(Bat bat)
        {
            bats.Add(bat);
        }
       
    }
}
