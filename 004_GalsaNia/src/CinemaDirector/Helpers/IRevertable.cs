/*
 * Declares editor and runtime revert modes plus CacheState, which returns an array of RevertInfo
 * records.
 */
namespace CinemaDirector.Helpers
{
	internal interface IRevertable
	{
		RevertMode EditorRevertMode { get; set; }
		RevertMode RuntimeRevertMode { get; set; }
		RevertInfo[] CacheState();
	}
}
