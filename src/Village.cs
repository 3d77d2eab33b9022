/*
 * Spawns waves of peasants whose size grows with the player's vampire count and, after a travel
 * delay on game.Timer, fights them against the building at map cell [1,1] while raising HUD alerts
 * and playing a warning sound.
 */
using System;
using System.Collections.Generic;
using Rise_of_the_Sava_Savanovic.Units;
using Rise_of_the_Sava_Savanovic.Components;

namespace Rise_of_the_Sava_Savanovic
{
    public class Village
    {
        private Players player;
        private Game1 game;
        public Map map;
        Random random = new Random();
        public Village(Game1 game,Players player, Map map)
        {
            this.player = player;
            this.game = game;
            this.map = map;
        }
        public void sendPeasnts()
        {
            List<Unit> peasants = new List<Unit>();
            // With 3 vampires Next(6) yields 0 to 5, so 1 to 6 peasants come; with no vampires
            // Next(0) returns 0, so exactly one comes.
            int numPeasants = random.Next(player.TotalVampires*2) + 1;
            for (int i=0;i<numPeasants;i++)
            {
                // Next(10) above 5 means 6 to 9, so each peasant has a 4 in 10 chance of being
                // level 2.
                peasants.Add((Peasant)UnitFactory.CreateUnit(UnitType.Peasant, random.Next(10)>5?2:1));
            }
            // Cell [1,1] is where the Map constructor places the master grave.
            Building building = map.buildings[1,1];
            HUD.attackIncoming = true;
            game.alertSoundInstance1.Volume = 0.75f;
            game.alertSoundInstance1.Play();
            // The battle runs only after Constants.peasntsTravelTime, so the alert and sound come
            // first, and the message is cleared 5 seconds after the duel.
            game.Timer.After(Constants.peasntsTravelTime, (double elapsedMilliseconds, ref bool unsubscribe) =>
            {
                HUD.messageStart = true;
                HUD.messageText += "Vilagers are attacking your master grave!";
                Battle.Duel(ref building, ref peasants, BattleType.MadPeasnts);
                game.Timer.After(5000, (double elapsedMilliseconds2, ref bool unsubscribe2) => { HUD.messageStart = false; });
            });
        }
    }
}
