namespace TownOfImpostors
{
    /// <summary>
    /// The plug-in's RPC ids; they start at 60, above the game's own ids in RPC.
    /// </summary>
    public enum CustomRPC
    {
        DragBody = 60,
        DropBody,
        RevivePlayer,
        SetRoles,
        SyncSettings,
        SheriffKill,
        StartDisguise,
        CreateDisguise,
        ClearAllDisguises,
        DisposeBody,
        DropAllBodies,
    }
}
