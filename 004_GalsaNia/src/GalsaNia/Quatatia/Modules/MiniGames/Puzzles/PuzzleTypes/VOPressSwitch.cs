/*
 * A switch part with no additions; only its type name differs.
 */
namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes
{
    public class VOPressSwitch : VOSwitch
    {

    }
}
