/*
 * Ends the local player's drag. This button and DragBodyButton test dragBodyProperties in opposite
 * ways, so at most one of the two is shown at a time. A click sends the drop to every client,
 * whatever Timer holds.
 */
using UnityEngine;

namespace TownOfImpostors
{
    /// <summary>
    /// Shown only while the local player drags a body; its click drops it where it lies.
    /// </summary>
    public class DropBodyButton : CustomButton
    {
        public DropBodyButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void OnClickAction()
        {
            if (CanUse())
            {
                RpcFunctions.RpcDropBody(PlayerControl.LocalPlayer.PlayerId);
            }
        }

        public override bool ButtonEnabled()
        {
            if (PlayerControl.LocalPlayer == null || !DragBodyPlugin.dragBodyProperties.ContainsKey(PlayerControl.LocalPlayer.PlayerId)) return false;
            return base.ButtonEnabled();
        }

        public override bool CanUse()
        {
            return PlayerControl.LocalPlayer != null;
        }
    }
}
