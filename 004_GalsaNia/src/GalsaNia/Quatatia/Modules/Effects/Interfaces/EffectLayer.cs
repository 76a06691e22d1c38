/*
 * Effect layers: Ingame is 0 and Overlay is 1.
 */
namespace GalsaNia.Quatatia.Modules.Effects.Interfaces
{
    public enum EffectLayer
    {
        Ingame,
        Overlay
    }
}
