/*
 * The plug-in's own lobby options are one static table of byte values, plus headers that group the
 * options for the two HUD pages. Other code reads a value by its OptionTitle through
 * GetValueFromReference or GetBoolFromReference. RpcFunctions sends and reads the table as one
 * byte per option in array order, so every client must hold the same entries in the same order.
 * Counts and timers are both plain bytes, and toggles use 1 for on.
 */
using System.Linq;
using TownOfImpostors.CustomOptions;

namespace TownOfImpostors.CustomOptions
{
    /// <summary>
    /// One custom option: its label, the header it is listed under, its kind, its value and range.
    /// </summary>
    public class GameOption
    {
        /// <summary>
        /// This is the key that GetValueFromReference looks up. Only the first entry with a given
        /// title is ever read, so a second entry with the same title would have no effect.
        /// </summary>
        public OptionTitle optionTitle;
        public string optionTitleText;
        public HeaderTitle optionHeader;
        public OptionType optionType;
        /// <summary>
        /// The current value, and the only field that RpcSyncSettings sends. As a byte it holds
        /// whole numbers from 0 to 255; for example, a 30-second cooldown is stored as 30.
        /// </summary>
        public byte byteValue;
        /// <summary>
        /// minValue and maxValue stay on this client; SyncSettings carries only byteValue.
        /// </summary>
        public float minValue;
        public float maxValue;

        public GameOption(OptionTitle title, string titleText, HeaderTitle header, OptionType type, byte value, float min, float max)
        {
            optionTitle = title;
            optionTitleText = titleText;
            optionHeader = header;
            optionType = type;
            byteValue = value;
            minValue = min;
            maxValue = max;
        }
    }

    /// <summary>
    /// Groups the options whose optionHeader equals title. hexColor comes from that role's colour,
    /// and page (1 or 2) chooses which HudPage lists it.
    /// </summary>
    public class GameOptionHeader
    {
        public HeaderTitle title;
        public string hexColor;
        public int page;
    }
}

namespace TownOfImpostors
{
    /// <summary>
    /// The custom options table, in the order their bytes are sent, and the HUD page shown.
    /// </summary>
    public static class CustomGameOptions
    {
        /// <summary>
        /// 0 shows the game's own settings text; 1 and 2 list the headers of that page.
        /// </summary>
        public static int HudPage = 0;

        /// <summary>
        /// Order matters: SyncSettings writes and reads byteValue by index, so adding, removing or
        /// moving an entry changes the bytes every client expects. For example, SheriffCount starts
        /// at 1 within 0 to 3, and SheriffKillCooldown at 30 within 10 to 60.
        /// </summary>
        public static GameOption[] GameOptions =
        {
            // No header matches ZeroCooldown, so it is never listed, and its value stays 0.
            new GameOption(OptionTitle.ZeroCooldown, "Zero Cooldown", 0, OptionType.Timer, 0, 0, 0),
            new GameOption(OptionTitle.SheriffCount, "Sheriff Count", HeaderTitle.Sheriff, OptionType.Count, 1, 0, 3),
            new GameOption(OptionTitle.SheriffKillCooldown, "Sheriff Kill Cooldown", HeaderTitle.Sheriff, OptionType.Timer, 30, 10, 60),
            new GameOption(OptionTitle.ShowSheriff, "Show Sheriff", HeaderTitle.Sheriff, OptionType.Toggle, 0, 0, 1),
            new GameOption(OptionTitle.SheriffCanKillNonImpostors, "Sheriff Can Kill Non-Impostors", HeaderTitle.Sheriff, OptionType.Toggle, 0, 0, 1),
            new GameOption(OptionTitle.DoctorCount, "Doctor Count", HeaderTitle.Doctor, OptionType.Count, 1, 0, 3),
            new GameOption(OptionTitle.DoctorReviveCooldown, "Doctor Revive Cooldown", HeaderTitle.Doctor, OptionType.Timer, 30, 10, 60),
            new GameOption(OptionTitle.DisguiseAbility, "Disguise Ability", HeaderTitle.Impostor, OptionType.Toggle, 1, 0, 1),
            new GameOption(OptionTitle.DisguiseCooldown, "Disguise Cooldown", HeaderTitle.Impostor, OptionType.Timer, 30, 10, 60),
            new GameOption(OptionTitle.DisguiseDuration, "Disguise Duration", HeaderTitle.Impostor, OptionType.Timer, 15, 5, 30),
            new GameOption(OptionTitle.DisposeBodyAbility, "Dispose Body Ability", HeaderTitle.Impostor, OptionType.Toggle, 1, 0, 1),
            new GameOption(OptionTitle.DisposeBodyCooldown, "Dispose Body Cooldown", HeaderTitle.Impostor, OptionType.Timer, 30, 10, 60),
            new GameOption(OptionTitle.JesterToggle, "Jester", HeaderTitle.Jester, OptionType.Toggle, 0, 0, 1),
            new GameOption(OptionTitle.CustomRoleOnEject, "Show Role On Eject", HeaderTitle.General, OptionType.Toggle, 1, 0, 1),
            new GameOption(OptionTitle.RolesKnowEachOther, "Roles Know Each Other", HeaderTitle.General, OptionType.Toggle, 0, 0, 1),
            new GameOption(OptionTitle.AgentCount, "Agent Count", HeaderTitle.Agent, OptionType.Count, 1, 0, 3),
            new GameOption(OptionTitle.AgentTechCooldown, "Agent Tech Cooldown", HeaderTitle.Agent, OptionType.Timer, 20, 10, 60),
            new GameOption(OptionTitle.AgentAdminMapUseToggle, "Agent Admin Map", HeaderTitle.Agent, OptionType.Toggle, 1, 0, 1),
            new GameOption(OptionTitle.AgentCameraUseToggle, "Agent Cameras", HeaderTitle.Agent, OptionType.Toggle, 1, 0, 1),
            new GameOption(OptionTitle.AgentDoorLogsUseToggle, "Agent Door Logs", HeaderTitle.Agent, OptionType.Toggle, 1, 0, 1),
            new GameOption(OptionTitle.AgentVitalsUseToggle, "Agent Vitals", HeaderTitle.Agent, OptionType.Toggle, 1, 0, 1),
        };

        /// <summary>
        /// Page 1 lists General, Sheriff and Doctor; page 2 lists Jester, Agent and Impostor, each
        /// in this order.
        /// </summary>
        public static GameOptionHeader[] GameOptionHeaders =
        {
            new GameOptionHeader { title = HeaderTitle.General, hexColor = RoleInformation.Crewmate.HexColor, page = 1 },
            new GameOptionHeader { title = HeaderTitle.Sheriff, hexColor = RoleInformation.Sheriff.HexColor, page = 1 },
            new GameOptionHeader { title = HeaderTitle.Doctor, hexColor = RoleInformation.Doctor.HexColor, page = 1 },
            new GameOptionHeader { title = HeaderTitle.Jester, hexColor = RoleInformation.Jester.HexColor, page = 2 },
            new GameOptionHeader { title = HeaderTitle.Agent, hexColor = RoleInformation.Agent.HexColor, page = 2 },
            new GameOptionHeader { title = HeaderTitle.Impostor, hexColor = RoleInformation.Impostor.HexColor, page = 2 },
        };

        /// <summary>
        /// A linear search of the 21 entries. First throws InvalidOperationException when no option
        /// has the title, so every title read elsewhere needs an entry in GameOptions.
        /// </summary>
        public static byte GetValueFromReference(OptionTitle title)
        {
            return GameOptions.First(option => option.optionTitle == title).byteValue;
        }

        /// <summary>
        /// Only an exact 1 counts as true, so a stray value such as 2 reads as false.
        /// </summary>
        public static bool GetBoolFromReference(OptionTitle title)
        {
            return GetValueFromReference(title) == 1;
        }
    }
}
