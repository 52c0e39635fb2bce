/*
 * Hooks PlayerControl to add the mod's roles, sheriff kills, disguises and body dragging. Role
 * assignment and settings sync are sent through RpcFunctions after the matching game calls.
 * Incoming custom RPCs are decoded in the HandleRpc prefix and dispatched to RpcFunctions and the
 * plugins. Reports and meetings first clear disguises and drop all bodies, and each fixed update
 * advances dragged bodies.
 */
using System;
using HarmonyLib;
using Hazel;
using UnhollowerBaseLib;

namespace TownOfImpostors
{
    [HarmonyPatch]
    public static class PlayerControlPatch
    {
        /// <summary>
        /// Runs after the original RpcSetInfected, and only when DBKKIFDAAFC() returns true. It
        /// sends roles chosen from Util.GetCrewMates applied to the infected array.
        /// </summary>
        [HarmonyPatch(typeof(PlayerControl), nameof(PlayerControl.RpcSetInfected))]
        public static void Postfix(Il2CppReferenceArray<GameData.PlayerInfo> FMAOEJEHPAO)
        {
            if (AmongUsClient.Instance.DBKKIFDAAFC()) RpcFunctions.RpcSetRoles(Util.GetCrewMates(FMAOEJEHPAO));
        }

        /// <summary>
        /// This prefix and the postfix below bracket the original MurderPlayer. For a sheriff,
        /// Data.LGEGJEHCFOG is true during the call and is set to false afterwards.
        /// </summary>
        [HarmonyPatch(typeof(PlayerControl), nameof(PlayerControl.MurderPlayer))]
        public static void Prefix(PlayerControl __instance, PlayerControl PAIBDFDMIGK)
        {
            if (SheriffPlugin.IsSheriff(__instance.PlayerId)) __instance.Data.LGEGJEHCFOG = true;
        }

        [HarmonyPatch(typeof(PlayerControl), nameof(PlayerControl.MurderPlayer))]
        public static void Postfix(PlayerControl __instance, PlayerControl PAIBDFDMIGK)
        {
            if (SheriffPlugin.IsSheriff(__instance.PlayerId)) __instance.Data.LGEGJEHCFOG = false;
        }

        /// <summary>
        /// Follows every RpcSyncSettings call, but sends the custom settings only when more than
        /// one PlayerControl exists.
        /// </summary>
        [HarmonyPatch(typeof(PlayerControl), nameof(PlayerControl.RpcSyncSettings))]
        public static void Postfix(PAMOPBEDCNI OMFKMPLOPPM)
        {
            if (PlayerControl.AllPlayerControls.Count > 1) RpcFunctions.RpcSyncSettings();
        }

        [HarmonyPatch(typeof(PlayerControl), nameof(PlayerControl.HandleRpc))]
        public static class RpcPatch
        {
            /// <summary>
            /// Arguments are bound by index: callId is argument 0 and message is argument 1. Each
            /// case reads bytes in the order its sender wrote them, so the two layouts must match.
            /// The original HandleRpc still runs after this prefix.
            /// </summary>
            public static void Prefix([HarmonyArgument(1)] MessageReader message, [HarmonyArgument(0)] int callId)
            {
                try
                    {
                    switch (callId)
                    {
                        case (int)CustomRPC.DragBody:
                        {
                            var player = message.ReadByte();
                            var body = message.ReadByte();

                            RpcFunctions.DragBody(player, body);

                            break;
                            }
                        case (int)CustomRPC.DropBody:
                            {
                                var player = message.ReadByte();

                                RpcFunctions.DropBody(player);

                                break;
                            }
                        case (int)CustomRPC.RevivePlayer:
                        {
                            var player = message.ReadByte();
                            var body = message.ReadByte();

                            RpcFunctions.RevivePlayer(player, body);

                            break;
                            }
                        case (int)CustomRPC.SetRoles:
                            {
                                RpcFunctions.SetRoles(message);

                                break;
                            }
                        case (int)CustomRPC.SyncSettings:
                            {
                                RpcFunctions.SyncSettings(message);

                                break;
                            }
                        case (int)CustomRPC.SheriffKill:
                        {
                            RpcFunctions.SheriffKill(message);

                            break;
                            }
                        // StartDisguise and CreateDisguise decode the same two player ids, and
                        // both call ActivateDisguise.
                        case (int)CustomRPC.StartDisguise:
                        {
                            var player = Util.GetPlayerById(message.ReadByte());
                            var target = Util.GetPlayerById(message.ReadByte());

                            RpcFunctions.ActivateDisguise(player, target);

                            break;
                            }
                        case (int)CustomRPC.CreateDisguise:
                        {
                            var player = Util.GetPlayerById(message.ReadByte());
                            var target = Util.GetPlayerById(message.ReadByte());

                            RpcFunctions.ActivateDisguise(player, target);

                            break;
                            }
                        case (int)CustomRPC.ClearAllDisguises:
                            {
                                DisguisePlugin.ClearAllDisguises();

                                break;
                            }
                        case (int)CustomRPC.DisposeBody:
                        {
                            var body = message.ReadByte();

                            RpcFunctions.DisposeBody(body);

                            break;
                            }
                        case (int)CustomRPC.DropAllBodies:
                        {
                            DragBodyPlugin.DropAllBodies();

                            break;
                            }
                        }
                    }
                catch (Exception e)
                    {
                    // Any exception from decoding or handling is logged and swallowed, so the
                    // original handler still runs.
                    DebugLogger.Logger.LogMessage(e.Message);
                    DebugLogger.Logger.LogMessage("RPC Error: Check that all players in the lobby have installed TownOfImpostors and have the same versions.");
                    }
            }
        }

        [HarmonyPatch(typeof(PlayerControl), nameof(PlayerControl.FixedUpdate))]
        public static class PlayerControl_FixedUpdate
        {
            public static void Postfix(ref PlayerControl __instance)
            {
                // Runs after every PlayerControl's FixedUpdate, so DragBodyMoveUpdate is called
                // once per PlayerControl on each fixed step.
                DragBodyPlugin.DragBodyMoveUpdate();
            }
        }

        [HarmonyPatch(typeof(PlayerControl), nameof(PlayerControl.CmdReportDeadBody))]
        public static class ReportDeadBodyPatch
        {
            public static void Prefix(GameData.GOOIGLGKMCE __instance)
            {
                // Runs before the report goes out, so disguises are cleared and bodies dropped
                // ahead of the meeting.
                RpcFunctions.RpcClearAllDisguises();
                RpcFunctions.RpcDropAllBodies();
            }
        }

        [HarmonyPatch(typeof(PlayerControl), nameof(PlayerControl.RpcStartMeeting))]
        public static class RpcStartMeetingPatch
        {
            public static void Prefix(GameData.GOOIGLGKMCE __instance)
            {
                RpcFunctions.RpcClearAllDisguises();
                RpcFunctions.RpcDropAllBodies();
            }
        }
    }
}
