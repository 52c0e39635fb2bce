/*
 * Declares three enums naming a button's audience, its ability group and its action; members take
 * values from zero in declaration order.
 */
namespace TownOfImpostors
{
	public enum ButtonCategory
	{
		Everyone,
		OnlyCrewmate,
		OnlyImpostor,
		OnlyDoctor,
		OnlyAgent,
	}
	
	public enum ButtonGroup
	{
		None,
		Impostor,
		Agent
	}
	
	public enum ButtonType
	{
		// Impostor Abilities
		Disguise,
		DisguiseOff,
		DisposeBody,
        DragBody,
        DropBody,
        
		Revive,
        
        // Agent Abilities
        TakeDNA,
        
        OpenAdminMap,
        OpenCameras,
        OpenDoorLogs,
        OpenVitals,
    }
}
