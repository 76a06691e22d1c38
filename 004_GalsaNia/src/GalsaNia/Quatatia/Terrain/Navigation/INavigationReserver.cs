/*
 * Exposes the ReserveFlag bits that an implementer holds, as defined in NavigationNodeFlags.
 */
namespace GalsaNia.Quatatia.Terrain.Navigation
{
    public interface INavigationReserver
    {
        ReserveFlag ReserveFlags { get; }
    }
}
