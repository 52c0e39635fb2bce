/*
 * Covers the disguise. DNA is taken only within half a unit and tints its button. Disguising
 * copies the target's colour, skin, hat, pet and name until it is switched off or times out. A
 * StartDisguise message from another client also changes the killer shown in the kill overlay
 * until a report restores it.
 */
using TownOfImpostors;
using UnityEngine;
using Xunit;

public class DisguiseTests : GameTest
{
    private static (int, uint, uint, uint, string) Look(PlayerControl p) => (p.ShownColorId, p.ShownSkinId, p.ShownHatId, p.ShownPetId, p.nameText.Text);

    private void TakeDnaAndDisguise()
    {
        Players[1].transform.position = new Vector3(0.3f, 0f);
        // One 30-second frame passes before the clicks, so no starting cooldown holds them.
        GameHost.Frame(deltaTime: 30f);
        Click(HudManagerPatch.TakeDNAButton);
        Click(HudManagerPatch.DisguiseButton);
        GameHost.Frame();
    }

    [Fact]
    public void DnaOnlyFromAPlayerNearerThanHalfAUnitAndTheButtonTakesItsColour()
    {
        StartRound(3, new[] { 0 });
        // One unit away is beyond the DNA reach.
        Players[1].transform.position = new Vector3(1f, 0f);
        GameHost.Frame();
        Click(HudManagerPatch.TakeDNAButton);
        Assert.Null(DisguisePlugin.targetPlayer);

        Players[1].transform.position = new Vector3(0.3f, 0f);
        Click(HudManagerPatch.TakeDNAButton);
        GameHost.Frame();

        Assert.Same(Players[1], DisguisePlugin.targetPlayer);
        Color colour = Palette.PlayerColors[Players[1].Data.ColorId];
        Assert.Equal(colour, HudManagerPatch.TakeDNAButton.KillButtonManager.renderer.color);
        // The timer text shows the colour's string rather than a count.
        Assert.Equal(colour.ToString(), HudManagerPatch.TakeDNAButton.KillButtonManager.TimerText.Text);
    }

    [Fact]
    public void DisguiseShowsTheTargetsLookAndDisguiseOffBringsTheRealLookBack()
    {
        StartRound(3, new[] { 0 });
        var real = Look(Players[0]);
        TakeDnaAndDisguise();

        Assert.Equal(Look(Players[1]), Look(Players[0]));
        Assert.Contains("DisguiseOffButton", Shown);
        Assert.DoesNotContain("DisguiseButton", Shown);
        // The StartDisguise payload is the disguised player's id then the target's.
        Assert.Equal(new byte[] { 0, 1 }, LastSent(CustomRPC.StartDisguise).data);

        Click(HudManagerPatch.DisguiseOffButton);
        Assert.Equal(real, Look(Players[0]));
        GameHost.Frame();
        Assert.Contains("DisguiseButton", Shown);
    }

    [Fact]
    public void TheDisguiseEndsAfterDisguiseDurationSecondsOfFrames()
    {
        StartRound(3, new[] { 0 });
        var real = Look(Players[0]);
        TakeDnaAndDisguise();

        // Fourteen seconds in, the disguise holds; one more second reaches its end.
        GameHost.Frame(deltaTime: 14f);
        Assert.NotEqual(real, Look(Players[0]));
        GameHost.Frame(deltaTime: 1f);
        Assert.Equal(real, Look(Players[0]));
        Assert.False(DisguisePlugin.disguiseActivated);
    }

    [Fact]
    public void AnotherClientsDisguisedKillerFlashesInTheDisguiseAndAReportClearsIt()
    {
        // P0 is a local crewmate; the impostor P2 disguises as P1 on its own client.
        StartRound(3, new[] { 2 });
        var real = Look(Players[2]);
        Receive((byte)CustomRPC.StartDisguise, new byte[] { 2, 1 });
        Assert.Equal(Look(Players[1]), Look(Players[2]));

        Players[2].MurderPlayer(Players[0]);
        // The dead crewmate sees the killer in the disguise's colour, not P2's own.
        Assert.Equal(Palette.PlayerColors[Players[1].Data.ColorId], Hud.KillOverlay.killerParts.Body.material.colors["_BodyColor"]);

        Players[1].CmdReportDeadBody(Players[0].Data);
        Assert.Equal(real, Look(Players[2]));
        // After the report, the entry for P2 points back at P2 itself.
        Assert.Equal(2, DisguisePlugin.currentDisguises[2]);
    }
}
