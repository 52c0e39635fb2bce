/*
 * Agent button that opens vitals remotely. Besides lifting the console's usableDistance, it moves
 * the local player onto the vitals console for the duration of the click. Afterwards it restores
 * both the distance and the player's position and starts the cooldown.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public class OpenVitalsButton : CustomButton
    {
        public OpenVitalsButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void OnClickAction()
        {
            if (CanUse() && !InCooldown)
            {
                float _distance = AgentPlugin.VitalsConsole.usableDistance;
                // The position is saved so the player can be put back after the click.
                Vector3 _pos = PlayerControl.LocalPlayer.transform.position;
                AgentPlugin.VitalsConsole.usableDistance = 999999f;
                // For the click, the player stands exactly at the console, so any position-based
                // check made during the click sees them there. Both changes are undone right after
                // Invoke.
                PlayerControl.LocalPlayer.transform.position = AgentPlugin.VitalsConsole.transform.position;
                AgentPlugin.VitalsButton.OnClick.Invoke();

                AgentPlugin.VitalsConsole.usableDistance = _distance;
                PlayerControl.LocalPlayer.transform.position = _pos;
                StartCooldown();
            }
        }

        public override bool ButtonEnabled()
        {
            // Hidden when the map has no vitals console or when the vitals toggle is off.
            if (PlayerControl.LocalPlayer == null || AgentPlugin.VitalsConsole == null || !CustomGameOptions.GetBoolFromReference(OptionTitle.AgentVitalsUseToggle)) return false;
            return base.ButtonEnabled();
        }
        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            return true;
        }
    }
}
