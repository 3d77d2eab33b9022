/*
 * A Church building: health and gold come from its arguments, and it uses its own sprite and
 * hit-test mask, covers 3 tiles and can be upgraded.
 */
using Rise_of_the_Sava_Savanovic.Sprite;
using Rise_of_the_Sava_Savanovic.Units;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Rise_of_the_Sava_Savanovic
{
    public class Church : Building
    {
        public Church (Game1 game, Vector2 position, float health, float goldProduction, int maxHealth, int maxVampires, int maxMinions) : base(maxHealth, maxVampires, maxMinions)
        {
            this.type = BuildingType.Church;
            this.Health = health;
            // This sets only the base output; Building adds 3 per minion when the value is read.
            this.GoldProduction = goldProduction;
            Game = game;
            Position = position;
            Sprite = new StaticSprite(Game.Content.Load<Texture2D>("Textures/church"));
            this.ClickArea = new ClickArea(position, this.Game.Content.Load<Texture2D>("Textures/church_hittest"));
            this.tiles = 3;
            this.IsUpgradable = true;
         
        }
    }
}
