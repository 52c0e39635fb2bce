/*
 * Agent button that opens the security cameras from any position. It lifts the camera console's
 * usableDistance, triggers that console's button click, restores the saved distance and starts the
 * cooldown.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public class OpenCameraButton : CustomButton
    {
        public OpenCameraButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void OnClickAction()
        {
            if (CanUse() && !InCooldown)
            {
                float _distance = AgentPlugin.CameraConsole.usableDistance;

                // The huge distance lasts only for the click below and is undone at once.
                AgentPlugin.CameraConsole.usableDistance = 999999f;

                AgentPlugin.CameraButton.OnClick.Invoke();

                AgentPlugin.CameraConsole.usableDistance = _distance;
                StartCooldown();
            }
        }

        public override bool ButtonEnabled()
        {
            // Stays hidden when TryGetConsolesAndButtons found no camera console or when the
            // camera toggle is off.
            if (PlayerControl.LocalPlayer == null || AgentPlugin.CameraConsole == null || !CustomGameOptions.GetBoolFromReference(OptionTitle.AgentCameraUseToggle)) return false;
            return base.ButtonEnabled();
        }
        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            return true;
        }
    }
}
