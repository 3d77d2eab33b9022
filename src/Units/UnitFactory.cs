/*
 * Builds units from per-type base stats, multiplying most of them by the requested level; callers
 * cast the returned Unit to the concrete type they asked for.
 */
namespace Rise_of_the_Sava_Savanovic.Units
{
    class UnitFactory
    {
        public const float BatRoockieHealth = 1;
        public const float BatRoockieCost = 15;
        public const float BatRoockieStrength = 1;
        public const float BatRoockieExperience = 1;

        public const float VampiretRoockieHealth = 50;
        public const float VampireRoockieCost = 35;
        public const float VampireRoockieStrength = 20;
        public const float VampireRoockieExperience = 1;

        public const float MinionRoockieHealth = 1;
        public const float MinionRoockieCost = 20;
        public const float MinionRoockieStrength = 1;
        public const float MinionRoockieExperience = 1;

        public const float PesantRoockieHealth = 60;
        public const float PesantRoockieCost = 0;
        public const float PesantRoockieStrength = 18;
        public const float PeasantRoockieExperience = 1;

        /// <summary>
        /// A level 2 vampire gets health 100, cost 70, strength 40 and experience 2. Bats keep
        /// experience at 1 at any level, peasants always cost 0, and an unlisted type returns null.
        /// </summary>
        public static Unit CreateUnit(UnitType type, int level)
        {
            switch (type)
            {
                case UnitType.Bat:
                    return new Bat(BatRoockieHealth * level, BatRoockieCost * level, level, BatRoockieExperience, BatRoockieStrength * level);
                case UnitType.Minion:
                    return new Minion(MinionRoockieHealth * level, MinionRoockieCost * level, level, MinionRoockieExperience * level, MinionRoockieStrength * level);
                case UnitType.Peasant:
                    return new Peasant(PesantRoockieHealth * level, PesantRoockieCost * level, level, PeasantRoockieExperience * level, PesantRoockieStrength * level);
                case UnitType.Vampire:
                    return new Vampire(VampiretRoockieHealth * level, VampireRoockieCost * level, level, VampireRoockieExperience * level, VampireRoockieStrength * level);
                default:
                    return null;
            }
        }
    }
}
