/*
 * A read-only gender plus a settable cell position whose x and y are integers and whose z is a
 * float.
 */
namespace GalsaNia.Quatatia.Modules.Player
{
    public interface IPlayer
    {
        Gender Gender { get; }

        int cell_x { get; set; }
        int cell_y { get; set; }
        float cell_z { get; set; }
    }
}
