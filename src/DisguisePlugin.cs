/*
 * Holds the shared disguise state: each player's original look, which player each one is currently
 * shown as, the sampled DNA target and whether a disguise is active. ClearAllDisguises writes
 * every stored look back onto the matching PlayerControl and points each disguise entry back at
 * its own id. Reset does the same and then empties every collection.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using TownOfImpostors;

namespace TownOfImpostors
{
    public static class DisguisePlugin
    {
        /// <summary>
        /// Snapshot of one player's appearance, used to restore them after a disguise.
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
        public static Dictionary<byte, DisguiseProperty> storedPlayerLooks = new Dictionary<byte, DisguiseProperty>();
        /// <summary>
        /// Maps a player id to the id whose look that player wears. ClearAllDisguises marks "not
        /// disguised" by mapping an id to itself.
        /// </summary>
        public static Dictionary<byte, byte> currentDisguises = new Dictionary<byte, byte>();
        public static PlayerControl targetPlayer = null;
        public static bool disguiseActivated = false;
        public static void ClearAllDisguises()
        {
            disguiseActivated = false;
            if (storedPlayerLooks != null)
            {
                List<byte> _keys = storedPlayerLooks.Keys.ToList();
                for (int i = 0; i < _keys.Count; i++)
                {
                    // This is a linear search per stored id. An id whose player is no longer in
                    // AllPlayerControls finds no match and is skipped.
                    for (int j = 0; j < PlayerControl.AllPlayerControls.Count; j++)
                    {
                        if (PlayerControl.AllPlayerControls[j].PlayerId == _keys[i])
                        {
                            PlayerControl.AllPlayerControls[j].SetColor(storedPlayerLooks[_keys[i]].ColorId);
                            PlayerControl.AllPlayerControls[j].SetSkin(storedPlayerLooks[_keys[i]].SkinId);
                            PlayerControl.AllPlayerControls[j].SetHat(storedPlayerLooks[_keys[i]].HatId, storedPlayerLooks[_keys[i]].ColorId);
                            PlayerControl.AllPlayerControls[j].SetPet(storedPlayerLooks[_keys[i]].PetId);
                            PlayerControl.AllPlayerControls[j].SetName(storedPlayerLooks[_keys[i]].Name, false);
                            // The name color is set on nameText directly, after SetName has run.
                            PlayerControl.AllPlayerControls[j].nameText.Color = storedPlayerLooks[_keys[i]].NameColor;
                            break;
                        }
                    }
                }
            }
            if (currentDisguises != null)
            {
                // The keys are copied first, so the dictionary is not written to while its own key
                // collection is being enumerated.
                List<byte> _keys = currentDisguises.Keys.ToList();
                for (int i = 0; i < _keys.Count; i++)
                {
                    currentDisguises[_keys[i]] = _keys[i];
                }
            }
        }

        public static void Reset()
        {
            // Looks must be restored before storedPlayerLooks is cleared, or nothing would be left
            // to apply.
            ClearAllDisguises();
            targetPlayer = null;
            storedPlayerLooks.Clear();
            currentDisguises.Clear();
            disguiseActivated = false;
        }
    }
}
