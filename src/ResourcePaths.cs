/*
 * Manifest resource names of the embedded PNG images used for the mod's buttons.
 * LobbyBehaviourPatch and SheriffPlugin read them with Assembly.GetManifestResourceStream. Each
 * name is the assembly namespace, the Resources folder and the file name joined by dots. A name
 * that does not match an embedded file makes that lookup return no stream.
 */
namespace TownOfImpostors
{
    public static class ResourcePaths
    {
        public static string DragIconButton = "TownOfImpostors.Resources.Drag_Icon.png";
        public static string DropIconButton = "TownOfImpostors.Resources.Drop_Icon.png";
        public static string DisposeButton = "TownOfImpostors.Resources.Dispose.png";
        public static string ReviveButton = "TownOfImpostors.Resources.Revive.png";
        public static string DisguiseButton = "TownOfImpostors.Resources.Disguise.png";
        public static string DisguiseOffButton = "TownOfImpostors.Resources.Unveil.png";
        public static string SampleDNAButton = "TownOfImpostors.Resources.Sample_DNA.png";
        /// <summary>
        /// Read by the lobby cycle-options button.
        /// </summary>
        public static string CycleOptionsButton = "TownOfImpostors.Resources.CycleOptions.png";
        /// <summary>
        /// Read by SheriffPlugin.CreateKillButtonSprite.
        /// </summary>
        public static string SheriffKillButton = "TownOfImpostors.Resources.Shoot.png";
        public static string AgentCamsButton = "TownOfImpostors.Resources.AgentCams.png";
        public static string AgentRadarButton = "TownOfImpostors.Resources.AgentRadar.png";
        public static string AgentVitalsButton = "TownOfImpostors.Resources.AgentVitals.png";
        public static string AgentLogsButton = "TownOfImpostors.Resources.AgentLogs.png";
    }
}
