/*
 * Intercepts the kill button's PerformKill for a local sheriff so the game's own kill never runs.
 * Instead, the sheriff RPC kill is sent only when SheriffKillTimer is zero or less and a target is
 * stored.
 */
using HarmonyLib;
using Il2CppSystem.Reflection;

namespace TownOfImpostors
{
    [HarmonyPatch]
    public static class KillButtonPatch 
    {
        [HarmonyPatch(typeof(KillButtonManager), nameof(KillButtonManager.PerformKill))]
        public static bool Prefix(MethodBase __originalMethod, KillButtonManager __instance)
        {
            if (SheriffPlugin.IsSheriff(PlayerControl.LocalPlayer.PlayerId))
            {
                if(SheriffPlugin.SheriffKillTimer() <= 0 && SheriffPlugin.closestTargetPlayer != null)
                {
                    RpcFunctions.RpcSheriffKill();
                }
                // Returning false skips the original PerformKill for sheriffs even when no kill
                // was sent.
                return false;
            }
            return true;
        }
    }
}
