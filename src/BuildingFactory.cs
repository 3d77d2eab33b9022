/*
 * Builds a building of the requested type with fixed starting values for each type.
 */
using Microsoft.Xna.Framework;

namespace Rise_of_the_Sava_Savanovic
{
    public class BuildingFactory
    {
        /// <summary>
        /// GoldInside and VampiresInside matter only for graves. Every type starts at full health,
        /// because maxHealth is passed as the starting health.
        /// </summary>
        public  static Building CreateBuilding (Game1 game, Vector2 position, BuildingType type, int maxHealth, int maxVampires, int maxMinions, float GoldInside = 0, float VampiresInside=0)
        {
            switch (type)
            {
                case BuildingType.Grave:
                    return new Grave(game, position,maxHealth, GoldInside, VampiresInside, maxHealth, maxVampires, maxMinions);
                case BuildingType.Chapel:
                    // Chapels produce no gold and get a VampireProduction of 3 through the object
                    // initializer, after the constructor has run.
                    return new Chapel(game, position, maxHealth, 0, maxHealth, maxVampires, maxMinions)
                        {
                            VampireProduction = 3
                        };
                case BuildingType.Church:
                    return new Church(game, position, maxHealth, 20, maxHealth, maxVampires, maxMinions);
                case BuildingType.MasterGrave:
                    return new MasterGrave(game, position, maxHealth, 15, maxHealth, maxVampires, maxMinions);
                // Unknown types give null, so callers must check the result.
                default:
                    return null;
            }
        }
    }
}
