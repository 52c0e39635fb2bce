using System.Linq;
using HarmonyLib;
using TownOfImpostors;
using Xunit;

public class LoadTests : GameTest
{
    [Fact]
    public void LoadAppliesEveryPatchAndTheMenuAndPingCarryThePluginLines()
    {
        // Every patched original of src/, each with a patch of the plug-in's.
        Assert.Equal(35, Harmony.GetAllPatchedMethods().Count(m => Harmony.GetPatchInfo(m).Owners.Contains(TownOfImpostorsPlugin.Id)));

        Assert.Contains("Town Of Impostors v1.4.0", GameHost.ShowMenu().text.Text);
        Assert.StartsWith("Ping: 0 ms\n", GameHost.UpdatePing().text.Text);
        Assert.Contains("Town Of Impostors", GameHost.UpdatePing().text.Text);
    }
}
