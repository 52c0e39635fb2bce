using System;
using System.Linq;
using System.Reflection;
using BepInEx.IL2CPP;
using Hazel;
using TownOfImpostors;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the plug-in as the loader does, once a run.</summary>
public class PluginFixture
{
    public PluginFixture() => Chainloader.LoadPlugin(Assembly.Load("TownOfImpostors"));
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<PluginFixture> { }

/// <summary>Each test starts a fresh session and ends it, so the game's end resets the plug-in.</summary>
[Collection("Game")]
public abstract class GameTest : IDisposable
{
    private readonly byte[] options = CustomGameOptions.GameOptions.Select(o => o.byteValue).ToArray();

    protected GameTest() => GameHost.NewSession();

    public void Dispose()
    {
        GameHost.NewSession();
        for (int i = 0; i < options.Length; i++) CustomGameOptions.GameOptions[i].byteValue = options[i];
        CustomGameOptions.HudPage = 0;
    }

    protected PlayerControl[] Players;
    protected HudManager Hud;
    /// <summary>The map of the next StartRound; a new one when not set.</summary>
    protected ShipStatus Ship;

    /// <summary>Players three units apart on y = 0, the first local; the roles, if given, arrive as a SetRoles RPC.</summary>
    protected void StartRound(int count, int[] impostors, params byte[][] roles)
    {
        Players = Enumerable.Range(0, count).Select(i => GameHost.AddPlayer("P" + i, i * 3f, 0f)).ToArray();
        Hud = GameHost.StartRound(Ship ??= GameHost.BuildMap(), impostors.Select(i => Players[i]).ToArray());
        if (roles.Length > 0) Receive((byte)CustomRPC.SetRoles, roles.SelectMany(ids => ids.Prepend((byte)ids.Length)).ToArray());
    }

    protected static void SetOption(OptionTitle title, byte value) =>
        CustomGameOptions.GameOptions.First(o => o.optionTitle == title).byteValue = value;

    /// <summary>Hands RPC bytes to the local player, as another client's message arrives.</summary>
    protected static void Receive(byte callId, byte[] data) => PlayerControl.LocalPlayer.HandleRpc(callId, new MessageReader(data));

    protected static (byte callId, byte[] data) LastSent(CustomRPC rpc) => AmongUsClient.Instance.SentRpcs.Last(r => r.callId == (byte)rpc);

    /// <summary>The names of the HUD buttons shown.</summary>
    protected string[] Shown => Hud.GetComponentsInChildren<KillButtonManager>(false).Select(b => b.name).ToArray();

    protected static void Click(CustomButton button) => button.KillButtonManager.GetComponent<PassiveButton>().OnClick.Invoke();
}
