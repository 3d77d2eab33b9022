/*
 * A Grave building: it produces no gold, picks one of three looks at random and starts with the
 * requested number of vampires.
 */
using System;
using Rise_of_the_Sava_Savanovic.Sprite;
using Rise_of_the_Sava_Savanovic.Units;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Rise_of_the_Sava_Savanovic
{
    public class Grave : Building
    {
        /// <summary>
        /// A single static generator serves every grave, so graves built in quick succession do not
        /// repeat the same look.
        /// </summary>
        private static readonly Random rnd = new Random();
        public float GoldInside;
        public float VampiresInside;
        public Grave(Game1 game, Vector2 position, float health, float GoldInside, float VampiresInside, int maxHealth, int maxVampires, int maxMinions) : base(maxHealth, maxVampires, maxMinions)
        {
            this.type = BuildingType.Grave;
            this.Health = health;
            this.GoldProduction = 0;
            Game = game;
            Position = position;
            // Next(1, 4) gives 1 to 3. The same number picks both the sprite and its hit-test
            // mask, so the clickable shape matches the picture.
            int randomTex = rnd.Next(1, 4);
            Sprite = new StaticSprite(Game.Content.Load<Texture2D>("Textures/grave"+randomTex));
            this.ClickArea = new ClickArea(position, this.Game.Content.Load<Texture2D>("Textures/grave"+randomTex+"_hittest"));
            this.tiles = 2;
            this.VampiresInside = VampiresInside;
            this.GoldInside = GoldInside;
            // VampiresInside is a float, so a fractional count rounds up; 2.5 creates 3 vampires.
            for (int i = 0; i < VampiresInside; i++)
            {
                Vampires.Add((Vampire)UnitFactory.CreateUnit(UnitType.Vampire, 1));
            }
        }
    }
}
