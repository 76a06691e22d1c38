/*
 * Cutscene actors: Player is 0 and Actor1 is 1.
 */
namespace GalsaNia.Quatatia.Modules.Cutscenes
{
	public enum CutsceneActor
	{
		Player,
		Actor1
	}
}
