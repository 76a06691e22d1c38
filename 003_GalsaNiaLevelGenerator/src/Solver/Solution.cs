using System.Collections.Generic;

namespace GalsaNia.LevelGenerator.Solver
{
    /// <summary>
    /// One step of generation: a tile to attach plus the content placed in it.
    /// </summary>
    public class Solution
    {
        public TileSolution Tile { get; private set; }
        public IEnumerable<ContentSolution> Content { get; private set; }

        public Solution(TileSolution tile, IEnumerable<ContentSolution> content)
        {
            Tile = tile;
            Content = content;
        }
    }
}
