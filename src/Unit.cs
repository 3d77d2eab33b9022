/*
 * Defines the unit kinds and the shared fighting stats that UnitFactory fills in, with thin
 * subclasses that fix each unit's Type.
 */
using Microsoft.Xna.Framework;

namespace Rise_of_the_Sava_Savanovic
{
    public enum UnitType
    {
        Vampire,
        Bat,
        Minion,
        Peasant,
    }
    /// <summary>
    /// Level and Experience are floats, and IsDestroyed is only a settable flag here; nothing in
    /// this class sets it.
    /// </summary>
    public abstract class Unit : Entity
    {
        //FIGHTINGSTATS
        public float Health { get; set; }
        public float Cost { get; set; }
        public float Strength { get; set; }
        public float Level { get; set; }
        public float Experience { get; set; }
        public UnitType Type { get; set; }
        public bool IsDestroyed { get; set; }
        UnitType unitType;

 

        /// <summary>
        /// Arguments come in the order health, cost, level, experience, strength, which differs
        /// from the order the properties are declared in, so positional calls must follow this
        /// order.
        /// </summary>
        public Unit(float health, float cost,float level, float experience, float strength,UnitType type)
        {
            this.Health = health;
            this.Cost = cost;
            this.Level = level;
            this.Experience = experience;
            this.Strength = strength;
            this.Type = type;
        }

    }
    /// <summary>
    /// Bat, Minion and Peasant add nothing beyond passing their own UnitType to the base
    /// constructor.
    /// </summary>
    public class Bat : Unit
    {
        public Bat(float health, float cost, float level, float experience, float strength)
            : base(health, cost, level, experience, strength, UnitType.Bat) { }
    }
    public class Minion : Unit
    {
        public Minion(float health, float cost, float level, float experience, float strength)
            : base(health, cost, level, experience, strength, UnitType.Minion) { }
    }
    public class Peasant : Unit
    {
        public Peasant(float health, float cost, float level, float experience, float strength)
            : base(health, cost, level, experience, strength, UnitType.Peasant) { }
    }
}
