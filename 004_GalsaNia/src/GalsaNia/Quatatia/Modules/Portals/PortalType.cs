/*
 * Two portal kinds; daily_map_portal is 0 and town_portal is 1.
 */
namespace GalsaNia.Quatatia.Modules.Portals
{
    public enum PortalType
    {
        daily_map_portal,
        town_portal
    }
}
