/*
 * Keeps the list of Doctor player ids and, for the local doctor, the nearest dead body and its
 * player. RevivePluginUpdate refreshes these, and ReviveButton reads them.
 */
namespace TownOfImpostors
{
    public static class DoctorPlugin
    {
        public static System.Collections.Generic.List<byte> Doctors = new System.Collections.Generic.List<byte>();
        public static DeadBody closestDeadBody = null;
        public static PlayerControl closestDeadPlayer = null;
        public static void RevivePluginUpdate()
        {
            if (PlayerControl.LocalPlayer?.Data != null && PlayerControl.LocalPlayer.PlayerId.IsDoctor())
            {
                closestDeadBody = Util.GetClosestDeadBody(PlayerControl.LocalPlayer, true);
                // When no body is found, closestDeadBody becomes null but closestDeadPlayer keeps
                // its old value. ReviveButton therefore checks the body before using the player.
                if (closestDeadBody != null)
                {
                    closestDeadPlayer = Util.GetPlayerById(closestDeadBody.ParentId);
                }
            }
        }
        public static bool IsDoctor(this byte playerId)
        {
            return Doctors.Contains(playerId);
        }
        public static void Reset()
        {
            Doctors.Clear();
            closestDeadBody = null;
            closestDeadPlayer = null;
        }
    }
}
