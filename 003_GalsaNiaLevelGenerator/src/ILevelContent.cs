/*
 * Describes level content by an untyped kind, a cuboid size, and another content it depends on.
 */
namespace GalsaNia.LevelGenerator
{
	public interface ILevelContent
	{
		object Type {get; }
		Cuboid Size {get;}
		ILevelContent Dependency{ get; }
	}
}
