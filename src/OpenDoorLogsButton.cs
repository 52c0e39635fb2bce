/*
 * Agent button that opens the door logs from anywhere. It works like the other agent buttons: it
 * saves the door log console's usableDistance, sets it very high, invokes the console's button,
 * restores the saved value and starts the cooldown.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public class OpenDoorLogsButton : CustomButton
    {
        public OpenDoorLogsButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void OnClickAction()
        {
            if (CanUse() && !InCooldown)
            {
                float _distance = AgentPlugin.DoorLogsConsole.usableDistance;

                // The distance override covers only the Invoke that follows.
                AgentPlugin.DoorLogsConsole.usableDistance = 999999f;

                AgentPlugin.DoorLogsButton.OnClick.Invoke();

                AgentPlugin.DoorLogsConsole.usableDistance = _distance;
                StartCooldown();
            }
        }

        public override bool ButtonEnabled()
        {
            // Not shown on maps without a door log console, or when the door-log toggle is off.
            if (PlayerControl.LocalPlayer == null || AgentPlugin.DoorLogsConsole == null || !CustomGameOptions.GetBoolFromReference(OptionTitle.AgentDoorLogsUseToggle)) return false;
            return base.ButtonEnabled();
        }
        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            return true;
        }
    }
}
