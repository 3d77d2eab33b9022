/*
 * A Chapel building: health and gold come from its arguments, and it uses its own sprite and
 * hit-test mask, covers 3 tiles and can be upgraded.
 */
using Rise_of_the_Sava_Savanovic.Sprite;
using Rise_of_the_Sava_Savanovic.Units;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Rise_of_the_Sava_Savanovic
{
    class Chapel : Building
    {
        public int VampireProduction;
        public Chapel(Game1 game, Vector2 position, float health, float goldProduction, int maxHealth, int maxVampires, int maxMinions) : base(maxHealth, maxVampires, maxMinions)
        {
            this.type = BuildingType.Chapel;
            this.Health = health;
            this.GoldProduction = goldProduction;
            Game = game;
            Position = position;
            // The visible texture and a separate hit-test texture are loaded; ClickArea reads the
            // mask's alpha to decide clicks.
            Sprite = new StaticSprite(Game.Content.Load<Texture2D>("Textures/kapela"));
            this.ClickArea = new ClickArea(position, this.Game.Content.Load<Texture2D>("Textures/kapela_hittest"));
            this.tiles = 3;
            this.IsUpgradable = true;
        }
    }
}
