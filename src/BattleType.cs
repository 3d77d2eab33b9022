/*
 * Lists the kinds of battle that Battle.Duel can be asked to resolve.
 */
namespace Rise_of_the_Sava_Savanovic
{
    public enum BattleType
    {
        MadPeasnts,
        GraveAttack,
    }
}
