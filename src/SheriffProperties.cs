/*
 * Sheriff role state: last kill time, Sheriff ids and nearest target. Reset empties the list and
 * the target but keeps lastKilled.
 */
using System;
using System.Collections.Generic;

namespace TownOfImpostors
{
    public static class SheriffProperties
    {
        public static DateTime lastKilled;
        public static List<byte> Sheriffs = new List<byte>();
        public static PlayerControl closestTargetPlayer = null;
        public static void Reset()
        {
            Sheriffs.Clear();
            closestTargetPlayer = null;
        }
    }
}
