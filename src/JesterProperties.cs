/*
 * Jester role state: ids, a player reference and a victory flag. Reset clears only JesterVictory,
 * leaving the list and the player.
 */
using System.Collections.Generic;

namespace TownOfImpostors
{
    public static class JesterProperties
    {
        public static List<byte> Jesters = new List<byte>();
        public static PlayerControl PlayerControlJester;
        public static bool JesterVictory = false;

        public static void Reset() {
            JesterVictory = false;
        }
    }
}
