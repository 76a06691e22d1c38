/*
 * Four loading display modes, with SingleBar = 0 as the default.
 */
namespace GalsaNia.Quatatia.Modules.Loading.Scripts
{
    public enum LoadingMonitorType
    {
        SingleBar,
        MultipleBars,
        MultipleBarsWithFade,
        SingleBarOnlyGeneralLoading
    }
}
