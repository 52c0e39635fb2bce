// Stand-in for the game itself: players, options, menus, HUD, consoles, vents, meetings, the exile,
// intro and end screens, with the behaviour that the plug-in's patches rest on. The scrambled names
// are the game's own. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Hazel;
using UnhollowerBaseLib;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Imitates the game's classes with the fields and methods the plug-in and its patches touch. Most
/// methods only set a field or a static Instance, and network sends are recorded rather than sent.
/// </summary>
public enum StringNames { None, MapName, VisualTasks, ExileTextSP, ExileTextSN, ExileTextPP, ExileTextPN, ImpostorsRemainS, ImpostorsRemainP, NoExileSkip }
public enum TaskTypes { SubmitScan, FixWiring, FixComms, FixLights, ResetReactor, ResetSeismic, RestoreOxy }
public enum DeathReason { Exile, Kill }
public enum ImageNames { UseButton, CamerasIcon, DoorLogIcon, VitalsIcon, AdminMapIcon, AdminMapIcon2, AdminMapIcon3 }

public class TextRenderer : MonoBehaviour
{
    public string Text = "";
    public Color Color = Color.white;
}

public static class Palette
{
    public static readonly Color[] PlayerColors =
    {
        new Color(0.78f, 0.07f, 0.07f), new Color(0.07f, 0.18f, 0.82f), new Color(0.07f, 0.5f, 0.18f), new Color(0.93f, 0.33f, 0.73f),
        new Color(0.94f, 0.49f, 0.05f), new Color(0.96f, 0.96f, 0.34f), new Color(0.25f, 0.28f, 0.31f), new Color(0.84f, 0.88f, 0.94f),
    };
    public static readonly Color[] ShadowColors = PlayerColors.Select(c => new Color(c.r * 0.6f, c.g * 0.6f, c.b * 0.6f)).ToArray();
    public static readonly Color EnabledColor = Color.white;
    public static readonly Color DisabledClear = new Color(1f, 1f, 1f, 0.3f);
}

public static class PhysicsHelpers
{
    public static bool AnyNonTriggersBetween(Vector2 source, Vector2 dirNorm, float mag, int layerMask) =>
        Physics2D.AnyBoxBetween(source, source + dirNorm * mag, layerMask);
}

public class GameData
{
    public class PlayerInfo
    {
        public byte PlayerId;
        public string PlayerName;
        public byte ColorId;
        public uint SkinId, HatId, PetId;
        public bool IsDead, IsImpostor;
        public PlayerControl Object;
        public bool AKOHOAJIHBE { get => IsDead; set => IsDead = value; }
        public bool LGEGJEHCFOG { get => IsImpostor; set => IsImpostor = value; }
    }

    public class GOOIGLGKMCE : PlayerInfo { }
}

public class WinningPlayerData
{
    public string PlayerName;
    public WinningPlayerData(GameData.PlayerInfo data) { PlayerName = data.PlayerName; }
}

public static class TempData
{
    public static Il2CppSystem.Collections.Generic.List<WinningPlayerData> winners = new Il2CppSystem.Collections.Generic.List<WinningPlayerData>();
}

/// <summary>The game's options: the kill-distance index and the defaults flag, with their bytes.</summary>
public class PAMOPBEDCNI
{
    public static float[] EEPBOJKJCAJ = { 1f, 1.8f, 2.5f };
    public int GEMCDKBIFGG = 1;
    public bool PDLFMJHNIJO = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string NHJLMAAHKJF() => $"Kill Distance: {new[] { "Short", "Normal", "Long" }[GEMCDKBIFGG]}\n";

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DDBOGBJIONG(Il2CppSystem.IO.BinaryWriter CDKLDMFODLF, byte version)
    {
        CDKLDMFODLF.Write((byte)GEMCDKBIFGG);
        CDKLDMFODLF.Write(PDLFMJHNIJO);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OBBPKOCNPDG(Il2CppSystem.IO.BinaryReader HFPCBBHJIPJ)
    {
        GEMCDKBIFGG = HFPCBBHJIPJ.ReadByte();
        PDLFMJHNIJO = HFPCBBHJIPJ.ReadBoolean();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OBBPKOCNPDG(MessageReader HFPCBBHJIPJ)
    {
        GEMCDKBIFGG = HFPCBBHJIPJ.ReadByte();
        PDLFMJHNIJO = HFPCBBHJIPJ.ReadBoolean();
    }
}

public class TranslationController : MonoBehaviour
{
    public static TranslationController Instance;
    private static readonly Dictionary<StringNames, string> Texts = new Dictionary<StringNames, string>
    {
        [StringNames.ExileTextSP] = "{0} was The Impostor.",
        [StringNames.ExileTextSN] = "{0} was not The Impostor.",
        [StringNames.ExileTextPP] = "{0} was An Impostor.",
        [StringNames.ExileTextPN] = "{0} was not An Impostor.",
        [StringNames.ImpostorsRemainS] = "{0} Impostor remains.",
        [StringNames.ImpostorsRemainP] = "{0} Impostors remain.",
        [StringNames.NoExileSkip] = "No one was ejected. (Skipped)",
    };

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetString(StringNames DKEHCKOHMOH, Il2CppReferenceArray<Il2CppSystem.Object> parts) =>
        string.Format(Texts.GetValueOrDefault(DKEHCKOHMOH, DKEHCKOHMOH.ToString()), parts.ToArray<object>());

    internal static string Get(StringNames id, params string[] parts) =>
        Instance.GetString(id, new Il2CppReferenceArray<Il2CppSystem.Object>(parts.Select(p => (Il2CppSystem.Object)p).ToArray()));
}

public class AmongUsClient : MonoBehaviour
{
    public static AmongUsClient Instance;
    /// <summary>Set by the host's part: whether this client hosts the game.</summary>
    public bool AmHost;
    /// <summary>Every RPC this client sent: its call id and its bytes.</summary>
    public readonly List<(byte callId, byte[] data)> SentRpcs = new List<(byte, byte[])>();
    public bool DBKKIFDAAFC() => AmHost;
    /// <summary>
    /// Nothing goes over the network: each finished message is only added to SentRpcs, whereas the
    /// game's client sends it to the other players.
    /// </summary>
    public MessageWriter StartRpc(uint targetNetId, byte callId, SendOption option) => new MessageWriter(data => SentRpcs.Add((callId, data)));
}

public class PlayerTask : MonoBehaviour { public TaskTypes TaskType; }
public class PlayerPhysics : MonoBehaviour { public PlayerControl myPlayer; }
public class DeadBody : MonoBehaviour { public byte ParentId; }

public class PlayerControl : MonoBehaviour
{
    public const byte SyncSettingsRpc = 2;
    public static PlayerControl LocalPlayer;
    public static Il2CppSystem.Collections.Generic.List<PlayerControl> AllPlayerControls = new Il2CppSystem.Collections.Generic.List<PlayerControl>();
    public static PAMOPBEDCNI GameOptions = new PAMOPBEDCNI();

    public byte PlayerId;
    public uint NetId;
    public GameData.PlayerInfo Data;
    public TextRenderer nameText;
    public PlayerPhysics MyPhysics;
    public bool inVent;
    public Il2CppSystem.Collections.Generic.List<PlayerTask> myTasks = new Il2CppSystem.Collections.Generic.List<PlayerTask>();
    /// <summary>What the player shows; Data keeps the player's own look.</summary>
    public int ShownColorId;
    public uint ShownSkinId, ShownHatId, ShownPetId;

    public Vector2 GetTruePosition() => transform.position;
    public void SetColor(int bodyColor) => ShownColorId = bodyColor;
    public void SetSkin(uint skinId) => ShownSkinId = skinId;
    public void SetHat(uint hatId, int colorId) => ShownHatId = hatId;
    public void SetPet(uint petId) => ShownPetId = petId;
    public void SetName(string name, bool dontCensor) => nameText.Text = name;
    public void RemoveTask(PlayerTask task) => myTasks.Remove(task);
    public void Die(DeathReason reason) => Data.IsDead = true;
    public void Revive() => Data.IsDead = false;
    public void RemoveInfected() => Data.IsImpostor = false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MurderPlayer(PlayerControl PAIBDFDMIGK)
    {
        if (Data.IsDead || !Data.IsImpostor || PAIBDFDMIGK.Data.IsDead) return;
        PAIBDFDMIGK.Die(DeathReason.Kill);
        DeadBody body = new GameObject("DeadBody").AddComponent<DeadBody>();
        body.ParentId = PAIBDFDMIGK.PlayerId;
        body.transform.position = PAIBDFDMIGK.transform.position;
        if (PAIBDFDMIGK == LocalPlayer && HudManager.Instance) HudManager.Instance.KillOverlay.Begin(Data, PAIBDFDMIGK.Data);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RpcSetInfected(Il2CppReferenceArray<GameData.PlayerInfo> FMAOEJEHPAO)
    {
        foreach (GameData.PlayerInfo info in FMAOEJEHPAO) info.IsImpostor = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RpcSyncSettings(PAMOPBEDCNI OMFKMPLOPPM)
    {
        var stream = new MemoryStream();
        OMFKMPLOPPM.DDBOGBJIONG(new Il2CppSystem.IO.BinaryWriter(stream), 1);
        MessageWriter writer = AmongUsClient.Instance.StartRpc(NetId, SyncSettingsRpc, SendOption.Reliable);
        writer.Write(stream.ToArray());
        writer.EndMessage();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleRpc(byte callId, MessageReader reader)
    {
        if (callId == SyncSettingsRpc)
            GameOptions.OBBPKOCNPDG(new Il2CppSystem.IO.BinaryReader(new MemoryStream(reader.ReadRest())));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FixedUpdate() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CmdReportDeadBody(GameData.PlayerInfo target) => RpcStartMeeting(target);

    /// <summary>Opens the meeting with a name plate per player.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RpcStartMeeting(GameData.PlayerInfo target)
    {
        MeetingHud meeting = new GameObject("MeetingHud").AddComponent<MeetingHud>();
        meeting.NCEKLHJIDEG = new Il2CppReferenceArray<PlayerVoteArea>(AllPlayerControls.Select(p =>
        {
            PlayerVoteArea plate = new GameObject(p.name).AddComponent<PlayerVoteArea>();
            plate.transform.SetParent(meeting.transform);
            plate.NameText = plate.gameObject.AddComponent<TextRenderer>();
            plate.NameText.Text = p.nameText.Text;
            return plate;
        }).ToArray());
        meeting.Start();
    }
}

public class Vent : MonoBehaviour
{
    public int Id;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EnterVent(PlayerControl pc) => pc.inVent = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ExitVent(PlayerControl pc)
    {
        pc.inVent = false;
        pc.transform.position = transform.position;
    }
}

public class PassiveButton : MonoBehaviour { public Button.ButtonClickedEvent OnClick = new Button.ButtonClickedEvent(); }

public class ButtonBehavior : MonoBehaviour
{
    public Button.ButtonClickedEvent OnClick = new Button.ButtonClickedEvent();
    public void OnEnable() { }
}

public class AspectPosition : MonoBehaviour
{
    public enum EdgeAlignments { LeftTop }
    public EdgeAlignments Alignment;
    public Vector3 DistanceFromEdge;
    public void AdjustPosition() => transform.localPosition = DistanceFromEdge;
}

public struct FloatRange
{
    public float min, max;
    public FloatRange(float min, float max) { this.min = min; this.max = max; }
}

public class Scroller : MonoBehaviour { public FloatRange YBounds; }

public class OptionBehaviour : MonoBehaviour
{
    public StringNames Title;
    public Action<OptionBehaviour> OnValueChanged;
    public virtual bool GetBool() => false;
    public virtual int GetInt() => 0;
}

public class NumberOption : OptionBehaviour
{
    public TextRenderer TitleText;
    public float Value;
    public float Increment = 1f;
    public FloatRange ValidRange;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable() { }
    public override int GetInt() => (int)Value;

    public void Increase()
    {
        Value = Math.Clamp(Value + Increment, ValidRange.min, ValidRange.max);
        OnValueChanged(this);
    }
}

public class ToggleOption : OptionBehaviour
{
    public TextRenderer TitleText;
    public SpriteRenderer CheckMark;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable() { }
    public override bool GetBool() => CheckMark.enabled;

    public void Toggle()
    {
        CheckMark.enabled = !CheckMark.enabled;
        OnValueChanged(this);
    }
}

public class GameOptionsMenu : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() { }
    /// <summary>Redraws the option rows; nothing is drawn here.</summary>
    public void POPMEFBPJEL() { }
}

public class GameSettingMenu : MonoBehaviour
{
    public Il2CppReferenceArray<Transform> HideForOnline = new Il2CppReferenceArray<Transform>(0);
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        foreach (Transform hidden in HideForOnline) hidden.gameObject.SetActive(false);
    }
}

public class LobbyBehaviour : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() { }
}

public class VersionShower : MonoBehaviour
{
    public TextRenderer text;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() => text.Text = "v2021.1.0";
}

public class PingTracker : MonoBehaviour
{
    public TextRenderer text;
    /// <summary>
    /// Always shows 0 ms, whereas the game shows the measured ping.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() => text.Text = "Ping: 0 ms";
}

public class KillButtonManager : MonoBehaviour
{
    public SpriteRenderer renderer;
    public TextRenderer TimerText;
    public bool isActive;
    public bool isCoolingDown;
    public PlayerControl CurrentTarget;

    public void SetCoolDown(float timer, float maxTimer)
    {
        isCoolingDown = timer > 0f;
        TimerText.Text = isCoolingDown ? Math.Ceiling(timer).ToString() : "";
    }

    public void SetTarget(PlayerControl target) => CurrentTarget = target;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PerformKill()
    {
        if (isActive && !isCoolingDown && CurrentTarget != null) PlayerControl.LocalPlayer.MurderPlayer(CurrentTarget);
    }
}

public class PoolablePlayer : MonoBehaviour
{
    public SpriteRenderer Body;
    public Il2CppSystem.Collections.Generic.List<SpriteRenderer> Hands = new Il2CppSystem.Collections.Generic.List<SpriteRenderer>();
}

public class OverlayKillAnimation : MonoBehaviour
{
    public PoolablePlayer killerParts;

    /// <summary>The kill flash: the killer is drawn in its own colours.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Begin(GameData.PlayerInfo kInfo, GameData.PlayerInfo vInfo)
    {
        foreach (SpriteRenderer part in killerParts.Hands.Append(killerParts.Body))
        {
            part.material.SetColor("_BackColor", Palette.ShadowColors[kInfo.ColorId]);
            part.material.SetColor("_BodyColor", Palette.PlayerColors[kInfo.ColorId]);
        }
    }
}

public class HudManager : MonoBehaviour
{
    public static HudManager Instance;
    public KillButtonManager KillButton;
    public OverlayKillAnimation KillOverlay;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() => Instance = this;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() { }
}

public class PlayerVoteArea : MonoBehaviour { public TextRenderer NameText; }

public class MeetingHud : MonoBehaviour
{
    public static MeetingHud Instance;
    public Il2CppReferenceArray<PlayerVoteArea> NCEKLHJIDEG;
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void Start() => Instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Close()
    {
        Instance = null;
        Destroy(gameObject);
    }
}

public class ExileController : MonoBehaviour
{
    public static ExileController Instance;
    public GameData.PlayerInfo exiled;
    public TextRenderer Text, ImpostorText;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Begin(GameData.PlayerInfo exiled, bool tie)
    {
        Instance = this;
        this.exiled = exiled;
        bool single = PlayerControl.AllPlayerControls.Count(p => p.Data.IsImpostor) == 1;
        StringNames text = single ? (exiled?.IsImpostor == true ? StringNames.ExileTextSP : StringNames.ExileTextSN)
            : (exiled?.IsImpostor == true ? StringNames.ExileTextPP : StringNames.ExileTextPN);
        Text.Text = exiled == null ? TranslationController.Get(StringNames.NoExileSkip) : TranslationController.Get(text, exiled.PlayerName);
        int impostors = PlayerControl.AllPlayerControls.Count(p => p.Data.IsImpostor && !p.Data.IsDead && p.Data != exiled);
        ImpostorText.Text = TranslationController.Get(impostors == 1 ? StringNames.ImpostorsRemainS : StringNames.ImpostorsRemainP, impostors.ToString());
    }

    /// <summary>The end of the exile screen: the exiled player dies and the screen goes.</summary>
    public void WrapUp()
    {
        exiled?.Object.Die(DeathReason.Exile);
        Destroy(gameObject);
    }
}

public class EndGameManager : MonoBehaviour
{
    public TextRenderer WinText;
    public SpriteRenderer BackgroundBar;
    public void Start() => SetEverythingUp();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetEverythingUp()
    {
        bool won = TempData.winners.Any(w => w.PlayerName == PlayerControl.LocalPlayer.Data.PlayerName);
        WinText.Text = won ? "Victory" : "Defeat";
        WinText.Color = BackgroundBar.material.color = won ? new Color(0f, 0.55f, 1f) : new Color(1f, 0f, 0f);
    }
}

public class IntroCutscene : MonoBehaviour
{
    public TextRenderer Title, ImpostorText;
    public SpriteRenderer BackgroundBar;

    public sealed class _CoBegin_d__20
    {
        public IntroCutscene __this;
        public Il2CppSystem.Collections.Generic.List<PlayerControl> yourTeam;

        /// <summary>The intro in one step: the local player's team and title.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            bool impostor = PlayerControl.LocalPlayer.Data.IsImpostor;
            __this.Title.Text = impostor ? "Impostor" : "Crewmate";
            __this.Title.Color = impostor ? new Color(1f, 0f, 0f) : new Color(0.55f, 0.99f, 1f);
            __this.ImpostorText.Text = impostor ? "" : $"There are {PlayerControl.AllPlayerControls.Count(p => p.Data.IsImpostor)} Impostors among us";
            return false;
        }
    }
}

public class Minigame : MonoBehaviour
{
    /// <summary>The panel open now.</summary>
    public static Minigame Instance;
    public virtual void Begin(PlayerTask task) => Instance = this;
}

public class VitalsMinigame : Minigame
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Begin(PlayerTask task) => base.Begin(task);
}

public class MapBehaviour : MonoBehaviour
{
    public static MapBehaviour Instance;
    public bool IsOpen;
    public void ShowCountOverlay() => IsOpen = true;
}

/// <summary>A console opens its panel only for a local player within usableDistance.</summary>
public class SystemConsole : MonoBehaviour
{
    public ImageNames UseIcon;
    public float usableDistance = 1f;
    public Minigame MinigamePrefab;

    public void Use()
    {
        if (Vector2.Distance(PlayerControl.LocalPlayer.GetTruePosition(), transform.position) <= usableDistance)
            Instantiate(MinigamePrefab).Begin(null);
    }
}

public class MapConsole : MonoBehaviour
{
    public ImageNames UseIcon;
    public float usableDistance = 1f;

    public void Use()
    {
        if (Vector2.Distance(PlayerControl.LocalPlayer.GetTruePosition(), transform.position) <= usableDistance)
            MapBehaviour.Instance.ShowCountOverlay();
    }
}

public class ShipStatus : MonoBehaviour
{
    public static ShipStatus Instance;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() => Instance = this;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy() => Instance = null;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RpcEndGame() => Destroy(gameObject);
}
