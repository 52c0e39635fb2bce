/*
 * Holds disguise state shared across the mod: original looks stored per byte id, a byte-to-byte
 * map of current disguises, the chosen target player and an activation flag. Reset lets
 * DisguisePlugin clear all disguises, then empties every field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BepInEx.IL2CPP.Utils;
using HarmonyLib;
using static TownOfImpostors.DisguiseProperties;

namespace TownOfImpostors
{
    public static class DisguiseProperties
    {
        public static Dictionary<byte, DisguiseProperty> storedPlayerLooks = new Dictionary<byte, DisguiseProperty>();
        public static Dictionary<byte, byte> currentDisguises = new Dictionary<byte, byte>();

        public static PlayerControl targetPlayer = null;
        public static bool disguiseActivated = false;
        public static void Reset()
        {
            // This runs first, while both maps still hold their entries; the maps are emptied only
            // after it returns.
            DisguisePlugin.ClearAllDisguises();
            targetPlayer = null;
            storedPlayerLooks.Clear();
            currentDisguises.Clear();
            disguiseActivated = false;
        }

        /// <summary>
        /// One snapshot of a look: colour, skin, hat and pet ids, plus the name text and its
        /// colour.
        /// </summary>
        public class DisguiseProperty
        {
            public byte ColorId;
            public uint SkinId;
            public uint HatId;
            public uint PetId;
            public String Name;
            public Color NameColor;
        }
    }
}
