/*
 * Manager contract that exposes only whether a cutscene is playing.
 */
namespace GalsaNia.Quatatia.Modules.Cutscenes
{
	public interface ICutsceneManager
	{
		bool IsCutscenePlaying { get; }
	}
}
