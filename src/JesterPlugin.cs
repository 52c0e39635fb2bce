/*
 * Jester player ids and a win flag. Reset clears only JesterVictory, leaving Jesters and
 * PlayerControlJester as they were.
 */
namespace TownOfImpostors
{
    public static class JesterPlugin
    {
        public static System.Collections.Generic.List<byte> Jesters = new System.Collections.Generic.List<byte>();
        public static PlayerControl PlayerControlJester;
        public static bool JesterVictory = false;
        public static bool IsJester(this byte playerId)
        {
            return Jesters.Contains(playerId);
        }
        public static void Reset()
        {
            JesterVictory = false;
        }
    }
}
