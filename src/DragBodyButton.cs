/*
 * Starts dragging the nearest dead body. The button shows only while the local player drags
 * nothing, and it is usable only when DragBodyPlugin holds both a closest body and its player. A
 * click sends the drag to every client and starts the cooldown.
 */
using UnityEngine;

namespace TownOfImpostors
{
    /// <summary>
    /// Drags the body in reach; hidden while dragging, so it never overlaps DropBodyButton.
    /// </summary>
    public class DragBodyButton : CustomButton
    {
        public DragBodyButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void OnClickAction()
        {
            // The click tests CanUse and the timer itself, because the grey colour set in Update
            // does not stop the click event from firing.
            if (CanUse() && !InCooldown)
            {
                RpcFunctions.RpcDragBody(PlayerControl.LocalPlayer.PlayerId, DragBodyPlugin.closestDeadPlayer.PlayerId);
                StartCooldown();
            }
        }

        public override bool ButtonEnabled()
        {
            if (PlayerControl.LocalPlayer == null || DragBodyPlugin.dragBodyProperties.ContainsKey(PlayerControl.LocalPlayer.PlayerId)) return false;
            return base.ButtonEnabled();
        }

        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            return DragBodyPlugin.closestDeadBody != null && DragBodyPlugin.closestDeadPlayer != null;
        }
    }
}
