using BepInEx.Logging;

namespace TownOfImpostors
{
    /// <summary>
    /// The plug-in's log, set by Load.
    /// </summary>
    public static class DebugLogger
    {
        public static ManualLogSource Logger;
    }
}
