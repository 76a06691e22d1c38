/*
 * Twelve loading phases with None = 0 as the default; declaration order sets LevelPart = 1 through
 * SpecialParkSwitch = 11.
 */
namespace GalsaNia.Quatatia.Modules.Loading.Scripts
{
    public enum LoadingType
    {
        None,
        LevelPart,
        GetCompletePark,
        GeneratingLevel,
        Entities,
        Templates,
        Loca,
        User,
        DailyMapLoad,
        DailyMapGenerate,
        SpecialInitialLoad,
        SpecialParkSwitch,
    }
}
