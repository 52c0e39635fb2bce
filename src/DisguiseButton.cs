/*
 * HUD button that sends the activate-disguise RPC and starts its cooldown, once a DNA target has
 * been chosen in DisguisePlugin.targetPlayer. It hides itself while a disguise is active, leaving
 * DisguiseOffButton in its place.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public class DisguiseButton : CustomButton
    {
        public DisguiseButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void Setup()
        {
            base.Setup();
            // The cooldown restarts each time the button reappears, so a disguise cannot be
            // reapplied the moment the previous one ends.
            OnEnabled = () => StartCooldown();
        }

        public override void OnClickAction()
        {
            if (CanUse() && !InCooldown)
            {
                RpcFunctions.RpcActivateDisguise();
                StartCooldown();
            }
        }

        public override bool ButtonEnabled()
        {
            if (PlayerControl.LocalPlayer == null || !CustomGameOptions.GetBoolFromReference(OptionTitle.DisguiseAbility) || DisguisePlugin.disguiseActivated) return false;
            return base.ButtonEnabled();
        }

        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            // A target comes only from TakeDNAButton; until one is sampled, clicks do nothing.
            return DisguisePlugin.targetPlayer != null;
        }
    }
}
