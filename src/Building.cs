/*
 * Holds the state shared by every building type: health and its cap, gold output, unit lists and
 * upgrade data. Subclasses set the type, sprite, click area and tile size in their constructors.
 * Battle lowers health through recieveDamage, which can flip IsDestroyed. Selected and Hovered
 * pass through to the sprite, so Sprite must be assigned before either is set.
 */
using Rise_of_the_Sava_Savanovic.Components;
using Rise_of_the_Sava_Savanovic.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Rise_of_the_Sava_Savanovic
{
    /// <summary>
    /// Generic building
    /// </summary>
    public class Building : Entity
    {
        /// <summary>
        /// Holds base gold output only; the minion bonus is added when GoldProduction is read.
        /// </summary>
        private float _goldProduction;

        public float maxHealth;
        public int maxVampires;
        public int maxMinions;

        protected Vector2 Dimensions { get; set; }
        public float Health { get; set; }
        public float GoldProduction
        {
            get
            {
                // Each minion adds 3 gold on top of the base, so a base of 15 with 2 minions reads
                // as 21.
                return _goldProduction + Minions.Count * 3;
            }
            set
            {
                _goldProduction = value;
            }
        }
        private bool isDestroyed;
        /// <summary>
        /// Setting true empties the Vampires and Bats lists. The constructor can set false before
        /// the lists exist only because the lists are touched just when the value is true.
        /// </summary>
        public bool IsDestroyed
        {
            get
            {
                return isDestroyed;
            }
            set
            {
                isDestroyed= value;
                if (value)
                {
                    this.Vampires.RemoveRange(0, this.Vampires.Count);
                    this.Bats.RemoveRange(0, this.Bats.Count);
                }
            }
        }

        public bool IsUpgradable
        {
            get;
            set;
        }

        public int UpgradeCost;
        public int tiles;
        public BuildingType type;
        public List<Vampire> Vampires { get; set; }
        public List<Bat> Bats { get; set; }
        public List<Minion> Minions { get; set; }
        public ClickArea ClickArea;

        private bool _selected;
        private bool _hovered;

        public Building(float maxHealth, int maxVampires, int maxMinions) 
        {
            IsDestroyed = false;
            Vampires = new List<Vampire>();
            Minions = new List<Minion>();
            Bats = new List<Bat>();
            this.maxHealth = maxHealth;
            this.maxMinions=maxMinions;
            this.maxVampires = maxVampires;
            this.Health = maxHealth;

        }

        /// <summary>
        /// Does nothing unless IsUpgradable is set. Health, its cap and base gold grow by 20%. Only
        /// a MasterGrave gains unit slots: 5 becomes (int)7.0 = 7. UpgradeCost grows by 30% plus 1,
        /// so 10 becomes 14.
        /// </summary>
        public void upgrade()
        {
            if (this.IsUpgradable)
            {
                this.Health *= 1.2f;
                this.maxHealth *= 1.2f;
                this._goldProduction *= 1.2f;
                if (this.type == BuildingType.MasterGrave)
                {
                    this.maxMinions = (int)(this.maxMinions * 1.2f + 1);
                    this.maxVampires = (int)(this.maxVampires * 1.2f + 1);
                }
                this.UpgradeCost += (int)(this.UpgradeCost * 0.3f + 1);
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                Sprite.Selected = value;
            }
        }

        public bool Hovered
        {
            get
            {
                return _hovered;
            }
            set
            {
                _hovered = value;
                Sprite.Hovered = value;
            }
        }

        /// <summary>
        /// Damage that would bring health to zero or below marks the building destroyed and leaves
        /// Health as it was; otherwise it subtracts. Both paths append a line to the HUD message.
        /// </summary>
        public virtual void recieveDamage(float dmg)
        {
            if ((this.Health - dmg) <=0)
            {

                this.IsDestroyed = true;
                HUD.messageText += $"\nbuilding destroyed {this}";
                return;
            }
            this.Health-= dmg;
            HUD.messageText += $"\nbuilding defended {this.Health}";
            
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            Sprite.Draw(spriteBatch, Position);
        }

    }
}
