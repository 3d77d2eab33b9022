/*
 * Sends a list of bats out to gather resources: a random share of them is lost, and each survivor
 * yields the same random amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rise_of_the_Sava_Savanovic
{
    public class BatAdvanture
    {
        const int max = 4;

        public static float Harvest(ref List<Bat> bats)
        {
            Random rnd = new Random();
            // Up to 40% of the bats can be lost, and Next excludes its bound, so 10 bats give 0 to
            // 3 losses; RemoveRange drops them from the front; the multiplier is 2 to 5.
            int maxKilled = (int)((bats.Count) * 0.4f);
            int numbat = rnd.Next(maxKilled);
            Console.WriteLine(bats.Count);
            float resources = ((rnd.Next(max) +2) * (bats.Count - numbat));
            bats.RemoveRange(0, numbat);

            return resources;
        }

       
    }
}
