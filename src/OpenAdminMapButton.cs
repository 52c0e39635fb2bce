/*
 * Agent button that opens the admin map from anywhere. It raises the console's usableDistance so
 * far that the range check passes, fires the console's own button click, then puts the saved
 * distance back and starts the cooldown.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public class OpenAdminMapButton : CustomButton
    {
        public OpenAdminMapButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void OnClickAction()
        {
            if (CanUse() && !InCooldown)
            {
                float _distance = AgentPlugin.AdminMapConsole.usableDistance;

                // Raised only for the length of the Invoke call on the next lines.
                AgentPlugin.AdminMapConsole.usableDistance = 999999f;

                AgentPlugin.AdminMapButton.OnClick.Invoke();

                AgentPlugin.AdminMapConsole.usableDistance = _distance;
                StartCooldown();
            }
        }

        public override bool ButtonEnabled()
        {
            // Hidden when no admin console was found on this map or when the agent admin-map
            // toggle is off.
            if (PlayerControl.LocalPlayer == null || AgentPlugin.AdminMapConsole == null || !CustomGameOptions.GetBoolFromReference(OptionTitle.AgentAdminMapUseToggle)) return false;
            return base.ButtonEnabled();
        }
        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            return true;
        }
    }
}
