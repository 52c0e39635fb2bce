/*
 * Exercises body dragging for the local impostor: the Drag and Drop buttons swap, the body trails
 * the player over frames, and Dispose works only near a vent. Vents hide and carry the body,
 * reports and meetings clear every drag, and DragBody, DropBody and DisposeBody messages from
 * other clients act on the same shared list of drags.
 */
using System.Linq;
using TownOfImpostors;
using UnityEngine;
using Xunit;

public class BodyTests : GameTest
{
    private readonly DeadBody body;

    public BodyTests()
    {
        // P0 is the local impostor; it kills P1 at (3, 0) and stands beside the body.
        StartRound(4, new[] { 0 });
        Players[0].MurderPlayer(Players[1]);
        body = Object.FindObjectOfType<DeadBody>();
        // Half a unit from the body, which lies where P1 stood at (3, 0).
        Players[0].transform.position = new Vector3(3.5f, 0f);
        GameHost.Frame();
    }

    private void MoveTo(float x, float y)
    {
        Players[0].transform.position = new Vector3(x, y);
        // A hundred frames give the dragged body time to catch up with the player.
        for (int i = 0; i < 100; i++) GameHost.Frame();
    }

    [Fact]
    public void DragWhenNearTheBodyFollowsOverPhysicsStepsAndDropLeavesIt()
    {
        Assert.Equal(new[] { "DisguiseButton", "DisposeBodyButton", "DragBodyButton", "KillButton", "TakeDNAButton" }, Shown.OrderBy(n => n));
        // Each shown button sits at its own place, so none of the five overlap.
        Assert.Equal(5, Hud.GetComponentsInChildren<KillButtonManager>(false).Select(b => b.transform.localPosition).Distinct().Count());

        Click(HudManagerPatch.DragBodyButton);
        MoveTo(7f, 1f);
        Assert.InRange(Vector2.Distance(body.transform.position, new Vector2(7f, 1f)), 0f, 0.05f);
        Assert.Contains("DropBodyButton", Shown);
        Assert.DoesNotContain("DragBodyButton", Shown);

        Click(HudManagerPatch.DropBodyButton);
        MoveTo(0f, 0f);
        Assert.InRange(Vector2.Distance(body.transform.position, new Vector2(7f, 1f)), 0f, 0.05f);
        // The DragBody payload is the dragging player's id then the body's, here 0 then 1.
        Assert.Equal(new byte[] { 0, 1 }, LastSent(CustomRPC.DragBody).data);
    }

    [Fact]
    public void DisposeRemovesTheDraggedBodyOnlyNearAVent()
    {
        Click(HudManagerPatch.DragBodyButton);
        // Still beside the body at (3.5, 0) and away from any vent, so the body stays.
        Click(HudManagerPatch.DisposeBodyButton);
        Assert.True(body);

        // (5.5, -5) lies near a vent of the built map.
        MoveTo(5.5f, -5f);
        Click(HudManagerPatch.DisposeBodyButton);

        Assert.False(body);
        Assert.Empty(DragBodyPlugin.dragBodyProperties);
    }

    [Fact]
    public void InAVentTheBodyHidesAndComesOutAtTheExitVentStillDragged()
    {
        Vent[] vents = Object.FindObjectsOfType<Vent>().ToArray();
        Click(HudManagerPatch.DragBodyButton);
        MoveTo(5.5f, -5f);

        vents[0].EnterVent(Players[0]);
        Assert.False(body.gameObject.activeSelf);
        vents[1].ExitVent(Players[0]);

        Assert.True(body.gameObject.activeSelf);
        // Leaving through another vent places the body on that vent's position.
        Assert.Equal(vents[1].transform.position, body.transform.position);
        Assert.Same(body, DragBodyPlugin.GetDragBodyProperty(0).deadBody);
    }

    [Fact]
    public void AReportOrAMeetingDropsEveryBody()
    {
        Click(HudManagerPatch.DragBodyButton);
        Players[0].CmdReportDeadBody(Players[1].Data);
        Assert.Empty(DragBodyPlugin.dragBodyProperties);

        // P2 now drags the body by message, so the meeting below must clear a drag that is not the
        // local one.
        Receive((byte)CustomRPC.DragBody, new byte[] { 2, 1 });
        Players[0].RpcStartMeeting(null);
        Assert.Empty(DragBodyPlugin.dragBodyProperties);
    }

    [Fact]
    public void AnotherClientDragsDropsAndDisposesTheSameBody()
    {
        Receive((byte)CustomRPC.DragBody, new byte[] { 3, 1 });
        Assert.Same(Players[3], DragBodyPlugin.GetDragBodyProperty(3).draggingPlayer);
        Receive((byte)CustomRPC.DropBody, new byte[] { 3 });
        Assert.Empty(DragBodyPlugin.dragBodyProperties);

        Click(HudManagerPatch.DragBodyButton);
        Receive((byte)CustomRPC.DragBody, new byte[] { 3, 1 });
        Receive((byte)CustomRPC.DisposeBody, new byte[] { 3 });
        Assert.False(body);

        // P0 dragged the same body; its drag must still end once the body is gone.
        Players[0].RpcStartMeeting(null);
        Assert.Empty(DragBodyPlugin.dragBodyProperties);
    }
}
