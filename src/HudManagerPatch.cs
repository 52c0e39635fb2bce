/*
 * Harmony postfixes on the HUD create the custom role buttons once when the HUD starts, then on
 * every HUD update do several things in a fixed order. They strip the jester's non-sabotage tasks,
 * run the custom button, body-drag and revive updates, and recolor meeting name tags by role.
 * Last, they drive the built-in kill button by role. The static button fields hold the instances
 * made in the start postfix. KillButton is re-read from the HUD on each update.
 */
using HarmonyLib;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TownOfImpostors 
{
    [HarmonyPatch]
    public static class HudManagerPatch 
    {
        /// <summary>
        /// Refreshed from the HUD on each update while the local player has data, so it is null
        /// until the first such update.
        /// </summary>
        public static KillButtonManager KillButton;
        /// <summary>
        /// Each field is set in StartPostfix by casting the result of
        /// CustomButtonManager.CreateCustomButton, so the ButtonType passed there must produce this
        /// subclass or the cast throws.
        /// </summary>
        public static DragBodyButton DragBodyButton;
        public static DropBodyButton DropBodyButton;
        public static ReviveButton ReviveButton;
        public static DisguiseButton DisguiseButton;
        public static DisguiseOffButton DisguiseOffButton;
        public static TakeDNAButton TakeDNAButton;
        public static DisposeBodyButton DisposeBodyButton;
        public static OpenAdminMapButton OpenAdminMapButton;
        public static OpenCameraButton OpenCameraButton;
        public static OpenDoorLogsButton OpenDoorLogsButton;
        public static OpenVitalsButton OpenVitalsButton;

        /// <summary>
        /// Resolves each role's stored ids to players, then for every meeting row compares its
        /// displayed name text with each role holder's name and sets the row color on a match.
        /// Because matching is by name text, any rows sharing a holder's name are colored too.
        /// Doctors and agents see each other's color only with RolesKnowEachOther; otherwise a
        /// holder sees only their own row colored.
        /// </summary>
        public static void UpdateMeetingHud(MeetingHud __instance)
        {
            // The lists are rebuilt on each call, so changes to the role id lists show up on the
            // next frame.
            var OwnedByServerSheriffs = new List<PlayerControl>();
            var OwnedByServerDoctors = new List<PlayerControl>();
            var OwnedByServerJesters = new List<PlayerControl>();
            var OwnedByServerAgents = new List<PlayerControl>();

            for (var i = 0; i < SheriffPlugin.Sheriffs.Count; i++)
            {
                OwnedByServerSheriffs.Add(Util.GetPlayerById(SheriffPlugin.Sheriffs[i]));
            }

            for (var i = 0; i < DoctorPlugin.Doctors.Count; i++)
            {
                OwnedByServerDoctors.Add(Util.GetPlayerById(DoctorPlugin.Doctors[i]));
            }

            for (var i = 0; i < JesterPlugin.Jesters.Count; i++)
            {
                OwnedByServerJesters.Add(Util.GetPlayerById(JesterPlugin.Jesters[i]));
            }

            for (var i = 0; i < AgentPlugin.Agents.Count; i++)
            {
                OwnedByServerAgents.Add(Util.GetPlayerById(AgentPlugin.Agents[i]));
            }

            // Each row is checked against every role list in turn, so a name found in more than
            // one list ends with the color of the last matching list.
            for (int i = 0; i < __instance.NCEKLHJIDEG.Count; i++)
            {
                for (int j = 0; j < OwnedByServerSheriffs.Count; j++)
                {
                    if (__instance.NCEKLHJIDEG[i].NameText.Text == OwnedByServerSheriffs[j].name)
                    {
                        // && binds tighter than ||, so this reads ShowSheriff || (local is sheriff
                        // && RolesKnowEachOther): with ShowSheriff on, everyone sees sheriffs
                        // colored.
                        if (CustomGameOptions.GetBoolFromReference(OptionTitle.ShowSheriff) || SheriffPlugin.IsSheriff(PlayerControl.LocalPlayer.PlayerId) && CustomGameOptions.GetBoolFromReference(OptionTitle.RolesKnowEachOther))
                        {
                            __instance.NCEKLHJIDEG[i].NameText.Color = RoleInformation.Sheriff.Color;
                        }
                        else
                        {
                            // Fallback: the row matching the local player's own name text is still
                            // colored, so a sheriff always sees their own role.
                            if (__instance.NCEKLHJIDEG[i].NameText.Text == PlayerControl.LocalPlayer.nameText.Text)
                            {
                                __instance.NCEKLHJIDEG[i].NameText.Color = RoleInformation.Sheriff.Color;
                            }
                        }
                    }
                }

                for (int j = 0; j < OwnedByServerDoctors.Count; j++)
                {
                    if(__instance.NCEKLHJIDEG[i].NameText.Text == OwnedByServerDoctors[j].name)
                    {
                        // Unlike the sheriff, doctors have no show-to-all option.
                        if(DoctorPlugin.IsDoctor(PlayerControl.LocalPlayer.PlayerId) && CustomGameOptions.GetBoolFromReference(OptionTitle.RolesKnowEachOther))
                        {
                            __instance.NCEKLHJIDEG[i].NameText.Color = RoleInformation.Doctor.Color;
                        }
                        else
                        {
                            if (__instance.NCEKLHJIDEG[i].NameText.Text == PlayerControl.LocalPlayer.nameText.Text)
                            {
                                __instance.NCEKLHJIDEG[i].NameText.Color = RoleInformation.Doctor.Color;
                            }
                        }
                    }
                }

                for (int j = 0; j < OwnedByServerJesters.Count; j++)
                {
                    if (__instance.NCEKLHJIDEG[i].NameText.Text == OwnedByServerJesters[j].name)
                    {
                        // Jesters are colored only for a local jester, with no RolesKnowEachOther
                        // check and no own-row fallback.
                        if (JesterPlugin.IsJester(PlayerControl.LocalPlayer.PlayerId))
                        {
                            __instance.NCEKLHJIDEG[i].NameText.Color = RoleInformation.Jester.Color;
                        }
                    }
                }

                for (int j = 0; j < OwnedByServerAgents.Count; j++)
                {
                    if (__instance.NCEKLHJIDEG[i].NameText.Text == OwnedByServerAgents[j].name)
                    {
                        // Same rule as doctors: other agents only with RolesKnowEachOther,
                        // otherwise just the own row.
                        if (AgentPlugin.IsAgent(PlayerControl.LocalPlayer.PlayerId) && CustomGameOptions.GetBoolFromReference(OptionTitle.RolesKnowEachOther))
                        {
                            __instance.NCEKLHJIDEG[i].NameText.Color = RoleInformation.Agent.Color;
                        }
                        else
                        {
                            if (__instance.NCEKLHJIDEG[i].NameText.Text == PlayerControl.LocalPlayer.nameText.Text)
                            {
                                __instance.NCEKLHJIDEG[i].NameText.Color = RoleInformation.Agent.Color;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes every task of the jester's player whose type is not in Util.SabotageTasks, so
        /// sabotage tasks stay. Does nothing while there is no jester player. It runs on each HUD
        /// update, so tasks added later are removed on the next frame.
        /// </summary>
        public static void ClearJesterTasks()
        {
            if (JesterPlugin.PlayerControlJester == null)
            {
                return;
            }
            // Tasks are gathered first and removed in a second pass; removing inside the first
            // loop would shift the indices being walked and skip tasks.
            var JesterFakeTasks = new List<PlayerTask>();

            for (var i = 0; i < JesterPlugin.PlayerControlJester.myTasks.Count; i++)
            {
                if (!Util.SabotageTasks.Contains(JesterPlugin.PlayerControlJester.myTasks[i].TaskType))
                {
                    JesterFakeTasks.Add(JesterPlugin.PlayerControlJester.myTasks[i]);
                }
            }

            for (var i = 0; i < JesterFakeTasks.Count; i++)
            {
                JesterPlugin.PlayerControlJester.RemoveTask(JesterFakeTasks[i]);
            }
        }
        [HarmonyPatch(typeof(HudManager), nameof(HudManager.Start))]
        public static class StartPostfix
        {
            public static void Postfix(HudManager __instance) 
            {
                // The sheriff kill sprite is made here so it exists before the update postfix
                // assigns it to the kill button.
                SheriffPlugin.CreateKillButtonSprite();

                // Drag and drop share the same Vector2, the ZeroCooldown option and no trailing
                // argument.
                DragBodyButton = (DragBodyButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyImpostor, __instance, OptionTitle.ZeroCooldown, ResourcePaths.DragIconButton, new Vector2(0, 0), ButtonType.DragBody, ButtonGroup.Impostor);
                DropBodyButton = (DropBodyButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyImpostor, __instance, OptionTitle.ZeroCooldown, ResourcePaths.DropIconButton, new Vector2(0, 0), ButtonType.DropBody, ButtonGroup.Impostor);
                DisposeBodyButton = (DisposeBodyButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyImpostor, __instance, OptionTitle.DisposeBodyCooldown, ResourcePaths.DisposeButton, new Vector2(1, 0), ButtonType.DisposeBody, ButtonGroup.Impostor, 1);
                ReviveButton = (ReviveButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyDoctor, __instance, OptionTitle.DoctorReviveCooldown, ResourcePaths.ReviveButton, Vector2.zero, ButtonType.Revive, ButtonGroup.None, 0);
                DisguiseButton = (DisguiseButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyImpostor, __instance, OptionTitle.DisguiseCooldown, ResourcePaths.DisguiseButton, new Vector2(2, 0), ButtonType.Disguise, ButtonGroup.Impostor, 2);
                // DisguiseOff takes DisguiseDuration as its timing option and shares the Vector2
                // and trailing 2 of Disguise.
                DisguiseOffButton = (DisguiseOffButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyImpostor, __instance, OptionTitle.DisguiseDuration, ResourcePaths.DisguiseOffButton, new Vector2(2, 0), ButtonType.DisguiseOff, ButtonGroup.Impostor, 2);
                TakeDNAButton = (TakeDNAButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyImpostor, __instance, OptionTitle.ZeroCooldown, ResourcePaths.SampleDNAButton, new Vector2(3, 0), ButtonType.TakeDNA, ButtonGroup.Impostor, 3);
                // The four agent buttons share AgentTechCooldown and Vector2.zero and differ only
                // by the trailing argument: omitted here, then 1, 2, 3.
                OpenAdminMapButton = (OpenAdminMapButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyAgent, __instance, OptionTitle.AgentTechCooldown, ResourcePaths.AgentRadarButton, Vector2.zero, ButtonType.OpenAdminMap, ButtonGroup.Agent);
                OpenCameraButton = (OpenCameraButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyAgent, __instance, OptionTitle.AgentTechCooldown, ResourcePaths.AgentCamsButton, Vector2.zero, ButtonType.OpenCameras, ButtonGroup.Agent, 1);
                OpenDoorLogsButton = (OpenDoorLogsButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyAgent, __instance, OptionTitle.AgentTechCooldown, ResourcePaths.AgentLogsButton, Vector2.zero, ButtonType.OpenDoorLogs, ButtonGroup.Agent, 2);
                OpenVitalsButton = (OpenVitalsButton)CustomButtonManager.CreateCustomButton(ButtonCategory.OnlyAgent, __instance, OptionTitle.AgentTechCooldown, ResourcePaths.AgentVitalsButton, Vector2.zero, ButtonType.OpenVitals, ButtonGroup.Agent, 3);
            }
        }

        [HarmonyPatch(typeof(HudManager), nameof(HudManager.Update))]
        public static class UpdatePostfix
        {
            public static void Postfix(HudManager __instance)
            {
                // Jester tasks are cleared before anything else on each frame.
                ClearJesterTasks();
                CustomButtonManager.HudUpdate();
                DragBodyPlugin.DragBodySearchUpdate();
                DoctorPlugin.RevivePluginUpdate();

                // Meeting recoloring runs only while a meeting HUD instance exists, and repeats
                // every frame of it.
                if (MeetingHud.Instance != null)
                {
                    UpdateMeetingHud(MeetingHud.Instance);
                }

                // The null-conditional skips all kill button handling when there is no local
                // player or it has no data yet.
                if (PlayerControl.LocalPlayer?.Data != null)
                {
                    KillButton = __instance.KillButton;

                    if (KillButton != null)
                    {
                        if (SheriffPlugin.IsSheriff(PlayerControl.LocalPlayer.PlayerId))
                        {
                            // The sheriff sprite is reapplied every frame.
                            KillButton.renderer.sprite = SheriffPlugin.KillButtonSprite;
                            // When AKOHOAJIHBE is set the button is hidden and no target is
                            // chosen.
                            if (PlayerControl.LocalPlayer.Data.AKOHOAJIHBE)
                            {
                                KillButton.gameObject.SetActive(false);
                                KillButton.isActive = false;
                            }
                            else
                            {
                                KillButton.gameObject.SetActive(true);
                                KillButton.isActive = true;
                                // Remaining time comes from SheriffKillTimer and the full length
                                // from the SheriffKillCooldown option.
                                KillButton.SetCoolDown(SheriffPlugin.SheriffKillTimer(), CustomGameOptions.GetValueFromReference(OptionTitle.SheriffKillCooldown));
                                PlayerControl closestPlayer = Util.GetClosestPlayer(PlayerControl.LocalPlayer, true);

                                if (closestPlayer != null)
                                {
                                    double dist = Util.GetTrueDistBetweenPlayers(PlayerControl.LocalPlayer, closestPlayer);

                                    // The allowed distance is looked up in
                                    // PAMOPBEDCNI.EEPBOJKJCAJ, indexed by the game option
                                    // GEMCDKBIFGG. Only a player within it becomes the target.
                                    if (dist < PAMOPBEDCNI.EEPBOJKJCAJ[PlayerControl.GameOptions.GEMCDKBIFGG])
                                    {
                                        // Storing the target in SheriffPlugin.closestTargetPlayer
                                        // lets the PerformKill prefix in KillButtonPatch check it.
                                        SheriffPlugin.closestTargetPlayer = closestPlayer;
                                        KillButton.SetTarget(SheriffPlugin.closestTargetPlayer);
                                    }
                                    else
                                    {
                                        KillButton.SetTarget(null);
                                        SheriffPlugin.closestTargetPlayer = null;
                                    }

                                    // The Q key calls PerformKill, which the prefix intercepts for
                                    // sheriffs. This is reached only when a closest player exists.
                                    if (Input.GetKeyDown(KeyCode.Q))
                                    {
                                        KillButton.PerformKill();
                                    }
                                }
                                else
                                {
                                    // No candidate at all clears both the button target and the
                                    // stored target.
                                    KillButton.SetTarget(null);
                                    SheriffPlugin.closestTargetPlayer = null;
                                }
                            }
                        }
                        else if (PlayerControl.LocalPlayer.Data.LGEGJEHCFOG)
                        {
                            // For LGEGJEHCFOG players only visibility is set here by AKOHOAJIHBE;
                            // sprite, cooldown and target are left to the game.
                            if (PlayerControl.LocalPlayer.Data.AKOHOAJIHBE)
                            {
                                KillButton.gameObject.SetActive(false);
                                KillButton.isActive = false;
                            }
                            else
                            {
                                KillButton.gameObject.SetActive(true);
                                KillButton.isActive = true;
                            }
                        }
                        else
                        {
                            // Every other player has the kill button hidden.
                            KillButton.gameObject.SetActive(false);
                            KillButton.isActive = false;
                        }
                    }
                }
            }
        }
    }
}
