/*
 * Harmony patches that adapt stock game screens and objects to the mod's custom roles: eject text,
 * Jester victory, kill-flash colours for disguised killers, dragged bodies passing through vents,
 * the intro role banner, version and ping text, and game start and end hooks.
 * JesterPlugin.JesterVictory ties several of them together. The ExileController.Begin postfix sets
 * it, and the Destroy prefix then revives the Jester and kills everyone else as the exile object
 * is removed. The EndGameManager patches read it to rewrite the winners and the banner. Roles are
 * looked up by player id through the plugin classes.
 */
using System;
using HarmonyLib;
using Hazel;
using System.Linq;
using System.Collections.Generic;
using UnhollowerBaseLib;
using UnityEngine;
using TownOfImpostors.CustomOptions;

namespace TownOfImpostors
{
    public static class ExileControllerPatch
    {
        [HarmonyPatch(typeof(ExileController), nameof(ExileController.Begin))]
        public static class ExileControllerPatch_Begin
        {
            /// <summary>
            /// Runs after the ejection scene starts. Exiled is checked for null, so an exile where
            /// nobody is ejected leaves the flag as it was. This patch only sets the flag to true
            /// and never clears it.
            /// </summary>
            public static void Postfix()
            {
                if (ExileController.Instance?.exiled != null && JesterPlugin.IsJester(ExileController.Instance.exiled.PlayerId))
                {
                    DebugLogger.Logger.LogMessage("Jester Victory Detected");
					JesterPlugin.JesterVictory = true;
                }
            }
        }

        /// <summary>
        /// Patches the one-argument UnityEngine.Object.Destroy, so this prefix runs for every such
        /// Destroy call in the game and must return at once for anything other than the exile
        /// object.
        /// </summary>
        [HarmonyPatch(typeof(UnityEngine.Object), nameof(UnityEngine.Object.Destroy), new Type[] { typeof(UnityEngine.Object) })]
        public static class ExileControllerPatch_Destroy
        {
            public static void Prefix(UnityEngine.Object obj)
            {
                //Only revive people when the exile controller is destroyed, not the whole game, AND if the Exile controller is the main thing that
                //is destroyed. ExileController.Instance.gameObject is "Exile"
                if (ExileController.Instance == null || obj != ExileController.Instance.gameObject)
                    return;
                // On a Jester victory every player is rewritten: the Jester comes back alive and
                // flagged impostor, and all others are killed with DeathReason.Exile and flagged
                // non-impostor, whether or not they were already dead.
                if(JesterPlugin.JesterVictory)
                {
                    for(int i = 0; i < PlayerControl.AllPlayerControls.Count; i++)
                    {
                        if(JesterPlugin.IsJester(PlayerControl.AllPlayerControls[i].PlayerId))
                        {
                            // Revive runs before the Data flags are written, so the flags set here
                            // stand regardless of what Revive changed.
                            PlayerControl.AllPlayerControls[i].Revive();
                            PlayerControl.AllPlayerControls[i].Data.IsDead = false;
                            PlayerControl.AllPlayerControls[i].Data.IsImpostor = true; //True Value Set In Game For Naming Purposes
                        }
                        else
                        {
                            // RemoveInfected and Die run first and the IsDead and IsImpostor
                            // writes come last, so those writes hold whatever the two calls
                            // changed.
                            PlayerControl.AllPlayerControls[i].RemoveInfected();
                            PlayerControl.AllPlayerControls[i].Die(DeathReason.Exile);
                            PlayerControl.AllPlayerControls[i].Data.IsDead = true; //True Value Set In Game For Naming Purposes
                            PlayerControl.AllPlayerControls[i].Data.IsImpostor = false; //True Value Set In Game For Naming Purposes
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Postfix on the GetString overload that takes a StringNames id and an argument array. It
        /// only swaps __result for the ids handled below, so every other string passes through
        /// unchanged.
        /// </summary>
        [HarmonyPatch(typeof(TranslationController), nameof(TranslationController.GetString), new Type[] { typeof(StringNames), typeof(Il2CppReferenceArray<Il2CppSystem.Object>) })]
        public static class TranslationControllerPatch
        {
            public static void Postfix(ref string __result, [HarmonyArgument(0)] StringNames id)
            {
                // Nothing changes unless the CustomRoleOnEject option is on and an exiled player
                // exists, so the stock text stays whenever no one is exiled.
                if (CustomGameOptions.GetBoolFromReference(OptionTitle.CustomRoleOnEject))
                {
                    if(ExileController.Instance == null || ExileController.Instance.exiled == null)
                        return;
                    switch (id)
                    {
                        // Both eject-text ids get the same rewrite. Checks run Sheriff, then
                        // Doctor, then Jester, so a player matching more than one takes the first;
                        // anyone matching none gets the plain "was not an Impostor" line.
                        case StringNames.ExileTextPN:
                        case StringNames.ExileTextSN:
                            //Sheriff
                            if (SheriffPlugin.IsSheriff(ExileController.Instance.exiled.PlayerId))
                            {
                                // The role's HexColor inside the bracketed colour tags colours
                                // just the role name in the eject line.
                                __result = ExileController.Instance.exiled.PlayerName + $" was a [{RoleInformation.Sheriff.HexColor}]Sheriff[FFFFFFFF].";
                            }
                            //Doctor
                            else if (DoctorPlugin.IsDoctor(ExileController.Instance.exiled.PlayerId))
                            {
                                __result = ExileController.Instance.exiled.PlayerName + $" was a [{RoleInformation.Doctor.HexColor}]Doctor[FFFFFFFF].";
                            }
                            //Jester
                            else if (JesterPlugin.IsJester(ExileController.Instance.exiled.PlayerId))
                            {
                                __result = ExileController.Instance.exiled.PlayerName + $" was the [{RoleInformation.Jester.HexColor}]Jester[FFFFFFFF].";
                            }
							else
							{
								__result = ExileController.Instance.exiled.PlayerName + $" was not an Impostor.";
							}
                            break;
                        //Leaving Jester Neutral away from the rest of the Impostors
                        case StringNames.ImpostorsRemainS:
                        case StringNames.ImpostorsRemainP:
                            // The remaining-impostors line is blanked only when the Jester is the
                            // one ejected; other ejections keep it.
                            if (JesterPlugin.IsJester(ExileController.Instance.exiled.PlayerId))
                                __result = "";
                            break;
                    }
                }
            }
        }
    }

    //Patch For The Killflash When Disguised
    public static class OverlayKillAnimationPatch
    {
        public static byte originalColorId;
        [HarmonyPatch(typeof(OverlayKillAnimation), nameof(OverlayKillAnimation.Begin))]
        public static class OverlayKillAnimationPatch_Begin
        {
            /// <summary>
            /// Recolours the killer in the kill flash to the colour of the player they are
            /// disguised as; currentDisguises maps the killer's id to that player's id. Killers
            /// without an entry keep the stock look. The body and every hand get ShadowColors for
            /// _BackColor and PlayerColors for _BodyColor, both at the disguise player's ColorId.
            /// </summary>
            public static void Postfix(OverlayKillAnimation __instance, [HarmonyArgument(0)] GameData.PlayerInfo kPlayerInfo, [HarmonyArgument(1)] GameData.PlayerInfo pPlayerInfo)
            {
                if (DisguisePlugin.currentDisguises.ContainsKey(kPlayerInfo.PlayerId))
                {
                    // GetPlayerById returns null when the disguise's player is gone.
                    if (Util.GetPlayerById(DisguisePlugin.currentDisguises[kPlayerInfo.PlayerId])?.Data != null)
                    {
                        __instance.killerParts.Body.material.SetColor("_BackColor", Palette.ShadowColors[Util.GetPlayerById(DisguisePlugin.currentDisguises[kPlayerInfo.PlayerId]).Data.ColorId]);
                        __instance.killerParts.Body.material.SetColor("_BodyColor", Palette.PlayerColors[Util.GetPlayerById(DisguisePlugin.currentDisguises[kPlayerInfo.PlayerId]).Data.ColorId]);
                        for (int index = 0; index < __instance.killerParts.Hands.Count; index++)
                        {
                            __instance.killerParts.Hands[index].material.SetColor("_BackColor", Palette.ShadowColors[Util.GetPlayerById(DisguisePlugin.currentDisguises[kPlayerInfo.PlayerId]).Data.ColorId]);
                            __instance.killerParts.Hands[index].material.SetColor("_BodyColor", Palette.PlayerColors[Util.GetPlayerById(DisguisePlugin.currentDisguises[kPlayerInfo.PlayerId]).Data.ColorId]);
                        }
                    }
                }
            }
        }
    }

    //Patch For Meeting Start
    public static class MeetingHudPatch
    {
        [HarmonyPatch(typeof(MeetingHud), "Start")]
        public static class MeetingHud_StartPatch
        {
            public static void Prefix()
            {

            }
        }
    }

    //Patch For End Game
    public static class EndGameManagerPatch
    {
        [HarmonyPatch(typeof(EndGameManager), "SetEverythingUp")]
        public static class EndGameManager_SetEverythingUp
        {
            /// <summary>
            /// Runs before SetEverythingUp, so the edits to TempData.winners are in place before
            /// the game's own end-screen setup runs.
            /// </summary>
            public static void Prefix()
            {
                //To Show Jester Win At End Even Though He Technically Dies, But Maintains His Win Unless Evil Team Wins
                if (CustomGameOptions.GetBoolFromReference(OptionTitle.JesterToggle))
                {
                    // Without a stored Jester player there is no one to add or remove, so the
                    // winners stay as they are.
                    if (JesterPlugin.PlayerControlJester == null)
                        return;
                    if (JesterPlugin.JesterVictory)
                    {
                        // A Jester victory replaces the whole list, making the Jester the sole
                        // winner whatever side the game declared.
                        TempData.winners = new Il2CppSystem.Collections.Generic.List<WinningPlayerData>();
                        TempData.winners.Add(new WinningPlayerData(JesterPlugin.PlayerControlJester.Data));
                    }
                    else
                    {
                        //Otherwise remove jester from the winners
                        for(int i = 0; i < TempData.winners.Count; i++)
                        {
                            // Winners are matched to the Jester by PlayerName. The loop stops at
                            // the first removal, so removing while indexing forward never skips an
                            // element.
                            if (TempData.winners[i].PlayerName == JesterPlugin.PlayerControlJester.Data.PlayerName)
                            {
                                TempData.winners.Remove(TempData.winners[i]);
                                break;
                            }

                        }
                    }
                }
            }
            /// <summary>
            /// Runs after the game's own setup, so the title text, its colour and the background
            /// bar colour set here override the stock banner.
            /// </summary>
            public static void Postfix(EndGameManager __instance)
            {
                if (CustomGameOptions.GetBoolFromReference(OptionTitle.JesterToggle))
                {
                    if (JesterPlugin.JesterVictory)
                    {
                        __instance.WinText.Text = "Jester Wins";
                        __instance.WinText.Color = RoleInformation.Jester.Color;
                        __instance.BackgroundBar.material.color = RoleInformation.Jester.Color;
                    }
                }
            }
        }
    }

    public static class VentPatch
    {
        [HarmonyPatch(typeof(Vent), nameof(Vent.EnterVent))]
        public static class Vent_EnterVent
        {
            /// <summary>
            /// Runs before the game moves the player into the vent. Only the local player's vent
            /// state goes into DragBodyPlugin.inVent, but any player's dragged body is hidden.
            /// dragBodyProperties is keyed by the dragging player's id, and an entry may exist with
            /// no body.
            /// </summary>
            public static void Prefix(Vent __instance, [HarmonyArgument(0)] PlayerControl pc)
            {
                DebugLogger.Logger.LogMessage(pc.PlayerId.ToString() + " entered vent");
                if(pc.PlayerId == PlayerControl.LocalPlayer.PlayerId)
                {
                    DragBodyPlugin.inVent = true;
                }
                //Move body into vent
                if(DragBodyPlugin.dragBodyProperties.ContainsKey(pc.PlayerId))
                {
                    if (DragBodyPlugin.dragBodyProperties[pc.PlayerId].deadBody != null)
                    {
                            DragBodyPlugin.dragBodyProperties[pc.PlayerId].deadBody.gameObject.SetActive(false);
                    }
                }
            }
        }
        [HarmonyPatch(typeof(Vent), nameof(Vent.ExitVent))]
        public static class Vent_ExitVent
        {
            /// <summary>
            /// After a player leaves a vent, the hidden body is shown again and re-attached at the
            /// exit vent. The dragged player's id and the body are read first, the body is dropped,
            /// moved to the vent's position and activated, and then a drag is requested again for
            /// that same dead player's id.
            /// </summary>
            public static void Postfix(Vent __instance, [HarmonyArgument(0)] PlayerControl pc)
            {
                DebugLogger.Logger.LogMessage(pc.PlayerId.ToString() + " exited vent");
                if (pc.PlayerId == PlayerControl.LocalPlayer.PlayerId)
                {
                    DragBodyPlugin.inVent = false;
                }
                //Move body out of vent
                if (DragBodyPlugin.dragBodyProperties.ContainsKey(pc.PlayerId))
                {
                    if (DragBodyPlugin.dragBodyProperties[pc.PlayerId].deadBody != null)
                    {
                        DragBodyPlugin.dragBodyProperties[pc.PlayerId].deadBody.gameObject.SetActive(true);
                        DragBodyPlugin.dragBodyProperties[pc.PlayerId].deadBody.transform.position = pc.MyPhysics.myPlayer.gameObject.transform.position;
						byte id = DragBodyPlugin.dragBodyProperties[pc.PlayerId].deadPlayer.PlayerId;
                        // Picks the scene vent whose Id equals the one being exited, and uses its
                        // position for the body.
                        Vent ventFrom = UnityEngine.Object.FindObjectsOfType<Vent>().Where(x => x.Id == __instance.Id).First();
                        DeadBody dB = DragBodyPlugin.dragBodyProperties[pc.PlayerId].deadBody;
                        RpcFunctions.DropBody(pc.PlayerId); //Force Drop following RPC
                        dB.transform.position = ventFrom.transform.position;
                        dB.gameObject.SetActive(true);
                        RpcFunctions.DragBody(pc.PlayerId, id); //Request Drag Body From Vent
                    }
                }
            }
        }
    }

    /// <summary>
    /// Text-only patches; each postfix edits a label after the game has filled it in.
    /// </summary>
    internal static class GenericPatches
    {
        [HarmonyPatch(typeof(VersionShower), nameof(VersionShower.Start))]
		private static class VersionShower_Start
		{
			static void Postfix(ref VersionShower __instance)
			{
				// Keeps the game's own version text after an "Among Us" prefix and appends the
				// mod's title and credit lines on new lines.
				__instance.text.Text = $"Among Us {__instance.text.Text}\n[FFA500FF]Town Of Impostors v1.4.0\nMod by GalvoTix (GalvoTix#1111)\nArt by Inkwell (Alrotia#1643)";
			}
		}

		[HarmonyPatch(typeof(PingTracker), nameof(PingTracker.Update))]
		private static class PingTracker_Update
		{
			static void Postfix(ref PingTracker __instance)
			{
				// Adds the mod's title and credit lines beneath the ping readout after each
				// Update.
				__instance.text.Text += "\n[FFA500FF]Town Of Impostors\n\nMod by GalvoTix (GalvoTix#1111)\nArt by Inkwell (Alrotia#1643)";
			}
		}
    }

    public static class IntroCutScenePatch
    {
        /// <summary>
        /// Patches MoveNext of the intro coroutine, so both the prefix and the postfix run on every
        /// step of the intro, not once.
        /// </summary>
        [HarmonyPatch(typeof(IntroCutscene._CoBegin_d__20), nameof(IntroCutscene._CoBegin_d__20.MoveNext))]
        public static class IntroCutScene_CoBegin
        {
            public static void Prefix(IntroCutscene._CoBegin_d__20 __instance)
            {
                // A Jester sees a team of just themselves: before each step runs, the team list is
                // emptied and refilled with only the local player.
                if(JesterPlugin.IsJester(PlayerControl.LocalPlayer.PlayerId))
                {
                    __instance.yourTeam.Clear();
                    __instance.yourTeam.Add(PlayerControl.LocalPlayer);
                }
            }
            public static void Postfix(IntroCutscene._CoBegin_d__20 __instance)
            {
                // Overwrites the intro title, its colour, the background bar, the subtitle and the
                // local name colour with the matching RoleInformation entry. Checks run Sheriff,
                // Doctor, Jester, then Agent, and the first match wins; other players keep the
                // stock intro.
                if (SheriffPlugin.IsSheriff(PlayerControl.LocalPlayer.PlayerId))
                {
                    __instance.__this.Title.Text = RoleInformation.Sheriff.Name;
                    __instance.__this.Title.Color = RoleInformation.Sheriff.Color;
                    __instance.__this.BackgroundBar.material.SetColor("_Color", RoleInformation.Sheriff.Color);
                    __instance.__this.ImpostorText.Text = RoleInformation.Sheriff.ImpostorText;
                    PlayerControl.LocalPlayer.nameText.Color = RoleInformation.Sheriff.Color;
                }
                else if (DoctorPlugin.IsDoctor(PlayerControl.LocalPlayer.PlayerId))
                {
                    __instance.__this.Title.Text = RoleInformation.Doctor.Name;
                    __instance.__this.Title.Color = RoleInformation.Doctor.Color;
                    __instance.__this.BackgroundBar.material.SetColor("_Color", RoleInformation.Doctor.Color);
                    __instance.__this.ImpostorText.Text = RoleInformation.Doctor.ImpostorText;
                    PlayerControl.LocalPlayer.nameText.Color = RoleInformation.Doctor.Color;
                }
                else if (JesterPlugin.IsJester(PlayerControl.LocalPlayer.PlayerId))
                {
                    __instance.__this.Title.Text = RoleInformation.Jester.Name;
                    __instance.__this.Title.Color = RoleInformation.Jester.Color;
                    __instance.__this.BackgroundBar.material.SetColor("_Color", RoleInformation.Jester.Color);
                    __instance.__this.ImpostorText.Text = RoleInformation.Jester.ImpostorText;
                    PlayerControl.LocalPlayer.nameText.Color = RoleInformation.Jester.Color;
                }
                else if (AgentPlugin.IsAgent(PlayerControl.LocalPlayer.PlayerId))
                {
                    __instance.__this.Title.Text = RoleInformation.Agent.Name;
                    __instance.__this.Title.Color = RoleInformation.Agent.Color;
                    __instance.__this.BackgroundBar.material.SetColor("_Color", RoleInformation.Agent.Color);
                    __instance.__this.ImpostorText.Text = RoleInformation.Agent.ImpostorText;
                    PlayerControl.LocalPlayer.nameText.Color = RoleInformation.Agent.Color;
                }
            }
        }
    }

    /// <summary>
    /// Bridges the ship's lifetime to GameActions: the Start postfix fires OnGameStart once the
    /// ship has started, and the OnDestroy prefix fires OnGameEnd before it is torn down.
    /// </summary>
    [HarmonyPatch]
    public static class ShipStatusPatch
    {
        [HarmonyPatch(typeof(ShipStatus), nameof(ShipStatus.Start))]
        public static class StartPatch
        {
            public static void Postfix(ShipStatus __instance)
            {
                // Both GameActions delegates are invoked without a null check, so a handler must
                // be attached to each before a ship starts or is destroyed.
                GameActions.OnGameStart();
            }
        }

        [HarmonyPatch(typeof(ShipStatus), nameof(ShipStatus.OnDestroy))]
        public static class DestroyPatch
        {
            public static void Prefix(ShipStatus __instance)
            {
                GameActions.OnGameEnd();
            }
        }

        [HarmonyPatch(typeof(ShipStatus), nameof(ShipStatus.RpcEndGame))]
        public static class RpcEndGamePatch
        {
            public static void Prefix()
            {
            }
        }
    }
}
