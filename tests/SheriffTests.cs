/*
 * Tests the Sheriff's kill button: choosing a target within kill distance and line of sight,
 * firing by Q key or click, the cooldown, and the outcome of shooting a crewmate. The constructor
 * resets lastKilled before every test so a cooldown from another test does not carry over.
 */
using System;
using System.Linq;
using TownOfImpostors;
using UnityEngine;
using Xunit;

public class SheriffTests : GameTest
{
    public SheriffTests()
    {
        SheriffPlugin.lastKilled = DateTime.MinValue;
        // P0 is the local Sheriff at (0, 0); P2 and P3 are impostors.
        StartRound(4, new[] { 2, 3 }, new byte[] { 0 }, new byte[0], new byte[0], new byte[0]);
    }

    /// <summary>
    /// Counts the dead bodies in the scene, to confirm how many kills really happened.
    /// </summary>
    private static int Bodies => UnityEngine.Object.FindObjectsOfType<DeadBody>().Count;

    [Fact]
    public void QShootsTheImpostorInKillDistanceAndASecondShotWaitsForTheCooldown()
    {
        // P2 is half a unit away, inside kill distance.
        Players[2].transform.position = new Vector3(0.5f, 0f);
        GameHost.Frame();
        Assert.Same(SheriffPlugin.KillButtonSprite, Hud.KillButton.renderer.sprite);
        Assert.Equal(100, SheriffPlugin.KillButtonSprite.texture.width);
        Assert.True(Hud.KillButton.isActive);
        Assert.Same(Players[2], Hud.KillButton.CurrentTarget);

        GameHost.Frame(keys: KeyCode.Q);
        Assert.True(Players[2].Data.IsDead);
        Assert.False(Players[0].Data.IsDead || Players[0].Data.IsImpostor);
        GameHost.Frame();
        // After the kill the button shows the cooldown countdown, here 30.
        Assert.Equal("30", Hud.KillButton.TimerText.Text);

        Players[3].transform.position = new Vector3(-0.5f, 0f);
        // A second shot during the cooldown is refused, leaving one body.
        GameHost.Frame(keys: KeyCode.Q);
        Assert.False(Players[3].Data.IsDead);
        Assert.Equal(1, Bodies);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void ShootingACrewmateKillsTheSheriffAndTheTargetOnlyWithTheOption(byte canKillNonImpostors, bool targetDies)
    {
        SetOption(OptionTitle.SheriffCanKillNonImpostors, canKillNonImpostors);
        Players[1].transform.position = new Vector3(0.5f, 0f);
        GameHost.Frame();

        // Clicking the button must act like pressing Q.
        Hud.KillButton.GetComponent<PassiveButton>().OnClick.Invoke();

        // The Sheriff dies either way, and the target dies only when the option is 1.
        Assert.True(Players[0].Data.IsDead);
        Assert.Equal(targetDies, Players[1].Data.IsDead);
        GameHost.Frame();
        // A dead Sheriff's button is hidden.
        Assert.False(Hud.KillButton.isActive);
    }

    [Fact]
    public void NoTargetBehindAWallOrBeyondTheKillDistance()
    {
        // The targets are one unit apart but a wall in the test map lies between them, so no
        // target is chosen.
        Players[0].transform.position = new Vector3(0f, -9.5f);
        Players[2].transform.position = new Vector3(0f, -10.5f);
        GameHost.Frame(keys: KeyCode.Q);
        Assert.Null(SheriffPlugin.closestTargetPlayer);
        Assert.False(Players[2].Data.IsDead);

        // Two units along open ground is beyond kill distance.
        Players[2].transform.position = new Vector3(2f, -9.5f);
        GameHost.Frame(keys: KeyCode.Q);
        Assert.Null(Hud.KillButton.CurrentTarget);
        Assert.Equal(0, Bodies);
    }

    [Fact]
    public void AMeetingsCloseRestartsTheCooldown()
    {
        PlayerControl.LocalPlayer.RpcStartMeeting(null);
        MeetingHud.Instance.Close();
        // Closing a meeting restarts the timer, expected between 37 and 38 seconds, so the shot
        // right after fails.
        Assert.InRange(SheriffPlugin.SheriffKillTimer(), 37f, 38f);

        Players[2].transform.position = new Vector3(0.5f, 0f);
        GameHost.Frame(keys: KeyCode.Q);
        Assert.False(Players[2].Data.IsDead);
    }
}
