/*
 * Placement input mode that extends IInputMode with Flip and an enumerable of the Cell values it
 * occupies.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Input;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Input.Scripts
{
    public interface IPlacementInputMode : IInputMode
    {
        void Flip();
        IEnumerable<Cell> OccupiedCells { get; }
    }
}
