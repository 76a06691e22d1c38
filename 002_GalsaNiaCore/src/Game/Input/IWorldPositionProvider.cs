namespace GalsaNia.Core.Game.Input
{
    /// <summary>
    /// The view onto the map; it tells which cell the view currently centres on.
    /// </summary>
    public interface IWorldPositionProvider
    {
        Cell GetCurrentWorldViewCell();
    }
}
