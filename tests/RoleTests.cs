/*
 * Tests how roles are handed out at round start and what happens afterwards. The host fills the
 * plugins' role lists and sends them in a SetRoles RPC, and another client that replays that RPC
 * must rebuild the same lists. The file also covers the intro screen and the reset that follows
 * the ship's destruction.
 */
using System.Collections.Generic;
using System.Linq;
using TownOfImpostors;
using Xunit;

public class RoleTests : GameTest
{
    /// <summary>
    /// A new array is built on each access, but it holds the plugins' own static lists, so the
    /// Clear calls below empty the real plugin state.
    /// </summary>
    private static List<byte>[] RoleLists => new[] { SheriffPlugin.Sheriffs, DoctorPlugin.Doctors, JesterPlugin.Jesters, AgentPlugin.Agents };

    [Fact]
    public void HostGivesEachRoleToADistinctCrewmateAndAnotherClientGetsTheSameRoles()
    {
        SetOption(OptionTitle.JesterToggle, 1);
        // Eight players with P6 and P7 as impostors leave six crewmates, enough for one of each of
        // the four roles.
        StartRound(8, new[] { 6, 7 });

        byte[] given = RoleLists.SelectMany(list => list).ToArray();
        // Four distinct ids across four single-entry lists means no crewmate got two roles and no
        // role was left empty.
        Assert.Equal(4, given.Distinct().Count());
        Assert.All(RoleLists, list => Assert.Single(list));
        Assert.DoesNotContain(Players[6].PlayerId, given);
        Assert.DoesNotContain(Players[7].PlayerId, given);
        Assert.Equal(JesterPlugin.Jesters[0], JesterPlugin.PlayerControlJester.PlayerId);

        var sent = LastSent(CustomRPC.SetRoles);
        // The lists and the Jester reference are wiped before the RPC is replayed, so the equality
        // check below can only pass from the received data. It also shows that order is kept.
        RoleLists.ToList().ForEach(list => list.Clear());
        JesterPlugin.PlayerControlJester = null;
        Receive(sent.callId, sent.data);
        Assert.Equal(given, RoleLists.SelectMany(list => list).ToArray());
        Assert.Equal(JesterPlugin.Jesters[0], JesterPlugin.PlayerControlJester.PlayerId);
    }

    [Fact]
    public void CountsLargerThanTheCrewmatesGiveEachCrewmateOneRoleAtMost()
    {
        // Nine roles are asked for, but with P3 an impostor only P0, P1 and P2 are crewmates.
        SetOption(OptionTitle.SheriffCount, 3);
        SetOption(OptionTitle.DoctorCount, 3);
        SetOption(OptionTitle.AgentCount, 3);

        StartRound(4, new[] { 3 });

        byte[] given = RoleLists.SelectMany(list => list).ToArray();
        Assert.Equal(new byte[] { 0, 1, 2 }, given.OrderBy(id => id).ToArray());
        // All three ids go to Sheriffs, so Doctors and Agents must be empty.
        Assert.Equal(3, SheriffPlugin.Sheriffs.Count);
    }

    [Fact]
    public void OnlyTheHostGivesRoles()
    {
        // A non-host that triggers infection directly must neither fill any role list nor send any
        // RPC.
        GameHost.NewSession(amHost: false);
        StartRound(4, new int[0]);
        PlayerControl.LocalPlayer.RpcSetInfected(new UnhollowerBaseLib.Il2CppReferenceArray<GameData.PlayerInfo>(0));

        Assert.Empty(SheriffPlugin.Sheriffs);
        Assert.Empty(AmongUsClient.Instance.SentRpcs);
    }

    [Fact]
    public void IntroShowsTheLocalRoleAndAJestersTeamIsTheJesterAlone()
    {
        StartRound(4, new[] { 3 }, new byte[] { 0 }, new byte[0], new byte[0], new byte[0]);
        var intro = GameHost.ShowIntro();
        Assert.Equal(("Sheriff", RoleInformation.Sheriff.Color, RoleInformation.Sheriff.ImpostorText), (intro.__this.Title.Text, intro.__this.Title.Color, intro.__this.ImpostorText.Text));
        Assert.Equal(RoleInformation.Sheriff.Color, Players[0].nameText.Color);
        // A Sheriff's intro team is the whole lobby, all four players.
        Assert.Equal(4, intro.yourTeam.Count);

        // This payload is expected to make the local P0 the Jester, as the asserts below check.
        Receive((byte)CustomRPC.SetRoles, new byte[] { 0, 0, 1, 0, 0 });
        intro = GameHost.ShowIntro();
        Assert.Equal("Jester", intro.__this.Title.Text);
        Assert.Equal(new[] { Players[0] }, intro.yourTeam.ToArray());
    }

    [Fact]
    public void GameEndResetsEverythingAndASecondGameFindsItsOwnConsoles()
    {
        StartRound(6, new[] { 5 });
        Assert.NotNull(AgentPlugin.VitalsConsole);
        Assert.NotNull(AgentPlugin.AdminMapButton);

        // Destroying the ship ends the game, and every role list and console reference is expected
        // to clear.
        UnityEngine.Object.Destroy(ShipStatus.Instance.gameObject);
        Assert.Empty(SheriffPlugin.Sheriffs);
        Assert.Empty(DoctorPlugin.Doctors);
        Assert.Empty(AgentPlugin.Agents);
        Assert.Null(AgentPlugin.CameraConsole);

        ShipStatus ship = GameHost.BuildMap();
        // The vitals console is removed before the second round, which checks that consoles are
        // looked up again in the new ship.
        UnityEngine.Object.Destroy(ship.GetComponentsInChildren<SystemConsole>(true).Single(c => c.UseIcon == ImageNames.VitalsIcon).gameObject);
        GameHost.StartRound(ship);
        Assert.Null(AgentPlugin.VitalsConsole);
        Assert.Same(ship.GetComponentsInChildren<SystemConsole>(true).Single(c => c.UseIcon == ImageNames.CamerasIcon), AgentPlugin.CameraConsole);
    }
}
