/*
 * Samples another player's DNA for the disguise ability. A click takes the closest player and, if
 * they are nearer than 0.5, stores them as DisguisePlugin.targetPlayer, which DisguiseButton
 * requires. It also tints this button with the target's palette color and shows that color's text
 * in the timer slot.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public class TakeDNAButton : CustomButton
    {
        public TakeDNAButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void Setup()
        {
            base.Setup();
            // Lets the ColorOverride set on a successful sample take effect.
            UseColorOverride = true;
            // Adds to the current offset, so repeated Setup calls move the text further.
            KillButtonManager.TimerText.transform.localPosition += new Vector3(-0.15f, 0.1f, 0f);
            KillButtonManager.TimerText.transform.localScale = new Vector3(0.6f, 0.6f);
        }

        public override void OnClickAction()
        {
            if (CanUse() && !InCooldown)
            {
                // The closest player is chosen at click time; CanUse does no distance check.
                PlayerControl _target = Util.GetClosestPlayer(PlayerControl.LocalPlayer, true);
                if (_target != null)
                {
                    double dist = Util.GetTrueDistBetweenPlayers(PlayerControl.LocalPlayer, _target);
                    // Only players strictly nearer than 0.5 are sampled; otherwise the click
                    // changes nothing. No cooldown is started in this method, whatever the
                    // outcome.
                    if (dist < 0.5)
                    {
                        DebugLogger.Logger.LogMessage("Taken DNA from player " + _target.PlayerId);
                        DisguisePlugin.targetPlayer = _target;
                        // The palette is indexed by the target's ColorId, so the tint matches
                        // their color.
                        ColorOverride = Palette.PlayerColors[DisguisePlugin.targetPlayer.Data.ColorId];
                        OverrideTimerText = true;
                        TextOverride = Palette.PlayerColors[DisguisePlugin.targetPlayer.Data.ColorId].ToString();
                    }
                }
            }
        }

        public override bool ButtonEnabled()
        {
            // Shown only while the disguise ability option is on.
            if (PlayerControl.LocalPlayer == null || !CustomGameOptions.GetBoolFromReference(OptionTitle.DisguiseAbility)) return false;
            return base.ButtonEnabled();
        }

        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            return true;
        }
    }
}
