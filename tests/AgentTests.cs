/*
 * Checks the buttons of a player given the last of five role lists. Each button opens its camera,
 * door log, vitals or admin map panel from the spawn point, without moving the player or widening
 * any console's reach. A button is hidden when its option is off or the map has no console of its
 * kind.
 */
using System.Linq;
using TownOfImpostors;
using UnityEngine;
using Xunit;

public class AgentTests : GameTest
{
    /// <summary>
    /// Four players, with P3 the impostor. Each role list is sent prefixed by its length, so the
    /// SetRoles bytes here are 0, 0, 0, 0, 1, 0.
    /// </summary>
    private void StartAsAgent() => StartRound(4, new[] { 3 }, new byte[0], new byte[0], new byte[0], new byte[] { 0 });

    [Fact]
    public void EachButtonOpensItsPanelFromFarAwayAndLeavesRangeAndPositionAsBefore()
    {
        StartAsAgent();
        GameHost.Frame();

        Click(HudManagerPatch.OpenCameraButton);
        Assert.Equal("SurveillanceMinigame", Minigame.Instance.name);
        Click(HudManagerPatch.OpenDoorLogsButton);
        Assert.Equal("SecurityLogGame", Minigame.Instance.name);
        Click(HudManagerPatch.OpenVitalsButton);
        Assert.IsType<VitalsMinigame>(Minigame.Instance);
        Click(HudManagerPatch.OpenAdminMapButton);
        Assert.True(MapBehaviour.Instance.IsOpen);

        Assert.Equal(new Vector3(0f, 0f), Players[0].transform.position);
        Assert.All(Object.FindObjectsOfType<SystemConsole>(), console => Assert.Equal(1f, console.usableDistance));
        Assert.Equal(1f, AgentPlugin.AdminMapConsole.usableDistance);

        // The cooldown holds the next click, and out of range the console alone opens nothing.
        Object.Destroy(Minigame.Instance.gameObject);
        Click(HudManagerPatch.OpenVitalsButton);
        AgentPlugin.VitalsButton.OnClick.Invoke();
        Assert.False(Minigame.Instance);
    }

    [Fact]
    public void AButtonIsHiddenWhenItsOptionIsOffOrTheMapLacksItsConsole()
    {
        Ship = GameHost.BuildMap();
        Object.Destroy(Ship.GetComponentsInChildren<SystemConsole>(true).Single(c => c.UseIcon == ImageNames.CamerasIcon).gameObject);
        SetOption(OptionTitle.AgentVitalsUseToggle, 0);
        StartAsAgent();

        GameHost.Frame();

        Assert.Equal(new[] { "OpenAdminMapButton", "OpenDoorLogsButton" }, Shown.OrderBy(n => n));
    }
}
