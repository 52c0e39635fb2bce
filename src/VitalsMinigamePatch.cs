/*
 * Harmony postfix on VitalsMinigame.Begin. The postfix body is empty, so Begin behaves as it would
 * without the patch.
 */
using HarmonyLib;
using UnityEngine;

namespace TownOfImpostors
{
    class VitalsMinigamePatch
    {
        [HarmonyPatch(typeof(VitalsMinigame), nameof(VitalsMinigame.Begin))]
        public static class VitalsMinigame_Begin
        {
            public static void Postfix(VitalsMinigame __instance)
            {
            }
        }
    }
}
