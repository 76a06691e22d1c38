/*
 * Generates a level from an int seed, content pool, config and VOPark, and exposes CurrentLevel
 * and dummy tiles.
 */
using System.Collections.Generic;
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.LevelGeneration
{
    public interface ILevelGenerationManager
    {
        Level CurrentLevel { get; }
        IEnumerable<Tile> DummyTiles { get; }
        void GenerateLevel(int seed, LevelContentPool content, LevelGeneratorConfig config, VOPark park);
    }
}
