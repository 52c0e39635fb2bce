/*
 * A static table of role definitions. Each holds an id, a display name, a Color, the same color as
 * an RRGGBBAA hex string, the intro line and a team flag.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public static class RoleInformation
    {
        public class Role
        {
            public int Id;
            public string Name;
            /// <summary>
            /// The hex string matches this color byte for byte. For the Sheriff, green 0.63 × 255 ≈
            /// 161, which is A1.
            /// </summary>
            public Color Color;
            public string HexColor;
            public string ImpostorText;
            /// <summary>
            /// False only for Impostor and Jester.
            /// </summary>
            public bool CrewmateTeam;
        }
        public static Role Crewmate = new Role()
        {
            Id = 0,
            Name = "Crewmate",
            Color = new Color(1f, 1f, 1f, 1f),
            HexColor = "FFFFFFFF",
            ImpostorText = "Complete all your tasks",
            CrewmateTeam = true,
        };
        public static Role Impostor = new Role()
        {
            Id = 1,
            Name = "Impostor",
            Color = new Color(1f, 0f, 0f, 1f),
            HexColor = "FF0000FF",
            ImpostorText = "Kill all the crewmates",
            CrewmateTeam = false,
        };
        public static Role Sheriff = new Role()
        {
            Id = 2,
            Name = "Sheriff",
            Color = new Color(1f, 0.63f, 0f, 1f),
            HexColor = "FFA100FF",
            ImpostorText = $"Find and shoot the [{Impostor.HexColor}]Impostor",
            CrewmateTeam = true,
        };
        public static Role Doctor = new Role()
        {
            Id = 3,
            Name = "Doctor",
            Color = new Color(0f, 0f, 1f, 1f),
            HexColor = "0000FFFF",
            ImpostorText = "You can revive the [FF0000FF]Dead",
            CrewmateTeam = true,
        };
        public static Role Jester = new Role()
        {
            Id = 4,
            Name = "Jester",
            Color = new Color(1f, 0f, 0.81f, 1f),
            HexColor = "FF00D1FF",
            ImpostorText = "Get yourself ejected to win",
            CrewmateTeam = false,
        };
        public static Role Agent = new Role()
        {
            Id = 5,
            Name = "Agent",
            Color = new Color(0.38f, 0.69f, 1f, 1f),
            HexColor = "63B1FFFF",
            ImpostorText = "Access map intel anywhere",
            CrewmateTeam = true,
        };
    }
}
