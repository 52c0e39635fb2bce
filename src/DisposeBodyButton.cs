/*
 * Button that sends RpcDisposeBody for the local player while they are dragging a body and
 * standing near a vent. It is shown only when the DisposeBodyAbility option is on, and a click
 * starts its cooldown.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public class DisposeBodyButton : CustomButton
    {
        public DisposeBodyButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void OnClickAction()
        {
            if (CanUse() && !InCooldown)
            {
                RpcFunctions.RpcDisposeBody(PlayerControl.LocalPlayer.PlayerId);
                StartCooldown();
            }
        }

        public override bool ButtonEnabled()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            if (!CustomGameOptions.GetBoolFromReference(OptionTitle.DisposeBodyAbility)) return false;
            return base.ButtonEnabled();
        }
        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            if (!DragBodyPlugin.IsNearVent(PlayerControl.LocalPlayer)) return false;
            // The ContainsKey check comes before the indexer on the next line, which would throw
            // for a player with no drag entry.
            if (!DragBodyPlugin.dragBodyProperties.ContainsKey(PlayerControl.LocalPlayer.PlayerId)) return false;
            // The ?. also covers an entry that exists but holds null; both cases give false.
            return DragBodyPlugin.dragBodyProperties[PlayerControl.LocalPlayer.PlayerId]?.deadBody != null;
        }
    }
}
