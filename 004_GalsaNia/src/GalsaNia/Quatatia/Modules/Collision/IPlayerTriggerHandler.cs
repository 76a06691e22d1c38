/*
 * Internal callbacks for a player entering and leaving a trigger.
 */
namespace GalsaNia.Quatatia.Modules.Collision
{
	internal interface IPlayerTriggerHandler 
	{
		void OnPlayerEnterTrigger();
		void OnPlayerExitTrigger();
	}
}
