using System.Collections.Generic;
using UnityEngine;

namespace TownOfImpostors
{
    /// <summary>
    /// Makes and keeps the custom buttons, and lays them out beside the kill button each frame.
    /// </summary>
    public static class CustomButtonManager
    {
        /// <summary>
        /// The distance between two button places, in units.
        /// </summary>
        public const float ButtonSpacing = 1.1f;
        private static readonly List<(CustomButton button, ButtonGroup group, int place)> Buttons = new List<(CustomButton, ButtonGroup, int)>();

        public static CustomButton CreateCustomButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset, ButtonType type, ButtonGroup group, int place = 0)
        {
            CustomButton button;
            switch (type)
            {
                case ButtonType.Disguise: button = new DisguiseButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                case ButtonType.DisguiseOff: button = new DisguiseOffButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                case ButtonType.DisposeBody: button = new DisposeBodyButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                case ButtonType.DragBody: button = new DragBodyButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                case ButtonType.DropBody: button = new DropBodyButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                case ButtonType.Revive: button = new ReviveButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                case ButtonType.TakeDNA: button = new TakeDNAButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                case ButtonType.OpenAdminMap: button = new OpenAdminMapButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                case ButtonType.OpenCameras: button = new OpenCameraButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                case ButtonType.OpenDoorLogs: button = new OpenDoorLogsButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
                default: button = new OpenVitalsButton(category, hudManager, cooldownReference, resourcePath, positionOffset); break;
            }
            button.Setup();
            Buttons.Add((button, group, place));
            return button;
        }

        /// <summary>
        /// Buttons of a HUD that is gone are dropped. An impostor's buttons start one place left of
        /// the kill button that impostors see; the others start at the kill button's place.
        /// </summary>
        public static void HudUpdate()
        {
            Buttons.RemoveAll(entry => entry.button.KillButtonManager == null);
            foreach ((CustomButton button, ButtonGroup group, int place) in Buttons)
            {
                int slot = group == ButtonGroup.Impostor ? place + 1 : place;
                button.Update(button.HudManager.KillButton.transform.localPosition + new Vector3(-ButtonSpacing * slot, 0f));
            }
        }
    }
}
