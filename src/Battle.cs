/*
 * Resolves an attack of a group of units on a building. The attackers' summed strength, scaled by
 * a random factor, becomes a damage pool. That pool is spent on the building's vampires and then
 * on the building itself. A summary is written to the HUD.
 */
using Rise_of_the_Sava_Savanovic.Components;
using System;
using System.Collections.Generic;

namespace Rise_of_the_Sava_Savanovic
{
    public class Battle
    {
        /// <summary>
        /// The units list is only read, so attackers never take losses here; only the building and
        /// its Vampires list change.
        /// </summary>
        public static void Duel(ref Building building, ref List<Unit> units, BattleType type)
        {
            float OffenseStrength = 0f, OffenseLife = 0f, DefenseLife = 0f, DefenseStrength = 0;
            foreach (var unit in units)
            {
                OffenseStrength += unit.Strength;
                OffenseLife += unit.Health;
            }
            foreach (var unit in building.Vampires)
            {
                DefenseLife += unit.Health;
                DefenseStrength += unit.Strength;
            }
            DefenseLife += building.Health;
            // NextDouble lies in [0, 1), so the factor lies in [0.4, 1.01); for example, 100
            // strength with a draw of 0.5 gives 70 damage.
            float battle = (float)(rnd.NextDouble() * 0.61 + 0.4) * OffenseStrength;
            int vampCount = 0;
            int maxVamp = building.Vampires.Count;
            // The loop runs backwards so RemoveAt keeps the earlier indexes valid. For example, 50
            // damage against healths 20 and 40 (last first) kills the 40 and leaves 10, which then
            // wounds the 20.
            for (var i = building.Vampires.Count - 1;  i >= 0; i--)
            {
                if (battle > building.Vampires[i].Health)
                {
                    battle -= building.Vampires[i].Health;
                    building.Vampires.RemoveAt(i);
                    vampCount++;
                }
                else
                {
                    building.Vampires[i].Health -= battle;
                    battle = 0f;
                }
            }
            // Only damage that no vampire absorbed reaches the building; this is often 0.
            building.recieveDamage(battle);


            // MadPeasnts attacks are defences by the player and also clear the HUD warning; other
            // types report vampires killed and a captured grave.
            if (type == BattleType.MadPeasnts)
            {
                HUD.messageText = $"Offense strength: {OffenseStrength}\n" +
                                  $"Defense strength: {DefenseStrength}\n\n" +
                                  $"Vampires lost: {vampCount} / {maxVamp}" +
                                  (building.IsDestroyed ? $"\n\nBuilding lost!" : "");
                HUD.attackIncoming = false;
            }
            else
            {
                HUD.messageText = $"Offense strength: {OffenseStrength}\n" +
                                  $"Defense strength: {DefenseStrength}\n\n" +
                                  $"Vampires killed: {vampCount} / {maxVamp}" +
                                  (building.IsDestroyed ? $"\n\nGrave captured!" : "");
                
            }
        }

        private static Random rnd = new Random();
    }
}
