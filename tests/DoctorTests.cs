/*
 * Tests the Doctor's revive. Within reach of the body, a click brings P1 back at the body's spot,
 * removes the body, starts a 30-second cooldown and sends RevivePlayer. From farther away nothing
 * happens. A two-byte message from another client revives, and the button shows only while the
 * Doctor lives.
 */
using System.Linq;
using TownOfImpostors;
using UnityEngine;
using Xunit;

public class DoctorTests : GameTest
{
    public DoctorTests()
    {
        // P0 is the local Doctor; P3 the impostor kills P1 where it stands, at (3, 0).
        StartRound(4, new[] { 3 }, new byte[0], new byte[] { 0 }, new byte[0], new byte[0]);
        // P3 stands at (9, 0), so the body lies at P1's own place.
        Players[3].MurderPlayer(Players[1]);
    }

    [Fact]
    public void ReviveWithinOneUnitBringsThePlayerBackWhereTheBodyLay()
    {
        Players[0].transform.position = new Vector3(3.5f, 0f);
        GameHost.Frame();

        Click(HudManagerPatch.ReviveButton);

        Assert.False(Players[1].Data.IsDead);
        Assert.Equal(new Vector3(3f, 0f), Players[1].transform.position);
        Assert.Empty(Object.FindObjectsOfType<DeadBody>());
        Assert.Equal(30f, HudManagerPatch.ReviveButton.Timer);
        // The payload is the revived player's id then the reviver's.
        Assert.Equal(new byte[] { 1, 0 }, LastSent(CustomRPC.RevivePlayer).data);
        GameHost.Frame(deltaTime: 0.5f);
        // With 29.5 seconds left, the timer reads 30 and the button stays dimmed.
        Assert.Equal(("30", Palette.DisabledClear), (HudManagerPatch.ReviveButton.KillButtonManager.TimerText.Text, HudManagerPatch.ReviveButton.KillButtonManager.renderer.color));
    }

    [Fact]
    public void NoReviveTwoUnitsFromTheBody()
    {
        Players[0].transform.position = new Vector3(5f, 0f);
        GameHost.Frame();

        Click(HudManagerPatch.ReviveButton);

        Assert.Equal(Palette.DisabledClear, HudManagerPatch.ReviveButton.KillButtonManager.renderer.color);
        Assert.True(Players[1].Data.IsDead);
        Assert.Single(Object.FindObjectsOfType<DeadBody>());
        Assert.False(HudManagerPatch.ReviveButton.InCooldown);
    }

    [Fact]
    public void AnotherClientRevivesThePlayerFromTheSentBytesAndATruncatedMessageChangesNothing()
    {
        // A single byte lacks the reviver's id, so P1 stays dead.
        Receive((byte)CustomRPC.RevivePlayer, new byte[] { 1 });
        Assert.True(Players[1].Data.IsDead);

        Receive((byte)CustomRPC.RevivePlayer, new byte[] { 1, 2 });

        Assert.False(Players[1].Data.IsDead);
        Assert.Empty(Object.FindObjectsOfType<DeadBody>());
    }

    [Fact]
    public void ACrewmateSeesNoImpostorButtonAndADeadPlayerNone()
    {
        GameHost.Frame();
        // Only the Doctor's own button shows; none of the impostor buttons do.
        Assert.Equal(new[] { "ReviveButton" }, Shown);

        Players[0].Die(DeathReason.Kill);
        GameHost.Frame();
        Assert.Empty(Shown);
    }
}
