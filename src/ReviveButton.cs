/*
 * Doctor button that revives the nearest dead player when their body lies within one unit. It
 * sends RpcRevivePlayer with the dead player's id and then the reviver's id, and starts its
 * cooldown.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public class ReviveButton : CustomButton
    {
        public ReviveButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        : base(category, hudManager, cooldownReference, resourcePath, positionOffset)
        {
        }

        public override void OnClickAction()
        {
            if (CanUse() && !InCooldown)
            {
                // closestDeadPlayer is set together with closestDeadBody in
                // DoctorPlugin.RevivePluginUpdate. CanUse has just confirmed that a body exists.
                RpcFunctions.RpcRevivePlayer(DoctorPlugin.closestDeadPlayer.PlayerId, PlayerControl.LocalPlayer.PlayerId);

                StartCooldown();
            }
        }

        public override bool ButtonEnabled()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            return base.ButtonEnabled();
        }

        public override bool CanUse()
        {
            if (PlayerControl.LocalPlayer == null) return false;
            if (DoctorPlugin.closestDeadBody != null)
            {
                // Compares local positions. A body 0.8 away passes, while one exactly 1.0 away
                // fails because the test is strict.
                float dist = Vector2.Distance(DoctorPlugin.closestDeadBody.transform.localPosition, PlayerControl.LocalPlayer.transform.localPosition);
                if (dist < 1f)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
