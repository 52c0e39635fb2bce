// Stand-in for the game's own side of a session: what the game builds before the plug-in's patches
// run (the main menu, a lobby, the options menu, a small map with its consoles, vents and a wall, the
// HUD, the players, the intro, exile and end screens) and its loop of frames and physics steps.
// Tests and the example drive the game through it.
using System.Linq;
using UnhollowerBaseLib;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameHost
{
    public static T Create<T>(string name, Transform parent = null) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        return gameObject.AddComponent<T>();
    }

    private static TextRenderer Text(string name, Component parent) => Create<TextRenderer>(name, parent.transform);

    /// <summary>A fresh client: everything loaded before is destroyed, a map's end included.</summary>
    public static void NewSession(bool amHost = true)
    {
        foreach (GameObject gameObject in Object.Live.ToList())
            if (gameObject) Object.DestroyImmediate(gameObject);
        PlayerControl.AllPlayerControls.Clear();
        PlayerControl.LocalPlayer = null;
        PlayerControl.GameOptions = new PAMOPBEDCNI();
        TempData.winners.Clear();
        TranslationController.Instance = Create<TranslationController>("TranslationController");
        AmongUsClient.Instance = Create<AmongUsClient>("AmongUsClient");
        AmongUsClient.Instance.AmHost = amHost;
        MapBehaviour.Instance = Create<MapBehaviour>("MapBehaviour");
    }

    /// <summary>A player joins; the first one to join is the local player.</summary>
    public static PlayerControl AddPlayer(string name, float x = 0f, float y = 0f)
    {
        PlayerControl player = Create<PlayerControl>(name);
        byte id = (byte)PlayerControl.AllPlayerControls.Count;
        player.PlayerId = id;
        player.NetId = id;
        // The colour id is the player id modulo the palette's eight colours, so ids 0 and 8 share
        // colour 0, whereas the game gives each player a colour of its own.
        player.Data = new GameData.GOOIGLGKMCE { PlayerId = id, PlayerName = name, ColorId = (byte)(id % Palette.PlayerColors.Length), SkinId = id, HatId = id, PetId = id, Object = player };
        player.nameText = Text("NameText", player);
        player.SetName(name, false);
        player.SetColor(player.Data.ColorId);
        player.SetSkin(id);
        player.SetHat(id, id);
        player.SetPet(id);
        player.MyPhysics = player.gameObject.AddComponent<PlayerPhysics>();
        player.MyPhysics.myPlayer = player;
        player.transform.position = new Vector3(x, y);
        foreach (TaskTypes type in new[] { TaskTypes.SubmitScan, TaskTypes.FixWiring })
        {
            PlayerTask task = Create<PlayerTask>(type.ToString(), player.transform);
            task.TaskType = type;
            player.myTasks.Add(task);
        }
        PlayerControl.AllPlayerControls.Add(player);
        if (PlayerControl.LocalPlayer == null) PlayerControl.LocalPlayer = player;
        return player;
    }

    public static VersionShower ShowMenu()
    {
        VersionShower shower = Create<VersionShower>("VersionShower");
        shower.text = Text("Text", shower);
        shower.Start();
        return shower;
    }

    public static PingTracker UpdatePing()
    {
        PingTracker tracker = Object.FindObjectOfType<PingTracker>() ?? Create<PingTracker>("PingTracker");
        tracker.text ??= Text("Text", tracker);
        tracker.Update();
        return tracker;
    }

    public static LobbyBehaviour OpenLobby()
    {
        Transform menu = new GameObject("Menu").transform;
        menu.SetParent(new GameObject("Hud").transform);
        new GameObject("MenuButton").transform.SetParent(menu);
        LobbyBehaviour lobby = Create<LobbyBehaviour>("Lobby");
        lobby.Start();
        return lobby;
    }

    /// <summary>The lobby's settings menu: the game's option rows as templates, under a scroller.</summary>
    public static GameOptionsMenu OpenOptionsMenu()
    {
        Scroller scroller = Create<Scroller>("Scroller");
        scroller.YBounds = new FloatRange(0f, 6f);
        GameOptionsMenu menu = Create<GameOptionsMenu>("GameOptionsMenu", scroller.transform);
        foreach (StringNames title in new[] { StringNames.MapName, (StringNames)140 })
        {
            NumberOption number = Row<NumberOption>(menu, title);
            number.TitleText = number.transform.GetChild(0).GetComponent<TextRenderer>();
            number.ValidRange = new FloatRange(0f, 10f);
        }
        ToggleOption toggle = Row<ToggleOption>(menu, StringNames.VisualTasks);
        toggle.TitleText = toggle.transform.GetChild(0).GetComponent<TextRenderer>();
        toggle.CheckMark = toggle.transform.GetChild(2).gameObject.AddComponent<SpriteRenderer>();
        menu.Start();
        return menu;
    }

    private static T Row<T>(GameOptionsMenu menu, StringNames title) where T : OptionBehaviour, new()
    {
        T option = Create<T>(title.ToString(), menu.transform);
        option.Title = title;
        option.transform.localPosition = new Vector3(0f, -0.5f * menu.GetComponentsInChildren<OptionBehaviour>(true).Count);
        Text("Title_TMP", option).Text = TranslationController.Get(title);
        Text("Value_TMP", option);
        Create<PassiveButton>("Button", option.transform);
        return option;
    }

    /// <summary>A small map: cameras, door log, vitals and admin consoles, two vents and a wall.</summary>
    public static ShipStatus BuildMap()
    {
        ShipStatus ship = Create<ShipStatus>("Ship");
        Console(ship, ImageNames.CamerasIcon, Create<Minigame>("SurveillanceMinigame"), 10f, 0f);
        Console(ship, ImageNames.DoorLogIcon, Create<Minigame>("SecurityLogGame"), 10f, 5f);
        Console(ship, ImageNames.VitalsIcon, Create<VitalsMinigame>("VitalsMinigame"), -10f, 0f);
        MapConsole admin = Create<MapConsole>("AdminMapConsole", ship.transform);
        admin.UseIcon = ImageNames.AdminMapIcon;
        admin.transform.position = new Vector3(0f, 10f);
        admin.gameObject.AddComponent<PassiveButton>().OnClick.AddListener(admin.Use);
        for (int i = 0; i < 2; i++)
        {
            Vent vent = Create<Vent>("Vent" + i, ship.transform);
            vent.Id = i;
            vent.transform.position = new Vector3(i == 0 ? 5f : -5f, -5f);
        }
        BoxCollider2D wall = Create<BoxCollider2D>("Wall", ship.transform);
        wall.gameObject.layer = LayerMask.NameToLayer("Ship");
        wall.transform.position = new Vector3(0f, -10f);
        wall.size = new Vector2(6f, 0.5f);
        return ship;
    }

    private static void Console(ShipStatus ship, ImageNames icon, Minigame prefab, float x, float y)
    {
        SystemConsole console = Create<SystemConsole>(icon.ToString(), ship.transform);
        console.UseIcon = icon;
        console.MinigamePrefab = prefab;
        console.transform.position = new Vector3(x, y);
        console.gameObject.AddComponent<PassiveButton>().OnClick.AddListener(console.Use);
    }

    /// <summary>The round starts: the HUD with its kill button, the map, then the host infects.</summary>
    public static HudManager StartRound(ShipStatus ship, params PlayerControl[] impostors)
    {
        HudManager hud = Create<HudManager>("Hud");
        KillButtonManager kill = Create<KillButtonManager>("KillButton", hud.transform);
        kill.transform.localPosition = new Vector3(4f, -2f);
        kill.renderer = kill.gameObject.AddComponent<SpriteRenderer>();
        kill.TimerText = Text("Timer", kill);
        kill.gameObject.AddComponent<PassiveButton>().OnClick.AddListener(kill.PerformKill);
        hud.KillButton = kill;
        hud.KillOverlay = Create<OverlayKillAnimation>("KillOverlay", hud.transform);
        hud.KillOverlay.killerParts = Create<PoolablePlayer>("killerParts", hud.KillOverlay.transform);
        hud.KillOverlay.killerParts.Body = hud.KillOverlay.killerParts.gameObject.AddComponent<SpriteRenderer>();
        hud.KillOverlay.killerParts.Hands.Add(Create<SpriteRenderer>("Hand", hud.KillOverlay.killerParts.transform));
        hud.Start();
        ship.Start();
        // The impostors are the ones passed in, not drawn at random as in the game, and only a
        // host client sets them.
        if (AmongUsClient.Instance.AmHost)
            PlayerControl.LocalPlayer.RpcSetInfected(new Il2CppReferenceArray<GameData.PlayerInfo>(impostors.Select(p => p.Data).ToArray()));
        return hud;
    }

    public static IntroCutscene._CoBegin_d__20 ShowIntro()
    {
        IntroCutscene intro = Create<IntroCutscene>("IntroCutscene");
        intro.Title = Text("Title", intro);
        intro.ImpostorText = Text("ImpostorText", intro);
        intro.BackgroundBar = intro.gameObject.AddComponent<SpriteRenderer>();
        var team = new Il2CppSystem.Collections.Generic.List<PlayerControl>();
        team.AddRange(PlayerControl.AllPlayerControls.Where(p => !PlayerControl.LocalPlayer.Data.IsImpostor || p.Data.IsImpostor));
        var coroutine = new IntroCutscene._CoBegin_d__20 { __this = intro, yourTeam = team };
        while (coroutine.MoveNext()) { }
        return coroutine;
    }

    /// <summary>One frame: the keys pressed in it, the HUD's update, then one physics step.</summary>
    public static void Frame(float deltaTime = 1f / 60f, params KeyCode[] keys)
    {
        Time.deltaTime = deltaTime;
        Input.KeysDown.UnionWith(keys);
        // The HUD updates before the players' FixedUpdate and the physics step, the reverse of
        // Unity, which runs fixed steps first in a frame. One physics step runs per frame,
        // whatever deltaTime is.
        HudManager.Instance.Update();
        foreach (PlayerControl player in PlayerControl.AllPlayerControls) player.FixedUpdate();
        Physics2D.Simulate(Time.fixedDeltaTime);
        Input.KeysDown.Clear();
    }

    public static ExileController Exile(PlayerControl exiled)
    {
        ExileController exile = Create<ExileController>("Exile");
        exile.Text = Text("Text", exile);
        exile.ImpostorText = Text("ImpostorText", exile);
        exile.Begin(exiled?.Data, false);
        return exile;
    }

    /// <summary>The round's end: the map goes first, as the game leaves the round's scene, then the end screen.</summary>
    public static EndGameManager ShowEndScreen(params PlayerControl[] winners)
    {
        if (ShipStatus.Instance) Object.Destroy(ShipStatus.Instance.gameObject);
        TempData.winners.Clear();
        foreach (PlayerControl winner in winners) TempData.winners.Add(new WinningPlayerData(winner.Data));
        EndGameManager end = Create<EndGameManager>("EndGameManager");
        end.WinText = Text("WinText", end);
        end.BackgroundBar = end.gameObject.AddComponent<SpriteRenderer>();
        end.Start();
        return end;
    }
}
