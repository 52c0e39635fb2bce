/*
 * Counterpart of DisguiseButton, shown only while DisguisePlugin.disguiseActivated is true. Its
 * timer serves as the disguise's duration. The disguise ends and the deactivate RPC goes out for
 * the local player either when that timer runs out or when the player clicks.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public class DisguiseOffButton : CustomButton
    {
        public DisguiseOffButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void Setup()
        {
            base.Setup();
            OnEnabled = () => StartCooldown();
            // When the timer expires, the disguise is removed through the same RPC a click sends.
            OnCooldownEnd = () => RpcFunctions.RpcDeactivateDisguise(PlayerControl.LocalPlayer.PlayerId);
            // The shift is added to the current position, so each call to Setup moves the timer
            // text by another (-0.15, 0.1).
            KillButtonManager.TimerText.transform.localPosition += new Vector3(-0.15f, 0.1f, 0f);
            KillButtonManager.TimerText.transform.localScale = new Vector3(0.6f, 0.6f);
            IsEffectTimer = true;
        }

        public override void OnClickAction()
        {
            // There is no InCooldown check, so a click can end the disguise at any moment during
            // the countdown.
            if (CanUse())
            {
                RpcFunctions.RpcDeactivateDisguise(PlayerControl.LocalPlayer.PlayerId);
            }
        }

        public override bool ButtonEnabled()
        {
            if (PlayerControl.LocalPlayer == null || !CustomGameOptions.GetBoolFromReference(OptionTitle.DisguiseAbility) || !DisguisePlugin.disguiseActivated) return false;
            return base.ButtonEnabled();
        }

        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            return true;
        }
    }
}
