/*
 * Holds shared game constants; attackTime is the interval in milliseconds between peasant attacks.
 */
namespace Rise_of_the_Sava_Savanovic
{
    class Constants
    {
        public const float minutesInSecond = 1f/60f;

        public const int attackTime = 30000;
        public const int peasntsTravelTime = 10000;
    }
}
