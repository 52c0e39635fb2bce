// The start: the host's part and no more. As the loader it creates the plug-in and calls Load; as
// the game it shows the menu, a lobby and one round on a small map, and prints what the plug-in
// made of it.
using System;
using System.Linq;
using System.Reflection;
using BepInEx.IL2CPP;
using TownOfImpostors;
using UnityEngine;

Chainloader.LoadPlugin(Assembly.Load("TownOfImpostors"));

GameHost.NewSession();
Console.WriteLine("Menu version text:\n" + GameHost.ShowMenu().text.Text);

PlayerControl[] players = new[] { "Red", "Blue", "Green", "Pink", "Orange", "Yellow" }.Select((name, i) => GameHost.AddPlayer(name, i, 0f)).ToArray();
GameHost.OpenLobby();
Console.WriteLine("\nLobby settings text:\n" + PlayerControl.GameOptions.NHJLMAAHKJF());
UnityEngine.Object.FindObjectOfType<ButtonBehavior>().OnClick.Invoke();
Console.WriteLine(PlayerControl.GameOptions.NHJLMAAHKJF());

HudManager hud = GameHost.StartRound(GameHost.BuildMap(), players[4], players[5]);
foreach (PlayerControl player in players)
{
    byte id = player.PlayerId;
    string role = player.Data.IsImpostor ? "Impostor" : id.IsSheriff() ? "Sheriff" : id.IsDoctor() ? "Doctor" : id.IsJester() ? "Jester" : id.IsAgent() ? "Agent" : "Crewmate";
    Console.WriteLine($"{player.Data.PlayerName}: {role}");
}
Console.WriteLine("\nIntro title of the local player (" + PlayerControl.LocalPlayer.Data.PlayerName + "): " + GameHost.ShowIntro().__this.Title.Text);

for (int frame = 0; frame < 3; frame++) GameHost.Frame();
Console.WriteLine("HUD buttons shown: " + string.Join(", ", hud.GetComponentsInChildren<KillButtonManager>(false).Select(button => button.name)));
