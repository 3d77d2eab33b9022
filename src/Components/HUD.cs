/*
 * Draws the game's on-screen control bars and runs their mouse input: resource totals, the panel
 * for a selected building, a countdown for the bats and another for incoming peasants, pop-up
 * messages and the game-over score. Update and Draw run once per frame and share state through
 * fields. Update hit-tests the mouse against the bars, sets the hover fields and spends the
 * player's gold on clicks. Draw reads those same fields, so a hover set in Update shows in the
 * next Draw. onSelectBuilding and deselectBuilding switch the building panel on and off. A timer
 * callback counts the two countdowns down once a second while their flags are set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using Rise_of_the_Sava_Savanovic.Sprite;
using Rise_of_the_Sava_Savanovic.Units;

namespace Rise_of_the_Sava_Savanovic.Components
{
    /// <summary>
    /// A DrawableGameComponent, so the framework calls LoadContent once and then Update and Draw
    /// each frame. Player must be set before the first Update or Draw, because both dereference it.
    /// </summary>
    public class HUD : DrawableGameComponent
    {
        /// <summary>
        /// These flags and messageText are static and shared by every instance. This class only
        /// reads them: Update and Draw use them for the bats button and overlays, and OnTimerTick
        /// uses them to run its countdowns.
        /// </summary>
        public static bool BatsHunting = false;
        public static string messageText;
        public static bool messageStart = false;
        public static bool attackIncoming = false;

        /// <summary>
        /// Text colours for the resource totals and panel figures.
        /// </summary>
        private readonly Color BloodColor = new Color(180, 20, 20);
        private readonly Color MinionColor = new Color(180, 20, 180);
        private readonly Color VampireColor = new Color(20, 180, 20);
        private readonly Color GoldColor = new Color(180, 180, 20);
        private readonly Color BatColor = new Color(60, 70, 225);

        /// <summary>
        /// Each buy rectangle is measured from the top-left of the buy image, not the screen.
        /// Update shifts it by buyClickArea's position to hit-test it, and Draw uses it unshifted
        /// as the source region of buy_hover.
        /// </summary>
        private Rectangle buyBatRect = new Rectangle(72, 3, 36, 27);
        private Rectangle buyVampireRect = new Rectangle(107, 3, 32, 26);
        private Rectangle buyMinionRect = new Rectangle(140, 3, 30, 26);
        private Rectangle buyChurchRect = new Rectangle(175, 3, 24, 24);
        private Rectangle buyChapelRect = new Rectangle(206, 3, 23, 25);

        /// <summary>
        /// Holds the buy rectangle under the pointer this frame, or null. Update compares it by
        /// value with the five rectangles to pick what a click buys.
        /// </summary>
        private Rectangle? hoveredRect = null;

        /// <summary>
        /// Countdowns in whole seconds, shown by Draw. OnTimerTick lowers each by one per tick
        /// while its flag is set and puts it back to 10 or 25 once the flag is clear.
        /// </summary>
        private int peasntsTime = 10;
        private int batTime = 25;

        public Players Player { get; set; }
        
        /// <summary>
        /// The mouse state from the end of the previous Update. A click is detected by comparing it
        /// with the current state.
        /// </summary>
        MouseState oldMouseState = new MouseState();

        /// <summary>
        /// Panel icons keyed by building type. Draw indexes this with the selected building's type,
        /// so any type that can be selected needs an entry here or Draw throws.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<BuildingType, Texture2D> 
        iconTexture = new System.Collections.Generic.Dictionary<BuildingType, Texture2D>();

        Texture2D leftBar;
        ClickArea leftBarClickArea;

        Texture2D resourceBar;
        ClickArea resourceBarClickArea;

        Texture2D mainBar;
        ClickArea mainBarClickArea;

        Texture2D rightBar;
        ClickArea rightBarClickArea;

        Texture2D resourceBlood, resourceBat, resourceGold, resourceVampire;

        Texture2D gameover;

        Texture2D attackNotif;
        Texture2D sendBats;
        ClickArea sendBatsClickArea;
        /// <summary>
        /// True only on frames when the pointer rests on the button without a click being released.
        /// Draw uses it to pick the tint.
        /// </summary>
        bool sendBatsHovered;

        Texture2D batsLabel;
        ClickArea batsLabelClickArea;

        Texture2D goldLabel;
        ClickArea goldLabelClickArea;

        Texture2D vampiresLabel;
        ClickArea vampiresLabelClickArea;

        Texture2D minionsLabel;
        ClickArea minionsLabelClickArea;

        Texture2D bloodLabel;
        ClickArea bloodLabelClickArea;

        /// <summary>
        /// activeTooltip points at one of the five tooltip textures, or is null when no buy slot is
        /// hovered.
        /// </summary>
        Texture2D tooltipBat, tooltipMinion, tooltipVampire, tooltipChurch, tooltipChapel, activeTooltip;

        ClickArea buyClickArea;
        Texture2D buy, buy_hover;

        Texture2D attackButton;
        ClickArea attackButtonClickArea;

        Texture2D upgrade;
        ClickArea upgradeClickArea;

        SpriteFont font;

        Texture2D windowTexture;

        bool attackBtnHovered, upgradeHovered;

        SpriteBatch spriteBatch;

        /// <summary>
        /// currentBuilding can outlive isBuildingSelected. Every use checks both flags and
        /// IsDestroyed first.
        /// </summary>
        Building currentBuilding = null;
        bool isBuildingSelected = false;

        public HUD(Game1 game)
            : base(game)
        {
        }

        /// <summary>
        /// Creates the sprite batch, loads every texture and places the click areas from the
        /// viewport size. The label and button areas are positioned relative to each other, so they
        /// must be built in this order.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            spriteBatch = new SpriteBatch(GraphicsDevice);

            int screen_w = GraphicsDevice.Viewport.Width;
            int screen_h = GraphicsDevice.Viewport.Height;

            leftBar = Game.Content.Load<Texture2D>("Textures/leftbar_final");
            // Anchors the left bar to the bottom-left corner. Its top edge is the base for every
            // panel label's Y below.
            leftBarClickArea = new ClickArea(new Vector2(0, screen_h - leftBar.Height), leftBar);

            resourceBar = Game.Content.Load<Texture2D>("Textures/resource_bar");
            resourceBarClickArea = new ClickArea(new Vector2(0, 0), resourceBar);

            mainBar = Game.Content.Load<Texture2D>("Textures/mainbar_final");
            // Centres the main bar horizontally at the bottom. For example, a 1280-pixel viewport
            // and an 800-pixel bar give X = 240.
            mainBarClickArea = new ClickArea(new Vector2((screen_w - mainBar.Width) / 2f, screen_h - mainBar.Height), mainBar);

            rightBar = Game.Content.Load<Texture2D>("Textures/rightbar_final");
            rightBarClickArea = new ClickArea(new Vector2(screen_w - rightBar.Width, screen_h - rightBar.Height), rightBar);



            resourceBat = Game.Content.Load<Texture2D>("Textures/resource_bat");
            resourceVampire = Game.Content.Load<Texture2D>("Textures/resource_vampire");
            resourceGold = Game.Content.Load<Texture2D>("Textures/resource_gold");
            resourceBlood = Game.Content.Load<Texture2D>("Textures/resource_blood");

            gameover = Game.Content.Load<Texture2D>("Textures/gameover");

            sendBats = Game.Content.Load<Texture2D>("Textures/sendbats");
            // The button is drawn with the sendBats texture, but its click area is built from a
            // separate hit-test texture. It sits 70 pixels in from the right edge and 10 up from
            // the bottom.
            sendBatsClickArea = new ClickArea(new Vector2(screen_w - sendBats.Width - 70, screen_h - sendBats.Height - 10),
                Game.Content.Load<Texture2D>("Textures/sendbats_hittest"));

            

            attackNotif = Game.Content.Load<Texture2D>("Textures/krug_gore");

            // Only these four building types get icons.
            iconTexture.Add(BuildingType.MasterGrave, Game.Content.Load<Texture2D>("Textures/mastergrave_icon"));
            iconTexture.Add(BuildingType.Grave, Game.Content.Load<Texture2D>("Textures/grave_icon"));
            iconTexture.Add(BuildingType.Chapel, Game.Content.Load<Texture2D>("Textures/chapel_icon"));
            iconTexture.Add(BuildingType.Church, Game.Content.Load<Texture2D>("Textures/church_icon"));



            batsLabel = Game.Content.Load<Texture2D>("Textures/label_bats");
            // Label areas use fixed X values, with Y offset from the left bar's top. The blood,
            // minions and vampires labels share the row at +245; the gold and bats labels share
            // the row at +274.
            batsLabelClickArea = new ClickArea(new Rectangle(415, leftBarClickArea.Bounds.Y + 274, batsLabel.Width, batsLabel.Height));

            vampiresLabel = Game.Content.Load<Texture2D>("Textures/label_vampires");
            vampiresLabelClickArea = new ClickArea(new Rectangle(555, leftBarClickArea.Bounds.Y + 245, vampiresLabel.Width, vampiresLabel.Height));

            goldLabel = Game.Content.Load<Texture2D>("Textures/label_gold");
            goldLabelClickArea = new ClickArea(new Rectangle(275, leftBarClickArea.Bounds.Y + 274, goldLabel.Width, goldLabel.Height));

            minionsLabel = Game.Content.Load<Texture2D>("Textures/label_minions");
            minionsLabelClickArea = new ClickArea(new Rectangle(415, leftBarClickArea.Bounds.Y + 245, minionsLabel.Width, minionsLabel.Height));

            bloodLabel = Game.Content.Load<Texture2D>("Textures/label_blood");
            bloodLabelClickArea = new ClickArea(new Rectangle(275, leftBarClickArea.Bounds.Y + 245, bloodLabel.Width, bloodLabel.Height));

            tooltipChapel = Game.Content.Load<Texture2D>("Textures/tooltip_chapel");
            tooltipChurch = Game.Content.Load<Texture2D>("Textures/tooltip_church");
            tooltipMinion = Game.Content.Load<Texture2D>("Textures/tooltip_minion");
            tooltipVampire = Game.Content.Load<Texture2D>("Textures/tooltip_vampire");
            tooltipBat = Game.Content.Load<Texture2D>("Textures/tooltip_bat");


            attackButton = Game.Content.Load<Texture2D>("Textures/attack");
            // The attack button sits 50 pixels right of the vampires label and 20 pixels above it.
            attackButtonClickArea = new ClickArea(new Vector2(vampiresLabelClickArea.Bounds.X + vampiresLabelClickArea.Bounds.Width + 50,
                vampiresLabelClickArea.Bounds.Y - 20), attackButton);

            buy = Game.Content.Load<Texture2D>("Textures/buy");
            buy_hover = Game.Content.Load<Texture2D>("Textures/buy_hover");
            windowTexture = Game.Content.Load<Texture2D>("Textures/window");
            // The buy strip's top is 10 pixels below the blood label, at fixed X 700. All five buy
            // rectangles are offset from this corner.
            buyClickArea = new ClickArea(new Rectangle(700, bloodLabelClickArea.Bounds.Y + 10, buy.Width, buy.Height));

            upgrade = Game.Content.Load<Texture2D>("Textures/upgrade");
            // The upgrade button sits 5 right and 25 below the vampires label's corner. The attack
            // button shares that label as its anchor.
            upgradeClickArea = new ClickArea(new Rectangle(vampiresLabelClickArea.Bounds.X + 5, vampiresLabelClickArea.Bounds.Y + 25, upgrade.Width, upgrade.Height));

            // After the font loads, OnTimerTick is handed to the game's Timer with an interval
            // argument of 1000, which drives both countdowns.
            font = Game.Content.Load<SpriteFont>("Fonts/Arial");
            ((Game1)Game).Timer.Every(1000, OnTimerTick);
        }

        /// <summary>
        /// Hit-tests the bars in a fixed order: right, left, main, then resource bar. Where two
        /// bars overlap, the first match wins. HUDClicked is set true while the pointer is over any
        /// bar and false elsewhere, so it follows the pointer position whether or not a click
        /// happened.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            MouseState mouseState = Mouse.GetState();
            // A click counts on release, when the button was pressed last frame and is up now, so
            // one press fires once however many frames it is held; none counts under the game-over
            // screen, which hides every button.
            bool mouseClicked = mouseState.LeftButton == ButtonState.Released && oldMouseState.LeftButton == ButtonState.Pressed && !((Game1)Game).GameOver;

            // Hover state is cleared every frame and only set again below. Moving off a button
            // therefore un-highlights it on the next Draw.
            sendBatsHovered = false;
            attackBtnHovered = false;
            upgradeHovered = false;

            hoveredRect = null;
            activeTooltip = null;

            if (rightBarClickArea.HitTest(mouseState.Position))
            {
                ((Game1)Game).HUDClicked = true;
                if (sendBatsClickArea.HitTest(mouseState.Position))
                {
                    if (mouseClicked)
                    {
                        // While bats are hunting, a click on the button does nothing.
                        if (!BatsHunting)
                        {
                            Player.sendBats();
                            Console.WriteLine("bats sent");
                        }
                    }
                    else
                    {
                        sendBatsHovered = true;
                    }
                }
            }
            else if (leftBarClickArea.HitTest(mouseState.Position))
            {
                ((Game1)Game).HUDClicked = true;
                if (mouseClicked)
                {
                    Console.WriteLine("left bar clicked");
                }
            }
            else if (mainBarClickArea.HitTest(mouseState.Position))
            {
                ((Game1)Game).HUDClicked = true;
                // The buy strip, like the upgrade and attack buttons below, acts only while it is
                // drawn: for a selected master grave that stands.
                if (isBuildingSelected && currentBuilding != null && !currentBuilding.IsDestroyed &&
                    currentBuilding.type == BuildingType.MasterGrave && buyClickArea.HitTest(mouseState.Position))
                {
                    // Converts the strip-relative rectangles to screen space. For example,
                    // buyBatRect (72, 3, 36, 27) with the strip at X 700 tests screen X 772 to
                    // 807.
                    int x = buyClickArea.Bounds.X,
                        y = buyClickArea.Bounds.Y;

                    // The checks run in order bat, minion, vampire, church, chapel, and the first
                    // match wins. At strip offset X 107 both the bat (72 to 107) and vampire (107
                    // to 138) rectangles contain the point, so the bat is chosen.
                    if (new Rectangle(buyBatRect.X + x, buyBatRect.Y + y, buyBatRect.Width, buyBatRect.Height)
                        .Contains(mouseState.Position))
                    {
                        hoveredRect = buyBatRect;
                        activeTooltip = tooltipBat;
                    }
                    else if (new Rectangle(buyMinionRect.X + x, buyMinionRect.Y + y, buyMinionRect.Width, buyMinionRect.Height)
                        .Contains(mouseState.Position))
                    {
                        hoveredRect = buyMinionRect;
                        activeTooltip = tooltipMinion;
                    }
                    else if (new Rectangle(buyVampireRect.X + x, buyVampireRect.Y + y, buyVampireRect.Width, buyVampireRect.Height)
                        .Contains(mouseState.Position))
                    {
                        hoveredRect = buyVampireRect;
                        activeTooltip = tooltipVampire;
                    }
                    else if (new Rectangle(buyChurchRect.X + x, buyChurchRect.Y + y, buyChurchRect.Width, buyChurchRect.Height)
                        .Contains(mouseState.Position))
                    {
                        hoveredRect = buyChurchRect;
                        activeTooltip = tooltipChurch;
                    }
                    else if (new Rectangle(buyChapelRect.X + x, buyChapelRect.Y + y, buyChapelRect.Width, buyChapelRect.Height)
                        .Contains(mouseState.Position))
                    {
                        hoveredRect = buyChapelRect;
                        activeTooltip = tooltipChapel;
                    }

                    // Because hoveredRect is copied by value from a buy rectangle, equality with
                    // that rectangle identifies which slot was clicked.
                    if (mouseClicked && hoveredRect != null)
                    {
                        if (hoveredRect.Value == buyBatRect)
                        {
                            // The unit is created before the gold check so its Cost can be read.
                            // If the player can't afford it, the new unit is simply not added.
                            Bat newBat = (Bat)UnitFactory.CreateUnit(UnitType.Bat, 1);

                            if (Player.totalGold >= newBat.Cost)
                            {
                                // Purchased units go to the first entry of the player's building
                                // list, whichever building is currently selected. Gold is deducted
                                // only after the add.
                                Player.addBat(newBat, Player.buildingList[0]);
                                Player.totalGold -= newBat.Cost;
                            }
                        }
                        else if (hoveredRect.Value == buyVampireRect)
                        {
                            Vampire newVampire = (Vampire)UnitFactory.CreateUnit(UnitType.Vampire, 1);

                            // A full master grave takes no vampire, so none is paid for; minions alike.
                            if (Player.totalGold >= newVampire.Cost && Player.buildingList[0].maxVampires > Player.buildingList[0].Vampires.Count)
                            {
                                Player.addVampire(newVampire, Player.buildingList[0]);
                                Player.totalGold -= newVampire.Cost;
                            }
                        }
                        else if (hoveredRect.Value == buyMinionRect)
                        {
                            Minion newMinion = (Minion)UnitFactory.CreateUnit(UnitType.Minion, 1);

                            if (Player.totalGold >= newMinion.Cost && Player.buildingList[0].maxMinions > Player.buildingList[0].Minions.Count)
                            {
                                Player.addMinion(newMinion, Player.buildingList[0]);
                                Player.totalGold -= newMinion.Cost;
                            }
                        }
                        else if (hoveredRect.Value == buyChurchRect)
                        {

                            try
                            {
                                Map map = ((Game1)Game).map;
                                // The placement coordinates are fetched before the gold and minion
                                // checks. The church needs 100 gold and at least one minion in the
                                // first building.
                                Point coord = map.GetCoords(BuildingType.Church);
                                if (Player.totalGold >= 100 && Player.buildingList[0].Minions.Count > 0)
                                {
                                    Building newChurch = map.addBuildingToTheMap(coord.X, coord.Y, BuildingType.Church, 100, 0, 1, 0, 0);
                                    // The first minion moves out of the first building into the
                                    // new church, then the church joins the player's list. For
                                    // example, 3 minions there become 2, and 250 gold becomes 150.
                                    newChurch.Minions.Add(Player.buildingList[0].Minions[0]);
                                    Player.buildingList[0].Minions.RemoveAt(0);
                                    Player.buildingList.Add(newChurch);
                                    Player.totalGold -= 100;
                                }
                            }
                            catch (Exception)
                            {


                            }

                        }
                        else if (hoveredRect.Value == buyChapelRect)
                        {

                            try
                            {
                                Map map = ((Game1)Game).map;
                                Point coord = map.GetCoords(BuildingType.Chapel);
                                // Same as the church, but the chapel costs 150 gold. For example,
                                // 160 gold becomes 10 and one minion moves into the chapel.
                                if (Player.totalGold >= 150 && Player.buildingList[0].Minions.Count > 0)
                                {
                                    Building newChapel = map.addBuildingToTheMap(coord.X, coord.Y, BuildingType.Chapel, 100, 0, 1, 0, 0);
                                    newChapel.Minions.Add(Player.buildingList[0].Minions[0]);
                                    Player.buildingList[0].Minions.RemoveAt(0);
                                    Player.buildingList.Add(newChapel);
                                    Player.totalGold -= 150;
                                }
                            }
                            catch (Exception)
                            {


                            }

                        }
                    }
                }
                else if (upgradeClickArea.HitTest(mouseState.Position))
                {
                    ((Game1)Game).HUDClicked = true;
                    if (mouseClicked)
                    {
                        // Reached only when the pointer is not on the buy strip. The upgrade
                        // applies to whichever building is selected, if it reports IsUpgradable.
                        if (isBuildingSelected && currentBuilding != null && !currentBuilding.IsDestroyed && currentBuilding.IsUpgradable)
                        {
                            // The fixed cost of 250 matches the threshold Draw uses to dim the
                            // upgrade button.
                            if (Player.totalGold >= 250)
                            {
                                currentBuilding.upgrade();
                                Player.totalGold -= 250;
                            }
                        }
                    }
                    else
                    {
                        upgradeHovered = true;
                    }
                }
                else if (attackButtonClickArea.HitTest(mouseState.Position))
                {
                   
                    ((Game1)Game).HUDClicked = true;
                    if (mouseClicked)
                    {
                        if (isBuildingSelected && currentBuilding != null && !currentBuilding.IsDestroyed && currentBuilding.type == BuildingType.Grave)
                        {
                            // Every vampire in the first building is sent against the selected
                            // grave. With no vampires, attackGrave gets an empty list.
                            List<Unit> attackers = new List<Unit>();
                            foreach (Vampire vampire in Player.buildingList[0].Vampires)
                            {
                                attackers.Add(vampire);
                            }

                            Player.attackGrave(attackers, currentBuilding);
                        }
                    }
                    else
                    {
                        attackBtnHovered = true;
                    }
                }
            }
            else if (resourceBarClickArea.HitTest(mouseState.Position))
            {
                ((Game1)Game).HUDClicked = true;
                if (mouseClicked)
                {
                    Console.WriteLine("resource bar clicked");
                }
            }
            else
            {
                ((Game1)Game).HUDClicked = false;
            }

            // Saved last, so the next frame compares against this frame's button state.
            oldMouseState = mouseState;
        }

        /// <summary>
        /// Draws in layers within one sprite batch: bars, the send-bats button, notifications,
        /// resource totals, the building panel, and last the game-over screen, which covers the
        /// rest. Message and notification positions use a fixed 1280-pixel right edge, not the
        /// viewport width.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            int x = 100;
            // Centres the resource icons vertically in the top bar, using the bat icon's height
            // for all four.
            int y = resourceBar.Height / 2 - resourceBat.Height / 2;
            Texture2D[] textures = new Texture2D[] { resourceBlood, resourceBat, resourceVampire, resourceGold };

            // Totals are cast to int when drawn, so fractions are cut off. For example, 12.9 blood
            // shows as 12.
            float[] values = new float[] { Player.totalBlood, Player.TotalBats, Player.TotalVampires, Player.totalGold };

            Color[] colors = new Color[] { BloodColor, BatColor, VampireColor, GoldColor };

            spriteBatch.Begin();

            spriteBatch.Draw(resourceBar, new Vector2(resourceBarClickArea.Bounds.X, resourceBarClickArea.Bounds.Y), Color.White);
            spriteBatch.Draw(mainBar, new Vector2(mainBarClickArea.Bounds.X, mainBarClickArea.Bounds.Y), Color.White);
            spriteBatch.Draw(leftBar, new Vector2(leftBarClickArea.Bounds.X, leftBarClickArea.Bounds.Y), Color.White);
            spriteBatch.Draw(rightBar, new Vector2(rightBarClickArea.Bounds.X, rightBarClickArea.Bounds.Y), Color.White);

            // The hover tint applies only when bats can be sent. While hunting, the tint is scaled
            // to 30% to dim the button, and the bats countdown is shown beside it.
            Color tint = !BatsHunting && sendBatsHovered ? EntitySprite.HoveredTint : Color.White;
            if (BatsHunting)
            {
                tint *= 0.3f;
                spriteBatch.DrawString(font, string.Format("{0}", batTime), new Vector2(1100, 695), Color.White * 0.8f);
            }
            spriteBatch.Draw(sendBats, new Vector2(sendBatsClickArea.Bounds.X, sendBatsClickArea.Bounds.Y), tint);

            // The peasants countdown appears with the notification image while attackIncoming is
            // set.
            if (attackIncoming)
            {
                spriteBatch.Draw(attackNotif, new Vector2(1280 - attackNotif.Width, 0), Color.White);
                spriteBatch.DrawString(font, string.Format("{0}", peasntsTime), new Vector2(1230, 85), Color.White);
            }

            if (messageStart)
            {
                spriteBatch.Draw(windowTexture, new Vector2(1280 - windowTexture.Bounds.Width, 40), Color.White);
                spriteBatch.DrawString(font, messageText, new Vector2(1280 - windowTexture.Bounds.Width + 10, 60), Color.Yellow);
            }

            // Icons are laid out left to right from X 100. Each value is drawn 40 pixels right of
            // its icon, and the next icon starts at the icon's width plus 20. A 32-pixel icon puts
            // the next one at 152.
            for (int i = 0; i < 4; ++i)
            {
                spriteBatch.Draw(textures[i], new Vector2(x, y), Color.White);
                spriteBatch.DrawString(font, ((int)values[i]).ToString(), new Vector2(x + 40, y), colors[i]);

                x += textures[i].Width + 20;
            }

            // The panel shows only for a selected building that is still standing.
            if (isBuildingSelected && currentBuilding != null && !currentBuilding.IsDestroyed)
            {
                spriteBatch.Draw(iconTexture[currentBuilding.type], new Vector2(55, leftBarClickArea.Bounds.Y + 155), Color.White);
                spriteBatch.Draw(bloodLabel, new Vector2(bloodLabelClickArea.Bounds.X, bloodLabelClickArea.Bounds.Y), Color.White);
                // Health is rounded up and max health rounded to nearest. For example, 37.2 of 100
                // shows as "38 / 100", so a building with any health left never shows 0.
                spriteBatch.DrawString(font, string.Format("{0} / {1}", Math.Ceiling(currentBuilding.Health), Math.Round(currentBuilding.maxHealth)),
                        new Vector2(bloodLabelClickArea.Bounds.X + 28, bloodLabelClickArea.Bounds.Y + 1), BloodColor);
               
                // Graves show their vampire count, the gold inside (cast to Grave) and the attack
                // button. Every other type shows minions against capacity and gold production
                // instead.
                if (currentBuilding.type == BuildingType.Grave)
                {
                    spriteBatch.Draw(vampiresLabel, new Vector2(vampiresLabelClickArea.Bounds.X, vampiresLabelClickArea.Bounds.Y), Color.White);
                    spriteBatch.DrawString(font, string.Format("{0}", currentBuilding.Vampires.Count),
                        new Vector2(vampiresLabelClickArea.Bounds.X + 45, vampiresLabelClickArea.Bounds.Y + 1), VampireColor);

                    spriteBatch.Draw(goldLabel, new Vector2(goldLabelClickArea.Bounds.X, goldLabelClickArea.Bounds.Y), Color.White);
                    spriteBatch.DrawString(font, string.Format("{0}", ((Grave)currentBuilding).GoldInside),
                        new Vector2(goldLabelClickArea.Bounds.X + 45, goldLabelClickArea.Bounds.Y + 1), GoldColor);

                    spriteBatch.Draw(attackButton, new Vector2(attackButtonClickArea.Bounds.X, attackButtonClickArea.Bounds.Y),
                        attackBtnHovered ? Color.PaleVioletRed : Color.White);
                }
                else
                {
                    spriteBatch.Draw(minionsLabel, new Vector2(minionsLabelClickArea.Bounds.X, minionsLabelClickArea.Bounds.Y), Color.White);
                    spriteBatch.DrawString(font, string.Format("{0} / {1}", currentBuilding.Minions.Count, currentBuilding.maxMinions),
                        new Vector2(minionsLabelClickArea.Bounds.X + 45, minionsLabelClickArea.Bounds.Y + 1), MinionColor);

                    spriteBatch.Draw(goldLabel, new Vector2(goldLabelClickArea.Bounds.X, goldLabelClickArea.Bounds.Y), Color.White);
                    spriteBatch.DrawString(font, string.Format("+{0}", currentBuilding.GoldProduction),
                        new Vector2(goldLabelClickArea.Bounds.X + 45, goldLabelClickArea.Bounds.Y + 1), GoldColor);

                }

                // A master grave also gets the branch above for non-graves, then draws its
                // vampires label over that area with a capacity figure, its bat count (cast to
                // MasterGrave) and the buy strip.
                if (currentBuilding.type == BuildingType.MasterGrave)
                {
                    spriteBatch.Draw(vampiresLabel, new Vector2(vampiresLabelClickArea.Bounds.X, vampiresLabelClickArea.Bounds.Y), Color.White);
                    spriteBatch.DrawString(font, string.Format("{0} / {1}", currentBuilding.Vampires.Count, currentBuilding.maxVampires),
                        new Vector2(vampiresLabelClickArea.Bounds.X + 45, vampiresLabelClickArea.Bounds.Y + 1), VampireColor);

                    spriteBatch.Draw(batsLabel, new Vector2(batsLabelClickArea.Bounds.X, batsLabelClickArea.Bounds.Y), Color.White);
                    spriteBatch.DrawString(font, string.Format("{0}", ((MasterGrave)currentBuilding).Bats.Count),
                        new Vector2(batsLabelClickArea.Bounds.X + 45, batsLabelClickArea.Bounds.Y + 1), BatColor);

                    spriteBatch.Draw(buy, new Vector2(buyClickArea.Bounds.X, buyClickArea.Bounds.Y), Color.White);

                    if (hoveredRect != null)
                    {
                        // Passes hoveredRect as the source rectangle, so only the matching part of
                        // buy_hover is drawn over the same part of buy.
                        spriteBatch.Draw(buy_hover, new Vector2(buyClickArea.Bounds.X + hoveredRect.Value.X, buyClickArea.Bounds.Y + hoveredRect.Value.Y),
                            hoveredRect, Color.White);
                    }

                    if (activeTooltip != null)
                    {
                        // The tooltip is drawn 60 pixels right of the strip's corner and 80 pixels
                        // above it.
                        spriteBatch.Draw(activeTooltip, new Vector2(buyClickArea.Bounds.X + 60, buyClickArea.Bounds.Y - 80), Color.White);
                    }

                }
                else if (currentBuilding.type == BuildingType.Chapel)
                {
                    spriteBatch.Draw(vampiresLabel, new Vector2(vampiresLabelClickArea.Bounds.X, vampiresLabelClickArea.Bounds.Y), Color.White);
                    spriteBatch.DrawString(font, string.Format("+{0}",((Chapel)currentBuilding).VampireProduction),
                        new Vector2(vampiresLabelClickArea.Bounds.X + 45, vampiresLabelClickArea.Bounds.Y + 1), VampireColor);
                }

                if (currentBuilding.IsUpgradable)
                {
                    // Below 250 gold the button is drawn at 40% opacity and ignores hover. Update
                    // applies the same 250 threshold when clicked.
                    spriteBatch.Draw(upgrade, new Vector2(upgradeClickArea.Bounds.X, upgradeClickArea.Bounds.Y),
                        Player.totalGold >= 250 ? (upgradeHovered ? Color.Sienna : Color.White) : Color.White * 0.4f);
                }
            }

            if (((Game1)Game).GameOver)
            {
                // The score adds elapsed timer value / 5000 to weighted totals. For example,
                // 600000 elapsed, 100 gold and nothing else gives 120 + 150 = "Score: 270". The
                // text is centred 80 pixels below the viewport's middle.
                string score = "Score: " + Math.Round(((Game1)Game).Timer.Elapsed / 5000d + Player.TotalMinions * 1.1f + Player.totalGold * 1.5f + Player.totalBlood * 1.7f + Player.TotalVampires * 1.4f + Player.TotalBats * 1.4f);
                Vector2 scoreMeasure = font.MeasureString(score);
                spriteBatch.Draw(gameover, Vector2.Zero, Color.White);
                spriteBatch.DrawString(font, score, new Vector2((GraphicsDevice.Viewport.Width - scoreMeasure.X) / 2, (GraphicsDevice.Viewport.Height - scoreMeasure.Y) / 2 + 80), Color.White);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Selecting stores the building and shows the panel; deselecting only hides it and keeps
        /// the reference, which the hidden buttons do not use.
        /// </summary>
        public void onSelectBuilding(Building B)
        {
            isBuildingSelected = true;
            currentBuilding = B;
        }

        /// <summary>
        /// Hides the building panel and its buttons.
        /// </summary>
        public void deselectBuilding()
        {
            isBuildingSelected = false;
        }

        /// <summary>
        /// Called with each timer tick. When a flag is cleared, the next tick resets that countdown
        /// to full, ready for its next run.
        /// </summary>
        private void OnTimerTick(double elapsed, ref bool stop)
        {
            if (attackIncoming)
            {
                peasntsTime--;
            }
            else
            {
                peasntsTime = 10;
            }

            if (BatsHunting)
            {
                batTime--;
            }
            else
            {
                batTime = 25;
            }
        }
    }
}
