/*
 * Enums identifying option-menu headers, the individual custom options and three option kinds.
 */
namespace TownOfImpostors
{
	public enum HeaderTitle
	{
		General = 4000,
		Sheriff,
		Doctor,
		Jester,
		Agent,
		Impostor
	}
	
	public enum OptionTitle
	{
		/// <summary>
		/// Explicit bases keep the ranges apart: headers run 4000 to 4005, options run 5000 to 5020
		/// counting from ZeroCooldown, and CUSTOM sits at 6000.
		/// </summary>
		CUSTOM = 6000,
        ZeroCooldown = 5000,
        SheriffCount,
        SheriffKillCooldown,
        ShowSheriff,
        SheriffCanKillNonImpostors,
        DoctorCount,
        DoctorReviveCooldown,
        DisguiseAbility,
        DisguiseCooldown,
        DisguiseDuration,
        DisposeBodyAbility,
        DisposeBodyCooldown,
        JesterToggle,
        CustomRoleOnEject,
        RolesKnowEachOther,
		AgentCount,
		AgentTechCooldown,
		AgentAdminMapUseToggle,
		AgentCameraUseToggle,
		AgentDoorLogsUseToggle,
		AgentVitalsUseToggle,
	}

	public enum OptionType
	{
		Count,
		Timer,
		Toggle
	}
}
