/*
 * Adds the mod's settings to the game's options menu, keeps their values, and carries them over
 * the network. The postfix on GameOptionsMenu.Start clones existing widgets into one row per
 * CustomGameOptions entry, grouped under coloured headers, and records the rows in customOptions.
 * Every clone routes edits back through OnValueChanged, which writes byteValue and re-sends the
 * settings. The translation prefix supplies the titles for these custom StringNames values. The
 * serialize postfix appends one byte per option after the original data, and both deserialize
 * postfixes read them back in the same array order, so both sides must share the same GameOptions
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HarmonyLib;
using Hazel;
using UnhollowerBaseLib;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TownOfImpostors
{
    internal static class OptionsPatches
    {
        /// <summary>
        /// Pairs a spawned menu widget with the option title it was created for, so the
        /// BinaryReader deserialize postfix can push newly received values onto the matching
        /// widget.
        /// </summary>
        public class CustomOption
        {
            public OptionBehaviour optionBehaviour;
            public OptionTitle optionTitle;
        }

        /// <summary>
        /// Added to the parent Scroller's YBounds.max for each new row, so scrolling can reach rows
        /// placed 0.5 units apart below the existing options.
        /// </summary>
        private const float ScrollerYBoundsIncrement = 0.47f;

        /// <summary>
        /// Counts rows added since the last Start postfix; each Add method increments it before
        /// placing its row at y = -7.85 - 0.5 * customOptionCount.
        /// </summary>
        private static int customOptionCount;
        private static int hudPage;
        /// <summary>
        /// Rebuilt on each Start postfix; it holds only Count, Timer and Toggle rows, not headers.
        /// </summary>
        private static readonly List<CustomOption> customOptions = new();

        [HarmonyPatch(typeof(TranslationController), nameof(TranslationController.GetString), typeof(StringNames),
            typeof(Il2CppReferenceArray<Il2CppSystem.Object>))]
        private static class TranslationController_GetString
        {
            /// <summary>
            /// Searches GameOptions linearly by numeric title. On a match it sets the text and
            /// returns false, so Harmony skips the original lookup; otherwise the original runs.
            /// The Add methods also call it directly, and on a miss their title string stays "".
            /// </summary>
            public static bool Prefix(StringNames DKEHCKOHMOH, ref string __result)
            {
                for (var i = 0; i < CustomGameOptions.GameOptions.Length; i++)
                    if ((int)DKEHCKOHMOH == (int)CustomGameOptions.GameOptions[i].optionTitle)
                    {
                        __result = CustomGameOptions.GameOptions[i].optionTitleText;
                        return false;
                    }

                return true;
            }
        }

        [HarmonyPatch(typeof(GameOptionsMenu), nameof(GameOptionsMenu.Start))]
        public static class GameOptionsMenu_Start
        {
            /// <summary>
            /// Change handler wired into every custom widget, and into matched widgets when they
            /// are enabled. It does nothing unless AmongUsClient.Instance exists and DBKKIFDAAFC()
            /// returns true.
            /// </summary>
            public static void OnValueChanged(OptionBehaviour option)
            {
                if (!AmongUsClient.Instance || !AmongUsClient.Instance.DBKKIFDAAFC()) return;

                for (var i = 0; i < CustomGameOptions.GameOptions.Length; i++)
                    if ((int)option.Title == (int)CustomGameOptions.GameOptions[i].optionTitle)
                    {
                        // Toggles store 1 or 0. Other types store GetInt(), and Convert.ToByte
                        // throws OverflowException outside 0–255, so option ranges must fit in a
                        // byte.
                        if (CustomGameOptions.GameOptions[i].optionType == OptionType.Toggle)
                            CustomGameOptions.GameOptions[i].byteValue = Convert.ToByte(option.GetBool());
                        else
                            CustomGameOptions.GameOptions[i].byteValue = Convert.ToByte(option.GetInt());

                        break;
                    }

                // When PDLFMJHNIJO is set, it is cleared first and then POPMEFBPJEL is called on
                // the first GameOptionsMenu found.
                if (PlayerControl.GameOptions.PDLFMJHNIJO)
                {
                    PlayerControl.GameOptions.PDLFMJHNIJO = false;
                    Object.FindObjectOfType<GameOptionsMenu>().POPMEFBPJEL();
                }

                var localPlayer = PlayerControl.LocalPlayer;
                // Sends the game's own options; the RpcSyncSettings postfix in PlayerControlPatch
                // then sends the custom bytes as well.
                if (localPlayer != null) localPlayer.RpcSyncSettings(PlayerControl.GameOptions);
            }

            public static void Postfix(ref GameOptionsMenu __instance)
            {
                // Reset so that each Start call lays out rows from the top again and customOptions
                // holds only widgets from this menu.
                customOptionCount = 0;
                customOptions.Clear();

                // Headers form the outer loop and options the inner loop, so rows appear grouped
                // in header order. An option whose optionHeader matches no header is never shown.
                for (var j = 0; j < CustomGameOptions.GameOptionHeaders.Length; j++)
                {
                    AddHeader(ref __instance, CustomGameOptions.GameOptionHeaders[j].title.ToString(), CustomGameOptions.GameOptionHeaders[j].hexColor);

                    for (var i = 0; i < CustomGameOptions.GameOptions.Length; i++)
                        if (CustomGameOptions.GameOptions[i].optionHeader == CustomGameOptions.GameOptionHeaders[j].title)
                        {
                            // Types other than these three get no row and do not advance
                            // customOptionCount.
                            switch (CustomGameOptions.GameOptions[i].optionType)
                            {
                                case OptionType.Count:
                                    customOptions.Add(new CustomOption
                                    {
                                        optionBehaviour = AddNumberOption(ref __instance, (StringNames)CustomGameOptions.GameOptions[i].optionTitle, CustomGameOptions.GameOptions[i].byteValue,
                                            CustomGameOptions.GameOptions[i].minValue, CustomGameOptions.GameOptions[i].maxValue), optionTitle = CustomGameOptions.GameOptions[i].optionTitle
                                    });
                                    break;
                                case OptionType.Timer:
                                    customOptions.Add(new CustomOption
                                    {
                                        optionBehaviour = AddTimerNumberOption(ref __instance, (StringNames)CustomGameOptions.GameOptions[i].optionTitle, CustomGameOptions.GameOptions[i].byteValue,
                                            CustomGameOptions.GameOptions[i].minValue, CustomGameOptions.GameOptions[i].maxValue), optionTitle = CustomGameOptions.GameOptions[i].optionTitle
                                    });
                                    break;
                                case OptionType.Toggle:
                                    customOptions.Add(new CustomOption
                                    {
                                        optionBehaviour = AddToggleOption(ref __instance, (StringNames)CustomGameOptions.GameOptions[i].optionTitle, CustomGameOptions.GameOptions[i].byteValue),
                                        optionTitle = CustomGameOptions.GameOptions[i].optionTitle
                                    });
                                    break;
                            }
                        }
                }

                // The search includes inactive children. Any that are still hidden are shown with
                // their PassiveButton disabled, so they display but do not respond to clicks.
                var toggleOptions = __instance.GetComponentsInChildren<ToggleOption>(true);
                for (var i = 0; i < toggleOptions.Count; i++)
                    if (!toggleOptions[i].gameObject.activeSelf)
                    {
                        toggleOptions[i].gameObject.SetActive(true);
                        toggleOptions[i].GetComponentInChildren<PassiveButton>().enabled = false;
                    }
            }

            /// <summary>
            /// Builds a spacer row: a clone of the MapName number option with children 1 and 2
            /// hidden and no title text.
            /// </summary>
            public static void AddEmpty(ref GameOptionsMenu __instance)
            {
                customOptionCount++;

                var numberOption = Object.Instantiate(__instance.GetComponentsInChildren<NumberOption>(true)
                    .Where(x => x.Title == StringNames.MapName).ToList().First(), __instance.transform);
                numberOption.transform.localPosition = new Vector3(numberOption.transform.localPosition.x,
                    -7.85f - (0.5f * customOptionCount), numberOption.transform.localPosition.z);
                numberOption.transform.GetChild(1).gameObject.SetActive(false);
                numberOption.transform.GetChild(2).gameObject.SetActive(false);
                numberOption.TitleText.Text = "";

                __instance.GetComponentInParent<Scroller>().YBounds.max += ScrollerYBoundsIncrement;
            }

            /// <summary>
            /// Builds a header row from a clone of the VisualTasks toggle, with children 1 and 2
            /// hidden so that only the coloured title shows. First() throws
            /// InvalidOperationException if the menu has no such toggle.
            /// </summary>
            public static void AddHeader(ref GameOptionsMenu __instance, string headerTitle, string hexColor)
            {
                customOptionCount++;

                var gameOptionsHeader = Object.Instantiate(__instance.GetComponentsInChildren<ToggleOption>(true)
                    .Where(x => x.Title == StringNames.VisualTasks).ToList().First(), __instance.transform);

                var activeState = gameOptionsHeader.gameObject.activeSelf;

                if (gameOptionsHeader != null)
                {
                    gameOptionsHeader.transform.localPosition = new Vector3(gameOptionsHeader.transform.localPosition.x,
                        -7.85f - (0.5f * customOptionCount), gameOptionsHeader.transform.localPosition.z);
                    gameOptionsHeader.transform.GetChild(1).gameObject.SetActive(false);
                    gameOptionsHeader.transform.GetChild(2).gameObject.SetActive(false);

                    // A clone of an inactive template is made visible with its button disabled, so
                    // the header cannot be toggled.
                    if (!activeState)
                    {
                        gameOptionsHeader.GetComponentInChildren<PassiveButton>().enabled = false;
                        gameOptionsHeader.gameObject.SetActive(true);
                    }

                    // Wraps the title in a colour tag, and FFFFFFFF switches back to white for any
                    // text that follows.
                    gameOptionsHeader.TitleText.Text = $"[{hexColor}]{headerTitle}[FFFFFFFF]";
                }

                __instance.GetComponentInParent<Scroller>().YBounds.max += ScrollerYBoundsIncrement;
            }

            /// <summary>
            /// Clones the MapName number option and retargets it at this option. Example: if
            /// customOptionCount is 3 before the call, it becomes 4 and the row sits at y = -7.85 -
            /// 2.0 = -9.85.
            /// </summary>
            public static OptionBehaviour AddNumberOption(ref GameOptionsMenu __instance, StringNames title, int value, float minValue, float maxValue)
            {
                customOptionCount++;

                var numberOption = Object.Instantiate(__instance.GetComponentsInChildren<NumberOption>(true)
                    .Where(x => x.Title == StringNames.MapName).ToList().First(), __instance.transform);

                if (numberOption != null)
                {
                    numberOption.transform.localPosition = new Vector3(numberOption.transform.localPosition.x,
                        -7.85f - (0.5f * customOptionCount), numberOption.transform.localPosition.z);
                    numberOption.Title = title;
                    numberOption.Value = value;
                    // ValidRange bounds the values the widget accepts.
                    numberOption.ValidRange.min = minValue;
                    numberOption.ValidRange.max = maxValue;

                    var myRes = "";
                    TranslationController_GetString.Prefix(numberOption.Title, ref myRes);
                    numberOption.TitleText.Text = myRes;

                    // Replaces the template's handler, so edits go to OnValueChanged instead of
                    // the MapName setting.
                    numberOption.OnValueChanged = (Action<OptionBehaviour>)OnValueChanged;
                    numberOption.gameObject.AddComponent<OptionBehaviour>();
                }

                __instance.GetComponentInParent<Scroller>().YBounds.max += ScrollerYBoundsIncrement;

                return numberOption;
            }

            /// <summary>
            /// Works like AddNumberOption, but clones the number option whose Title is StringNames
            /// value 140, so the row takes that template's look.
            /// </summary>
            public static OptionBehaviour AddTimerNumberOption(ref GameOptionsMenu __instance, StringNames title, int value, float minValue, float maxValue)
            {
                customOptionCount++;

                var numberOption = Object.Instantiate(__instance.GetComponentsInChildren<NumberOption>(true)
                    .Where(x => x.Title == (StringNames)140).ToList().First(), __instance.transform);

                if (numberOption)
                {
                    numberOption.transform.localPosition = new Vector3(numberOption.transform.localPosition.x,
                        -7.85f - (0.5f * customOptionCount), numberOption.transform.localPosition.z);
                    numberOption.Title = title;
                    numberOption.Value = value;
                    numberOption.ValidRange.min = minValue;
                    numberOption.ValidRange.max = maxValue;

                    var myRes = "";
                    TranslationController_GetString.Prefix(numberOption.Title, ref myRes);
                    numberOption.TitleText.Text = myRes;

                    numberOption.OnValueChanged = (Action<OptionBehaviour>)OnValueChanged;
                    numberOption.gameObject.AddComponent<OptionBehaviour>();
                }

                __instance.GetComponentInParent<Scroller>().YBounds.max += ScrollerYBoundsIncrement;

                return numberOption;
            }

            public static OptionBehaviour AddToggleOption(ref GameOptionsMenu __instance, StringNames title, int value)
            {
                customOptionCount++;

                var toggleOption = Object.Instantiate(__instance.GetComponentsInChildren<ToggleOption>(true)
                    .Where(x => x.Title == StringNames.VisualTasks).ToList().First(), __instance.transform);

                var activeState = toggleOption.gameObject.activeSelf;

                if (toggleOption != null)
                {
                    toggleOption.transform.localPosition = new Vector3(toggleOption.transform.localPosition.x,
                        -7.85f - (0.5f * customOptionCount), toggleOption.transform.localPosition.z);
                    toggleOption.Title = title;
                    // The checkbox is on only when value is 1; any other byte leaves it off.
                    toggleOption.CheckMark.enabled = value == 1;

                    var myRes = "";
                    TranslationController_GetString.Prefix(toggleOption.Title, ref myRes);
                    toggleOption.TitleText.Text = myRes;

                    toggleOption.OnValueChanged = (Action<OptionBehaviour>)OnValueChanged;
                    toggleOption.gameObject.AddComponent<OptionBehaviour>();

                    if (!activeState)
                    {
                        toggleOption.GetComponentInChildren<PassiveButton>().enabled = false;
                        toggleOption.gameObject.SetActive(true);
                    }
                }

                __instance.GetComponentInParent<Scroller>().YBounds.max += ScrollerYBoundsIncrement;

                return toggleOption;
            }
        }

        [HarmonyPatch(typeof(GameSettingMenu), nameof(GameSettingMenu.OnEnable))]
        private static class GameSettingsMenu_OnEnable
        {
            /// <summary>
            /// Runs before the original OnEnable and replaces HideForOnline with an empty array, so
            /// the original has no transforms listed to hide.
            /// </summary>
            private static void Prefix(ref GameSettingMenu __instance)
            {
                __instance.HideForOnline = new Il2CppReferenceArray<Transform>(0);
            }
        }

        [HarmonyPatch(typeof(NumberOption), nameof(NumberOption.OnEnable))]
        private static class NumberOption_OnEnable
        {
            /// <summary>
            /// Matches by comparing the ToString() text of both titles. On a match it fills in the
            /// title, handler and stored byteValue and returns false, so the original OnEnable does
            /// not overwrite them. Unmatched widgets run the original.
            /// </summary>
            private static bool Prefix(ref NumberOption __instance)
            {
                for (var i = 0; i < CustomGameOptions.GameOptions.Length; i++)
                    if (__instance.Title.ToString() == CustomGameOptions.GameOptions[i].optionTitle.ToString())
                    {
                        var myRes = "";
                        TranslationController_GetString.Prefix(__instance.Title, ref myRes);
                        __instance.TitleText.Text = myRes;
                        __instance.OnValueChanged = (Action<OptionBehaviour>)GameOptionsMenu_Start.OnValueChanged;
                        __instance.Value = CustomGameOptions.GameOptions[i].byteValue;
                        __instance.enabled = true;

                        return false;
                    }

                return true;
            }
        }

        [HarmonyPatch(typeof(ToggleOption), nameof(ToggleOption.OnEnable))]
        private static class ToggleOption_OnEnable
        {
            private static bool Prefix(ref ToggleOption __instance)
            {
                for (var i = 0; i < CustomGameOptions.GameOptions.Length; i++)
                    if (__instance.Title.ToString() == CustomGameOptions.GameOptions[i].optionTitle.ToString())
                    {
                        var myRes = "";
                        TranslationController_GetString.Prefix(__instance.Title, ref myRes);
                        __instance.TitleText.Text = myRes;
                        // Works like the number variant, but the check mark is on only when
                        // byteValue == 1.
                        __instance.CheckMark.enabled = CustomGameOptions.GameOptions[i].byteValue == 1;
                        __instance.OnValueChanged = (Action<OptionBehaviour>)GameOptionsMenu_Start.OnValueChanged;
                        __instance.enabled = true;

                        return false;
                    }

                return true;
            }
        }

        [HarmonyPatch(typeof(PAMOPBEDCNI), nameof(PAMOPBEDCNI.NHJLMAAHKJF))]
        private static class GameOptionsData_ToHudString
        {
            /// <summary>
            /// Postfix on PAMOPBEDCNI.NHJLMAAHKJF. When HudPage is 0, the original text is kept; on
            /// any other page the text is replaced by the mod's options for that page.
            /// </summary>
            private static void Postfix(ref string __result)
            {
                StringBuilder sb;

                if (CustomGameOptions.HudPage == 0)
                {
                    sb = new StringBuilder(__result);
                }
                else
                {
                    sb = new StringBuilder();
                    sb.AppendLine($"[FFA500FF]Town Of Impostors ({CustomGameOptions.HudPage}/2)[FFFFFFFF]");

                    // Lists only headers whose page equals HudPage, each followed by its options
                    // in GameOptions order.
                    for (var i = 0; i < CustomGameOptions.GameOptionHeaders.Length; i++)
                        if (CustomGameOptions.GameOptionHeaders[i].page == CustomGameOptions.HudPage)
                        {
                            sb.AppendLine();
                            sb.AppendLine($"[{CustomGameOptions.GameOptionHeaders[i].hexColor}]{CustomGameOptions.GameOptionHeaders[i].title}[FFFFFFFF]");

                            for (var j = 0; j < CustomGameOptions.GameOptions.Length; j++)
                                if (CustomGameOptions.GameOptions[j].optionHeader == CustomGameOptions.GameOptionHeaders[i].title)
                                    if (CustomGameOptions.GameOptions[j].optionType == OptionType.Toggle)
                                    {
                                        var on = CustomGameOptions.GameOptions[j].byteValue == 1;

                                        sb.AppendLine(CustomGameOptions.GameOptions[j].optionTitleText + ": " + (on ? "On" : "Off"));
                                    }
                                    else if (CustomGameOptions.GameOptions[j].optionType == OptionType.Timer)
                                    {
                                        // Timers get an s suffix, so byteValue 30 prints as
                                        // "Title: 30s". Counts print the bare number, and toggles
                                        // print On for 1 and Off otherwise.
                                        sb.AppendLine($"{CustomGameOptions.GameOptions[j].optionTitleText}: {CustomGameOptions.GameOptions[j].byteValue}s");
                                    }
                                    else
                                    {
                                        sb.AppendLine($"{CustomGameOptions.GameOptions[j].optionTitleText}: {CustomGameOptions.GameOptions[j].byteValue}");
                                    }
                        }
                }

                __result = sb.ToString();
            }
        }

        [HarmonyPatch(typeof(PAMOPBEDCNI), nameof(PAMOPBEDCNI.OBBPKOCNPDG), typeof(Il2CppSystem.IO.BinaryReader))]
        private static class GameOptionsData_Deserialize
        {
            /// <summary>
            /// Runs after the original read, so the custom bytes are taken from where the original
            /// stopped: one per GameOptions entry, in the order the serialize postfix writes them.
            /// A failed read is swallowed and leaves that option's old value.
            /// </summary>
            private static void Postfix(Il2CppSystem.IO.BinaryReader HFPCBBHJIPJ)
            {
                for (var i = 0; i < CustomGameOptions.GameOptions.Length; i++)
                    try
                    {
                        CustomGameOptions.GameOptions[i].byteValue = HFPCBBHJIPJ.ReadByte();
                    }
                    catch
                    {
                        // ignored
                    }

                // Pushes the new values onto the widgets from the last Start; the null check skips
                // entries whose widget is gone.
                for (var i = 0; i < customOptions.Count; i++)
                    if (customOptions[i].optionBehaviour != null)
                    {
                        // Compares exact types, so only NumberOption and ToggleOption instances
                        // are updated.
                        if (customOptions[i].optionBehaviour.GetType() == typeof(NumberOption))
                            ((NumberOption)customOptions[i].optionBehaviour).Value = CustomGameOptions.GetValueFromReference(customOptions[i].optionTitle);
                        else if (customOptions[i].optionBehaviour.GetType() == typeof(ToggleOption))
                            ((ToggleOption)customOptions[i].optionBehaviour).CheckMark.enabled =
                                CustomGameOptions.GetValueFromReference(customOptions[i].optionTitle) == 1;
                    }
            }
        }

        [HarmonyPatch(typeof(PAMOPBEDCNI), nameof(PAMOPBEDCNI.OBBPKOCNPDG), typeof(MessageReader))]
        private static class GameOptionsData_DeserializeM
        {
            /// <summary>
            /// Reads the custom bytes the same way from a MessageReader, but leaves the on-screen
            /// widgets unchanged.
            /// </summary>
            private static void Postfix(MessageReader HFPCBBHJIPJ)
            {
                for (var i = 0; i < CustomGameOptions.GameOptions.Length; i++)
                    try
                    {
                        CustomGameOptions.GameOptions[i].byteValue = HFPCBBHJIPJ.ReadByte();
                    }
                    catch
                    {
                        // ignored
                    }
            }
        }

        [HarmonyPatch(typeof(PAMOPBEDCNI), nameof(PAMOPBEDCNI.DDBOGBJIONG), typeof(Il2CppSystem.IO.BinaryWriter), typeof(byte))]
        private static class GameOptionsData_Serialize
        {
            /// <summary>
            /// Appends every byteValue after the original data. Adding, removing or reordering
            /// GameOptions entries changes this layout for both readers.
            /// </summary>
            private static void Postfix(Il2CppSystem.IO.BinaryWriter CDKLDMFODLF)
            {
                for (var i = 0; i < CustomGameOptions.GameOptions.Length; i++)
                    CDKLDMFODLF.Write(CustomGameOptions.GameOptions[i].byteValue);
            }
        }
    }
}
