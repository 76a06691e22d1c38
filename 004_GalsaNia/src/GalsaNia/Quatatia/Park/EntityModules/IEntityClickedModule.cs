/*
 * Click hook that receives whether the park is the player's own and returns a bool.
 */
namespace GalsaNia.Quatatia.Park.EntityModules
{
    public interface IEntityClickedModule
    {
        bool EntityClicked(bool ownPark);
    }
}
