/*
 * Names remote call kinds with implicit values, PlayAnimation 0 through UpdateGameData 30, so
 * adding or reordering a member shifts every later value.
 */
namespace TownOfImpostors
{
    internal enum RPC
    {
        PlayAnimation,
        CompleteTask,
        SyncSettings,
        SetInfected,
        Exiled,
        CheckName,
        SetName,
        CheckColor,
        SetColor,
        SetHat,
        SetSkin,
        ReportDeadBody,
        MurderPlayer,
        SendChat,
        StartMeeting,
        SetScanner,
        SendChatNote,
        SetPet,
        SetStartCounter,
        EnterVent,
        ExitVent,
        SnapTo,
        Close,
        VotingComplete,
        CastVote,
        ClearVote,
        AddVote,
        CloseDoorsOfType,
        RepairSystem,
        SetTasks,
        UpdateGameData
    }
}
