/*
 * When the loader calls Load, the loader's log is kept in DebugLogger. The round-start setup and
 * the round-end resets of the role plug-ins are attached to GameActions. Then every Harmony patch
 * in the assembly is applied.
 */
using BepInEx;
using BepInEx.IL2CPP;
using HarmonyLib;

namespace TownOfImpostors
{
    /// <summary>
    /// The loader's entry: sets the log, attaches the game's start and end, and applies every patch.
    /// </summary>
    [BepInPlugin(Id, "Town Of Impostors", "1.4.0")]
    public class TownOfImpostorsPlugin : BasePlugin
    {
        public const string Id = "TownOfImpostors";
        public Harmony Harmony { get; } = new Harmony(Id);

        public override void Load()
        {
            DebugLogger.Logger = Log;
            GameActions.OnGameStart += AgentPlugin.TryGetConsolesAndButtons;
            GameActions.OnGameStart += JesterPlugin.Reset;
            GameActions.OnGameStart += LobbyBehaviourPatch.DestroyOptionsCycleButton;
            GameActions.OnGameEnd += () =>
            {
                AgentPlugin.Reset();
                DisguisePlugin.Reset();
                DoctorPlugin.Reset();
                DragBodyPlugin.Reset();
                SheriffPlugin.Reset();
            };
            Harmony.PatchAll();
        }
    }
}
