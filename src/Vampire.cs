/*
 * Unit subclass whose blood usage per level is four times its level, so level 2 gives 8.
 */
namespace Rise_of_the_Sava_Savanovic
{
    public class Vampire : Unit
    {
        public float bloodUsagePerLevel;
        public Vampire(float health, float cost, float level, float experience, float strength)
            : base(health, cost, level, experience, strength, UnitType.Vampire)
        {
            bloodUsagePerLevel = 4 * level;
        }
    }
}
