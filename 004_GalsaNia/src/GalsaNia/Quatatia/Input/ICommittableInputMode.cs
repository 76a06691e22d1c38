/*
 * Input mode contract that only accepts a PlacementButtonProvider, through a write-only property.
 */
namespace GalsaNia.Quatatia.Input
{
    public interface ICommittableInputMode
    {
        GalsaNia.Quatatia.Input.Scripts.PlacementButtonProvider ButtonProvider { set; }
    } 
}
