/*
 * Checks the custom options on the settings menu and their sync. The menu holds a coloured header
 * per role and a labelled row per option, with default values and ranges. A host's click stores
 * the value and sends it both as the custom SyncSettings RPC and inside the game's own settings
 * message, which another client reads back. A guest's click changes and sends nothing. The lobby's
 * cycle button pages the option text and is gone once a round starts.
 */
using System.IO;
using System.Linq;
using TownOfImpostors;
using Xunit;

public class OptionsTests : GameTest
{
    /// <summary>
    /// A row is matched on the int value of its title, inactive rows included; Single fails if a
    /// title has no row or several.
    /// </summary>
    private static T Row<T>(GameOptionsMenu menu, OptionTitle title) where T : OptionBehaviour =>
        menu.GetComponentsInChildren<T>(true).Single(o => (int)o.Title == (int)title);

    [Fact]
    public void SettingsMenuListsAHeaderPerTitleAndEveryOptionWithLabelValueAndRange()
    {
        GameOptionsMenu menu = GameHost.OpenOptionsMenu();

        // Headers are the toggle rows whose text opens with a colour tag.
        string[] headers = menu.GetComponentsInChildren<ToggleOption>(true).Select(o => o.TitleText.Text).Where(t => t.StartsWith("[")).ToArray();
        Assert.Equal(new[] { "[FFFFFFFF]General[FFFFFFFF]", "[FFA100FF]Sheriff[FFFFFFFF]", "[0000FFFF]Doctor[FFFFFFFF]", "[FF00D1FF]Jester[FFFFFFFF]", "[63B1FFFF]Agent[FFFFFFFF]", "[FF0000FF]Impostor[FFFFFFFF]" }, headers);
        // Twenty rows lie past ZeroCooldown, not counting plain OptionBehaviour objects.
        Assert.Equal(20, menu.GetComponentsInChildren<OptionBehaviour>(true).Count(o => (int)o.Title > (int)OptionTitle.ZeroCooldown && o.GetType() != typeof(OptionBehaviour)));
        NumberOption cooldown = Row<NumberOption>(menu, OptionTitle.SheriffKillCooldown);
        Assert.Equal(("Sheriff Kill Cooldown", 30f, 10f, 60f), (cooldown.TitleText.Text, cooldown.Value, cooldown.ValidRange.min, cooldown.ValidRange.max));
        ToggleOption eject = Row<ToggleOption>(menu, OptionTitle.CustomRoleOnEject);
        Assert.Equal(("Show Role On Eject", true), (eject.TitleText.Text, eject.CheckMark.enabled));
        Assert.Equal(3f, Row<NumberOption>(menu, OptionTitle.AgentCount).ValidRange.max);
    }

    [Fact]
    public void HostClickStoresAndSendsTheValueAndAnotherClientReadsItBack()
    {
        GameHost.AddPlayer("Host");
        GameHost.AddPlayer("Guest");
        GameOptionsMenu menu = GameHost.OpenOptionsMenu();

        // Sheriff Count goes from its default 1 to 2.
        Row<NumberOption>(menu, OptionTitle.SheriffCount).Increase();
        Row<ToggleOption>(menu, OptionTitle.JesterToggle).Toggle();

        Assert.Equal(2, CustomGameOptions.GetValueFromReference(OptionTitle.SheriffCount));
        Assert.True(CustomGameOptions.GetBoolFromReference(OptionTitle.JesterToggle));
        var custom = LastSent(CustomRPC.SyncSettings);
        // The game's own settings message is kept apart from the custom one, to show that each
        // carries the custom values.
        var game = AmongUsClient.Instance.SentRpcs.Last(r => r.callId == PlayerControl.SyncSettingsRpc);

        // Another client, still on the defaults, receives the custom RPC and the game's options.
        SetOption(OptionTitle.SheriffCount, 1);
        SetOption(OptionTitle.JesterToggle, 0);
        Receive(custom.callId, custom.data);
        Assert.Equal(2, CustomGameOptions.GetValueFromReference(OptionTitle.SheriffCount));
        SetOption(OptionTitle.SheriffCount, 1);
        // Reset to 1 again, Sheriff Count returns to 2 from the game's settings message alone.
        Receive(game.callId, game.data);
        Assert.Equal(2, CustomGameOptions.GetValueFromReference(OptionTitle.SheriffCount));
        Assert.True(CustomGameOptions.GetBoolFromReference(OptionTitle.JesterToggle));
        Assert.Equal(1, PlayerControl.GameOptions.GEMCDKBIFGG);
    }

    [Fact]
    public void AClientThatIsNotTheHostChangesAndSendsNothing()
    {
        GameHost.NewSession(amHost: false);
        GameHost.AddPlayer("Guest");
        GameHost.AddPlayer("Host");

        Row<NumberOption>(GameHost.OpenOptionsMenu(), OptionTitle.SheriffCount).Increase();

        Assert.Equal(1, CustomGameOptions.GetValueFromReference(OptionTitle.SheriffCount));
        Assert.Empty(AmongUsClient.Instance.SentRpcs);
    }

    [Fact]
    public void GameOptionsWithoutTheCustomBytesLeaveTheCustomValues()
    {
        GameHost.AddPlayer("Guest");
        var stream = new MemoryStream();
        // Only the two bytes of the game's options are written, with no custom values after them.
        new Il2CppSystem.IO.BinaryWriter(stream).Write(new byte[] { 2, 0 });
        SetOption(OptionTitle.DoctorCount, 3);

        Receive(PlayerControl.SyncSettingsRpc, stream.ToArray());

        Assert.Equal(2, PlayerControl.GameOptions.GEMCDKBIFGG);
        // Doctor Count keeps the 3 set before, since the message had no custom bytes.
        Assert.Equal(3, CustomGameOptions.GetValueFromReference(OptionTitle.DoctorCount));
    }

    [Fact]
    public void CycleButtonExistsOncePerLobbyAndItsClicksShowPagesZeroOneTwoZero()
    {
        GameHost.OpenLobby();
        // A second lobby opening still leaves a single cycle button.
        GameHost.OpenLobby();
        ButtonBehavior cycle = UnityEngine.Object.FindObjectsOfType<ButtonBehavior>().Single();
        string gameText = PlayerControl.GameOptions.NHJLMAAHKJF();
        // Page zero holds only the game's own text.
        Assert.Equal("Kill Distance: Normal\n", gameText);

        cycle.OnClick.Invoke();
        string page1 = PlayerControl.GameOptions.NHJLMAAHKJF();
        cycle.OnClick.Invoke();
        string page2 = PlayerControl.GameOptions.NHJLMAAHKJF();
        // A third click goes back to page zero.
        cycle.OnClick.Invoke();

        Assert.Contains("Town Of Impostors (1/2)", page1);
        // The expected text is written with CRLF and turned into the platform's newline to match.
        Assert.Contains("[FFA100FF]Sheriff[FFFFFFFF]\r\nSheriff Count: 1\r\nSheriff Kill Cooldown: 30s\r\nShow Sheriff: Off".Replace("\r\n", System.Environment.NewLine), page1);
        Assert.DoesNotContain("Agent", page1);
        Assert.Contains("Town Of Impostors (2/2)", page2);
        Assert.Contains("Disguise Ability: On", page2);
        Assert.DoesNotContain("Sheriff", page2);
        Assert.Equal(gameText, PlayerControl.GameOptions.NHJLMAAHKJF());

        StartRound(1, new int[0]);
        Assert.Null(UnityEngine.Object.FindObjectOfType<ButtonBehavior>());
    }
}
