/*
 * Tracks which player ids hold the Agent role and finds the map's camera, door log, vitals and
 * admin map consoles with their PassiveButton components, so the Open*Button classes can trigger
 * those consoles from anywhere. TryGetConsolesAndButtons scans the scene and fills the static
 * fields, and Reset empties the agent list and nulls every cached reference. The buttons check
 * these fields for null before they enable themselves, so a map without one of the consoles leaves
 * that button hidden.
 */
using System.Collections.Generic;
using UnhollowerBaseLib;

namespace TownOfImpostors
{
    public static class AgentPlugin
    {
        /// <summary>
        /// Player ids of agents. Adding an id twice is not prevented, but IsAgent answers the same
        /// either way.
        /// </summary>
        public static List<byte> Agents = new List<byte>();
        public static SystemConsole CameraConsole = null;
        public static SystemConsole DoorLogsConsole = null;
        public static SystemConsole VitalsConsole = null;
        public static MapConsole AdminMapConsole = null;
        public static PassiveButton CameraButton = null;
        public static PassiveButton DoorLogsButton = null;
        public static PassiveButton VitalsButton = null;
        public static PassiveButton AdminMapButton = null;
        public static bool IsAgent(this byte playerId)
        {
            return Agents.Contains(playerId);
        }
        /// <summary>
        /// System consoles are told apart only by their UseIcon. When several consoles share an
        /// icon, the last one scanned is kept.
        /// </summary>
        public static void TryGetConsolesAndButtons()
        {
            Il2CppArrayBase<SystemConsole> _systemConsoles = UnityEngine.Object.FindObjectsOfType<SystemConsole>();
            Il2CppArrayBase<MapConsole> _mapConsoles;
            for (int i = 0; i < _systemConsoles.Count; i++)
            {
                if (_systemConsoles[i].UseIcon == ImageNames.CamerasIcon)
                {
                    CameraConsole = _systemConsoles[i];
                    CameraButton = _systemConsoles[i].gameObject.GetComponent<PassiveButton>();
                }
                else if (_systemConsoles[i].UseIcon == ImageNames.DoorLogIcon)
                {
                    DoorLogsConsole = _systemConsoles[i];
                    DoorLogsButton = _systemConsoles[i].gameObject.GetComponent<PassiveButton>();
                }
                else if (_systemConsoles[i].UseIcon == ImageNames.VitalsIcon)
                {
                    VitalsConsole = _systemConsoles[i];
                    VitalsButton = _systemConsoles[i].gameObject.GetComponent<PassiveButton>();
                }
            }

            _mapConsoles = UnityEngine.Object.FindObjectsOfType<MapConsole>();
            for (int i = 0; i < _mapConsoles.Count; i++)
            {
                // Any of three icon values counts as an admin map, and the first match ends the
                // scan.
                if (_mapConsoles[i].UseIcon == ImageNames.AdminMapIcon || _mapConsoles[i].UseIcon == ImageNames.AdminMapIcon2 || _mapConsoles[i].UseIcon == ImageNames.AdminMapIcon3)
                {
                    AdminMapConsole = _mapConsoles[i];
                    AdminMapButton = _mapConsoles[i].gameObject.GetComponent<PassiveButton>();
                    break;
                }
            }

            // Fields are only assigned on a match, so without a Reset a console cached by an
            // earlier scan survives. These checks therefore log only when nothing has been found
            // since the last Reset.
            if (CameraConsole == null)
                DebugLogger.Logger.LogMessage("Could not find a CameraConsole");
            if (DoorLogsConsole == null)
                DebugLogger.Logger.LogMessage("Could not find a DoorLogsConsole");
            if (VitalsConsole == null)
                DebugLogger.Logger.LogMessage("Could not find a VitalsConsole");
            if (AdminMapConsole == null)
                DebugLogger.Logger.LogMessage("Could not find a AdminMapConsole");
        }
        public static void Reset()
        {
            Agents.Clear();
            CameraConsole = null;
            DoorLogsConsole = null;
            VitalsConsole = null;
            AdminMapConsole = null;
            CameraButton = null;
            DoorLogsButton = null;
            VitalsButton = null;
            AdminMapButton = null;
        }
    }
}
