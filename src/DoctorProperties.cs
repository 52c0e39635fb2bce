/*
 * Shared Doctor role state: ids of Doctor players and the nearest dead body with its player. Reset
 * empties all three.
 */
using System.Collections.Generic;

namespace TownOfImpostors
{
    public static class DoctorProperties
    {
        public static List<byte> Doctors = new List<byte>();
        public static DeadBody closestDeadBody = null;
        public static PlayerControl closestDeadPlayer = null;
        public static void Reset()
        {
            Doctors.Clear();
            closestDeadBody = null;
            closestDeadPlayer = null;
        }
    }
}
