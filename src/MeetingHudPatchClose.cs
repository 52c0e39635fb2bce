/*
 * Each time a meeting closes, stores the current UTC time plus eight seconds in
 * SheriffPlugin.lastKilled.
 */
using HarmonyLib;
using System;

namespace TownOfImpostors
{
    [HarmonyPatch]
    public static class MeetingHudPatchClose
    {
        [HarmonyPatch(typeof(MeetingHud), nameof(MeetingHud.Close))]
        public static void Postfix(MeetingHud __instance)
        {
            SheriffPlugin.lastKilled = DateTime.UtcNow;
            SheriffPlugin.lastKilled = SheriffPlugin.lastKilled.AddSeconds(8);
        }
    }
}
