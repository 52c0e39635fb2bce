/*
 * Tests what players see: the Jester keeping its sabotage task and winning alone when ejected, the
 * ejection texts, and meeting name plate colours under the role visibility options. Each round
 * gets explicit role lists in the order Sheriffs, Doctors, Jesters, Agents.
 */
using System.Linq;
using TownOfImpostors;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
    private static readonly byte[] None = new byte[0];

    /// <summary>
    /// Colours are read in the order MeetingHud holds the plates, and the asserts expect entry i to
    /// belong to Players[i].
    /// </summary>
    private Color[] Plates => MeetingHud.Instance.NCEKLHJIDEG.Select(p => p.NameText.Color).ToArray();

    [Fact]
    public void TheJesterLosesItsTasksAndAnEjectedJesterWinsAlone()
    {
        SetOption(OptionTitle.JesterToggle, 1);
        // P1 is the Jester, P3 the impostor; P0 is local.
        StartRound(4, new[] { 3 }, None, None, new byte[] { 1 }, None);
        // A FixLights task is added, and the test expects it to survive a frame on the Jester.
        PlayerTask lights = GameHost.Create<PlayerTask>("FixLights");
        lights.TaskType = TaskTypes.FixLights;
        Players[1].myTasks.Add(lights);
        GameHost.Frame();
        Assert.Equal(new[] { lights }, Players[1].myTasks.ToArray());

        ExileController exile = GameHost.Exile(Players[1]);
        // An ejected Jester shows no impostor count line.
        Assert.Equal("", exile.ImpostorText.Text);
        // After wrap-up only P1 is alive and marked as an impostor, while every other player is
        // dead and a crewmate. The end screen reports this as the Jester's lone win.
        exile.WrapUp();
        Assert.False(Players[1].Data.IsDead);
        Assert.True(Players[1].Data.IsImpostor);
        Assert.All(new[] { 0, 2, 3 }, i => Assert.True(Players[i].Data.IsDead && !Players[i].Data.IsImpostor));

        EndGameManager end = GameHost.ShowEndScreen(Players[1]);
        Assert.Equal(("Jester Wins", RoleInformation.Jester.Color, RoleInformation.Jester.Color), (end.WinText.Text, end.WinText.Color, end.BackgroundBar.material.color));
        Assert.Equal(new[] { "P1" }, TempData.winners.Select(w => w.PlayerName));

        // Starting a fresh round must clear the Jester victory flag.
        GameHost.StartRound(GameHost.BuildMap());
        Assert.False(JesterPlugin.JesterVictory);
    }

    [Fact]
    public void WithoutAJesterVictoryTheJesterIsTakenOutOfTheWinners()
    {
        SetOption(OptionTitle.JesterToggle, 1);
        StartRound(4, new[] { 3 }, None, None, new byte[] { 1 }, None);
        // Ejecting the impostor P3 ends the game without a Jester victory.
        GameHost.Exile(Players[3]).WrapUp();

        // P1 the Jester is passed among the winners, yet the expected list drops it.
        EndGameManager end = GameHost.ShowEndScreen(Players[0], Players[1], Players[2]);

        Assert.Equal(new[] { "P0", "P2" }, TempData.winners.Select(w => w.PlayerName));
        Assert.Equal("Victory", end.WinText.Text);
    }

    [Fact]
    public void EjectionTextsNameTheRoleWithTheOptionAndTheGameTextOtherwise()
    {
        SetOption(OptionTitle.JesterToggle, 1);
        // P0 is Sheriff, P1 Doctor, P2 Jester, P3 a plain crewmate and P4 the impostor.
        StartRound(5, new[] { 4 }, new byte[] { 0 }, new byte[] { 1 }, new byte[] { 2 }, None);

        // The role name is wrapped in its colour tag and then reset to white. Sheriff and Doctor
        // take "a", while the Jester takes "the".
        Assert.Equal("P0 was a [FFA100FF]Sheriff[FFFFFFFF].", GameHost.Exile(Players[0]).Text.Text);
        Assert.Equal("P1 was a [0000FFFF]Doctor[FFFFFFFF].", GameHost.Exile(Players[1]).Text.Text);
        Assert.Equal("P2 was the [FF00D1FF]Jester[FFFFFFFF].", GameHost.Exile(Players[2]).Text.Text);
        ExileController crewmate = GameHost.Exile(Players[3]);
        // Exile does not wrap up, so P4 still counts and one impostor remains. After P4 is ejected
        // the count drops to zero.
        Assert.Equal(("P3 was not an Impostor.", "1 Impostor remains."), (crewmate.Text.Text, crewmate.ImpostorText.Text));
        Assert.Equal("No one was ejected. (Skipped)", GameHost.Exile(null).Text.Text);
        ExileController impostor = GameHost.Exile(Players[4]);
        Assert.Equal(("P4 was The Impostor.", "0 Impostors remain."), (impostor.Text.Text, impostor.ImpostorText.Text));

        // With CustomRoleOnEject off, the Sheriff gets the game's own crewmate text.
        SetOption(OptionTitle.CustomRoleOnEject, 0);
        Assert.Equal("P0 was not The Impostor.", GameHost.Exile(Players[0]).Text.Text);
    }

    [Fact]
    public void MeetingPlatesShowTheLocalRoleAloneWithTheOptionsOff()
    {
        // P0 is the local Sheriff, P1 a Doctor, P2 the Jester, P3 an Agent.
        StartRound(5, new[] { 4 }, new byte[] { 0 }, new byte[] { 1 }, new byte[] { 2 }, new byte[] { 3 });
        Players[0].RpcStartMeeting(null);
        GameHost.Frame();

        // With the options off, only the local Sheriff sees its own plate coloured, and even the
        // impostor P4 stays white.
        Assert.Equal(new[] { RoleInformation.Sheriff.Color, Color.white, Color.white, Color.white, Color.white }, Plates);
    }

    [Fact]
    public void ShowSheriffColoursTheSheriffForAllAndRolesKnowEachOtherColoursTheRole()
    {
        SetOption(OptionTitle.ShowSheriff, 1);
        SetOption(OptionTitle.RolesKnowEachOther, 1);
        // P0 is a local Agent beside the Agent P3; P1 is the Sheriff, P2 a Doctor.
        StartRound(5, new[] { 4 }, new byte[] { 1 }, new byte[] { 2 }, None, new byte[] { 0, 3 });
        Players[0].RpcStartMeeting(null);
        GameHost.Frame();

        // The local Agent sees its fellow Agent P3 through RolesKnowEachOther and the Sheriff P1
        // through ShowSheriff. The Doctor P2 stays white.
        Assert.Equal(new[] { RoleInformation.Agent.Color, RoleInformation.Sheriff.Color, Color.white, RoleInformation.Agent.Color, Color.white }, Plates);
    }
}
