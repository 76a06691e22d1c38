/*
 * A follower-specific inventory type that adds nothing to VOInventory.
 */
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Follower.Inventory
{
    public class VOFollowerInventory : VOInventory
    {
        
    }
}
