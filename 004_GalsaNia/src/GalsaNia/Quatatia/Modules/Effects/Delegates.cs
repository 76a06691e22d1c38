/*
 * Parameterless callback type for a move target that has been reached.
 */
namespace GalsaNia.Quatatia.Modules.Effects
{
    public delegate void OnMoveTargetReached();
}
