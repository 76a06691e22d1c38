/*
 * Plain settings holder for level generation: a seed, a puzzle flag and a sequence of
 * ILevelContent items in PutBehide.
 */
using System.Collections.Generic;
using GalsaNia.LevelGenerator;

namespace GalsaNia.Quatatia.Modules.LevelGeneration
{
    public class LevelGeneratorConfig
    {
        public int Seed;
        public bool UsePuzzle;
        public IEnumerable<ILevelContent> PutBehide;
    }
}
