/*
 * Ten bulletin kinds with implicit values 0 to 9, QuestFinished first; inserting a member shifts
 * every later value.
 */
namespace GalsaNia.Quatatia.Modules.InfoBulletin.Messages
{
    public enum BulletinType
    {
        QuestFinished,
        QuestAvailable,

        BuildingReady,

        PlantNeedsWater,
        PlantReadyToHarvest,

        NewMail,

        PortalReady,

        VillagerProductionReady,

        MachineProductionReady,

        SunstoneUsePossible
    }
}
